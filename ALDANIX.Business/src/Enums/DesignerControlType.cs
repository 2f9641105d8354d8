/*
 * Lists designer control kinds with explicit values 0 to 25 for 26 members, with None as 0 and the
 * default. Explicit numbers keep each member's value fixed if the members are reordered, so a new
 * control type needs the next unused number rather than a reused one.
 */
using System.Linq;

namespace ALDANIX.Business.Enums
{
    public enum DesignerControlType
    {
        None = 0,
        Label = 1,
        TextBox = 2,
        NumericSpinner = 3,
        CheckBox = 4,
        ListBox = 5,
        Listing = 6,
        Lookup = 7,
        DatePicker = 8,
        TimePicker = 9,
        DateTimePicker = 10,
        DateRange = 11,
        ComboBox = 12,
        MoneyBox = 13,
        Image = 14,
        FileViewer = 15,
        GroupBox = 16,
        GetReports = 17,
        MedicationListing = 18,
        CallatroSmartSearch = 19,
        DynamicsInterface = 20,
        DiagnosisCodesListing = 21,
        TestCodesListing = 22,
        POCTestCodesListing = 23,
        ListControl = 24,
        MultipleListControl = 25
    }
}

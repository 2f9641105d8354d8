using ALDANIX.Business.Enums;

namespace ALDANIX.Business
{
    /// <summary>
    /// Chart descriptor; ChartType uses the enum from ALDANIX.Business.Enums.
    /// </summary>
    public class ChartInfo
    {
        public string Key { get; set; }
        public string Title { get; set; }
        public string Id { get; set; }
        public ChartType ChartType { get; set; }
        public string ChartLocation { get; set; }
    }
}

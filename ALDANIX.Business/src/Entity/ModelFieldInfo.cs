/*
 * These are plain property bags describing a model field: its type, validation rules, lookup and
 * batch data settings, behaviours, calculations and actions. ModelFieldInfo and
 * ModelLookupFieldSettings are partial, and both expose their Calculate rows through a
 * CalculateVariables view built by ToModelCalculateInfo. Actions are held as untyped objects. They
 * only become ModelFieldAction entries when FieldsAsList is called; each entry has a Condition
 * whose Logic holds a list of Or clauses. ModelFieldOptionsInfo adds read-only views that turn
 * mask parts and date limits into usable values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Enums;
using Newtonsoft.Json.Linq;

namespace ALDANIX.Business.Entity
{
    public partial class ModelFieldInfo
    {
        public string FieldName { get; set; }
        public string Type { get; set; }
        public bool ReturnAsArray { get; set; }

        public List<ModelValidationRuleInfo> ValidationRules { get; set; }

        public LookupOptionsInfo LookupOptions { get; set; }
        public ModelFieldOptionsInfo Options { get; set; }
        public BachDataParamsInfo DataParams { get; set; }
        /// <summary>
        /// Only Behaviours starts as an empty list; the other list properties of this class stay
        /// null until set, so callers must check them.
        /// </summary>
        public List<ModelBehaviourInfo> Behaviours { get; set; } = new List<ModelBehaviourInfo>();
        public List<ModelLookupFieldInfo> LookupFields { get; set; }
        public List<List<object>> Calculate { get; set; }
        public List<string> Tags { get; set; }

        /// <summary>
        /// Rebuilt from Calculate on every read, so changes to Calculate show at once and nothing
        /// is cached.
        /// </summary>
        public Dictionary<string, ModelCalculateInfo> CalculateVariables => ToModelCalculateInfo(Calculate);
        public List<object> Actions { get; set; }

        /// <summary>
        /// Converts the untyped Actions by serialising them and deserialising the text into the
        /// typed list, so each element must have a shape that maps onto ModelFieldAction. A null
        /// Actions gives an empty list, not null. Each call builds a new list, so edits to it are
        /// not written back to Actions.
        /// </summary>
        public List<ModelFieldAction> FieldsAsList()
        {
            if (Actions == null)
            {
                return new List<ModelFieldAction>();
            }

            return JSON.Deserialize<List<ModelFieldAction>>(JSON.Serialize(Actions));
        }

        public Dictionary<string, string> Mapping { get; set; }
        public object DefaultValue { get; set; }
    }

    public class ModelLookupFieldInfo
    {
        public string EntityField { get; set; }
        public string FormField { get; set; }

        public ModelLookupFieldSettings Settings { get; set; }
    }

    public partial class ModelLookupFieldSettings
    {
        public string Type { get; set; }
        public ModelFieldOptionsInfo Options { get; set; }
        public bool FromLookup { get; set; }
        public List<List<object>> Calculate { get; set; }
        public ModelBehaviourInfo[] Behaviours { get; set; }

        /// <summary>
        /// Same on-read conversion as ModelFieldInfo.CalculateVariables, applied to this lookup
        /// field's own Calculate rows.
        /// </summary>
        public Dictionary<string, ModelCalculateInfo> CalculateVariables => ToModelCalculateInfo(Calculate);
    }

    public class ModelFieldOptionsInfo
    {
        public string BatchLabel { get; set; }
        public bool BatchHideLookupDropdown { get; set; }
        public bool BatchExcludeFromTemplate { get; set; }
        public string Label { get; set; }
        public string BatchHint { get; set; }
        public bool Required { get; set; }
        public bool Hidden { get; set; }
        public string Message { get; set; }
        public string[] Mask { get; set; }
        /// <summary>
        /// Joins the mask parts with no separator, so ["(", "999", ")"] gives "(999)"; a null or
        /// empty array gives null, not an empty string.
        /// </summary>
        public string MaskString =>
            Mask != null && Mask.Length > 0 ? string.Join("", Mask) : null;

        public string ErrorLabel { get; set; }
        public bool ReadOnly { get; set; }
        public bool SingleChoice { get; set; }
        public bool Multiline { get; set; }
        public bool DisableFuture { get; set; }

        public string MinDate { get; set; }
        public string MaxDate { get; set; }

        /// <summary>
        /// Parsed on each read with DateTime.TryParse, which follows the current culture. An empty
        /// or unparsable MinDate gives null instead of throwing, and MaxDateValue works the same
        /// way.
        /// </summary>
        public DateTime? MinDateValue =>
            string.IsNullOrEmpty(MinDate) ? (DateTime?)null : DateTime.TryParse(MinDate, out var minDate) ? minDate : (DateTime?)null;
        public DateTime? MaxDateValue =>
            string.IsNullOrEmpty(MaxDate) ? (DateTime?)null : DateTime.TryParse(MaxDate, out var maxDate) ? maxDate : (DateTime?)null;

        public ModelInputPropsInfo InputProps { get; set; }
    }

    public class LookupOptionsInfo
    {
        public string FormId { get; set; }
        public string GridId { get; set; }
        public string GridTitle { get; set; }
        public bool AllowAdd { get; set; }
        public bool AllowEdit { get; set; }
        public string AddFormTitle { get; set; }
        public string EditFormTitle { get; set; }
        public Dictionary<string, string> FormDataMapping { get; set; }
        [Obsolete("need to replace with batch options settings")]
        public bool BatchListView { get; set; }
    }

    public class BachDataParamsInfo
    {
        public string DataRequestKey { get; set; }
        public string DisplayField { get; set; }
        public string ValueField { get; set; }
        public string SearchField { get; set; }
        public List<string> Values { get; set; }
        public List<FieldFilterInfo> Filter { get; set; }
        public string Separator { get; set; }
    }

    public class ModelInputPropsInfo
    {
        public int MaxLength { get; set; }
        public int MinLength { get; set; }
        public string Placeholder { get; set; }
    }

    public class ModelCalculateInfo
    {
        public string Field { get; set; }
        public FilterOperator Operator { get; set; }
        public string Value { get; set; }
    }

    public class ModelBehaviourInfo
    {
        public string Type { get; set; }
        public object Value { get; set; }
        public string[] Fields { get; set; }
        public string[] Conditions { get; set; }
    }

    public class ModelFieldAction
    {
        public string Type { get; set; }

        public List<string> Fields { get; set; }

        public object Value { get; set; }

        public Condition Condition { get; set; }
    }

    /// <summary>
    /// Reads one clause held as a list: the first element is an object whose "var" entry names the
    /// field, and the last element is the value. For example, [{"var":"status"}, "Active"] gives
    /// Field "status" and Value "Active"; a null or empty list gives null for both.
    /// </summary>
    public class ModelFieldActionOr
    {
        public List<object> Contains { get; set; }

        public string Field
        {
            get
            {
                if (Contains != null && Contains.Any())
                {
                    return Convert.ToString(JObject.FromObject(Contains.First())["var"]);
                }

                return null;
            }
        }

        public string Value
        {
            get
            {
                if (Contains != null && Contains.Any())
                {
                    return Convert.ToString(Contains.Last());
                }

                return null;
            }
        }
    }

    public class ModelFieldActionLogic
    {
        public List<ModelFieldActionOr> Or { get; set; }
    }

    /// <summary>
    /// The chain Condition.Logic.Or holds the clauses attached to a ModelFieldAction.
    /// </summary>
    public class Condition
    {
        public ModelFieldActionLogic Logic { get; set; }
    }
}

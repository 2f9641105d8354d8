/*
 * Holds one field filter as editable text. It turns a FieldFilterInfo into a comma-joined Value
 * string, and FromModel turns that string back into a typed value list. Type travels alongside but
 * is not copied into the FieldFilterInfo that FromModel builds.
 */
using System.Collections.Generic;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Enums;

namespace ALDANIX.AdminApplication.Forms
{
    internal class FilterInfoModel
    {
        #region Properties

        public string FieldName { get; set; }
        
        public FilterOperator Operator { get; set; }
        
        public string Value { get; set; }
        
        public List<object> Values { get; set; }
        
        public string Type { get; set; }

        #endregion

        #region Constructor

        public FilterInfoModel()
        {
            // A filter created without a source filter starts with Type set to "and".
            Type = "and";
        }

        public FilterInfoModel(FieldFilterInfo filter, string type)
        {
            FieldName = filter.FieldName;
            Operator = (FilterOperator)filter.Operator;
            // Values are joined with commas, and FromModel splits on the same character.
            Value = string.Join(",", filter.Values);
            Type = type;
        }

        #endregion

        #region Methods

        public FieldFilterInfo FromModel()
        {
            var values = new List<object>();
            
            // A null or empty Value yields an empty value list rather than one empty string.
            if (!string.IsNullOrEmpty(Value))
            {
                foreach (var val in Value.Split(','))
                {
                    // Each trimmed piece becomes a bool if bool.TryParse accepts it and otherwise
                    // stays a string, so "true, abc" gives [true, "abc"] and numbers remain
                    // strings.
                    if (bool.TryParse(val.Trim(), out var result))
                    {
                        values.Add(result);
                    }
                    else
                    {
                        values.Add(val.Trim());
                    }
                }
            }

            return new FieldFilterInfo
            {
                FieldName = FieldName,
                Operator = (int) Operator,
                Values = values
            };
        }

        #endregion
    }
}

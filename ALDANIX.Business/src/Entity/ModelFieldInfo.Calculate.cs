using System;
using System.Collections.Generic;
using ALDANIX.Business.Enums;

namespace ALDANIX.Business.Entity
{
    /// <summary>
    /// Shared by ModelFieldInfo and ModelLookupFieldSettings: each Calculate entry is
    /// [field, operator, value], the operator given by name or number; the result is keyed by field.
    /// </summary>
    internal static class ModelCalculate
    {
        internal static Dictionary<string, ModelCalculateInfo> ToModelCalculateInfo(List<List<object>> calculate)
        {
            var variables = new Dictionary<string, ModelCalculateInfo>();
            if (calculate == null) return variables;

            foreach (var entry in calculate)
            {
                if (entry == null || entry.Count == 0) continue;

                var info = new ModelCalculateInfo { Field = Convert.ToString(entry[0]) };
                if (entry.Count > 1 && Enum.TryParse(Convert.ToString(entry[1]), true, out FilterOperator op))
                    info.Operator = op;
                if (entry.Count > 2)
                    info.Value = Convert.ToString(entry[2]);

                variables[info.Field] = info;
            }

            return variables;
        }
    }

    public partial class ModelFieldInfo
    {
        private static Dictionary<string, ModelCalculateInfo> ToModelCalculateInfo(List<List<object>> calculate)
        {
            return ModelCalculate.ToModelCalculateInfo(calculate);
        }
    }

    public partial class ModelLookupFieldSettings
    {
        private static Dictionary<string, ModelCalculateInfo> ToModelCalculateInfo(List<List<object>> calculate)
        {
            return ModelCalculate.ToModelCalculateInfo(calculate);
        }
    }
}

/*
 * Turns one field condition (a field name, an operator and a list of values) into the text of a
 * filter expression for a given record type, as used by data synchronization. Static factory
 * methods build the condition, and `ConvertToWhereClause` renders it. Rendering stores the record
 * type in `RecordType` first, because property lookup reads it. It then resolves the field name by
 * reflection to one property, or to a parent and child pair for a dotted name, and escapes string
 * values on a clone. Last, it dispatches on the operator to one builder per operator; each emits
 * text with `it` for the current element of a collection, `In (...)` lists and `DateTime(...)`
 * literals. After all builders finish, every doubled quote in the result is folded into one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ALDANIX.Business.Enums;

namespace ALDANIX.Business.DataSynchronization
{
    /// <summary>
    /// A mutable condition object: callers may build it through the factories or set the properties
    /// directly, and the same instance can be converted against different record types one call at
    /// a time.
    /// </summary>
    public sealed class DataFilter
    {
        /// <summary>
        /// Optional, you might need a second filter join using OR e.g. x then OR y
        /// </summary>
        public DataFilter OrFilter { get; set; }

        /// <summary>
        /// A plain property name, matched without regard to case, or a dotted path such as
        /// Parent.Child; GetFieldPropertyInfo decides which lookup is used, and only the first two
        /// resolved levels reach the builders.
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// Chooses the builder in CreateWhereClause; an operator with no case there renders as the
        /// literal text Nothing.
        /// </summary>
        public FilterOperator Operator { get; set; }
        /// <summary>
        /// Starts as an empty list so the factories' collection initializers (Values = { x }) add
        /// into it; single-value operators read only index 0, Between reads indices 0 and 1, and
        /// the multi-value builders walk every element.
        /// </summary>
        public List<Object> Values { get; set; } = new List<object>();

        /// <summary>
        /// This is currently used to help filter out date only columns which only need to filter on Date not including the time
        /// </summary>
        public string ColumnDisplayType { get; set; }

        /// <summary>
        /// Called with a string first argument, this overload wins over the inherited static
        /// object.Equals(object, object), so DataFilter.Equals("Name", x) builds a filter instead
        /// of comparing two objects.
        /// </summary>
        public static DataFilter Equals(string fieldName, Object singleValue)
        {
            // The collection initializer calls Add on the list created by the property
            // initializer, giving Values exactly one element.
            return new DataFilter { FieldName = fieldName, Operator = FilterOperator.Equals, Values = { singleValue } };
        }

        public static DataFilter NotEquals(string fieldName, Object singleValue)
        {
            return new DataFilter() { FieldName = fieldName, Operator = FilterOperator.NotEqual, Values = { singleValue } };
        }

        /// <summary>
        /// Builds the same filter as Equals; it is a second name for that call.
        /// </summary>
        public static DataFilter EqualsValue(string fieldName, Object singleValue)
        {
            return new DataFilter { FieldName = fieldName, Operator = FilterOperator.Equals, Values = { singleValue } };
        }

        /// <summary>
        /// Targets a property named Key (matched case-insensitively at conversion) with one
        /// equality value.
        /// </summary>
        public static DataFilter ByKey(string key)
        {
            return new DataFilter { FieldName = "Key", Operator = FilterOperator.Equals, Values = { key } };
        }

        public static DataFilter ContainsValue(string fieldName, Object value)
        {
            return new DataFilter { FieldName = fieldName, Operator = FilterOperator.Contains, Values = { value } };
        }

        /// <summary>
        /// The dates are stored boxed; at conversion they are turned into text with ToString and
        /// parsed back with DateTime.TryParse, both using the current culture.
        /// </summary>
        public static DataFilter BetweenDates(string fieldName, DateTime startDate, DateTime EndDate)
        {
            return new DataFilter { FieldName = fieldName, Operator = FilterOperator.Between, Values = { startDate, EndDate } };
        }

        /// <summary>
        /// Any two objects are accepted, but conversion calls ToString on both, so a null start or
        /// end throws there; an empty string instead makes a date or date-of-birth range
        /// open-ended.
        /// </summary>
        public static DataFilter Between(string fieldName, Object start, Object end)
        {
            return new DataFilter { FieldName = fieldName, Operator = FilterOperator.Between, Values = { start, end } };
        }

        /// <summary>
        /// Stores the caller's list object itself; conversion works on a clone whose Values is
        /// replaced by a new list, so conversion does not change the caller's list.
        /// </summary>
        public static DataFilter InValues(string fieldName, List<object> values)
        {
            return new DataFilter { FieldName = fieldName, Operator = FilterOperator.Includes, Values = values };
        }

        /// <summary>
        /// Copies the strings into a new object list, so later changes to the caller's list do not
        /// reach the filter.
        /// </summary>
        public static DataFilter InValues(string fieldName, List<string> values)
        {
            return new DataFilter { FieldName = fieldName, Operator = FilterOperator.Includes, Values = values.Cast<object>().ToList() };
        }

        public static DataFilter GreaterThanValue(string fieldName, Object value)
        {
            return new DataFilter { FieldName = fieldName, Operator = FilterOperator.Greater, Values = { value } };
        }

        public static DataFilter GreaterThanOrEqualsValue(string fieldName, Object value)
        {
            return new DataFilter { FieldName = fieldName, Operator = FilterOperator.GreaterEquals, Values = { value } };
        }

        public static DataFilter LessThanValue(string fieldName, Object value)
        {
            return new DataFilter { FieldName = fieldName, Operator = FilterOperator.Less, Values = { value } };
        }

        public static DataFilter LessThanOrEqualsValue(string fieldName, Object value)
        {
            return new DataFilter { FieldName = fieldName, Operator = FilterOperator.LessEquals, Values = { value } };
        }

        /// <summary>
        /// No values are added; the IsNotNull builder reads only the property list.
        /// </summary>
        public static DataFilter IsNotNull(string fieldName)
        {
            return new DataFilter { FieldName = fieldName, Operator = FilterOperator.IsNotNull };
        }

        /// <summary>
        /// Maps to the IsNull operator, whose builder emits only a == null test on the resolved
        /// property.
        /// </summary>
        public static DataFilter IsNullOrEmpty(string fieldName)
        {
            return new DataFilter { FieldName = fieldName, Operator = FilterOperator.IsNull };
        }

        public static DataFilter StartsWithValue(string fieldName, Object value)
        {
            return new DataFilter { FieldName = fieldName, Operator = FilterOperator.StartWith, Values = { value } };
        }

        public static DataFilter EndsWithValue(string fieldName, Object value)
        {
            return new DataFilter { FieldName = fieldName, Operator = FilterOperator.EndWith, Values = { value } };
        }

        /// <summary>
        /// Renders a readable form of the condition, for example Equals("Name", "Bob") gives [Name]
        /// Equals 'Bob'; the operator prints as its enum member name.
        /// </summary>
        public override string ToString()
        {
            List<string> propertiesString = new List<string>();
            if (this.Values != null && this.Values.Any())
            {
                foreach (var value in this.Values)
                {
                    // Each value is quoted with single quotes using its own ToString, so a null
                    // element in Values throws here.
                    propertiesString.Add($"'{value.ToString()}'");
                }
            }

            // Values are comma-joined with no spaces, e.g. Between("Age", 18, 65) gives [Age]
            // Between '18','65'; with no values the text ends in a trailing space after the
            // operator.
            var valueString = string.Join(",", propertiesString.ToArray());
            return $"[{this.FieldName}] {this.Operator} {valueString}";
        }

        /// <summary>
        /// MemberwiseClone is shallow: the clone shares the Values list and OrFilter with the
        /// original until one of its properties is reassigned.
        /// </summary>
        public DataFilter Clone()
        {
            // CreateWhereClause relies on this to replace the clone's Values with an escaped copy
            // while the original list keeps its raw values.
            DataFilter clone = (DataFilter)this.MemberwiseClone();
            return clone;
        }

        /// <summary>
        /// Holds the record type for the current conversion only; GetFieldPropertyInfo reads it, so
        /// it must be set before CreateWhereClause runs.
        /// </summary>
        private Type RecordType { get; set; }

        /// <summary>
        /// Entry point: the record type decides which properties the field name resolves to and,
        /// through each property's declared type, which clause shape each builder emits.
        /// </summary>
        public string ConvertToWhereClause(Type entityRecordType)
        {
            // Assigned first because CreateWhereClause resolves the field against this type;
            // converting against a new type simply overwrites the previous one.
            RecordType = entityRecordType;

            string whereClause = this.CreateWhereClause(this).Replace("\"\"", "\"");
            return whereClause;
        }

        /// <summary>
        /// Resolves the field, prepares an escaped copy of the values and hands both to the builder
        /// chosen by the operator; the clause text comes back unchanged.
        /// </summary>
        private string CreateWhereClause(DataFilter info)
        {
            // For a plain name with no matching property this is null, and the builders below
            // dereference it, so FieldName must name a property of RecordType.
            var props = GetFieldPropertyInfo(info.FieldName, RecordType);
            // Works on a clone so the escaping on the next line never rewrites the caller's
            // Values.
            info = info.Clone();
            info.Values = info.Values?.Select(v => v is string text ? EscapeLiteral(text) : v).ToList();

            // Builders that take info.Values[0] need at least one value, and Between needs two; an
            // empty list makes those cases throw when indexing.
            switch (info.Operator)
            {
                // Contains gets the whole list, so several values produce either an OR of
                // substring tests or a single In list.
                case FilterOperator.Contains:
                {
                    var whereClause = CreateContainsClause(props, info.Values);
                    return whereClause;
                }
                // ColumnDisplayType is passed on so date columns can be compared by day instead of
                // by minute.
                case FilterOperator.Equals:
                {
                    var whereClause = CreateEqualsClause(props, info.Values, info.ColumnDisplayType);
                    return whereClause;
                }
                case FilterOperator.NotEqual:
                {
                    var whereClause = CreateNotEqualsClause(props, info.Values, info.ColumnDisplayType);
                    return whereClause;
                }
                case FilterOperator.IsNull:
                {
                    var whereClause = CreateIsNullClause(props);
                    return whereClause;
                }
                case FilterOperator.IsNotNull:
                {
                    var whereClause = CreateIsNotNullClause(props);
                    return whereClause;
                }
                // Only the first value is used, so DoesNotContain with several values tests just
                // one.
                case FilterOperator.DoesNotContain:
                {
                    var whereClause = CreateNotContainsClause(props, info.Values[0].ToString());
                    return whereClause;
                }
                case FilterOperator.Between:
                {
                    // Both bounds go through ToString, so DateTime values are rendered in the
                    // current culture and re-parsed by the builder.
                    var whereClause = CreateBetweenClause(props, info.Values[0].ToString(),info.Values[1].ToString());
                    return whereClause;
                }
                case FilterOperator.StartWith:
                {
                    // StartWith passes every value and ORs the tests, while EndWith below uses
                    // only the first value.
                    var whereClause = CreateStartsWithClause(props, info.Values);
                    return whereClause;
                }
                case FilterOperator.EndWith:
                {
                    var whereClause = CreateEndsWithClause(props, info.Values[0].ToString());
                    return whereClause;
                }
                case FilterOperator.Greater:
                {
                    var whereClause = CreateGreaterClause(props, info.Values[0].ToString(), info.ColumnDisplayType);
                    return whereClause;
                }
                case FilterOperator.GreaterEquals:
                {
                    var whereClause = CreateGreaterEqualClause(props, info.Values[0].ToString(), info.ColumnDisplayType);
                    return whereClause;
                }
                case FilterOperator.Less:
                {
                    var whereClause = CreateLessClause(props, info.Values[0].ToString(), info.ColumnDisplayType);
                    return whereClause;
                }
                case FilterOperator.LessEquals:
                {
                    var whereClause = CreateLessEqualClause(props, info.Values[0].ToString(), info.ColumnDisplayType);
                    return whereClause;
                }
                // Includes treats Int32 fields specially and sends other types through the
                // Contains builder.
                case FilterOperator.Includes:
                {
                    var whereClause = CreateIncludesClause(props, info.Values);
                    return whereClause;
                }
                case FilterOperator.IncludesString:
                {
                    var whereClause = CreateIncludesStringClause(props, info.Values);
                    return whereClause;

                }
                // NotStartWith, like StartWith, builds one test per value and joins them with OR.
                case FilterOperator.NotStartWith:
                {
                    var whereClause = CreateNotStartsWithClause(props, info.Values);
                    return whereClause;
                }
                case FilterOperator.NotEndWith:
                {
                    var whereClause = CreateNotEndsWithClause(props, info.Values[0].ToString());
                    return whereClause;
                }
                default:
                    // Operators with no case above produce this literal text instead of a clause.
                    var defaultWhereClause = "Nothing";
                    return defaultWhereClause;

            }
        }

        /// <summary>
        /// Builds one test per value through the handleWhereClause lambda and ORs them, except
        /// where the lambda turns all values into one In list and stops the loop early through the
        /// iterate flag.
        /// </summary>
        private string CreateContainsClause(List<PropertyInfo> props, List<Object> values)
        {
            // Shared with the lambda; it flips to false only when the first value already produced
            // an In list that covers every value.
            bool iterate = true;
            Func<string, string> handleWhereClause = (value) =>
            {
                string whereClauseString = "";
                // More than one resolved property means a dotted path; only props[0] (the parent)
                // and props[1] (the child) are used.
                if (props.Count(x => x != null) > 1)
                {
                    // A parent typed as a collection other than string is searched with Any, where
                    // it stands for each element.
                    if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(string))
                    {
                        // Example: field Tags.Name with value Ab gives Tags.Any(it.Name != null &&
                        // it.Name.ToString().ToLower().Contains("ab")).
                        whereClauseString = props[0].Name + ".Any(it." + props[1].Name + " != null && it." + props[1].Name + ".ToString().ToLower().Contains(\"" + value.ToLower() + "\"))";
                    }
                    else
                    {
                        // For a single parent object the child is compared as text without
                        // lowering either side, so this branch keeps the value's case.
                        whereClauseString = "(" + props[0].Name + "." + props[1].Name + " != null && " + props[0].Name + "." + props[1].Name + ".ToString().Contains(\"" + value + "\"))";
                    }
                }
                else if (props.Count(x => x != null) == 1)
                {
                    PropertyInfo property = props.First();
                    var fieldName = property.Name;
                    // Type.ToString gives names such as System.Int32 or
                    // System.Nullable`1[System.DateTime], which the case labels below match
                    // exactly.
                    var propType = property.PropertyType.ToString();

                    switch (propType)
                    {
                        case "System.String":
                            // With several values a string field is matched exactly against all of
                            // them at once, e.g. values a and b give (Name In ("a","b"));
                            // Cast<string> requires every value to be a string.
                            if (values.Count > 1)
                            {
                                iterate = false;
                                whereClauseString = "(" + fieldName + " In (\"" + string.Join("\",\"", values.Cast<string>().ToArray()) + "\"))";
                            }
                            else
                            {
                                // A single value becomes a case-insensitive substring test, and
                                // rows with a null field are excluded.
                                whereClauseString = "(" + fieldName + " != null && " + fieldName + ".ToLower().Contains(\"" + value.ToLower() + "\"))";
                            }
                            break;
                        case "System.DateTime":
                            DateTime dateValue;
                            // Parsing uses the current culture; a value that does not parse leaves
                            // the clause empty, and the loop drops it from the OR list.
                            if (DateTime.TryParse(value, out dateValue))
                            {
                                // A parsed time of Unspecified or Local kind is shifted to UTC
                                // before the day is taken: 01:00 local in a zone two hours ahead
                                // of UTC becomes 23:00 UTC on the previous day.
                                dateValue = dateValue.ToUniversalTime();
                                var whereVal = $"DateTime({dateValue.Year},{dateValue.Month},{dateValue.Day})";
                                // Compares only the calendar day of the field, so any time on that
                                // day matches.
                                whereClauseString = $"{fieldName}.Date == {whereVal}";
                            }
                            break;
                        case "System.Nullable`1[System.DateTime]":
                            DateTime nullableDateValue;
                            if (DateTime.TryParse(value, out nullableDateValue))
                            {
                                nullableDateValue = nullableDateValue.ToUniversalTime();
                                var whereVal = $"DateTime({nullableDateValue.Year},{nullableDateValue.Month},{nullableDateValue.Day})";
                                // The null test comes first so .Value is read only on rows that
                                // have a date.
                                whereClauseString = $"({fieldName} != null AND {fieldName}.Value.Date == {whereVal})";
                            }
                            break;
                        case "System.Int32":
                        case "System.Boolean":
                            // Numbers and booleans are compared as lowered text, so 1 also matches
                            // 10 and 21, and true matches True.
                            whereClauseString = $"({fieldName}.ToString().ToLower().Contains(\"{value.ToLower()}\"))";
                            break;
                        case "System.Nullable`1[System.Int32]":
                        case "System.Nullable`1[System.Boolean]":
                            whereClauseString = $"({fieldName} != null && {fieldName}.ToString().ToLower().Contains(\"{value.ToLower()}\"))";
                            break;
                        // Both string-collection shapes match when any non-null element contains
                        // the value without regard to case.
                        case "System.Collections.Generic.IEnumerable`1[System.String]":
                        case "System.Collections.Generic.List`1[System.String]":
                            whereClauseString = $"({props[0].Name} != null && {props[0].Name}.Any(it != null && it.ToString().ToLower().Contains(\"{value.ToLower()}\")))";
                            break;
                        default:
                            // For other types, several values become an unquoted In list built
                            // from each value's own ToString, e.g. 1.5 and 2 give (Price In
                            // (1.5,2)).
                            if (values.Count > 1)
                            {
                                iterate = false;
                                whereClauseString = "(" + fieldName + " In (" + string.Join(",", values) + "))";
                            }
                            else
                            {
                                // A single value on an unlisted type yields no clause, so it adds
                                // nothing to the OR list.
                                whereClauseString = "";
                                break;
                            }
                            break;

                    }
                }

                return whereClauseString;
            };

            List<string> result = new List<string>();
            foreach (var o in values)
            {
                // Each value is passed to the lambda as text; a null element in values throws
                // here.
                var handledValue = handleWhereClause(o.ToString());
                if (!string.IsNullOrEmpty(handledValue))
                {
                    result.Add(handledValue);
                }

                // When the first call has produced an In list, that list already covers every
                // value, so it is returned as is and the remaining values are not visited.
                if (!iterate)
                {
                    return handledValue;
                }
            }

            // Example: values ab and cd on a string field with one value each would join as
            // (test-ab OR test-cd); if every value produced nothing, the builder returns an empty
            // string.
            if (result.Any())
            {
                return "(" + String.Join(" OR ", result) + ")";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Chooses a clause from the resolved property count, the field name, the declared type and
        /// the column display type; columnType is ColumnDisplayType, where System.DateOnly compares
        /// by .Date and System.Date uses a 24-hour window.
        /// </summary>
        private string CreateEqualsClause(List<PropertyInfo> props, List<Object> values, string columnType = null)
        {
            if (props.Count(x => x != null) > 1)
            {
                // On a dotted path several values become an exact In list on the child, with no
                // case folding; Cast<string> requires string values.
                if (values.Count() > 1)
                {
                    if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(string))
                    {
                        return  props[0].Name + ".Any(it." + props[1].Name + " In (\"" + String.Join("\",\"", new List<string>(values.Cast<string>())) + "\"))";
                    }
                    else
                    {
                        return  "(" + props[0].Name + "." + props[1].Name + " In (\"" + String.Join("\",\"", new List<string>(values.Cast<string>())) + "\"))";
                    }
                }
                else
                {
                    if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(string))
                    {
                        // A single value on a collection parent matches when any element's child
                        // equals it without regard to case.
                        return $"{props[0].Name}.Any(it.{props[1].Name} != null && it.{props[1].Name}.ToLower() == \"{values[0].ToString().ToLower()}\")";
                    }
                    else
                    {
                        return $"({props[0].Name}.{props[1].Name} != null && {props[0].Name}.{props[1].Name}.ToLower() == \"{values[0].ToString().ToLower()}\")";
                    }
                }
            }

            if (props.Count(x => x != null) == 1)
            {
                PropertyInfo property = props.First();
                var fieldName = property.Name;
                var propType = property.PropertyType.ToString();

                // Any field whose name contains dateofbirth, in any case, is read through
                // Convert.ToDateTime and matched by day, whatever its declared type is.
                if (fieldName.ToLower().Contains("dateofbirth"))
                {
                    fieldName = $"Convert.ToDateTime({fieldName})";
                    DateTime dob;
                    if (DateTime.TryParse(values[0].ToString(), out dob))
                    {
                        dob = dob.ToUniversalTime();
                        var whereVal = $"DateTime({dob.Year},{dob.Month},{dob.Day})";
                        return $"{fieldName} == {whereVal}";
                    }

                    // A date-of-birth value that does not parse gives an empty clause.
                    return "";
                }

                switch (propType)
                {
                    case "System.String":
                        if (values.Count() > 1)
                        {
                            // Several values on a string field are matched exactly and with case
                            // kept, through an In list.
                            return "(" + fieldName + " In (\"" + String.Join("\",\"", new List<string>(values.Cast<string>())) + "\"))";
                        }
                        else
                        {
                            var equalsValue = values[0].ToString().ToLower();
                            // An empty value is written as String.Empty rather than two quotes,
                            // because the final fold in ConvertToWhereClause would collapse ""
                            // into one quote. Example: "" gives (Name != null && Name.ToLower() ==
                            // String.Empty).
                            return "(" + fieldName + " != null && " + fieldName + ".ToLower() == " + (equalsValue.Length == 0 ? "String.Empty" : "\"" + equalsValue + "\"") + ")";
                        }
                    case "System.Nullable`1[System.DateTime]":
                        DateTime nullableDateVal;
                        if (DateTime.TryParse(values[0].ToString(), out nullableDateVal))
                        {
                            // Converted to UTC like the other date paths, so a local value can
                            // move to the previous or next UTC day.
                            nullableDateVal = nullableDateVal.ToUniversalTime();
                            string nullableDateValString = this.DateTimeToQuery(nullableDateVal);
                            // Without a display type the match is a one-minute window starting at
                            // the parsed time with seconds dropped: 10:30:45 gives a lower bound
                            // of 10:30 and an upper bound of 10:31, the upper bound excluded.
                            string nullableDateValString2 = this.DateTimeToQuery(nullableDateVal.AddMinutes(1));

                            // DateOnly columns compare only the date part, written as a
                            // year-month-day literal with no time.
                            if (columnType == "System.DateOnly")
                            {
                                nullableDateValString = $"DateTime(\"{nullableDateVal.Year}-{nullableDateVal.Month}-{nullableDateVal.Day}\")";
                                return $"{fieldName} != null AND {fieldName}.Value.Date == {nullableDateValString}";
                            }

                            if (columnType == "System.Date")
                            {
                                nullableDateValString = this.DateTimeToQuery(nullableDateVal);
                                var nullableDateValString3 = this.DateTimeToQuery(nullableDateVal.AddDays(1));
                                // System.Date gives a 24-hour window starting at the converted
                                // instant, not at midnight, so a value parsed as local midnight
                                // starts the window at that instant in UTC.
                                return $"{fieldName} != null AND {fieldName}.Value >= {nullableDateValString} AND {fieldName}.Value < {nullableDateValString3}";

                            }
                            
                            return "(" + fieldName + " >= " + nullableDateValString + " AND " + fieldName + " < " + nullableDateValString2 + ")";
                        }

                        return "";
                    case "System.DateTime":
                        DateTime dateVal;
                        // The DateTime path mirrors the nullable one, except that the DateOnly
                        // test reads .Date directly instead of .Value.Date.
                        if (DateTime.TryParse(values[0].ToString(), out dateVal))
                        {
                            dateVal = dateVal.ToUniversalTime();
                            var datevalquery = this.DateTimeToQuery(dateVal);
                            var datevalquery2 = this.DateTimeToQuery(dateVal.AddMinutes(1));

                            if (columnType == "System.DateOnly")
                            {
                                datevalquery = $"DateTime(\"{dateVal.Year}-{dateVal.Month}-{dateVal.Day}\")";
                                return $"({fieldName} != null AND {fieldName}.Date == {datevalquery})";
                            }

                            if (columnType == "System.Date")
                            {
                                datevalquery = this.DateTimeToQuery(dateVal);
                                var datevalquery3 = this.DateTimeToQuery(dateVal.AddDays(1));
                                return $"{fieldName} >= {datevalquery} AND {fieldName} < {datevalquery3}";
                            }

                            return "(" + fieldName + " >= " + datevalquery + " AND " + fieldName + " < " + datevalquery2 + ")";
                        }
                        return "";
                    case "System.Collections.Generic.List`1[System.String]":
                        // Each value is turned into quoted text with Convert.ToString, which
                        // returns an empty string for null.
                        var valueQuery = "(\"" + string.Join("\",\"", values.Select(o => Convert.ToString(o))) + "\")";
                        // The list must hold exactly as many items as there are values, and every
                        // item must be one of them. Example: values a and b give (Tags != null &&
                        // Tags.Count == 2 && Tags.All(it In ("a","b"))), which also matches a list
                        // holding a twice.
                        return string.Format("({0} != null && {1}.Count == {2} && {3}.All(it In {4}))", props[0].Name, props[0].Name, values.Count, props[0].Name, valueQuery);
                    default:
                        // Other types are compared with a quoted literal of the value's text, e.g.
                        // an Int32 value 5 gives (Age == "5").
                        return $"({fieldName} == \"{values[0]}\")";

                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// The format has no leading zeros, drops seconds and has two spaces between date and time;
        /// in a .NET custom format the colon stands for the current culture's time separator.
        /// Example: 09:05:30 renders its time part as 9:5.
        /// </summary>
        private string DateTimeToQuery(DateTime dateTime)
        {
            var returnVal = $"DateTime(\"{dateTime:yyyy-M-d  H:m}\")";
            return returnVal;
        }

        /// <summary>
        /// A string value as it stands inside a quoted literal; a quote becomes \u0022, which the folding of
        /// "" in ConvertToWhereClause leaves whole.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value.Replace("\\", "\\\\").Replace("\"", "\\u0022");
        }

        /// <summary>
        /// Mirrors CreateEqualsClause with the tests negated; on a dotted path only the first value
        /// is used, and null fields or children are excluded by their != null guard.
        /// </summary>
        private string CreateNotEqualsClause(List<PropertyInfo> props, List<Object> values, string columnType)
        {
            if (props.Count(x => x != null) > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(string))
                {
                    // On a collection parent this holds when any element has a non-null child that
                    // differs from the value, ignoring case.
                    return $"{props[0].Name}.Any(it.{props[1].Name} != null && it.{props[1].Name}.ToLower() != \"{values[0].ToString().ToLower()}\")";
                }
                else
                {
                    return $"({props[0].Name}.{props[1].Name} != null && {props[0].Name}.{props[1].Name}.ToLower() != \"{values[0].ToString().ToLower()}\")";
                }
            }

            else if (props.Count(x => x != null) == 1)
            {
                PropertyInfo property = props.First();
                var fieldName = property.Name;

                // Several values become a Not In list before any type or name checks, so this
                // shape is used for every declared type; Cast<string> requires string values.
                if (values.Count() > 1)
                {
                    return fieldName + " Not In (\"" + String.Join("\",\"", new List<string>(values.Cast<string>())) + "\")";
                }

                // Date-of-birth fields are compared by day through Convert.ToDateTime, as in
                // CreateEqualsClause.
                if (fieldName.ToLower().Contains("dateofbirth"))
                {
                    fieldName = $"Convert.ToDateTime({fieldName})";
                    DateTime dob;
                    if (DateTime.TryParse(values[0].ToString(), out dob))
                    {
                        dob = dob.ToUniversalTime();
                        var whereVal = $"DateTime({dob.Year},{dob.Month},{dob.Day})";
                        return $"{fieldName} != {whereVal}";
                    }

                    return "";
                }

                var propType = property.PropertyType.ToString();

                switch (propType)
                {
                    case "System.String":
                        // Compares without regard to case; rows whose field is null do not match.
                        return fieldName + " != null && " + fieldName + ".ToLower() != " + "\"" + values[0].ToString().ToLower() + "\"";
                    case "System.DateTime":
                        DateTime dateVal;
                        if (DateTime.TryParse(values[0].ToString(), out dateVal))
                        {
                            dateVal = dateVal.ToUniversalTime();
                            // Without a display type the comparison is against a literal at minute
                            // precision, built here with a single space rather than through
                            // DateTimeToQuery.
                            string dateValString = $"DateTime(\"{dateVal.Year}-{dateVal.Month}-{dateVal.Day} {dateVal.Hour}:{dateVal.Minute}\")";

                            if (columnType == "System.DateOnly")
                            {
                                dateValString = $"DateTime(\"{dateVal.Year}-{dateVal.Month}-{dateVal.Day}\")";
                                return $"{fieldName} != null AND {fieldName}.Date != {dateValString}";
                            }

                            if (columnType == "System.Date")
                            {
                                dateValString = this.DateTimeToQuery(dateVal);
                                var dateValString2 = this.DateTimeToQuery(dateVal.AddDays(1));
                                // For System.Date the field must fall outside the 24-hour window
                                // that starts at the converted instant.
                                return $"({fieldName} < {dateValString} OR {fieldName} >= {dateValString2})";
                            }


                            return fieldName + " != " + dateValString;
                        }
                        return "";
                    case "System.Nullable`1[System.DateTime]":
                        DateTime nullableDateVal;
                        if (DateTime.TryParse(values[0].ToString(), out nullableDateVal))
                        {
                            nullableDateVal = nullableDateVal.ToUniversalTime();
                            string nullableDateValString = $"DateTime(\"{nullableDateVal.Year}-{nullableDateVal.Month}-{nullableDateVal.Day} {nullableDateVal.Hour}:{nullableDateVal.Minute}\")";

                            if (columnType == "System.DateOnly")
                            {
                                nullableDateValString = $"DateTime(\"{nullableDateVal.Year}-{nullableDateVal.Month}-{nullableDateVal.Day}\")";
                                return $"{fieldName} != null AND {fieldName}.Value.Date != {nullableDateValString}";
                            }

                            if (columnType == "System.Date")
                            {
                                nullableDateValString = this.DateTimeToQuery(nullableDateVal);
                                var nullableDateValString2 = this.DateTimeToQuery(nullableDateVal.AddDays(1));
                                // The null test keeps rows without a date out of the result before
                                // .Value is read.
                                return $"{fieldName} != null AND ({fieldName}.Value < {nullableDateValString} OR {fieldName}.Value >= {nullableDateValString2})";
                            }

                            return fieldName + " != " + nullableDateValString;
                        }
                        return "";
                    default:
                        // Other types are compared as lowered text, e.g. an Int32 field with value
                        // 5 gives Age != null && Age.ToString().ToLower() != "5".
                        return fieldName + " != null && " + fieldName + ".ToString().ToLower() != " + "\"" + values[0].ToString().ToLower() + "\"";

                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Uses only the resolved properties, not Values; a collection parent matches when any
        /// element's child is null.
        /// </summary>
        private string CreateIsNullClause(List<PropertyInfo> props)
        {
            if (props.Count(x => x != null) > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(string))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + " == null)";
                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + " == null)";
                }
            }
            else
            {
                // Reads props[0], so at least one resolved property is needed; an empty list from
                // ParseDotNotation throws here.
                return "(" + props[0].Name + " == null)";
            }
        }

        /// <summary>
        /// Negated form of CreateIsNullClause with the same branch structure and the same need for
        /// at least one resolved property.
        /// </summary>
        private string CreateIsNotNullClause(List<PropertyInfo> props)
        {
            if (props.Count(x => x != null) > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(string))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + " != null)";
                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + " != null)";
                }
            }
            else
            {
                return "(" + props[0].Name + " != null)";
            }
        }

        /// <summary>
        /// Takes a single value; a dotted path tests the child, with a collection parent matching
        /// when any element's child is null or lacks the value.
        /// </summary>
        private string CreateNotContainsClause(List<PropertyInfo> props, string value)
        {
            if (props.Count(x => x != null) > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(string))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + " == null || !it." + props[1].Name + ".ToLower().Contains(\"" + value + "\"))";
                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + " == null || !" + props[0].Name + "." + props[1].Name + ".Contains(\"" + value + "\"))";
                }
            }
            else if (props.Count(x => x != null) == 1)
            {
                PropertyInfo property = props.First();
                var fieldName = property.Name;
                var propType = property.PropertyType.ToString();

                switch (propType)
                {
                    case "System.String":
                        // A null field counts as not containing the value; otherwise the test
                        // ignores case on both sides.
                        return $"({fieldName} == null OR ({fieldName} != null && !{fieldName}.ToLower().Contains(\"{value.ToLower()}\")))";
                    case "System.DateTime":
                        DateTime dateValue;
                        // Parsed without the UTC conversion the other date branches apply, and
                        // compared by calendar day.
                        if (DateTime.TryParse(value, out dateValue))
                        {
                            var whereVal = $"DateTime({dateValue.Year},{dateValue.Month},{dateValue.Day})";
                            return $"{fieldName} != {whereVal}";
                        }
                        return "";
                    default:
                        // Other types compare their lowered text, and a null field also matches.
                        return $"({fieldName} == null ||  !{fieldName}.ToString().ToLower().Contains(\"{value.ToLower()}\"))";

                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Uses only props[0], so on a dotted path the range applies to the first segment's
        /// property; both bounds arrive as text.
        /// </summary>
        private string CreateBetweenClause(List<PropertyInfo> props, string valueLeft, string valueRight)
        {
            var fieldName = props[0].Name;

            if (fieldName.ToLower().Contains("dateofbirth"))
            {
                // One empty bound makes the range open-ended: an empty left bound gives <= right,
                // an empty right bound gives >= left.
                if (string.IsNullOrEmpty(valueLeft) || string.IsNullOrEmpty(valueRight))
                {
                    var date = string.IsNullOrEmpty(valueLeft) ? valueRight : valueLeft;
                    var type = string.IsNullOrEmpty(valueLeft) ? "<=" : ">=";
                    DateTime dob;
                    if (!DateTime.TryParse(date, out dob))
                    {
                        return "";
                    }

                    dob = dob.ToUniversalTime();
                    var whereVal = $"DateTime({dob.Year},{dob.Month},{dob.Day})";
                    // The clause starts with a space and also requires the field to be a non-empty
                    // string before converting it.
                    return $" !string.IsNullOrEmpty({fieldName}) AND Convert.ToDateTime({fieldName}) {type} {whereVal}";
                }

                DateTime dateRight;
                DateTime dateLeft;
                if (DateTime.TryParse(valueLeft, out dateLeft) && DateTime.TryParse(valueRight, out dateRight))
                {
                    dateLeft = dateLeft.ToUniversalTime();
                    dateRight = dateRight.ToUniversalTime();
                    var leftVal = $"DateTime({dateLeft.Year},{dateLeft.Month},{dateLeft.Day})";
                    var rightVal = $"DateTime({dateRight.Year},{dateRight.Month},{dateRight.Day})";

                    // Both ends are compared by day and both are included.
                    return $"Convert.ToDateTime({fieldName}) >= {leftVal} AND Convert.ToDateTime({fieldName}) <= {rightVal}";
                }

                return "";
            }

            var propType = props[0].PropertyType.ToString();
            switch (propType)
            {
                case "System.String":
                    // Strings are compared as lowered text, both ends included, e.g. a and m keep
                    // values from a up to m.
                    return fieldName + " != null AND " + fieldName + ".ToString().ToLower() >= \"" + valueLeft.ToLower() + "\" AND " + fieldName + ".ToString().ToLower() <= \"" + valueRight.ToLower() + "\"";
                case "System.Nullable`1[System.DateTime]":
                case "System.DateTime":

                    // Dates take the same open-ended rule: an empty side drops that bound and the
                    // other side is compared at minute precision.
                    if (string.IsNullOrEmpty(valueLeft) || string.IsNullOrEmpty(valueRight))
                    {
                        var date = string.IsNullOrEmpty(valueLeft) ? valueRight : valueLeft;
                        DateTime parsedDate;
                        if (!DateTime.TryParse(date, out parsedDate))
                        {
                            return "";
                        }

                        parsedDate = parsedDate.ToUniversalTime();
                        var whereVal = this.DateTimeToQuery(parsedDate);
                        if (!string.IsNullOrEmpty(valueLeft))
                        {
                            return $"{fieldName} >= {whereVal}";
                        }
                        else
                        {
                            return $"{fieldName} <= {whereVal}";
                        }

                    }

                    DateTime betweenLeftDate;
                    DateTime betweenRightDate;
                    if (DateTime.TryParse(valueLeft, out betweenLeftDate) && DateTime.TryParse(valueRight, out betweenRightDate))
                    {
                        betweenLeftDate = betweenLeftDate.ToUniversalTime();
                        betweenRightDate = betweenRightDate.ToUniversalTime();

                        var valueLeftVal = this.DateTimeToQuery(betweenLeftDate);
                        var valueRightVal = this.DateTimeToQuery(betweenRightDate);
                        // Both bounds are included, at minute precision after UTC conversion; if
                        // either side does not parse the clause is empty.
                        return $"{fieldName} >= {valueLeftVal} AND {fieldName} <= {valueRightVal}";
                    }
                    return "";
                default:
                    // Other types are written unquoted, e.g. 18 and 65 give Age != null AND Age >=
                    // 18 AND Age <= 65.
                    return fieldName + " != null AND " + fieldName + " >= " + valueLeft + " AND " + fieldName + " <= " + valueRight.ToLower();

            }
        }

        /// <summary>
        /// Builds one prefix test per value and ORs them, skipping values that produce no clause;
        /// an empty result returns an empty string.
        /// </summary>
        private string CreateStartsWithClause(List<PropertyInfo> props, List<Object> values)
        {
            Func<string, string> handleWhereClause = (value) =>
            {
                string whereClauseString = "";
                if (props.Count(x => x != null) > 1)
                {
                    if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(string))
                    {
                        // On a collection parent the child is lowered and compared with the value
                        // as given, and a match on any element is enough.
                        whereClauseString = props[0].Name + ".Any(it." + props[1].Name + " != null && it." + props[1].Name + ".ToLower().StartsWith(\"" + value + "\"))";
                    }
                    else
                    {
                        // On a single parent object neither side is lowered, so the prefix match
                        // keeps case.
                        whereClauseString = "(" + props[0].Name + "." + props[1].Name + " != null && " + props[0].Name + "." + props[1].Name + ".StartsWith(\"" + value + "\"))";
                    }
                }
                else if (props.Count(x => x != null) == 1)
                {
                    PropertyInfo property = props.First();
                    var fieldName = property.Name;
                    var propType = property.PropertyType.ToString();

                    if (propType == "System.String")
                    {
                        // A single string field lowers both sides, e.g. value Ab gives Name !=
                        // null && Name.ToLower().StartsWith("ab").
                        whereClauseString = fieldName + " != null" + " && " + fieldName + ".ToLower().StartsWith(\"" + value.ToLower() + "\")";
                    }
                    else
                    {
                        // Non-string fields are compared through their text, e.g. Int32 value 12
                        // matches 12 and 123.
                        whereClauseString = fieldName + " != null" + " && " + fieldName + ".ToString().ToLower().StartsWith(\"" + value.ToLower() + "\")";
                    }
                }

                return whereClauseString;
            };

            List<string> result = new List<string>();            
            
            foreach (var o in values)
            {
                var handledValue = handleWhereClause(o.ToString());

                if (!string.IsNullOrEmpty(handledValue))
                {
                    result.Add(handledValue);
                }
            }

            if (result.Any())
            {
                return "(" + String.Join(" OR ", result) + ")";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Negated form of CreateStartsWithClause: a null field or child counts as not starting
        /// with the value, and the per-value tests are still joined with OR.
        /// </summary>
        private string CreateNotStartsWithClause(List<PropertyInfo> props, List<Object> values)
        {
            Func<string, string> handleWhereClause = (value) =>
                    {
                        string whereClauseString = "";
                        if (props.Count(x => x != null) > 1)
                        {
                            if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(string))
                            {
                                whereClauseString = props[0].Name + ".Any(it." + props[1].Name + " == null || !it." + props[1].Name + ".ToLower().StartsWith(\"" + value + "\"))";
                            }
                            else
                            {
                                whereClauseString = "(" + props[0].Name + "." + props[1].Name + " == null || !" + props[0].Name + "." + props[1].Name + ".StartsWith(\"" + value + "\"))";
                            }
                        }
                        else if (props.Count(x => x != null) == 1)
                        {
                            PropertyInfo property = props.First();
                            var fieldName = property.Name;
                            var propType = property.PropertyType.ToString();

                            if (propType == "System.String")
                            {
                                // Example: values a and b give ((Name == null ||
                                // !Name.ToLower().StartsWith("a")) OR (Name == null ||
                                // !Name.ToLower().StartsWith("b"))).
                                whereClauseString = "(" + fieldName + " == null || !" + fieldName + ".ToLower().StartsWith(\"" + value.ToLower() + "\"))";

                            }
                            else
                            {
                                whereClauseString = "(" + fieldName + " == null || !" + fieldName + ".ToString().ToLower().StartsWith(\"" + value.ToLower() + "\"))";

                            }

                        }

                        return whereClauseString;
                    };

            List<string> result = new List<string>();
            
            foreach (var o in values)
            {
                var handledValue = handleWhereClause(o.ToString());

                if (!string.IsNullOrEmpty(handledValue))
                {
                    result.Add(handledValue);
                }
            }

            if (result.Any())
            {
                return "(" + String.Join(" OR ", result) + ")";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Takes one value; the branch structure and case handling follow CreateStartsWithClause
        /// with EndsWith in place of StartsWith.
        /// </summary>
        private string CreateEndsWithClause(List<PropertyInfo> props, string value)
        {
            if (props.Count(x => x != null) > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(string))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + " != null && it." + props[1].Name + ".ToLower().EndsWith(\"" + value + "\"))";
                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + " != null && " + props[0].Name + "." + props[1].Name + ".EndsWith(\"" + value + "\"))";
                }
            }
            else if (props.Count(x => x != null) == 1)
            {
                PropertyInfo property = props.First();
                var fieldName = property.Name;
                var propType = property.PropertyType.ToString();

                if (propType == "System.String")
                {
                    return fieldName + " != null" + " && " + fieldName + ".ToLower().EndsWith(\"" + value.ToLower() + "\")";
                }
                else
                {
                    return fieldName + " != null" + " && " + fieldName + ".ToString().ToLower().EndsWith(\"" + value.ToLower() + "\")";
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Negated suffix test on one value; a null field or child also matches.
        /// </summary>
        private string CreateNotEndsWithClause(List<PropertyInfo> props, string value)
        {
            if (props.Count(x => x != null) > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(string))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + " == null || !it." + props[1].Name + ".ToLower().EndsWith(\"" + value + "\"))";

                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + " == null || !" + props[0].Name + "." + props[1].Name + ".EndsWith(\"" + value + "\"))";
                }
            }
            else if (props.Count(x => x != null) == 1)
            {
                PropertyInfo property = props.First();
                var fieldName = property.Name;
                var propType = property.PropertyType.ToString();
                if (propType == "System.String")
                {
                    return "(" + fieldName + " == null || !" + fieldName + ".ToLower().EndsWith(\"" + value.ToLower() + "\"))";
                }
                else
                {
                    return "(" + fieldName + " == null || !" + fieldName + ".ToString().ToLower().EndsWith(\"" + value.ToLower() + "\"))";
                }

            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Takes one value; a dotted path compares the child with a quoted literal of the value as
        /// given.
        /// </summary>
        private string CreateGreaterClause(List<PropertyInfo> props, string value, string columnType)
        {
            if (props.Count(x => x != null) > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(string))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + " > \"" + value + "\")";
                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + " > \"" + value + "\")";
                }
            }
            else if (props.Count(x => x != null) == 1)
            {
                PropertyInfo property = props.First();
                var fieldName = property.Name;
                // The Convert.ToDateTime wrapping only changes the text of the left side; the
                // branch below is still chosen by the declared type.
                if (fieldName.ToLower().Contains("dateofbirth"))
                {
                    fieldName = $"Convert.ToDateTime({fieldName})";
                }

                var propType = property.PropertyType.ToString();

                switch (propType)
                {
                    case "System.String":
                        // The string literal is lowered while the field is compared as stored.
                        return fieldName + " > " + "\"" + value.ToLower() + "\"";
                    case "System.DateTime":
                        DateTime dateVal;
                        if (DateTime.TryParse(value, out dateVal))
                        {
                            dateVal = dateVal.ToUniversalTime();

                            if (columnType == "System.DateOnly")
                            {
                                var dateValString = $"DateTime(\"{dateVal.Year}-{dateVal.Month}-{dateVal.Day}\")";
                                // DateOnly columns compare the date part alone, so any time on a
                                // later day matches.
                                return $"{fieldName}.Date > {dateValString}";
                            }

                            // Without a display type the field must be later than the converted
                            // time at minute precision.
                            return $"{fieldName} > DateTime(\"{dateVal.Year}-{dateVal.Month}-{dateVal.Day} {dateVal.Hour}:{dateVal.Minute}\")";
                        }
                        return "";
                    case "System.Nullable`1[System.DateTime]":
                        DateTime nullableDateVal;
                        if (DateTime.TryParse(value, out nullableDateVal))
                        {
                            nullableDateVal = nullableDateVal.ToUniversalTime();

                            if (columnType == "System.DateOnly")
                            {
                                var dateValString = $"DateTime(\"{nullableDateVal.Year}-{nullableDateVal.Month}-{nullableDateVal.Day}\")";
                                return $"{fieldName} != null AND {fieldName}.Value.Date > {dateValString}";
                            }

                            if (columnType == "System.Date")
                            {
                                // For System.Date the threshold is one day after the converted
                                // instant, so the whole 24 hours starting at that instant are
                                // excluded.
                                var dateValString2 = this.DateTimeToQuery(nullableDateVal.AddDays(1));
                                return $"{fieldName} != null AND {fieldName}.Value > {dateValString2}";
                            }

                            return fieldName + " != null AND " + fieldName + ".Value > " + this.DateTimeToQuery(nullableDateVal);
                        }
                        return "";
                    default:
                        // Other types are compared unquoted, e.g. Age with 18 gives Age > 18.
                        return fieldName + " > " + value.ToLower();

                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Follows CreateGreaterClause with &gt;=; there is no System.Date branch here, so that
        /// display type falls through to the minute-precision comparison.
        /// </summary>
        private string CreateGreaterEqualClause(List<PropertyInfo> props, string value, string columnType)
        {
            if (props.Count(x => x != null) > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(string))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + " >= \"" + value + "\")";
                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + " >= \"" + value + "\")";
                }
            }
            else if (props.Count(x => x != null) == 1)
            {
                PropertyInfo property = props.First();
                var fieldName = property.Name;

                if(fieldName.ToLower().Contains("dateofbirth"))
                {
                    fieldName = $"Convert.ToDateTime({fieldName})";
                }

                var propType = property.PropertyType.ToString();

                switch (propType)
                {
                    case "System.String":
                        return fieldName + " >= " + "\"" + value.ToLower() + "\"";
                    case "System.DateTime":
                        DateTime dateVal;
                        if (DateTime.TryParse(value, out dateVal))
                        {
                            dateVal = dateVal.ToUniversalTime();

                            if (columnType == "System.DateOnly")
                            {
                                var dateValString = $"DateTime(\"{dateVal.Year}-{dateVal.Month}-{dateVal.Day}\")";
                                return $"{fieldName}.Date >= {dateValString}";
                            }
                            
                            return fieldName + " >= " + this.DateTimeToQuery(dateVal);
                        }
                        return "";
                    case "System.Nullable`1[System.DateTime]":
                        DateTime nullableDateVal;
                        if (DateTime.TryParse(value, out nullableDateVal))
                        {
                            nullableDateVal = nullableDateVal.ToUniversalTime();

                            if (columnType == "System.DateOnly")
                            {
                                var dateValString = $"DateTime(\"{nullableDateVal.Year}-{nullableDateVal.Month}-{nullableDateVal.Day}\")";
                                return $"{fieldName} != null AND {fieldName}.Value.Date >= {dateValString}";
                            }

                            // The null test comes first so .Value is read only on rows that have a
                            // date.
                            return fieldName + " != null AND " + fieldName + ".Value >= " + this.DateTimeToQuery(nullableDateVal);
                        }
                        return "";
                    default:
                        return fieldName + " >= " + value.ToLower();

                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Follows CreateGreaterClause with &lt;; as in CreateGreaterEqualClause, System.Date uses
        /// the minute-precision comparison.
        /// </summary>
        private string CreateLessClause(List<PropertyInfo> props, string value, string columnType)
        {
            if (props.Count(x => x != null) > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(string))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + " < \"" + value + "\")";
                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + " < \"" + value + "\")";
                }
            }
            else if (props.Count(x => x != null) == 1)
            {
                PropertyInfo property = props.First();
                var fieldName = property.Name;
                if (fieldName.ToLower().Contains("dateofbirth"))
                {
                    fieldName = $"Convert.ToDateTime({fieldName})";
                }

                var propType = property.PropertyType.ToString();

                switch (propType)
                {
                    case "System.String":
                        return fieldName + " < " + "\"" + value.ToLower() + "\"";
                    case "System.DateTime":
                        DateTime dateVal;
                        if (DateTime.TryParse(value, out dateVal))
                        {
                            dateVal = dateVal.ToUniversalTime();

                            if (columnType == "System.DateOnly")
                            {
                                var dateValString = $"DateTime(\"{dateVal.Year}-{dateVal.Month}-{dateVal.Day}\")";
                                return $"{fieldName}.Date < {dateValString}";
                            }
                            
                            return fieldName + " < " + this.DateTimeToQuery(dateVal);
                        }
                        return "";
                    case "System.Nullable`1[System.DateTime]":
                        DateTime nullableDateVal;
                        if (DateTime.TryParse(value, out nullableDateVal))
                        {
                            nullableDateVal = nullableDateVal.ToUniversalTime();

                            if (columnType == "System.DateOnly")
                            {
                                var dateValString = $"DateTime(\"{nullableDateVal.Year}-{nullableDateVal.Month}-{nullableDateVal.Day}\")";
                                return $"{fieldName} != null AND {fieldName}.Value.Date < {dateValString}";
                            }

                            return fieldName + " != null AND " + fieldName + ".Value < " + this.DateTimeToQuery(nullableDateVal);
                        }
                        return "";
                    default:
                        // Other types are compared unquoted, e.g. Age with 65 gives Age < 65.
                        return fieldName + " < " + value.ToLower();
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Follows CreateLessClause with &lt;=, and adds a System.Date branch that includes the
        /// whole 24-hour window starting at the converted instant.
        /// </summary>
        private string CreateLessEqualClause(List<PropertyInfo> props, string value, string columnType)
        {
            if (props.Count(x => x != null) > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(string))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + " <= \"" + value + "\")";
                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + " <= \"" + value + "\")";
                }
            }
            else if (props.Count(x => x != null) == 1)
            {
                PropertyInfo property = props.First();
                var fieldName = property.Name;
                if(fieldName.ToLower().Contains("dateofbirth"))
                {
                    fieldName = $"Convert.ToDateTime({fieldName})";
                }
                var propType = property.PropertyType.ToString();

                switch (propType)
                {
                    case "System.String":
                        return fieldName + " <= " + "\"" + value.ToLower() + "\"";
                    case "System.DateTime":
                        DateTime dateVal;
                        if (DateTime.TryParse(value, out dateVal))
                        {
                            dateVal = dateVal.ToUniversalTime();

                            if (columnType == "System.DateOnly")
                            {
                                var dateValString = $"DateTime(\"{dateVal.Year}-{dateVal.Month}-{dateVal.Day}\")";
                                return $"{fieldName}.Date <= {dateValString}";
                            }

                            if (columnType == "System.Date")
                            {
                                var dateValString2 = this.DateTimeToQuery(dateVal.AddDays(1));
                                // Less than the instant plus one day keeps every time inside that
                                // window, e.g. a value parsed as 00:00 UTC keeps that day's 23:59.
                                return $"{fieldName} < {dateValString2}";
                            }

                            return fieldName + " <= " + this.DateTimeToQuery(dateVal);
                        }
                        return "";
                    case "System.Nullable`1[System.DateTime]":
                        DateTime nullableDateVal;
                        if (DateTime.TryParse(value, out nullableDateVal))
                        {
                            nullableDateVal = nullableDateVal.ToUniversalTime();
                            if (columnType == "System.DateOnly")
                            {
                                var dateValString = $"DateTime(\"{nullableDateVal.Year}-{nullableDateVal.Month}-{nullableDateVal.Day}\")";
                                return $"{fieldName} != null AND {fieldName}.Value.Date <= {dateValString}";
                            }

                            if (columnType == "System.Date")
                            {
                                var dateValString2 = this.DateTimeToQuery(nullableDateVal.AddDays(1));
                                return $"{fieldName} != null AND {fieldName}.Value < {dateValString2}";
                            }

                            return fieldName + " != null AND " + fieldName + ".Value <= " + this.DateTimeToQuery(nullableDateVal);
                        }
                        return "";
                    default:
                        // Other types are compared unquoted, e.g. Age with 65 gives Age <= 65.
                        return fieldName + " <= " + value.ToLower();

                }
            }
            else
            {
                return "";
            }
        }

        private string CreateIncludesClause(List<PropertyInfo> props, List<Object> values)
        {
            // An empty list renders as (false), so the filter matches no rows instead of producing
            // an empty clause.
            if (values.Count == 0)
            {
                return "(false)";
            }
            // An Int32 field is matched by value: the Contains clause compares its text, where 1 would also match 10.
            if (props.Count(x => x != null) == 1 && (props[0].PropertyType == typeof(int) || props[0].PropertyType == typeof(int?)))
            {
                // Values are joined unquoted with their own ToString, e.g. 1, 2 and 3 give (Status
                // In (1,2,3)).
                return "(" + props[0].Name + " In (" + string.Join(",", values) + "))";
            }
            // Other types use the Contains builder: several string values become an exact In list,
            // and a single string value becomes a substring test.
            return this.CreateContainsClause(props, values);
        }

        /// <summary>
        /// Same as CreateIncludesClause without the Int32 case, so Int32 fields here are compared
        /// by their text through the Contains builder.
        /// </summary>
        private string CreateIncludesStringClause(List<PropertyInfo> props, List<Object> values)
        {
            if (values.Count == 0)
            {
                return "(false)";
            }
            return this.CreateContainsClause(props, values);
        }

        /// <summary>
        /// Returns one property for a plain name or the parent and child chain for a dotted name;
        /// propType is the record type held in RecordType.
        /// </summary>
        private List<PropertyInfo> GetFieldPropertyInfo(string fieldName, Type propType)
        {

            // Any dot sends the name to ParseDotNotation, which may return an empty list when no
            // segment matches.
            if (fieldName.Contains("."))
            {
                return ParseDotNotation(fieldName, propType);
            }
            else

                foreach (var p in propType.GetProperties())
                {
                    // Names are compared upper-cased, so id, Id and ID all match the first public
                    // property with that name.
                    if (p.Name.ToUpper() == fieldName.ToUpper())
                    {
                        return new List<PropertyInfo>() { p };
                    }
                }
            // Null means no property matched; CreateWhereClause passes it to the builders
            // unchanged.
            return null;

        }

        /// <summary>
        /// Splits the name on dots and matches each segment without regard to case; the first
        /// segment is matched on the root type and later ones on the matched property's type.
        /// </summary>
        private static List<PropertyInfo> ParseDotNotation(string fieldName, Type propType)
        {
            var props = fieldName.Split('.');

            var FieldsProps = new List<PropertyInfo>();

            PropertyInfo lastProp = null;
            foreach (var p in props)
            {

                // lastProp is set only while matching the first segment, so every later segment is
                // looked up on the first segment's type: A.B.C looks up both B and C on A's type.
                if (lastProp == null)
                {
                    // If the first segment matches nothing, lastProp stays null and the next
                    // segment is again looked up on the root type.
                    foreach (var pp in propType.GetProperties())
                    {
                        if (pp.Name.ToUpper() == p.ToUpper())
                        {
                            lastProp = pp;
                            FieldsProps.Add(pp);
                        }
                    }
                }
                else if (lastProp != null)
                {

                    Type uType = lastProp.PropertyType;
                    // For a generic property type its first type argument is searched instead, so
                    // a List<Child> property resolves segments on Child and a Nullable<T> property
                    // on T.
                    if (lastProp.PropertyType.IsGenericType)
                    {
                        uType = lastProp.PropertyType.GetGenericArguments()[0];
                    }

                    foreach (var pp in uType.GetProperties())
                    {
                        if (pp.Name.ToUpper() == p.ToUpper())
                        {
                            // Every property whose name matches is added, and segments with no
                            // match add nothing, so the list can be shorter than the number of
                            // segments.
                            FieldsProps.Add(pp);
                        }
                    }
                }
            }
            // The builders use only the first two entries and pick their clause shape from how
            // many entries are non-null.
            return FieldsProps;
        }

    }
}

/*
 * Turns a filter description (a field name, an integer operator and a list of values) into
 * where-clause text for a string-based query expression, finding the field on a record type by
 * reflection. ConvertToWhereClause stores the record type in RecordType and calls
 * CreateWhereClause. That method resolves the field path to a list of PropertyInfo objects,
 * escapes string values on a clone, and dispatches on Operator to one Create...Clause builder.
 * Most builders choose their text from how many properties were resolved, whether the first is a
 * collection, the property's runtime type name and, for dates, ColumnDisplayType. A date that
 * fails to parse gives an empty string, not an exception. Static helpers at the end build
 * ready-made single-condition filters.
 */
using ALDANIX.Business.Enums;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace ALDANIX.Business.DataRequest
{
    /// <summary>
    /// Instances are mutable and hold per-call state in RecordType, so ConvertToWhereClause must
    /// set it before CreateWhereClause and the private builders run.
    /// </summary>
    public class FieldFilterInfo
    {
        /// <summary>
        /// Matched case-insensitively against the record type's public properties. A dotted name
        /// such as Orders.Total is split and resolved segment by segment by ParseDotNotation, and
        /// the clause builders use at most the first two resolved properties.
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// Read only by the switch in CreateWhereClause: values 1 to 19 select a builder, and any
        /// other value makes the conversion return the text Nothing. The static helpers set it from
        /// a FilterOperator member through Convert.ToInt32.
        /// </summary>
        public int Operator { get; set; }
        public FieldFilterInfo OrFilter { get; set; }
        /// <summary>
        /// The date branches compare this with exact strings: System.DateOnly compares by calendar
        /// day, System.Date compares against a 24-hour window, and one not-equals branch also
        /// checks System.DateTime. Null or any other text keeps minute precision.
        /// </summary>
        public string ColumnDisplayType { get; set; }// Added this property so that when the user enter the filter conditions
                                                      // it wotks for date time type
        public FieldFilterInfo Clone()
        {
            // MemberwiseClone makes a shallow copy: the copy shares the Values list and the
            // OrFilter object with the original. That is why CreateWhereClause gives the copy a
            // new list instead of editing the shared one.
            return (FieldFilterInfo)this.MemberwiseClone();
        }

        /// <summary>
        /// A list of values used in filter operations.
        /// </summary>
        public System.Collections.Generic.List<object> Values { get; set; } = new System.Collections.Generic.List<object>();

        /// <summary>
        /// Granularity for TruncateDateTimeToQuery. Each member keeps the date components down to
        /// its own level and sets the lower ones to their first value (month 1, day 1, or 0 for
        /// time parts).
        /// </summary>
        public enum DateTruncateMode
        {
            Year,
            Month,
            Day,
            Hour,
            Minute,
            Second
        }


        /// <summary>
        /// Set by ConvertToWhereClause on every call and read by CreateWhereClause to resolve
        /// FieldName. Because it is instance state, the record type from the latest call is the one
        /// used.
        /// </summary>
        private System.Type RecordType { get; set; }

        /// <summary>
        /// Public entry point. entityRecordType must expose FieldName as a public property
        /// (case-insensitive), because the builders index into the resolved property list. The
        /// returned text can be empty when a value fails to parse or a branch produces nothing, and
        /// is the literal Nothing for an unrecognised Operator.
        /// </summary>
        public string ConvertToWhereClause(System.Type entityRecordType)
        {
            RecordType = entityRecordType; 
            return CreateWhereClause(this);
        }

        private string CreateWhereClause(FieldFilterInfo info)
        {
            // Resolved before cloning. GetFieldPropertyInfo returns a one-element list for a plain
            // name, the matched path for a dotted name, or null when a plain name matches no
            // property.
            System.Collections.Generic.List<PropertyInfo> props = GetFieldPropertyInfo(info.FieldName, RecordType);
            // Works on a copy so that the escaping below replaces only the copy's Values. Without
            // the copy, the caller's filter would keep escaped text and a second conversion would
            // escape it again, turning \" into \\\".
            info = info.Clone();
            // Escapes each string value for a double-quoted literal: backslashes are doubled
            // first, then each quote gets a backslash, so say "hi" becomes say \"hi\". Escaping
            // quotes first would make the next step double the backslashes just added. Non-string
            // values such as DateTime or int keep their type and are rendered later by ToString. A
            // null Values list stays null.
            info.Values = info.Values?.Select(v => v is string text ? EscapeLiteral(text) : v).ToList();
            // Operators that read Values[0] need at least one value, and operator 7 needs two; a
            // shorter list throws ArgumentOutOfRangeException at the index. Operators 4 and 5 read
            // no values.
            switch (info.Operator)
            {
                case 1:
                    return CreateContainsClause(props, info.Values);

                case 2:
                    return CreateEqualsClause(props, info.Values, info.ColumnDisplayType);

                case 3:
                    return CreateNotEqualsClause(props, info.Values, info.ColumnDisplayType);

                case 4:
                    return CreateIsNullClause(props);

                case 5:
                    return CreateIsNotNullClause(props);

                case 6:
                    return CreateNotContainsClause(props, info.Values[0].ToString());

                case 7:
                    // Both bounds go through ToString, so Values needs two non-null items. An
                    // empty string in one of them gives an open-ended range in
                    // CreateBetweenClause.
                    return CreateBetweenClause(props, info.Values[0].ToString(), info.Values[1].ToString());

                case 8:
                    return CreateStartsWithClause(props, info.Values);

                case 9:
                    return CreateEndsWithClause(props, info.Values[0].ToString());

                case 10:
                    return CreateGreaterClause(props, info.Values[0].ToString(), info.ColumnDisplayType);

                case 11:
                    return CreateGreaterEqualClause(props, info.Values[0].ToString(), info.ColumnDisplayType);

                case 12:
                    return CreateLessClause(props, info.Values[0].ToString(), info.ColumnDisplayType);

                case 13:
                    return CreateLessEqualClause(props, info.Values[0].ToString(), info.ColumnDisplayType);

                case 14:
                    return CreateIncludesClause(props, info.Values);

                case 15:
                    return CreateIncludesStringClause(props, info.Values);

                case 16:
                    return CreateNotStartsWithClause(props, info.Values);

                case 17:
                    return CreateNotEndsWithClause(props, info.Values[0].ToString());

                case 18:
                    // Operators 18 and 19 look only at the values and return the constant text
                    // true or false, whatever the field.
                    return CreateIsNullOrEmptyParameterValuesClause(props, info.Values);

                case 19:
                    return CreateIsNotNullOrEmptyParameterValuesClause(props, info.Values);
            }
            // Reached only when Operator matches no case, and the caller receives the word Nothing
            // as clause text.
            return "Nothing";
        }

        /// <summary>
        /// Builds one contains-style condition per value through the lambda and joins them with OR,
        /// so a record matches if any value matches. For a multi-value string property or a
        /// property of an unlisted type, the lambda clears Iterate and returns one In clause
        /// covering the whole list, and the loop returns that clause right after the first value.
        /// Values go through Convert.ToString, so a null item becomes an empty string.
        /// </summary>
        private string CreateContainsClause(System.Collections.Generic.List<PropertyInfo> props, System.Collections.Generic.List<object> values)
        {
            bool Iterate = true;
            Func<string, string> fnCreateClause = (value) =>
            {
                if (props.Count() > 1)
                {
                    // With two resolved properties, a first property that is enumerable but not a
                    // string is a child collection and is searched with Any, where it stands for
                    // the element. Otherwise the pair is a navigation path A.B. Only the
                    // collection form lowers both sides; the navigation form compares
                    // case-sensitively.
                    if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(String))
                    {
                        return (props[0].Name + ".Any(it." + props[1].Name + " != null && it." + props[1].Name + ".ToString().ToLower().Contains(\"" + value.ToLower() + $@"""))");
                    }
                    else
                    {
                        return ("(" + props[0].Name + "." + props[1].Name + @" != null && " + props[0].Name + "." + props[1].Name + @".ToString().Contains(""" + value + @"""))");
                    }
                }
                else if (props.Count() == 1)
                {
                    PropertyInfo pi = props.First();
                    string Name = pi.Name;

                    // Dispatches on the runtime type name, so nullable types appear as
                    // System.Nullable`1[...] and generic lists as
                    // System.Collections.Generic.List`1[...]. Any type not listed falls to
                    // default.
                    switch (pi.PropertyType.ToString())
                    {
                        case "System.String":
                            if (values.Count > 1)
                            {
                                Iterate = false;
                                // Example: values ab and cd give (Name In ("ab","cd")). The list
                                // is cast to String, so every value must be a string here, and
                                // matching is exact and case-sensitive, unlike the single-value
                                // form below.
                                return "(" + Name + " In (\"" + string.Join("\",\"", values.Cast<String>().ToArray()) + "\"))";
                            }
                            else
                            {
                                // A single value Ab gives (Name != null &&
                                // Name.ToLower().Contains("ab")). The null guard keeps ToLower
                                // from running on a null field.
                                return "(" + Name + " != null && " + Name + ".ToLower().Contains(\"" + value.ToLower() + "\"))";
                            }
                        // Contains on a date means the same calendar day. Only year, month and day
                        // go into the DateTime(y,m,d) literal that is compared with Name.Date. An
                        // unparsable value gives an empty clause, which the loop skips.
                        case "System.DateTime":
                            {
                                DateTime d;
                                if (DateTime.TryParse(value, out d))
                                {
                                    // A parsed value without an offset has Unspecified kind, which
                                    // ToUniversalTime treats as local time. The day used can
                                    // therefore differ from the typed day when the local offset
                                    // crosses midnight.
                                    d = d.ToUniversalTime();
                                    string dateValue = string.Format("DateTime({0},{1},{2})", d.Year, d.Month, d.Day);
                                    return Name + ".Date == " + dateValue;
                                }
                                else
                                    return "";
                            }
                        case "System.Nullable`1[System.DateTime]":
                            {
                                DateTime d;
                                if (DateTime.TryParse(value, out d))
                                {
                                    d = d.ToUniversalTime();
                                    string dateValue = string.Format("DateTime({0},{1},{2})", d.Year, d.Month, d.Day);
                                    // The same-day test for a nullable column. The != null guard
                                    // comes first, so .Value is read only when a value exists.
                                    return "(" + Name + " != null AND " + Name + ".Value.Date == " + dateValue + ")";
                                }
                                else
                                    return "";
                            }

                        // Numbers and booleans are matched as lowered text: value 12 matches 112
                        // and 120, and value ru matches true.
                        case "System.Int32":
                        case "System.Boolean":
                            return "(" + Name + ".ToString().ToLower().Contains(\"" + value.ToLower() + "\"))";
                        case "System.Nullable`1[System.Int32]":
                        case "System.Nullable`1[System.Boolean]":
                            return "(" + Name + " != null && " + Name + ".ToString().ToLower().Contains(\"" + value.ToLower() + "\"))";
                        // A list of strings matches when any element contains the value, ignoring
                        // case.
                        case "System.Collections.Generic.IEnumerable`1[System.String]":
                        case "System.Collections.Generic.List`1[System.String]":
                            return "(" + props[0].Name + " != null && " + props[0].Name + $".Any(it != null && it.ToString().ToLower().Contains(\"" + value.ToLower() + "\")))";
                        default:
                            // For any other type with several values, ListLiteral renders each
                            // item: booleans and numbers stay bare and everything else is quoted.
                            // With a dot decimal separator, 1, 2.5 and x give (Name In
                            // (1,2.5,"x")). A single value of such a type gives an empty clause,
                            // so the whole contains filter comes back empty.
                            if (values.Count > 1)
                            {
                                Iterate = false;
                                return "(" + Name + " In (" + string.Join(",", values.Select(ListLiteral)) + "))";
                            }
                            else
                                return "";
                    }
                }
                else
                    return "";
            };

            System.Collections.Generic.List<string> clauses = new System.Collections.Generic.List<string>();

            // Each value runs through the lambda in list order and empty results are dropped. Once
            // the lambda has cleared Iterate, the clause from this first value already covers
            // every value and is returned alone.
            foreach (var item in values)
            {
                var clause = fnCreateClause(Convert.ToString(item));
                if (!string.IsNullOrEmpty(clause))
                    clauses.Add(clause);
                if (!Iterate)
                    return clause;
            }

            // Several clauses become (c1 OR c2 ...). If all were empty, or Values was empty, the
            // result is an empty string.
            if (clauses.Any())
                return "(" + string.Join(" OR ", clauses) + ")";
            else
                return "";
        }

        /// <summary>
        /// Unlike the contains builder, this has no per-value loop. It reads values[0] or, for
        /// several values, builds one In list, so most branches need at least one value. columnType
        /// is ColumnDisplayType and matters only in the DateTime branches.
        /// </summary>
        private string CreateEqualsClause(System.Collections.Generic.List<PropertyInfo> props, System.Collections.Generic.List<object> values, string columnType = null)
        {
            string clause;
            if (props.Count() > 1)
            {
                if (values.Count > 1)
                {
                    if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(String))
                    {
                        // A child collection with several values matches when any element's member
                        // is one of the values. The values are cast to String and compared
                        // exactly, case-sensitively.
                        clause = props[0].Name + ".Any(it." + props[1].Name + " In (\"" + string.Join("\",\"", values.Cast<String>().ToArray()) + "\"))";
                    }
                    else
                    {
                        clause = "(" + props[0].Name + "." + props[1].Name + " In (\"" + string.Join("\",\"", values.Cast<String>().ToArray()) + "\"))";
                    }
                }
                else
                {
                    if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(String))
                    {
                        // A single value on a two-property path is compared lowered on both sides,
                        // behind a null guard, so equality here ignores case.
                        clause = props[0].Name + ".Any(it." + props[1].Name + $@" != null && it." + props[1].Name + @".ToLower() == """ + values[0]?.ToString().ToLower() + "\")";
                    }
                    else
                    {
                        clause = "(" + props[0].Name + "." + props[1].Name + @" != null && " + props[0].Name + "." + props[1].Name + @".ToLower() == """ + values[0]?.ToString().ToLower() + $@""")";
                    }
                }
                return clause;
            }
            else if (props.Count() == 1)
            {
                var pi = props.First();
                string Name = pi.Name;
                string propertyType = pi.PropertyType.ToString();
                // Any property whose name contains dateofbirth, in any case, is compared as a date
                // whatever its declared type. The field is wrapped in Convert.ToDateTime and
                // compared with the UTC calendar day of the value, giving
                // Convert.ToDateTime(DateOfBirth) == DateTime(y,m,d). This check runs before the
                // type switch, so it takes priority over every case below.
                if (Name.ToLower().Contains("dateofbirth"))
                {
                    Name = "Convert.ToDateTime(" + Name + ")";
                    if (!DateTime.TryParse(values[0]?.ToString(), out DateTime d))
                        return "";
                    d = d.ToUniversalTime();
                    string dateValue = string.Format("DateTime({0},{1},{2})", d.Year, d.Month, d.Day);
                    return Name + " == " + dateValue;
                }

                switch (propertyType)
                {
                    case "System.String":
                        // An empty or null first value means "match missing text" and gives
                        // String.IsNullOrEmpty(Name).
                        if (string.IsNullOrEmpty(values[0]?.ToString()))
                        {
                            return "String.IsNullOrEmpty(" + Name + ")";
                        }
                        if (values.Count > 1)
                        {
                            // Several string values give an exact, case-sensitive In list. A
                            // single value is compared lowered on both sides.
                            return "(" + Name + " In (\"" + string.Join("\",\"", values.Cast<String>().ToArray()) + "\"))";
                        }
                        else
                        {
                            return "(" + Name + " != null && " + Name + ".ToLower() == \"" + values[0]?.ToString().ToLower() + "\")";
                        }
                    case "System.Nullable`1[System.DateTime]":
                        // An empty value on a nullable date column matches records that have no
                        // date.
                        if (string.IsNullOrEmpty(values[0]?.ToString()))
                        {
                            return Name + "==null";
                        }
                        if (!DateTime.TryParse(values[0]?.ToString(), out DateTime d))
                            return "";
                        d = d.ToUniversalTime();
                        // The default precision is one minute: the clause is the half-open window
                        // [d, d + 1 minute). DateTimeToQuery drops seconds, so a value of 09:05:40
                        // gives bounds 9:5 and 9:6, and any time stamped within 09:05 matches.
                        string dateValue = DateTimeToQuery(d);
                        string nextDateValue = DateTimeToQuery(d.AddMinutes(1));

                        // System.DateOnly compares calendar days through Name.Value.Date against a
                        // DateTime("y-m-d") literal. System.Date instead uses a 24-hour window
                        // that starts at the parsed UTC instant at minute precision, so a time
                        // part in the value moves the window.
                        if (columnType == "System.DateOnly")
                        {
                            dateValue = string.Format("DateTime(\"{0}-{1}-{2}\")", d.Year, d.Month, d.Day);
                            return Name + " != null AND " + Name + ".Value.Date == " + dateValue;
                        }
                        else if (columnType == "System.Date")
                        {
                            dateValue = DateTimeToQuery(d);
                            nextDateValue = DateTimeToQuery(d.AddDays(1));
                            return Name + " != null AND " + Name + ".Value >= " + dateValue + " AND " + Name + ".Value < " + nextDateValue;
                        }
                        else
                        {
                            return "(" + Name + " >= " + dateValue + " AND " + Name + " < " + nextDateValue + ")";
                        }
                    // The non-nullable case reuses d, dateValue and nextDateValue declared in the
                    // previous section, because all sections of a C# switch share one scope; each
                    // is assigned before it is read. The branches mirror the nullable ones without
                    // .Value.
                    case "System.DateTime":
                        if (string.IsNullOrEmpty(values[0]?.ToString()))
                        {
                            return Name + "==null";
                        }
                        if (!DateTime.TryParse(values[0]?.ToString(), out d))
                            return "";
                        d = d.ToUniversalTime();
                        dateValue = DateTimeToQuery(d);
                        nextDateValue = DateTimeToQuery(d.AddMinutes(1));

                        if (columnType == "System.DateOnly")
                        {
                            dateValue = string.Format("DateTime(\"{0}-{1}-{2}\")", d.Year, d.Month, d.Day);
                            return "(" + Name + " != null AND " + Name + ".Date == " + dateValue + ")";
                        }
                        else if (columnType == "System.Date")
                        {
                            dateValue = DateTimeToQuery(d);
                            nextDateValue = DateTimeToQuery(d.AddDays(1));
                            return Name + " >= " + dateValue + " AND " + Name + " < " + nextDateValue;
                        }
                        else
                        {
                            return "(" + Name + " >= " + dateValue + " AND " + Name + " < " + nextDateValue + ")";
                        }
                    case "System.Collections.Generic.List`1[System.String]":
                        // If every value is empty, the clause requires every element of the string
                        // list to be null or empty, which also holds for an empty list.
                        if (values.All(x =>
                        {
                            return string.IsNullOrEmpty(x?.ToString());
                        }))
                        {
                            return $"{props[0].Name}.All(x=>String.IsNullOrEmpty(x))";
                        }

                        var strJoinValues = $"(\"{string.Join("\",\"", values.Select(o => Convert.ToString(o)))}\")";
                        // Matches by count and membership: the list must be non-null, hold exactly
                        // as many elements as there are values, and each element must be one of
                        // them. Values a and b give (Tags != null && Tags.Count == 2 &&
                        // Tags.All(it In ("a","b"))). Order is ignored, and since only count and
                        // membership are tested, a list holding a twice also passes.
                        return $"({props[0].Name} != null && {props[0].Name}.Count == {values.Count} && {props[0].Name}.All(it In {strJoinValues}))";
                    default:
                        // For other types, an empty value means IsNullOrEmpty. Otherwise the value
                        // is compared as a quoted literal, for example Status == "3".
                        if (string.IsNullOrEmpty(values[0]?.ToString()))
                        {
                            return "String.IsNullOrEmpty(" + Name + ")";
                        }
                        return "(" + Name + " == \"" + values[0]?.ToString() + "\")";
                }
            }
            // Reached when the field resolved to an empty list, for example a dotted name whose
            // segments matched nothing.
            return "";
        }

        /// <summary>
        /// Renders a minute-precision literal. Month, day, hour and minute are not zero-padded, and
        /// the pattern puts two spaces between date and time, so month 3, day 7 at 09:05:59 ends in
        /// -3-7  9:5. Seconds and fractions are dropped, which is why callers build their windows
        /// in whole minutes or days.
        /// </summary>
        private string DateTimeToQuery(DateTime dateTime)
        {
            return string.Format("DateTime(\"{0:yyyy-M-d  H:m}\")", dateTime);
        }

        /// <summary>
        /// Prepares text for a double-quoted literal in the generated clause. A null value passes
        /// through as null because of the ?. operator.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// Renders one item for the default-type In list: booleans, and text that parses as a
        /// number in the current culture, stay bare, and anything else is quoted, so 12 stays 12
        /// and abc becomes "abc". Because the parse depends on culture, the same text can be bare
        /// in one culture and quoted in another.
        /// </summary>
        private static string ListLiteral(object value)
        {
            string s = Convert.ToString(value);
            if (value is bool || double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out _))
                return s;
            return "\"" + s + "\"";
        }

        /// <summary>
        /// Unwraps Nullable&lt;T&gt; first, then counts every primitive except bool and char, plus
        /// decimal, as numeric. So int? and double count, while string, DateTime and bool do not.
        /// Used to decide whether a Not In list is quoted.
        /// </summary>
        private static bool IsNumericType(System.Type type)
        {
            System.Type t = Nullable.GetUnderlyingType(type) ?? type;
            return (t.IsPrimitive && t != typeof(bool) && t != typeof(char)) || t == typeof(decimal);
        }

        /// <summary>
        /// Builds a day-precision date comparison: the value is parsed, moved to UTC and reduced to
        /// DateTime(y,m,d), so op &gt; gives name &gt; DateTime(y,m,d). Returns an empty string
        /// when the value is not a date, and the callers return that as the whole clause.
        /// </summary>
        private static string DateOfBirthComparison(string name, string op, string value)
        {
            if (!DateTime.TryParse(value, out DateTime d))
                return "";
            d = d.ToUniversalTime();
            return name + " " + op + " " + string.Format("DateTime({0},{1},{2})", d.Year, d.Month, d.Day);
        }

        /// <summary>
        /// Builds the text of a DateTime(...) constructor from the components of valuePath, keeping
        /// parts down to the chosen level. For example ("X.Value", Hour) gives
        /// DateTime(X.Value.Year, X.Value.Month, X.Value.Day, X.Value.Hour, 0, 0). Second, and any
        /// value the checks do not list, keeps all six components. valuePath is inserted as given,
        /// so it must already be a valid expression in the query syntax.
        /// </summary>
        public static string TruncateDateTimeToQuery(string valuePath, DateTruncateMode truncateModeMode)
        {
            if (truncateModeMode == DateTruncateMode.Year)
                return "DateTime(" + valuePath + ".Year, 1, 1)";
            else if (truncateModeMode == DateTruncateMode.Month)
                return "DateTime(" + valuePath + ".Year, " + valuePath + ".Month, 1)";
            else if (truncateModeMode == DateTruncateMode.Day)
                return "DateTime(" + valuePath + ".Year, " + valuePath + ".Month, " + valuePath + ".Day)";
            else if (truncateModeMode == DateTruncateMode.Hour)
                return "DateTime(" + valuePath + ".Year, " + valuePath + ".Month, " + valuePath + ".Day, " + valuePath + ".Hour, 0, 0)";
            else if (truncateModeMode == DateTruncateMode.Minute)
                return "DateTime(" + valuePath + ".Year, " + valuePath + ".Month, " + valuePath + ".Day, " + valuePath + ".Hour, " + valuePath + ".Minute, 0)";
            else
                return "DateTime(" + valuePath + ".Year, " + valuePath + ".Month, " + valuePath + ".Day, " + valuePath + ".Hour, " + valuePath + ".Minute, " + valuePath + ".Second)";
        }


        /// <summary>
        /// Builds one inequality per value through the lambda and joins them with AND, so a record
        /// passes only when it differs from every value. Returns an empty string when every
        /// per-value clause was empty.
        /// </summary>
        private string CreateNotEqualsClause(System.Collections.Generic.List<PropertyInfo> props, System.Collections.Generic.List<object> values, string columnType)
        {
            bool Iterate = true;

            Func<string, string> fnCreateClause = (value) =>
            {
                if (props.Count() > 1)
                {
                    if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(String))
                    {
                        // For a child collection, the clause is true when any element has a
                        // non-null member whose lowered text differs from the value. On a
                        // navigation path, the member must be non-null and differ.
                        return props[0].Name + ".Any(it." + props[1].Name + $@" != null && it." + props[1].Name + @".ToLower() != """ + value?.ToString().ToLower() + $@""")";
                    }
                    else
                    {
                        return "(" + props[0].Name + "." + props[1].Name + $@" != null && " + props[0].Name + "." + props[1].Name + @".ToLower() != """ + value?.ToString().ToLower() + $@""")";

                    }
                }
                else if (props.Count() == 1)
                {
                    PropertyInfo pi = props.First();
                    string Name = pi.Name;

                    // With several values, each call of the lambda returns one Not In clause over
                    // the whole list. Numeric property types get unquoted invariant-culture
                    // numbers, so 1 and 2.5 give Qty Not In (1,2.5); other types get quoted text.
                    if (values.Count > 1)
                    {
                        if (IsNumericType(pi.PropertyType))
                            return Name + " Not In (" + string.Join(",", values.Select(o => Convert.ToString(o, CultureInfo.InvariantCulture))) + ")";
                        return Name + " Not In (\"" + string.Join("\",\"", values.Select(o => Convert.ToString(o)).ToArray()) + $@""")";
                    }

                    // As in the equals builder, a name containing dateofbirth is compared by UTC
                    // calendar day through Convert.ToDateTime. This check comes after the
                    // multi-value case but before the type switch.
                    if (Name.ToLower().Contains("dateofbirth"))
                    {
                        Name = "Convert.ToDateTime(" + Name + ")";
                        DateTime d;
                        if (!DateTime.TryParse(value?.ToString(), out d))
                            return "";
                        d = d.ToUniversalTime();
                        string dateValue = string.Format("DateTime({0},{1},{2})", d.Year, d.Month, d.Day);
                        return Name + " != " + dateValue;
                    }

                    switch (pi.PropertyType.ToString())
                    {
                        case "System.String":
                            // An empty value means the field must have text. Otherwise null or
                            // empty text also counts as different, as does any text that differs
                            // when lowered: (String.IsNullOrEmpty(Name)||(Name != null &&
                            // Name.ToLower() != "x")).
                            if (string.IsNullOrEmpty(value?.ToString()))
                            {
                                return "!String.IsNullOrEmpty(" + Name + ")";
                            }
                            return "(String.IsNullOrEmpty(" + Name + ")||(" + Name + @" != null && " + Name + @".ToLower() != """ + value?.ToString().ToLower() + @"""))";
                        case "System.DateTime":
                            if (string.IsNullOrEmpty(value?.ToString()))
                            {
                                return Name + "!=null";
                            }
                            if (!DateTime.TryParse(value?.ToString(), out DateTime d))
                                return "";
                            d = d.ToUniversalTime();
                            // By default the field is compared with a minute literal built inline,
                            // in the same y-m-d h:m shape as DateTimeToQuery but with one space.
                            // System.DateOnly compares calendar days, and System.Date passes
                            // anything outside the window [d, d + 1 day).
                            string dateValue = $"DateTime(\"{d.Year}-{d.Month}-{d.Day} {d.Hour}:{d.Minute}\")";
                            if (columnType == "System.DateOnly")
                            {
                                dateValue = $"DateTime(\"{d.Year}-{d.Month}-{d.Day}\")";
                                return Name + " != null AND " + Name + ".Date != " + dateValue;
                            }
                            else if (columnType == "System.Date")
                            {
                                dateValue = DateTimeToQuery(d);
                                string dateValue2 = DateTimeToQuery(d.AddDays(1));
                                return "(" + Name + " < " + dateValue + " OR " + Name + " >= " + dateValue2 + ")";
                            }
                            else
                                return Name + " != " + dateValue;
                        case "System.Nullable`1[System.DateTime]":
                            if (string.IsNullOrEmpty(value?.ToString()))
                            {
                                return Name + "!=null";
                            }
                            if (!DateTime.TryParse(value?.ToString(), out DateTime d1))
                                return "";
                            d1 = d1.ToUniversalTime();
                            // The default literal is the UTC minute of the value. System.DateOnly
                            // needs a value on a different day. System.DateTime needs a value
                            // whose minute-truncated time differs. Any other type text uses
                            // HasValue ? truncated != literal : Name != literal, comparing Name
                            // directly when it has no value.
                            string dateValue1 = $"DateTime(\"{d1.Year}-{d1.Month}-{d1.Day} {d1.Hour}:{d1.Minute}\")";
                            if (string.IsNullOrEmpty(value?.ToString()))
                            {
                                return Name + "!=null";
                            }
                            if (columnType == "System.DateOnly")
                            {
                                dateValue1 = $"DateTime(\"{d1.Year}-{d1.Month}-{d1.Day}\")";
                                return Name + " != null AND " + Name + ".Value.Date != " + dateValue1;
                            }
                            else if (columnType == "System.Date")
                            {
                                var NextDate = d1.AddDays(1);
                                dateValue1 = DateTimeToQuery(NextDate);
                                string dateValueEqual1 = DateTimeToQuery(d1);
                                // For System.Date, a present value is truncated to the hour and
                                // passes when it lies before the parsed instant or after the same
                                // instant one day later. Without a value, Name is compared with
                                // the next-day literal. Both bounds keep the parsed value's hour
                                // and minute.
                                return $"{Name}.HasValue ? ({TruncateDateTimeToQuery($"{Name}.Value", DateTruncateMode.Hour)} < {dateValueEqual1} || {TruncateDateTimeToQuery($"{Name}.Value", DateTruncateMode.Hour)} > {dateValue1} ): {Name}!={dateValue1}";
                            }
                            else if (columnType == "System.DateTime")
                            {
                                string dateValueEqual1 = DateTimeToQuery(d1);
                                return Name + " != null AND " + TruncateDateTimeToQuery(Name + ".Value", DateTruncateMode.Minute) + " != " + dateValueEqual1;
                            }
                            else
                                return Name + $".HasValue ? " + TruncateDateTimeToQuery(Name + ".Value", DateTruncateMode.Minute) + " != " + dateValue1 + " : " + Name + "!=" + dateValue1 + $"";
                        // For list properties, the clause negates "every element equals the value,
                        // ignoring case". A null list passes, an empty list fails because All is
                        // true on no elements, and a list passes as soon as one element differs.
                        case "System.Collections.Generic.IEnumerable`1[System.String]":
                        case "System.Collections.Generic.List`1[System.String]":
                        case "System.Collections.Generic.IEnumerable`1[System.Object]":
                        case "System.Collections.Generic.List`1[System.Object]":
                            return "!(" + props[0].Name + " != null && " + props[0].Name + ".All(it.ToString().ToLower() == \"" + value.ToLower() + "\"))";
                        default:
                            // Other types are compared as lowered text after a null check. An
                            // empty value means the field must have non-empty text.
                            if (string.IsNullOrEmpty(value?.ToString()))
                            {
                                return Name + $" != null && !String.IsNullOrEmpty(" + Name + ".ToString())";
                            }
                            return Name + $" != null && " + Name + ".ToString().ToLower() != \"" + value?.ToString().ToLower() + "\"";
                    }
                }
                else
                    return "";
            };

            System.Collections.Generic.List<string> clauses = new System.Collections.Generic.List<string>();

            foreach (var item in values)
            {
                var clause = fnCreateClause(Convert.ToString(item));
                if (!string.IsNullOrEmpty(clause))
                    clauses.Add(clause);
                if (!Iterate)
                    return clause;
            }

            // Joined with AND: values a and b on a string field give ((... != "a")) AND (... !=
            // "b"))) inside one outer pair of parentheses.
            if (clauses.Any())
                return "(" + string.Join(" AND ", clauses) + ")";
            return "";
        }

        /// <summary>
        /// Reads no values. For a child collection, the test is whether any element's member is
        /// null; a navigation path or a single property gets a plain == null test. At least one
        /// resolved property is needed.
        /// </summary>
        private string CreateIsNullClause(System.Collections.Generic.List<PropertyInfo> props)
        {
            if (props.Count() > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(String))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + @" == null)";
                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + @" == null)";
                }
            }
            else
                return "(" + props[0].Name + @" == null)";
        }

        /// <summary>
        /// Mirror of CreateIsNullClause with != null. For a child collection it is true when any
        /// element's member is set, not only when all are.
        /// </summary>
        private string CreateIsNotNullClause(System.Collections.Generic.List<PropertyInfo> props)
        {
            if (props.Count() > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(String))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + @" != null)";
                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + @" != null)";
                }
            }
            else
                return "(" + props[0].Name + @" != null)";
        }

        /// <summary>
        /// Uses only the first value. For a child collection, the clause is true when any element
        /// has a null member or one that lacks the value, ignoring case. A navigation path compares
        /// case-sensitively.
        /// </summary>
        private string CreateNotContainsClause(System.Collections.Generic.List<PropertyInfo> props, string value)
        {
            if (props.Count() > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(String))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + @" == null || !it." + props[1].Name + @".ToLower().Contains(""" + value.ToLower() + @"""))";
                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + @" == null || !" + props[0].Name + "." + props[1].Name + @".Contains(""" + value + @"""))";
                }
            }
            else if (props.Count() == 1)
            {
                PropertyInfo pi = props.First();
                string Name = pi.Name;
                switch (pi.PropertyType.ToString())
                {
                    case "System.String":
                        // Missing text counts as not containing: (Name == null OR (Name != null &&
                        // !Name.ToLower().Contains("x"))).
                        return "(" + Name + " == null OR (" + Name + " != null && !" + Name + ".ToLower().Contains(\"" + value.ToLower() + "\")))";
                    case "System.DateTime":
                        {
                            DateTime d;
                            // Unlike the other date branches, the parsed value is not converted to
                            // UTC here. The field itself is not truncated: it is compared whole
                            // with DateTime(y,m,d).
                            if (DateTime.TryParse(value, out d))
                            {
                                string dateValue = string.Format("DateTime({0},{1},{2})", d.Year, d.Month, d.Day);
                                return Name + " != " + dateValue;
                            }
                            else
                                return "";
                        }
                    case "System.Collections.Generic.IEnumerable`1[System.String]":
                    case "System.Collections.Generic.List`1[System.String]":
                    case "System.Collections.Generic.IEnumerable`1[System.Object]":
                    case "System.Collections.Generic.List`1[System.Object]":
                        // A null list passes. Otherwise one element that does not contain the
                        // value is enough.
                        return "(" + props[0].Name + " == null || " + props[0].Name + $".Any(it != null && !it.ToString().ToLower().Contains(\"" + value.ToLower() + "\")))";
                    default:
                        // For other types, null passes; otherwise the field's lowered ToString
                        // text must not contain the value.
                        return "(" + Name + " == null ||  !" + Name + ".ToString().ToLower().Contains(\"" + value.ToLower() + "\"))";
                }
            }
            return "";
        }

        /// <summary>
        /// Uses only props[0], so for a dotted field the second property is ignored. Both bounds
        /// arrive as strings already produced by ToString in CreateWhereClause. For BetweenDates
        /// that means DateTime values rendered in the current culture and parsed back by
        /// DateTime.TryParse in that same culture. Both ends are inclusive.
        /// </summary>
        private string CreateBetweenClause(System.Collections.Generic.List<PropertyInfo> props, string valueLeft, string valueRight)
        {
            string Name = props[0].Name;

            if (Name.ToLower().Contains("dateofbirth"))
            {
                // One empty bound gives an open range: an empty left bound means on or before the
                // right date, and an empty right bound means on or after the left date. If both
                // are empty, val is empty, TryParse fails and the clause is empty. The
                // IsNullOrEmpty guard skips records with no date text before Convert.ToDateTime
                // runs.
                if (string.IsNullOrEmpty(valueLeft) || string.IsNullOrEmpty(valueRight))
                {
                    var val = string.IsNullOrEmpty(valueLeft) ? valueRight : valueLeft;
                    var condition = string.IsNullOrEmpty(valueLeft) ? "<=" : ">=";

                    if (!DateTime.TryParse(val, out DateTime dt))
                        return "";
                    dt = dt.ToUniversalTime();
                    string dateValue = string.Format("DateTime({0},{1},{2})", dt.Year, dt.Month, dt.Day);
                    return " !string.IsNullOrEmpty(" + Name + ") AND Convert.ToDateTime(" + Name + ") " + condition + " " + dateValue;
                }
                else if (DateTime.TryParse(valueLeft, out DateTime dt1) && DateTime.TryParse(valueRight, out DateTime dt2))
                {
                    dt1 = dt1.ToUniversalTime();
                    dt2 = dt2.ToUniversalTime();
                    string dateValue1 = string.Format("DateTime({0},{1},{2})", dt1.Year, dt1.Month, dt1.Day);
                    string dateValue2 = string.Format("DateTime({0},{1},{2})", dt2.Year, dt2.Month, dt2.Day);
                    // With both bounds present, the result is an inclusive day range, each bound
                    // reduced to its UTC calendar day.
                    return "Convert.ToDateTime(" + Name + ") >= " + dateValue1 + " AND Convert.ToDateTime(" + Name + ") <= " + dateValue2;
                }
                else
                    return "";
            }

            switch (props[0].PropertyType.ToString())
            {
                case "System.String":
                    // A lexical range over the lowered text, inclusive on both ends; neither bound
                    // may be null here.
                    return Name + " != null AND " + Name + ".ToString().ToLower() >= \"" + valueLeft.ToLower() + "\" AND " + Name + ".ToString().ToLower() <= \"" + valueRight.ToLower() + "\"";
                case "System.DateTime":
                case "System.Nullable`1[System.DateTime]":

                    // One empty bound gives an open range at minute precision: only a left bound
                    // gives Name >= left, only a right bound gives Name <= right. If both are
                    // empty, strDate is empty and the clause is empty.
                    if (string.IsNullOrEmpty(valueLeft) || string.IsNullOrEmpty(valueRight))
                    {
                        var strDate = string.IsNullOrEmpty(valueLeft) ? valueRight : valueLeft;
                        if (!DateTime.TryParse(strDate, out DateTime d))
                            return "";
                        d = d.ToUniversalTime();
                        string dateValue0 = DateTimeToQuery(d);
                        if (!string.IsNullOrEmpty(valueLeft))
                            return Name + " >= " + dateValue0;
                        else
                            return Name + " <= " + dateValue0;
                    }

                    if (DateTime.TryParse(valueLeft, out DateTime d1) && DateTime.TryParse(valueRight, out DateTime d2))
                    {
                        d1 = d1.ToUniversalTime();
                        d2 = d2.ToUniversalTime();
                        string dateValue1 = DateTimeToQuery(d1);
                        string dateValue2 = DateTimeToQuery(d2);
                        // An inclusive range of minute literals. Seconds are dropped from both
                        // bounds, so the right bound is the start of its minute.
                        return Name + " >= " + dateValue1 + " AND " + Name + " <= " + dateValue2;
                    }
                    return "";
                default:
                    // Other types insert both bounds as raw text: 1 and 10 give Qty != null AND
                    // Qty >= 1 AND Qty <= 10. Only the right bound is lowered.
                    return Name + " != null AND " + Name + " >= " + valueLeft + " AND " + Name + " <= " + valueRight.ToLower();
            }
        }

        /// <summary>
        /// Unlike the contains builder, each value gets its own clause and the results are joined
        /// with OR, with no In shortcut. item.ToString() is called directly, so list items must be
        /// non-null.
        /// </summary>
        private string CreateStartsWithClause(System.Collections.Generic.List<PropertyInfo> props, System.Collections.Generic.List<object> values)
        {
            Func<string, string> fnCreateClause = (value) =>
            {
                if (props.Count() > 1)
                {
                    if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(String))
                    {
                        return props[0].Name + ".Any(it." + props[1].Name + " != null && it." + props[1].Name + ".ToLower().StartsWith(\"" + value.ToLower() + $@"""))";
                    }
                    else
                    {
                        // A navigation path uses a case-sensitive StartsWith; the collection form
                        // above lowers both sides.
                        return "(" + props[0].Name + "." + props[1].Name + " != null && " + props[0].Name + "." + props[1].Name + ".StartsWith(\"" + value + @"""))";
                    }
                }
                else if (props.Count() == 1)
                {
                    PropertyInfo pi = props.First();

                    string Name = pi.Name;
                    if (pi.PropertyType.ToString() == "System.String")
                    {
                        return Name + " != null && " + Name + ".ToLower().StartsWith(\"" + value.ToLower() + "\")";
                    }
                    else
                    {
                        // Non-string types match on their lowered text, so value 12 matches the
                        // number 123.
                        return Name + " != null && " + Name + ".ToString().ToLower().StartsWith(\"" + value.ToLower() + "\")";
                    }
                }
                return "";
            };

            System.Collections.Generic.List<string> clauses = new System.Collections.Generic.List<string>();

            foreach (var item in values)
            {
                var clause = fnCreateClause(item.ToString());
                if (!string.IsNullOrEmpty(clause))
                    clauses.Add(clause);
            }

            if (clauses.Any())
                return "(" + string.Join(" OR ", clauses) + ")";

            return "";
        }

        /// <summary>
        /// Negated prefix tests, one per value, joined with OR as in CreateStartsWithClause. With
        /// several values, a record passes when it lacks at least one of the prefixes.
        /// </summary>
        private string CreateNotStartsWithClause(System.Collections.Generic.List<PropertyInfo> props, System.Collections.Generic.List<object> values)
        {
            Func<string, string> fnCreateClause = (value) =>
            {
                if (props.Count() > 1)
                {
                    if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(String))
                    {
                        return props[0].Name + ".Any(it." + props[1].Name + @" == null || !it." + props[1].Name + @".ToLower().StartsWith(""" + value.ToLower() + @"""))";
                    }
                    else
                    {
                        return "(" + props[0].Name + "." + props[1].Name + @" == null || !" + props[0].Name + "." + props[1].Name + @".StartsWith(""" + value + @"""))";
                    }
                }
                else if (props.Count() == 1)
                {
                    PropertyInfo pi = props.First();
                    string Name = pi.Name;
                    if (pi.PropertyType.ToString() == "System.String")
                    {
                        // Null passes, since a missing value has no prefix.
                        return "(" + Name + " == null || !" + Name + ".ToLower().StartsWith(\"" + value.ToLower() + "\"))";
                    }
                    else
                    {
                        return "(" + Name + " == null || !" + Name + ".ToString().ToLower().StartsWith(\"" + value.ToLower() + "\"))";
                    }
                }
                return "";
            };

            System.Collections.Generic.List<string> clauses = new System.Collections.Generic.List<string>();

            foreach (var item in values)
            {
                var clause = fnCreateClause(item.ToString());

                if (!string.IsNullOrEmpty(clause))
                    clauses.Add(clause);
            }

            if (clauses.Any())
                return "(" + string.Join(" OR ", clauses) + ")";

            return "";
        }

        /// <summary>
        /// Uses only the first value. The guard excludes null fields. Strings and other types
        /// compare lowered text; the navigation path compares case-sensitively.
        /// </summary>
        private string CreateEndsWithClause(System.Collections.Generic.List<PropertyInfo> props, string value)
        {
            if (props.Count() > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(String))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + " != null && it." + props[1].Name + ".ToLower().EndsWith(\"" + value.ToLower() + $@"""))";
                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + " != null && " + props[0].Name + "." + props[1].Name + ".EndsWith(\"" + value + @"""))";
                }
            }
            else if (props.Count() == 1)
            {
                PropertyInfo pi = props.First();
                string Name = pi.Name;
                if (pi.PropertyType.ToString() == "System.String")
                {
                    return Name + " != null && " + Name + ".ToLower().EndsWith(\"" + value.ToLower() + "\")";
                }
                else
                {
                    return Name + " != null && " + Name + ".ToString().ToLower().EndsWith(\"" + value.ToLower() + "\")";
                }
            }
            return "";
        }

        /// <summary>
        /// Mirror of CreateEndsWithClause: null fields pass and the suffix test is negated.
        /// </summary>
        private string CreateNotEndsWithClause(System.Collections.Generic.List<PropertyInfo> props, string value)
        {
            if (props.Count() > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(String))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + @" == null || !it." + props[1].Name + @".ToLower().EndsWith(""" + value.ToLower() + @"""))";
                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + @" == null || !" + props[0].Name + "." + props[1].Name + @".EndsWith(""" + value + @"""))";
                }
            }
            else if (props.Count() == 1)
            {
                PropertyInfo pi = props.First();
                string Name = pi.Name;
                if (pi.PropertyType.ToString() == "System.String")
                {
                    return "(" + Name + " == null || !" + Name + ".ToLower().EndsWith(\"" + value.ToLower() + "\"))";
                }
                else
                {
                    return "(" + Name + " == null || !" + Name + ".ToString().ToLower().EndsWith(\"" + value.ToLower() + "\"))";
                }
            }
            return "";
        }

        /// <summary>
        /// Uses only the first value. With two properties the value is quoted in both forms, so the
        /// member is compared with a text literal whatever its type.
        /// </summary>
        private string CreateGreaterClause(System.Collections.Generic.List<PropertyInfo> props, string value, string columnType)
        {
            if (props.Count() > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(String))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + " > \"" + value + $@""")";
                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + " > \"" + value + @""")";
                }
            }
            else if (props.Count() == 1)
            {
                PropertyInfo pi = props.First();
                string Name = pi.Name;

                // For a name containing dateofbirth, a string-typed property is compared by UTC
                // day through DateOfBirthComparison. Any other type keeps the Convert.ToDateTime
                // wrapper in Name and continues into the switch with it.
                if (Name.ToLower().Contains("dateofbirth"))
                {
                    Name = "Convert.ToDateTime(" + Name + ")";
                    if (pi.PropertyType == typeof(String))
                        return DateOfBirthComparison(Name, ">", value);
                }

                switch (pi.PropertyType.ToString())
                {
                    case "System.String":
                        // The field is compared as it is and only the value is lowered, so value
                        // Abc gives Name > "abc".
                        return Name + " > \"" + value.ToLower() + "\"";
                    case "System.DateTime":
                        {
                            DateTime d;
                            if (!DateTime.TryParse(value, out d))
                                return "";
                            d = d.ToUniversalTime();
                            // System.DateOnly compares calendar days. Otherwise the field is
                            // truncated to the minute and compared with the minute literal: a
                            // field at 09:05:50 and a value of 09:05:40 both become 9:5, so the
                            // field is not greater.
                            if (columnType == "System.DateOnly")
                            {
                                string dateValue = string.Format("DateTime(\"{0}-{1}-{2}\")", d.Year, d.Month, d.Day);
                                return Name + ".Date > " + dateValue;
                            }
                            string dateValue2 = DateTimeToQuery(d);
                            return TruncateDateTimeToQuery(Name ?? "", DateTruncateMode.Minute) + " > " + dateValue2;
                        }
                    case "System.Nullable`1[System.DateTime]":
                        {
                            if (!DateTime.TryParse(value, out DateTime d))
                                return "";
                            d = d.ToUniversalTime();
                            // System.Date moves the bound to the parsed instant plus one day, so
                            // values within the following 24 hours do not pass. Other type text
                            // compares the minute-truncated value with the parsed minute.
                            if (columnType == "System.DateOnly")
                            {
                                string dateValue = string.Format("DateTime(\"{0}-{1}-{2}\")", d.Year, d.Month, d.Day);
                                return Name + " != null AND " + Name + ".Value.Date > " + dateValue;
                            }
                            else if (columnType == "System.Date")
                            {
                                string dateValue = DateTimeToQuery(d.AddDays(1));
                                return Name + " != null AND " + TruncateDateTimeToQuery(Name + ".Value", DateTruncateMode.Minute) + " > " + dateValue;
                            }
                            string dateValue2 = DateTimeToQuery(d);
                            return Name + " != null AND " + TruncateDateTimeToQuery(Name + ".Value", DateTruncateMode.Minute) + " > " + dateValue2;
                        }
                    default:
                        // Other types insert the lowered value raw, so 10 gives Qty > 10 and True
                        // gives Flag > true.
                        return Name + " > " + value.ToLower();
                }
            }
            return "";
        }

        /// <summary>
        /// Same shape as CreateGreaterClause, except that the DateTime branches compare the
        /// untruncated field with the minute literal. A field at 09:05:30 therefore counts as &gt;=
        /// a value of 09:05:59, whose literal is 9:5.
        /// </summary>
        private string CreateGreaterEqualClause(System.Collections.Generic.List<PropertyInfo> props, string value, string columnType)
        {
            if (props.Count() > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(String))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + " >= \"" + value + $@""")";
                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + " >= \"" + value + @""")";
                }
            }
            else if (props.Count() == 1)
            {
                PropertyInfo pi = props.First();
                string Name = pi.Name;

                if (Name.ToLower().Contains("dateofbirth"))
                {
                    Name = "Convert.ToDateTime(" + Name + ")";
                    if (pi.PropertyType == typeof(String))
                        return DateOfBirthComparison(Name, ">=", value);
                }

                switch (pi.PropertyType.ToString())
                {
                    case "System.String":
                        return Name + " >= \"" + value.ToLower() + "\"";
                    case "System.DateTime":
                        {
                            DateTime d;
                            if (!DateTime.TryParse(value, out d))
                                return "";
                            d = d.ToUniversalTime();
                            if (columnType == "System.DateOnly")
                            {
                                string dateValue = string.Format("DateTime(\"{0}-{1}-{2}\")", d.Year, d.Month, d.Day);
                                return Name + ".Date >= " + dateValue;
                            }
                            string dateValue2 = DateTimeToQuery(d);
                            return Name + " >= " + dateValue2;
                        }
                    case "System.Nullable`1[System.DateTime]":
                        {
                            if (!DateTime.TryParse(value, out DateTime d))
                                return "";
                            d = d.ToUniversalTime();
                            string dateValue = DateTimeToQuery(d);

                            if (columnType == "System.DateOnly")
                            {
                                string dateValue1 = string.Format("DateTime(\"{0}-{1}-{2}\")", d.Year, d.Month, d.Day);
                                return Name + " != null AND " + Name + ".Value.Date >= " + dateValue1;
                            }
                            return Name + " != null AND " + Name + ".Value >= " + dateValue;
                        }
                    default:
                        return Name + " >= " + value.ToLower();
                }
            }
            return "";
        }

        /// <summary>
        /// Same shape as CreateGreaterEqualClause with &lt;. The field is not truncated, so a field
        /// at 09:05:10 is not less than a value of 09:05:50, whose literal is 9:5.
        /// </summary>
        private string CreateLessClause(System.Collections.Generic.List<PropertyInfo> props, string value, string columnType)
        {
            if (props.Count() > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(String))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + " < \"" + value + $@""")";
                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + " < \"" + value + @""")";
                }
            }
            else if (props.Count() == 1)
            {
                PropertyInfo pi = props.First();
                string Name = pi.Name;

                if (Name.ToLower().Contains("dateofbirth"))
                {
                    Name = "Convert.ToDateTime(" + Name + ")";
                    if (pi.PropertyType == typeof(String))
                        return DateOfBirthComparison(Name, "<", value);
                }

                switch (pi.PropertyType.ToString())
                {
                    case "System.String":
                        return Name + " < \"" + value.ToLower() + "\"";
                    case "System.DateTime":
                        {
                            DateTime d;
                            if (!DateTime.TryParse(value, out d))
                                return "";
                            d = d.ToUniversalTime();
                            if (columnType == "System.DateOnly")
                            {
                                string dateValue = string.Format("DateTime(\"{0}-{1}-{2}\")", d.Year, d.Month, d.Day);
                                return Name + ".Date < " + dateValue;
                            }
                            string dateValue2 = DateTimeToQuery(d);
                            return Name + " < " + dateValue2;
                        }
                    case "System.Nullable`1[System.DateTime]":
                        {
                            if (!DateTime.TryParse(value, out DateTime d))
                                return "";
                            d = d.ToUniversalTime();
                            string dateValue = DateTimeToQuery(d);

                            if (columnType == "System.DateOnly")
                            {
                                string dateValue1 = string.Format("DateTime(\"{0}-{1}-{2}\")", d.Year, d.Month, d.Day);
                                return Name + " != null AND " + Name + ".Value.Date < " + dateValue1;
                            }

                            return Name + " != null AND " + Name + ".Value < " + dateValue;
                        }
                    default:
                        return Name + " < " + value.ToLower();
                }
            }
            return "";
        }

        /// <summary>
        /// Same shape as CreateGreaterClause with &lt;=, and the DateTime branches truncate the
        /// field to the minute. System.Date turns the bound into a strict one at the parsed instant
        /// plus one day, which takes in the whole following 24 hours.
        /// </summary>
        private string CreateLessEqualClause(System.Collections.Generic.List<PropertyInfo> props, string value, string columnType)
        {
            if (props.Count() > 1)
            {
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(String))
                {
                    return props[0].Name + ".Any(it." + props[1].Name + " <= \"" + value + $@""")";
                }
                else
                {
                    return "(" + props[0].Name + "." + props[1].Name + " <= \"" + value + $@""")";
                }
            }
            else if (props.Count() == 1)
            {
                PropertyInfo pi = props.First();
                string Name = pi.Name;

                if (Name.ToLower().Contains("dateofbirth"))
                {
                    Name = "Convert.ToDateTime(" + Name + ")";
                    if (pi.PropertyType == typeof(String))
                        return DateOfBirthComparison(Name, "<=", value);
                }

                switch (pi.PropertyType.ToString())
                {
                    case "System.String":
                        return Name + " <= \"" + value.ToLower() + "\"";
                    case "System.DateTime":
                        {
                            DateTime d;
                            if (!DateTime.TryParse(value, out d))
                                return "";
                            d = d.ToUniversalTime();
                            if (columnType == "System.DateOnly")
                            {
                                string dateValue = string.Format("DateTime(\"{0}-{1}-{2}\")", d.Year, d.Month, d.Day);
                                return Name + ".Date <= " + dateValue;
                            }
                            else if(columnType == "System.Date")
                            {
                                string dateValue = DateTimeToQuery(d.AddDays(1));
                                return TruncateDateTimeToQuery(Name, DateTruncateMode.Minute) + " < " + dateValue + " ";
                            }
                            string dateValue1 = DateTimeToQuery(d);
                            return TruncateDateTimeToQuery(Name ?? "", DateTruncateMode.Minute) + " <= " + dateValue1;
                        }
                    case "System.Nullable`1[System.DateTime]":
                        {
                            if (!DateTime.TryParse(value, out DateTime d))
                                return "";
                            d = d.ToUniversalTime();

                            if (columnType == "System.DateOnly")
                            {
                                string dateValue = string.Format("DateTime(\"{0}-{1}-{2}\")", d.Year, d.Month, d.Day);
                                return Name + " != null AND " + Name + ".Value.Date <= " + dateValue;
                            }
                            else if (columnType == "System.Date")
                            {
                                var nextDate = d.AddDays(1);
                                string dateValue = DateTimeToQuery(nextDate);
                                return Name + " != null AND " + TruncateDateTimeToQuery(Name + ".Value", DateTruncateMode.Minute) + " < " + dateValue;
                            }
                            string dateValue1 = DateTimeToQuery(d);
                            return Name + " != null AND " + TruncateDateTimeToQuery(Name + ".Value", DateTruncateMode.Minute) + " <= " + dateValue1;
                        }
                    default:
                        return Name + " <= " + value.ToLower();
                }
            }
            return "";
        }

        /// <summary>
        /// An empty list gives (false), so an includes filter with no values matches nothing.
        /// Otherwise this follows CreateContainsClause with three differences: list properties need
        /// an element equal to the value instead of one containing it, object lists are handled
        /// too, and the multi-value default branch joins the values as plain text.
        /// </summary>
        private string CreateIncludesClause(System.Collections.Generic.List<PropertyInfo> props, System.Collections.Generic.List<object> values)
        {
            if (values.Count == 0)
            {
                return "(false)";
            }

            bool Iterate = true;

            Func<string, string> fnCreateClause = (value) =>
            {
                if (props.Count() > 1)
                {
                    if (typeof(System.Collections.IEnumerable).IsAssignableFrom(props[0].PropertyType) && props[0].PropertyType != typeof(String))
                    {
                        return props[0].Name + ".Any(it." + props[1].Name + " != null && it." + props[1].Name + ".ToString().ToLower().Contains(\"" + value?.ToLower() + $@"""))";
                    }
                    else
                    {
                        return "(" + props[0].Name + "." + props[1].Name + @" != null && " + props[0].Name + "." + props[1].Name + @".ToString().Contains(""" + value + @"""))";
                    }
                }
                else if (props.Count() == 1)
                {
                    PropertyInfo pi = props.First();
                    string Name = pi.Name;

                    switch (pi.PropertyType.ToString())
                    {
                        case "System.String":
                            if (values.Count > 1)
                            {
                                Iterate = false;
                                // Several string values give an exact In list over the values cast
                                // to String. It is returned alone after the first value because
                                // Iterate is cleared.
                                return "(" + Name + " In (\"" + string.Join("\",\"", values.Cast<String>().ToArray()) + "\"))";
                            }
                            else
                            {
                                return "(" + Name + " != null && " + Name + ".ToLower().Contains(\"" + value.ToLower() + "\"))";
                            }
                        case "System.DateTime":
                            {
                                DateTime d;
                                if (DateTime.TryParse(value, out d))
                                {
                                    d = d.ToUniversalTime();
                                    string dateValue = string.Format("DateTime({0},{1},{2})", d.Year, d.Month, d.Day);
                                    return Name + ".Date == " + dateValue;
                                }
                                else
                                    return "";
                            }
                        case "System.Nullable`1[System.DateTime]":
                            {
                                DateTime d;
                                if (DateTime.TryParse(value, out d))
                                {
                                    d = d.ToUniversalTime();
                                    string dateValue = string.Format("DateTime({0},{1},{2})", d.Year, d.Month, d.Day);
                                    return "(" + Name + " != null AND " + Name + ".Value.Date == " + dateValue + ")";
                                }
                                else
                                    return "";
                            }

                        case "System.Int32":
                        case "System.Boolean":
                            return "(" + Name + ".ToString().ToLower().Contains(\"" + value.ToLower() + "\"))";
                        case "System.Nullable`1[System.Int32]":
                        case "System.Nullable`1[System.Boolean]":
                            return "(" + Name + " != null && " + Name + ".ToString().ToLower().Contains(\"" + value.ToLower() + "\"))";
                        case "System.Collections.Generic.IEnumerable`1[System.String]":
                        case "System.Collections.Generic.List`1[System.String]":
                        case "System.Collections.Generic.IEnumerable`1[System.Object]":
                        case "System.Collections.Generic.List`1[System.Object]":
                            // List properties need an element equal to the value, ignoring case,
                            // so value red matches an element Red but not Redwood.
                            return "(" + props[0].Name + " != null && " + props[0].Name + $".Any(it != null && it.ToString().ToLower().Equals(\"" + value.ToLower() + "\")))";
                        default:
                            if (values.Count > 1)
                            {
                                Iterate = false;
                                // Values are joined by their ToString text without quotes, so 1, 2
                                // and 3 give (Id In (1,2,3)); this differs from the ListLiteral
                                // rendering used by the contains builder.
                                return "(" + Name + " In (" + string.Join(",", values) + "))";
                            }
                            else
                                return "";
                    }
                }
                else
                    return "";
            };

            System.Collections.Generic.List<string> clauses = new System.Collections.Generic.List<string>();

            foreach (var item in values)
            {
                // item.ToString() is called directly, so items must be non-null here.
                var clause = fnCreateClause(item.ToString());
                if (!string.IsNullOrEmpty(clause))
                    clauses.Add(clause);
                if (!Iterate)
                    return clause;
            }

            if (clauses.Any())
                return "(" + string.Join(" OR ", clauses) + ")";
            else
                return "";
        }

        /// <summary>
        /// Returns (false) for an empty list, then delegates to CreateContainsClause, which would
        /// otherwise return an empty string for no values.
        /// </summary>
        private string CreateIncludesStringClause(System.Collections.Generic.List<PropertyInfo> props, System.Collections.Generic.List<object> values)
        {
            if (values.Count == 0)
            {
                return "(false)";
            }
            return CreateContainsClause(props, values);
        }

        /// <summary>
        /// Ignores the field and tests the values alone, returning the constant text true or false.
        /// No values, or values that are all null or empty, give true: null and an empty string
        /// give true, while an empty string and x give false.
        /// </summary>
        private string CreateIsNullOrEmptyParameterValuesClause(System.Collections.Generic.List<PropertyInfo> props, System.Collections.Generic.List<object> values)
        {
            if (values.Any())
            {
                if (values.All(v => String.IsNullOrEmpty(Convert.ToString(v))))
                {
                    return "true";
                }
                else
                    return "false";
            }
            else
                return "true";
        }

        /// <summary>
        /// The opposite of CreateIsNullOrEmptyParameterValuesClause: true only when at least one
        /// value has text. An empty string and x give true, and an empty list gives false.
        /// </summary>
        private string CreateIsNotNullOrEmptyParameterValuesClause(System.Collections.Generic.List<PropertyInfo> props, System.Collections.Generic.List<object> values)
        {
            if (values.Any())
            {
                if (values.All(v => String.IsNullOrEmpty(Convert.ToString(v))))
                {
                    return "false";
                }
                else
                    return "true";
            }
            else
                return "false";
        }

        /// <summary>
        /// Resolves the field against propType. A dotted name goes to ParseDotNotation. A plain
        /// name is matched case-insensitively by comparing upper-cased names; the first match wins
        /// and no match returns null.
        /// </summary>
        private System.Collections.Generic.List<PropertyInfo> GetFieldPropertyInfo(string fieldName, System.Type propType)
        {
            if (fieldName.Contains("."))
            {
                return ParseDotNotation(fieldName, propType);
            }
            else
            {
                foreach (PropertyInfo i in propType.GetProperties())
                {
                    if (i.Name.ToUpper() == fieldName.ToUpper())
                    {
                        return new System.Collections.Generic.List<PropertyInfo>() { i };
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Splits the name on dots and adds the matching PropertyInfo for each segment to info in
        /// order. The first segment is matched on propType. Later segments are looked up on that
        /// first property's type, or on its first generic argument when it is generic: Orders.Total
        /// on a record with a List&lt;Order&gt; Orders gives Orders and then Order's Total.
        /// Segments that match nothing are skipped, so the list can be shorter than the path or
        /// empty.
        /// </summary>
        private static System.Collections.Generic.List<PropertyInfo> ParseDotNotation(string fieldName, System.Type propType)
        {
            string[] fieldParts = fieldName.Split('.');

            System.Collections.Generic.List<PropertyInfo> info = new System.Collections.Generic.List<PropertyInfo>();

            PropertyInfo pi = null;

            // Get all the property info
            foreach (string f in fieldParts)
            {
                // pi is assigned only while it is still null, from matches on propType, so the
                // third and later segments are also looked up on the first property's type.
                if (pi == null)
                {
                    foreach (PropertyInfo i in propType.GetProperties())
                    {
                        if (i.Name.ToUpper() == f.ToUpper())
                        {
                            pi = i;
                            info.Add(i);
                        }
                    }
                }
                else if (pi != null)
                {
                    System.Type t = pi.PropertyType;

                    // For a generic type such as List<T> or IEnumerable<T>, the element type T is
                    // searched; a non-generic type is searched directly.
                    if (pi.PropertyType.IsGenericType) //IEnumerable, List
                    {
                        t = pi.PropertyType.GetGenericArguments()[0];
                    }

                    foreach (PropertyInfo i in t.GetProperties())
                    {
                        if (i.Name.ToUpper() == f.ToUpper())
                        {
                            info.Add(i);
                        }
                    }
                }
            }

            return info;
        }

        #region Static Query Helpers

        /// <summary>
        /// The Values = { ... } form adds to the list already created by the property initializer
        /// rather than replacing it. Operator is the integer value of the named FilterOperator
        /// member.
        /// </summary>
        public static FieldFilterInfo EqualsValue(string fieldName, object singleValue)
        {
            return new FieldFilterInfo()
            {
                FieldName = fieldName,
                Operator = Convert.ToInt32(FilterOperator.Equals),
                Values =
                 {
                    singleValue
                 }
            };
        }

        /// <summary>
        /// Builds a single-value contains filter; the value is escaped later, at conversion time.
        /// </summary>
        public static FieldFilterInfo Contains(string fieldName, string value)
        {
            return new FieldFilterInfo()
            {
                FieldName = fieldName,
                Operator = Convert.ToInt32(FilterOperator.Contains),
                Values =
                 {
                    value
                 }
            };
        }

        /// <summary>
        /// Stores the two DateTime objects themselves. CreateWhereClause turns them into strings
        /// with ToString before the between builder parses them back.
        /// </summary>
        public static FieldFilterInfo BetweenDates(string fieldName, DateTime startDate, DateTime EndDate)
        {
            return new FieldFilterInfo()
            {
                FieldName = fieldName,
                Operator = Convert.ToInt32(FilterOperator.Between),
                Values =
                 {
                     startDate,
                     EndDate
                 }
            };
        }

        /// <summary>
        /// Assigns the caller's list itself, not a copy, so later changes to that list change this
        /// filter's values.
        /// </summary>
        public static FieldFilterInfo InValues(string fieldName, System.Collections.Generic.List<object> values)
        {
            return new FieldFilterInfo()
            {
                FieldName = fieldName,
                Operator = Convert.ToInt32(FilterOperator.Includes),
                Values = values
            };
        }

        /// <summary>
        /// Builds a single-value filter; how the bound compares depends on the property type and on
        /// ColumnDisplayType when the clause is built.
        /// </summary>
        public static FieldFilterInfo GreaterThanOrEqualsValue(string fieldName, object value)
        {
            return new FieldFilterInfo()
            {
                FieldName = fieldName,
                Operator = Convert.ToInt32(FilterOperator.GreaterEquals),
                Values =
                 {
                     value
                 }
            };
        }

        public static FieldFilterInfo LessThanOrEqualsValue(string fieldName, object value)
        {
            return new FieldFilterInfo()
            {
                FieldName = fieldName,
                Operator = Convert.ToInt32(FilterOperator.LessEquals),
                Values =
                 {
                     value
                 }
            };
        }

        public static FieldFilterInfo LessThan(string fieldName, object value)
        {
            return new FieldFilterInfo()
            {
                FieldName = fieldName,
                Operator = Convert.ToInt32(FilterOperator.Less),
                Values =
                 {
                     value
                 }
            };
        }

        /// <summary>
        /// Leaves Values as the empty default list, which the not-null builder never reads.
        /// </summary>
        public static FieldFilterInfo IsNotNull(string fieldName)
        {
            return new FieldFilterInfo()
            {
                FieldName = fieldName,
                Operator = Convert.ToInt32(FilterOperator.IsNotNull)
            };
        }

        #endregion Static Query Helpers
    }
}

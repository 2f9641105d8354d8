/*
 * Describes an action attached to a data grid. It covers how the action is shown (title, icon,
 * ClassNames styles, format), what it calls (type, URLs, method, state, data and params), its
 * message, its conditions and buttons, and an After dictionary. GridActionStyle pairs a Value
 * string with a dynamic Conditions object.
 */
using System;
using System.Collections.Generic;
using ALDANIX.Business.Enums;

namespace ALDANIX.Business.DataRequest
{
    public class GridActionInfo
    {
        public Dictionary<string, object> After { get; set; }
        public Dictionary<string, object> Conditions { get; set; }
        public Dictionary<string, object> Buttons { get; set; }
        public string Icon { get; set; }
        public Dictionary<string, string> Params { get; set; }
        public List<GridActionStyle> ClassNames { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public string Url { get; set; }
        public string ShortUrl { get; set; }
        public Dictionary<string, string> Data { get; set; }
        public string State { get; set; }
        public string Method { get; set; }
        public string Message { get; set; }
        public bool OnSelected { get; set; }
        public string Format { get; set; }
        public dynamic ActionParams { get; set; }

        /// <summary>
        /// Only Params, Conditions and Buttons are created here, so After, Data, ClassNames and
        /// ActionParams start null and need a check before use.
        /// </summary>
        public GridActionInfo()
        {
            Params = new Dictionary<string, string>();
            Conditions = new Dictionary<string, object>();
            Buttons = new Dictionary<string, object>();
        }
    }

    public class GridActionStyle
    {
        public string Value { get; set; }
        public dynamic Conditions { get; set; }
    }
}

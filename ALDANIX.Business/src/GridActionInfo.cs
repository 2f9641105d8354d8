/*
 * Describes a grid action with display text, an icon, target URLs, parameter and data maps, and
 * selection behavior; GridViewInfo holds lists of these and a single row action.
 */
using System.Collections.Generic;

namespace ALDANIX.Business
{
    public class GridActionInfo
    {
        /// <summary>
        /// Params, Conditions and Buttons start empty, but After and Data stay null until assigned,
        /// so callers must check those two.
        /// </summary>
        public GridActionInfo()
        {
            Params = new Dictionary<string, string>();
            Conditions = new Dictionary<string, object>();
            Buttons = new Dictionary<string, object>();
        }

        public Dictionary<string, object> After { get; set; }

        public Dictionary<string, object> Conditions { get; set; }

        public Dictionary<string, object> Buttons { get; set; }


        public string Icon { get; set; }

        public Dictionary<string, string> Params { get; set; }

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
    }
}

/*
 * Pairs a WebAction with a caption; ActionString gives the name of the enum member as text.
 */
using ALDANIX.Business.Enums;

namespace ALDANIX.Business.SupportClasses
{  
    public class ActionColumn
    {
        public WebAction Action { get; set; }
        public string Caption { get; set; }
        public string ActionString => Action.ToString();
    }
}

/*
 * Names a method to run and the parameter values to pass it, in list order.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ALDANIX.Business.Request
{
    public class RunMethodRequest
    {
        public string MethodName { get; set; }

        public List<object> ParameterValues { get; set; }
    }
}

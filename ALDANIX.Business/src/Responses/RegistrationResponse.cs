/*
 * Holds a registration outcome as a true/false result with message text.
 */
using System;

namespace ALDANIX.Business.Responses
{
    public class RegistrationResponse
    {
        public Boolean Result { get; set; }
        public string Message { get; set; }
    }
}

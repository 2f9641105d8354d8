/*
 * Parameterless exception type that carries no message or data of its own.
 */
using System;

namespace ALDANIX.Business.EventArgs
{
    public class MaintenanceModeException : Exception
    {
        public MaintenanceModeException() { }
    }
}

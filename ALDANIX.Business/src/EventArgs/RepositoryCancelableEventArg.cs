/*
 * Generic event data holding a local-time creation stamp, the item, the acting user and a Cancel
 * flag.
 */
using System;
namespace ALDANIX.Business.EventArgs
{
    public class RepositoryCancelableEventArg<T>
    {
        public DateTime Stamp { get; set; } = DateTime.Now;
        public T Item { get; set; }
        public bool Cancel { get; set; }
        public UserInfo CurrentUser { get; set; }
    }
}

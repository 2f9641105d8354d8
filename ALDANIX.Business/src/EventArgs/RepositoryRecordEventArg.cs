/*
 * Generic event data pairing an item with the acting user.
 */
using System;

namespace ALDANIX.Business.EventArgs
{
    public class RepositoryRecordEventArg<T>
    {
        public T Item { get; set; }
        public UserInfo CurrentUser { get; set; }
    }
}

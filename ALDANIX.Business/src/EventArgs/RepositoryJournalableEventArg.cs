/*
 * Generic event data for an item and user, with CanJournalize defaulting to true so handlers must
 * opt out.
 */
using System;
namespace ALDANIX.Business.EventArgs
{
    public class RepositoryJournalableEventArg<T>
    {
        public T Item { get; set; }
        public bool CanJournalize { get; set; }=true;
        public UserInfo CurrentUser { get; set; }
    }
}

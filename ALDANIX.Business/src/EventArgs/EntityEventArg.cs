/*
 * Event data naming an entity and its record, with the acting user and a Cancel flag that handlers
 * can set.
 */
using ALDANIX.Business.Entity;
using System;

namespace ALDANIX.Business.EventArgs
{
    public class EntityEventArg : System.EventArgs
    {
        public EntityEventArg(UserInfo currentUser, string entityName, EntityRecord item)
        {
            EntityName = entityName;
            Item = item;
            // Stores the result of Clone rather than the caller's instance; a null user leaves
            // CurrentUser null without calling Clone.
            CurrentUser = currentUser?.Clone();
        }

        public string EntityName { get; set; }
        public EntityRecord Item { get; set; }
        public bool Cancel { get; set; }
        public UserInfo CurrentUser { get; set; }
    }
}

/*
 * Wraps a UserInfo in an entity record together with the current password, the password policy and
 * the password history, and exposes read-only shortcuts to the user's fields. Each shortcut
 * returns an empty string when User is null instead of throwing, so callers can read them before
 * User is set. The email property also lowercases on both read and write, and its setter does
 * nothing when there is no User.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ALDANIX.Business.SupportClasses;
using ALDANIX.Business.Entity;

namespace ALDANIX.Business.Admin
{
    public class UserItem : EntityRecord
    {

        public string UserName
        {
            get
            {
                if (this.User == null)
                {
                    return "";
                }
                // When User exists its UserName passes through unchanged, so this can still return
                // null.
                return this.User.UserName;
            }
        }

        public string UserNameUpper
        {
            get
            {
                if (this.User == null)
                {
                    return "";
                }
                // ToUpper uses the current culture, and a null UserName stays null through the ?.
                // operator.
                return this.User.UserName?.ToUpper();
            }
        }

        public string FacilityKey
        {
            get
            {
                if (this.User == null)
                {
                    return "";
                }
                return this.User.FacilityKey;
            }
        }

        public UserInfo User { get; set; }

        public PasswordItem Password { get; set; }

        public PasswordPolicy PasswordPolicy { get; set; }

        public List<PasswordItem> PasswordHistory { get; set; }


        public string UserClientKey
        {
            get
            {
                if (this.User == null)
                {
                    return "";
                }
                // Null and empty ids both give "", and a whitespace-only id also ends up as ""
                // after the Trim below, so this property never returns null.
                if (string.IsNullOrEmpty(this.User.LimsUserId))
                {
                    return "";
                }
                return this.User.LimsUserId?.Trim();
            }
        }

        public string UserClientKeyUpper
        {
            // ToUpper needs no null check here because UserClientKey returns either "" or a
            // trimmed string, never null.
            get { return this.UserClientKey.ToUpper(); }
        }

        public string UserKey
        {
            get
            {
                if (this.User == null)
                {
                    return "";
                }
                return this.User.Key;
            }
        }

        public string UserEmail
        {
            get
            {
                if (this.User == null)
                {
                    return "";
                }
                if (this.User.EmailAddress == null)
                {
                    return "";
                }
                // Convert.ToString turns the stored value into text before lowercasing, so a
                // stored "AbC" comes back as "abc".
                return Convert.ToString(this.User.EmailAddress)?.ToLower();
            }
            set
            {
                if (this.User == null)
                {
                    // Without a User there is nowhere to store the value, so the assignment is
                    // dropped.
                    return;
                }
                // Lowercasing on write keeps the stored value in the same case the getter returns,
                // and a null value is stored as null.
                this.User.EmailAddress = value?.ToLower();
            }
        }

        public override string ToString()
        {
            // The text uses UserName, so when User is null it reads "UserItem: " with nothing
            // after it.
            return "UserItem: " + this.UserName;
        }
    }
}

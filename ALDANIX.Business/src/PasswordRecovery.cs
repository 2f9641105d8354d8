/*
 * Extends EntityRecord with a user key and an expiry flag, adding no behavior.
 */
using ALDANIX.Business.Entity;
using ALDANIX.Business.SupportClasses;
using Newtonsoft.Json;

namespace ALDANIX.Business
{
    public class  PasswordRecovery : EntityRecord
    {
        public string UserKey { get; set; }
        public bool IsExpired { get; set; }
    }
}

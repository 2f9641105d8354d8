/*
 * Named key record; Year defaults to the two-digit UTC year taken when the object is created.
 */
using System;

namespace ALDANIX.Business.Entity
{
    public class KeyInfo : EntityRecord
    {
        public string Name { get; set; }
        public string Year { get; set; } = DateTime.UtcNow.ToString("yy");
        public long Identity { get; set; }
        public string ClientCode { get; set; }
        public string LastIssued { get; set; }

        /// <summary>
        /// Null parts join as empty text, so a missing LastIssued gives "Name - ".
        /// </summary>
        public override string ToString()
        {
            return Name + " - " + LastIssued;
        }
    }
}

/*
 * Registration form data: name, contact and address fields, the organization as a key, text or
 * nested object, password with confirmation, supervisor details, a client key and acceptance
 * flags. Marked obsolete, so each use raises a compiler warning.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ALDANIX.Business.Request
{
    [Obsolete("Was replaced by UserInfo usage instead")]

    public class RegistrationRequest
    {
        public string Address { get; set; }

        public string Address2 { get; set; }

        public string City { get; set; }

        public string County { get; set; }

        public string Email { get; set; }

        public string Fax { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string OrganizationKey { get; set; }

        public string OrganizationText { get; set; }

        public OrganizationRequest Organization { get; set; }

        public string Password { get; set; }

        public string PasswordConfirmation { get; set; }

        public string Phone { get; set; }

        /// <summary>
        /// PrivacyPolicy, Hipaa and TermsOfUse are plain bools, so a value left out of the input
        /// reads as false.
        /// </summary>
        public bool PrivacyPolicy { get; set; }
        public bool Hipaa { get; set; }

        public string State { get; set; }

        public bool TermsOfUse { get; set; }

        public string Title { get; set; }
        public string SupervisorName { get; set; }
        public string SupervisorEmail { get; set; }
        public string Zip { get; set; }

        public string ClientKey { get; set; }
    }
}

/*
 * Holds the values of a password policy: account and password lifetimes with grace periods, reuse
 * and history rules, failed-login and session limits, and character-composition rules. The class
 * has no checks of its own; each nullable int can be null, which stays distinct from zero, and
 * PasswordReuse takes a PasswordReuseOption value.
 */
using ALDANIX.Business.Enums;

namespace ALDANIX.Business.SupportClasses
{
    public class PasswordPolicy
    {
        public int? InactiveUserLifetimeDays { get; set; }
        public int? InactiveUserGracePeriodDays { get; set; }

        public bool LimitedLifetime { get; set; }

        public int? LifetimeDays { get; set; }

        public int? GracePeriodDays { get; set; }

        public PasswordReuseOption PasswordReuse { get; set; }

        public int? MinimumChangesBeforeReuse { get; set; }

        public int? MinimumDaysBeforeReuse { get; set; }

        public int? MaxFailedLoginAttempts { get; set; }

        public int? MaxConcurrentSessions { get; set; }

        public bool RestrictPassword { get; set; }
        public int? MinNumericCharacters { get; set; }
        public int? MinAlphaCharacters { get; set; }
        public int? MinLowerCaseCharacters { get; set; }
        public int? MinUpperCaseCharacters { get; set; }
        public int? MinSpecialCharacters { get; set; }

        public int? MinPasswordLength { get; set; }
        public int? MaxPasswordLength { get; set; }
        public string PasswordMask { get; set; }

        public string SpecialCharactersSet { get; set; }

        public int? MaxConsecutiveUserNameChars { get; set; }

        public int? EnforcePasswordHistory { get; set; }
    }
}

namespace ALDANIX.Business.Enums
{
    /// <summary>
    /// Backed by a byte with explicit values, so it can be stored compactly; keep values within 0
    /// to 255.
    /// </summary>
    public enum PasswordReuseOption : byte
    {
        /// <summary>
        /// Password can be any  one used in last PasswordsRemembered number of passwords
        /// </summary>
        NoRestrictions = 0,

        /// <summary>
        /// Password can be any  one used in last PasswordsRemembered number of passwords
        /// unless it has min number of changes.
        /// </summary>
        MinimumNumberOfChanges = 1,

        /// <summary>
        /// Password can be any one used in last PasswordsRemembered number of passwords
        /// unless it has been used in last PasswordMinimumDays number of days.
        /// </summary>
        MinimumNumberOfDays = 2
    }


}

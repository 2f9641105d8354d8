namespace ALDANIX.Business.Enums
{
	/// <summary>
	/// 0 - Active, 1 - Retired, 2 - Locked, 3 - Draft
	/// </summary>
	public enum PortalStatus
	{
		/// <summary>
		/// Implicit values match the summary above; reordering members would break that mapping.
		/// </summary>
		Active,
		Retired,
		Locked,
		Draft,
		New,
		Open
	}
}

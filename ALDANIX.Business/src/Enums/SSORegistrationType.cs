namespace ALDANIX.Business.Enums
{
	/// <summary>
	/// SSO registration type - None, Values Only, Full
	/// </summary>
	public enum SSORegistrationType
	{
		/// <summary>
		/// no registration or login user will not created
		/// </summary>
		None,

		/// <summary>
		/// User will allow registration; will accept required user fields values from SSO Provider only
		/// </summary>
		ValuesOnly,

		/// <summary>
		/// User will allow all registration fields
		/// </summary>
		Full
	}

}

using ALDANIX.Business;
using System.Threading.Tasks;

namespace sytaRex
{
	/// <summary>
	/// This is generated code. Do not alter.
	/// </summary>
	public class UserApi
	{
		SafeConnector Http => Common.Http;

		Api Api => Common.Api;

		internal UserApi() { }

		/// <summary>
		/// No store name is passed; the user comes straight from Api.GetCurrentUser.
		/// </summary>
		public Task<UserInfo> CurrentUser() =>
			Api.GetCurrentUser();
	}
}

/*
 * Exposes the Test repository as TestInfo records by forwarding each call to the shared Api with
 * the constant repository name. The obsolete GetAllByRequest bypasses Api and fetches everything
 * from a fixed GetAll URL over the HTTP connector.
 */
using ALDANIX.Business.Entity;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Responses;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace sytaRex
{
	/// <summary>
	/// This is generated code. Do not alter.
	/// </summary>
	public class TestApi
	{
		const string RepoName = "Test";

		SafeConnector Http => Common.Http;

		Api Api => Common.Api;

		internal TestApi() { }

		[System.ObsoleteAttribute("This is just for Integration Testing...")]
		public Task<List<TestInfo>> GetAllByRequest()
		{
			var url = "/Entity/GetAll/Test";

			return Task.FromResult(Http.GetAsync<List<TestInfo>>(url).GetAwaiter().GetResult()); ;
		}

		public Task<TestInfo> First(List<FieldFilterInfo> filters) =>
			Api.FirstOrDefault<TestInfo>(RepoName, filters);

		public Task<TestInfo> Get(string key) =>
			Api.Get<TestInfo>(RepoName, key);

		/// <summary>
		/// Without explicit arguments this asks for page 1 with up to 100 records per page, and
		/// both values are passed to Api unchanged.
		/// </summary>
		public Task<IEnumerable<TestInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100) =>
			Api.Get<TestInfo>(RepoName, filters, pageNumber, numberPerPage);

		public Task<DataResults> Query(List<FieldFilterInfo> filters) =>
			Api.Query(RepoName, filters);

		public Task<long> Delete(List<FieldFilterInfo> filters) =>
			Api.Delete(RepoName, filters);

		public Task Delete(string key) =>
			Api.Delete(RepoName, key);

		/// <summary>
		/// journalize defaults to true and is forwarded as it is.
		/// </summary>
		public Task<TestInfo> Upsert(TestInfo info, bool journalize = true) =>
			Api.Upsert(RepoName, info, journalize);
	}
}

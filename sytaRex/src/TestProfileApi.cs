/*
 * Wraps the TestProfile repository for TestProfileInfo. Paged and single reads, raw queries,
 * deletes and upserts all delegate to the shared Api with the fixed repository name. The obsolete
 * GetAllByRequest is the one member that goes through the HTTP connector, at a URL built around
 * the same name.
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
	public class TestProfileApi
	{
		const string RepoName = "TestProfile";

		SafeConnector Http => Common.Http;

		Api Api => Common.Api;

		internal TestProfileApi() { }

		[System.ObsoleteAttribute("This is just for Integration Testing...")]
		public Task<List<TestProfileInfo>> GetAllByRequest()
		{
			var url = "/Entity/GetAll/TestProfile";

			// GetResult waits for the request on the calling thread, and Task.FromResult then
			// wraps the finished list, so callers awaiting it get a task that has already
			// completed.
			return Task.FromResult(Http.GetAsync<List<TestProfileInfo>>(url).GetAwaiter().GetResult()); ;
		}

		public Task<TestProfileInfo> First(List<FieldFilterInfo> filters) =>
			Api.FirstOrDefault<TestProfileInfo>(RepoName, filters);

		public Task<TestProfileInfo> Get(string key) =>
			Api.Get<TestProfileInfo>(RepoName, key);

		public Task<IEnumerable<TestProfileInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100) =>
			Api.Get<TestProfileInfo>(RepoName, filters, pageNumber, numberPerPage);

		public Task<DataResults> Query(List<FieldFilterInfo> filters) =>
			Api.Query(RepoName, filters);

		public Task<long> Delete(List<FieldFilterInfo> filters) =>
			Api.Delete(RepoName, filters);

		public Task Delete(string key) =>
			Api.Delete(RepoName, key);

		public Task<TestProfileInfo> Upsert(TestProfileInfo info, bool journalize = true) =>
			Api.Upsert(RepoName, info, journalize);
	}
}

/*
 * Gives typed access to the StaticData repository. Each query, delete and upsert hands the shared
 * Api the fixed repository name, with StaticValueInfo as the result type. The obsolete method
 * instead reads the whole set through the raw HTTP connector. Both collaborators are read from
 * Common on each access.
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
	public class StaticDataApi
	{
		const string RepoName = "StaticData";

		SafeConnector Http => Common.Http;

		Api Api => Common.Api;

		internal StaticDataApi() { }

		[System.ObsoleteAttribute("This is just for Integration Testing...")]
		public Task<List<StaticValueInfo>> GetAllByRequest()
		{
			var url = "/Entity/GetAll/StaticData";

			// This blocks until the HTTP call finishes, so the returned task is already completed,
			// and a failing request throws from this call itself.
			return Task.FromResult(Http.GetAsync<List<StaticValueInfo>>(url).GetAwaiter().GetResult()); ;
		}

		public Task<StaticValueInfo> First(List<FieldFilterInfo> filters) =>
			Api.FirstOrDefault<StaticValueInfo>(RepoName, filters);

		public Task<StaticValueInfo> Get(string key) =>
			Api.Get<StaticValueInfo>(RepoName, key);

		public Task<IEnumerable<StaticValueInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100) =>
			Api.Get<StaticValueInfo>(RepoName, filters, pageNumber, numberPerPage);

		public Task<DataResults> Query(List<FieldFilterInfo> filters) =>
			Api.Query(RepoName, filters);

		public Task<long> Delete(List<FieldFilterInfo> filters) =>
			Api.Delete(RepoName, filters);

		public Task Delete(string key) =>
			Api.Delete(RepoName, key);

		public Task<StaticValueInfo> Upsert(StaticValueInfo info, bool journalize = true) =>
			Api.Upsert(RepoName, info, journalize);
	}
}

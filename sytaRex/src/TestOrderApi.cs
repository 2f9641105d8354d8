/*
 * Maps the TestOrder repository onto TestOrderInfo by prefixing every call to the shared Api with
 * the constant repository name. Unlike the sibling wrappers it offers no GetAllByRequest, so every
 * member here goes through Api.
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
	public class TestOrderApi
	{
		const string RepoName = "TestOrder";

		SafeConnector Http => Common.Http;

		Api Api => Common.Api;

		internal TestOrderApi() { }

		public Task<TestOrderInfo> First(List<FieldFilterInfo> filters) =>
			Api.FirstOrDefault<TestOrderInfo>(RepoName, filters);

		public Task<TestOrderInfo> Get(string key) =>
			Api.Get<TestOrderInfo>(RepoName, key);

		public Task<IEnumerable<TestOrderInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100) =>
			Api.Get<TestOrderInfo>(RepoName, filters, pageNumber, numberPerPage);

		public Task<DataResults> Query(List<FieldFilterInfo> filters) =>
			Api.Query(RepoName, filters);

		/// <summary>
		/// The filter-based delete returns the long that Api.Delete yields, whereas the key-based
		/// overload returns a plain Task.
		/// </summary>
		public Task<long> Delete(List<FieldFilterInfo> filters) =>
			Api.Delete(RepoName, filters);

		public Task Delete(string key) =>
			Api.Delete(RepoName, key);

		public Task<TestOrderInfo> Upsert(TestOrderInfo info, bool journalize = true) =>
			Api.Upsert(RepoName, info, journalize);
	}
}

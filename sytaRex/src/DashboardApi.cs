/*
 * Fetches the dashboard page data with a single GET through the connector in Common; the object is
 * created by Api.StartUp and reached through Api.Dashboards.
 */
using System.Threading.Tasks;
using ALDANIX.Business;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Request;
using ALDANIX.Business.Responses;

namespace sytaRex
{
    public class DashboardApi
    {
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;
        internal DashboardApi() { }
        public Task<ALDANIX.Business.Dashboard.DashboardPageInfo> GetDashboardInfo()
        {
            return Http.GetAsync<ALDANIX.Business.Dashboard.DashboardPageInfo>("DashboardPage");
        }
    }
    
    
}

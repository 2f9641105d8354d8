/*
 * Wraps three admin calls on the connector held in Common: restarting the service, reading every
 * user, and posting a changed user back to the server.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ALDANIX.Business;

namespace sytaRex
{
    public class AdminApi
    {
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;
        
        internal AdminApi() { }
        
        public Task RestartService()
        {
            // Posts with a null body, so the route alone names the action.
            return Http.PostAsync("LimsConnect/RestartService", null);
        }


        public Task<List<UserInfo>> GetAllUsers()
        {
            return Http.GetAsync<List<UserInfo>>("Admin/Users");
        }

        public Task<UserInfo> UpdateUser(UserInfo user)
        {
            return Http.PostAsync<UserInfo>("Admin/User", user);
        }
    }
    
    
}

/*
 * Wraps a list of user profiles for an organization's users.
 */
using System.Collections.Generic;

namespace ALDANIX.Business.Responses
{
    public class OrganizationsUsersResponse
    {
        public List<UserProfileResponse> OrganizationsUsers { get; set; }
    }
}

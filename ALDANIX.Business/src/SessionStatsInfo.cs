/*
 * Two counts, sessions and distinct users, that start at zero.
 */
using Newtonsoft.Json;

namespace ALDANIX.Business
{
    public class SessionStatsInfo
    {
        public int SessionsCount { get; set; } = 0;
        public int UniqueUsersCount { get; set; } = 0;
    }
}

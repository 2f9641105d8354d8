/*
 * Names a repository and a starting creation date for a database refresh.
 */
using System;

namespace ALDANIX.Business.Request
{
    public class RefreshDatabaseRequest
    {
        public string RepositoryName { get; set; }

        public DateTime StartCreationDate { get; set; }

    }
}

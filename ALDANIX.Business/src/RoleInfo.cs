/*
 * Models a role: identifiers and descriptive fields, admin and user-management switches, and
 * separate permission lists for dashboard items, pages, grids, forms, documents, FAQ entries,
 * batch uploads and other items, all typed as DashboardItemPermission. It also carries
 * data-request overrides, feature and test lists, epi requirement flags, form and grid keys, a
 * logo and a hash kept out of JSON. Its only logic is list setup, a computed override flag and
 * ToString.
 */
using ALDANIX.Business.Entity;
using ALDANIX.Business.Helpers;
using ALDANIX.Business.SupportClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALDANIX.Business
{
    public class RoleInfo
    {
        /// <summary>
        /// Gives each permission list except OtherPermissions, plus the override and result-report
        /// lists, a fresh empty instance, so callers can add to them without a null check. Property
        /// initializers run before this body, so AllowedResultReports ends up as the list created
        /// here.
        /// </summary>
        public RoleInfo()
        {
            DashboardItemPermissions = new List<DashboardItemPermission>();
            PagePermissions = new List<DashboardItemPermission>();
            GridPermissions = new List<DashboardItemPermission>();
            FormsPermissions = new List<DashboardItemPermission>();
            DocumentsPermissions = new List<DashboardItemPermission>();
            FAQPermissions = new List<DashboardItemPermission>();
            BatchUploadPermissions = new List<DashboardItemPermission>();
            OverwrittenDataRequests = new List<RoleDataRequest>();
            AllowedResultReports = new List<string>();

        }
        public string Key { get; set; }

        public int Id { get; set; }   
        public string Name { get; set; }    
        public string Description { get; set; }    
        public bool UserManagementEnabled { get; set; }    
        public bool AdminApplicationEnabled { get; set; }    
        public bool AdminLoginEnabled { get; set; } 
        public int UsersCount { get; set; } 
        public DateTime? LastModified { get; set; } 
        /// <summary>
        /// Set neither here nor by the constructor, so it is null on a new role until assigned.
        /// </summary>
        public List<DashboardItemPermission> OtherPermissions { get; set; }    
        public List<DashboardItemPermission> DashboardItemPermissions { get; set; }
        public List<DashboardItemPermission> FormsPermissions { get; set; }
        public List<DashboardItemPermission> DocumentsPermissions { get; set; }
        public List<DashboardItemPermission> FAQPermissions { get; set; }
        public List<DashboardItemPermission> PagePermissions { get; set; }
        public List<DashboardItemPermission> GridPermissions { get; set; }
        public List<DashboardItemPermission> BatchUploadPermissions { get; set; }
        public List<RoleDataRequest> OverwrittenDataRequests { get; set; }
        /// <summary>
        /// False when the list is null or empty; true with at least one entry.
        /// </summary>
        public bool HasOverwrittenRequests => OverwrittenDataRequests?.Any() ?? false;
        /// <summary>
        /// These lists use initializers instead, so they are also empty rather than null on a new
        /// instance.
        /// </summary>
        public List<string> DisabledFeatures { get; set; } = new List<string>();
        public List<string> EpiTests { get; set; } = new List<string>();
        public bool DisableResultReportNotifications { get; set; }
        public List<string> AllowedResultReports { get; set; } = new List<string>();

        // Epi lab options
        public bool EpiStateRequired { get; set; }
        public bool EpiCountyRequired { get; set; }
        public bool EpiCityRequired { get; set; }
        public List<string> AllowedOrderNotifications { get; set; } = new List<string>();
        public List<string> AllowedNotificationsByTest { get; set; } = new List<string>();
        public string EpiEmailTemplateName { get; set; }
        public bool IsRegistrationRole { get; set; }
        public bool CanExport { get; set; }
        public bool IsAdmin { get; set; }
        public string Logo { get; set; }

        public string PatientFormKey { get; set; }
        public string UserProfileFormKey { get; set; }
        public string PatientGridViewKey { get; set; }
        public string PatientOrdersGridViewKey { get; set; }

        /// <summary>
        /// Ignored by Json.NET, so it is neither written nor read with the role.
        /// </summary>
        [JsonIgnore]
        public string Hash { get; set; }

        /// <summary>
        /// Returns Name, which is null when unset.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

    }



}

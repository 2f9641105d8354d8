/*
 * Static registry shared by the whole library, holding one Api, one connector and one object per
 * section, process-wide. Api's settings constructor stores the connector and, after a successful
 * login, the Api and every section object. Each section reads Http and Api back from here on every
 * call instead of keeping its own reference. Because the slots are static, building a second Api
 * replaces them for every existing holder, and disposing the current Api clears some of them.
 */
namespace sytaRex
{
    internal static class Common
    {
        #region Services
        /// <summary>
        /// Set by StartUp and cleared by Dispose only while it still points at that same instance.
        /// </summary>
        public static Api Api { get; set; }

        #endregion

        #region API Sections
        public static UserApi Users { get; set; }
        public static DashboardApi Dashboards { get; set; }
        public static FacilityApi Facilities { get; set; }
        public static TestOrderApi TestOrders { get; set; }
        public static AdminApi Admins { get; set; }
        /// <summary>
        /// Replaced by each settings constructor of Api after the old connector is disposed; while
        /// it is null, any section call that uses it throws.
        /// </summary>
        public static SafeConnector Http { get; set; }
        /// <summary>
        /// Its setter is internal, unlike the slots above, whose setters are public; Api.StartUp
        /// fills it like the others.
        /// </summary>
        public static BatchUploadApi BatchUpoads { get; internal set; }
        public static ContactApi Contacts { get; internal set; }
        public static DataApi Data { get; internal set; }
        public static EpiPriorityApi EpiPriorities { get; internal set; }
        public static EpiProgramApi EpiPrograms { get; internal set; }
        public static EpiQuestionApi EpiQuestions { get; internal set; }
        public static EpiStateApi EpiStates { get; internal set; }
        public static EpiStatusApi EpiStatuses { get; internal set; }
        public static InsuranceProviderApi InsuranceProviders { get; internal set; }
        public static JobApi Jobs { get; internal set; }
        public static LabContactApi LabContacts { get; internal set; }
        public static LabLocationApi LabLocations { get; internal set; }
        public static LocationApi Locations { get; internal set; }
        public static NotificationPreferenceApi NotificationPreferences { get; internal set; }
        public static NotificationApi Notifications { get; internal set; }
        public static PatientApi Patients { get; internal set; }
        public static PatientInsuranceApi PatientInsurances { get; internal set; }
        public static PendingOrderApi PendingOrders { get; internal set; }
        public static PhysicianApi Physicians { get; internal set; }
        public static ReportingApi Reportings { get; internal set; }
        public static ResultApi Results { get; internal set; }
        public static SampleApi Samples { get; internal set; }
        public static StaticDataApi StaticDatas { get; internal set; }
        public static TestApi Tests { get; internal set; }
        public static TestProfileApi TestProfiles { get; internal set; }


        #endregion
    }
}

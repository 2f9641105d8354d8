namespace ALDANIX.ZALRIRIX.Business
{
    /// <summary>
    /// The plug-in's settings, read through Globals.Settings from ALDANIX.ZALRIRIX.Settings.Json:
    /// the SFTP server the report PDFs are fetched from and the Mirth engine orders are posted to.
    /// </summary>
    class MySettings
    {
        public string SupportEmailAddress { get; set; }
        public string SFTPAddress { get; set; }
        public string SFTPPort { get; set; }
        public string SFTPUser { get; set; }
        public string SFTPPass { get; set; }
        public string SFTPFolder { get; set; }
        /// <summary>
        /// Only PDFs whose names start with this are taken; it also names the cache folder.
        /// </summary>
        public string FacilityName { get; set; }
        public bool SFTPLogInformation { get; set; }
        public string ReceivingApplication { get; set; }
        public string SendingApplication { get; set; }
        public string ReceivingFacility { get; set; }
        public string MirthLocation { get; set; }
        public string MirthUserName { get; set; }
        public string MirthPassword { get; set; }

        public MySettings()
        {
            SFTPPort = "22";
            SFTPFolder = ".";
        }
    }
}

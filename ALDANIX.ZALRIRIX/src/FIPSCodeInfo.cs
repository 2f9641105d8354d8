namespace ALDANIX.ZALRIRIX.Business
{
    /// <summary>
    /// One county of the FIPS code list: the state's postal abbreviation and FIPS code, the county's
    /// name and FIPS code.
    /// </summary>
    class FIPSCodeInfo
    {
        public string StateAbbreviation { get; set; }
        public string StateCode { get; set; }
        public string CountyName { get; set; }
        public string CountyCode { get; set; }
    }
}

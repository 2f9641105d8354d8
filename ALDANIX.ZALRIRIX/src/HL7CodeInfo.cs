namespace ALDANIX.ZALRIRIX.Business
{
    /// <summary>
    /// One entry of the HL7 code list: a portal Value (or ICDCodeValue) of a Catagory (Race, Ethnicity,
    /// GeneSpecies, SpecimenSource, IcdCodes) and the HL7 fields it turns into.
    /// </summary>
    class HL7CodeInfo
    {
        public string Catagory { get; set; }
        public string Value { get; set; }
        public string HL7Value { get; set; }
        public string HL7ValueExt { get; set; }
        public string Code { get; set; }
        public string SPM1 { get; set; }
        public string SPM2 { get; set; }
        public string SPM42 { get; set; }
        public string SPM49 { get; set; }
        public string ICDCodeValue { get; set; }
    }
}

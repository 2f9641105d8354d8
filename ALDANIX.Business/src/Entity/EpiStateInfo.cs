namespace ALDANIX.Business.Entity
{
    public class EpiStateInfo: EntityRecord
    {
        public string Name { get; set; }
        /// <summary>
        /// This holds the state code that EpiStatusInfo and EpiPriorityInfo refer to.
        /// </summary>
        public string Code { get; set; }   // Create based on the Epi state
    }
}

namespace ALDANIX.Business.Entity.Environmental
{
    /// <summary>
    /// Sampling location; a sample names it by LocationKey and LocationName.
    /// </summary>
    public class LocationInfo : EntityRecord
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Icon { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}

namespace ALDANIX.Business.Entity
{
    /// <summary>
    /// Lab location whose details TestOrderInfo.FillLabLocationDetails copies onto an order.
    /// </summary>
    public class LabLocatioInfo : EntityRecord
    {
        public string Name { get; set; }

        public string Address { get; set; }

        public string FullAddress { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }

        public string PhoneMain { get; set; }

        public string PhoneFax { get; set; }

        public string Email { get; set; }
    }
}

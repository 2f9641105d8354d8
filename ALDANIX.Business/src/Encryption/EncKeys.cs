namespace ALDANIX.Business.Encryption
{
    /// <summary>
    /// Key material of an encrypted store: the key as text (Lite) and as bytes, and the IV.
    /// </summary>
    public class EncKeys
    {
        public byte[] ByteKey { get; set; }

        public byte[] IV { get; set; }

        public string Lite { get; set; }
    }
}

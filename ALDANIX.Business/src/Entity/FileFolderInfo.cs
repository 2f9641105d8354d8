/*
 * Listing entry for a file or folder, with the size and stamp kept as preformatted text.
 */
namespace ALDANIX.Business.Entity
{
    public class FileFolderInfo
    {
        public string Name { get; set; }
        public string EncodedPath { get; set; }
        public bool IsFolder { get; set; }
        public string FileSize { get; set; }
        public string Stamp { get; set; }
    }
}

/*
 * Describes a file by its temporary path, its media type and the file name to give it.
 */
namespace ALDANIX.Business.Responses
{
    public class AttachmentFileResponse
    {
        public string TempPath { get; set; }
        public string MediaType { get; set; }
        public string FileName { get; set; }

        public AttachmentFileResponse()
        {
        }
    }
}

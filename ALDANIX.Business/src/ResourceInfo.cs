/*
 * Plain data for one resource: name, type, size, timestamp, Base64 content and an AccessLevel. No
 * logic.
 */
using ALDANIX.Business.Enums;
using System;

namespace ALDANIX.Business
{
    public class ResourceInfo
    {
        public string Key { get; set; }
        public string FileName { get; set; }
        public string FileType { get; set; }
        public long Size { get; set; }
        public DateTime DateStamp { get; set; }
        public string ResourceBase64 { get; set; }
        public AccessLevel Type { get; set; }
    }
}

/*
 * Describes one role's access to a single item: identity fields, the item itself as a dynamic,
 * read, write and update rights, and switches for signing, attachments and order reports. The
 * static Fill factory sets every property in one call.
 */
using ALDANIX.Business.Enums;

namespace ALDANIX.Business
{
    public class RoleAccessInfo
    {
        public string Title { get; set; }
        public string Id { get; set; }
        public string Key { get; set; }
        /// <summary>
        /// Dynamic, so whatever object is passed in is kept as is and its members resolve at run
        /// time.
        /// </summary>
        public dynamic Item { get; set; }
        public bool CanRead { get; set; }
        public bool CanWrite { get; set; }
        public bool CanUpdate { get; set; }
        public string Product { get; set; }
        public bool IsDetailsView { get; set; }
        public bool EnableSigning { get; set; }
        public bool EnableAttachments { get; set; }
        public bool HasOrderReport { get; set; }
        public string AfterSubmitAction { get; set; }

        /// <summary>
        /// Copies each argument to the property of the same name with no checks. The one conversion
        /// is afterSubmitAction, which EnumToString turns into text; that is why AfterSubmitAction
        /// is a string while the parameter is a SubmitAction.
        /// </summary>
        public static RoleAccessInfo Fill(string id, string title, string key, bool isDetailsView, dynamic item, bool canRead, bool canWrite, bool canUpdate, string product, bool enableSigning, bool enableAttachments, SubmitAction afterSubmitAction, bool hasOrderReport)
        {
            RoleAccessInfo info = new RoleAccessInfo();
            info.Id = id;
            info.Title = title;
            info.Key = key;
            info.Item = item;
            info.CanRead = canRead;
            info.CanWrite = canWrite;
            info.CanUpdate = canUpdate;
            info.IsDetailsView = isDetailsView;
            info.Product = product;
            info.EnableSigning = enableSigning;
            info.EnableAttachments = enableAttachments;
            info.AfterSubmitAction = afterSubmitAction.EnumToString();
            info.HasOrderReport = hasOrderReport;

            return info;
        }
    }
}

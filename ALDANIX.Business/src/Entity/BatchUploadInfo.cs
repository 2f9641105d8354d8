/*
 * Describes a batch upload definition: display name, help text, tags, the form and model it
 * targets, the dialog texts shown before and after submission, and the columns to show.
 * BatchUploadInfo holds a list of BatchUploadField entries and one BatchUploadMessageSetting,
 * which pairs two BatchUploadSubmissionMessage dialogs.
 */
using System;
using System.Collections.Generic;

namespace ALDANIX.Business.Entity
{
    [System.Diagnostics.DebuggerDisplay("Name: {Name}, ModelName: {ModelName}, ModelKey: {ModelKey}")]
    public class BatchUploadInfo: EntityRecord
    {
        /// <summary>
        /// Yields just Name, so a null Name gives null.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
        public string Help { get; set; }
        public string HelpType { get; set; }
        public string ClientCode { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime LastModified { get; set; }
        /// <summary>
        /// TagList and Fields start as empty lists, so a new instance can be added to without a
        /// null check.
        /// </summary>
        public List<string> TagList { get; set; } = new List<string>();
        public string ModelName { get; set; }
        public string FormKey { get; set; }
        public BatchUploadMessageSetting Messages { get; set; }
        public List<BatchUploadField> Fields { get; set; } = new List<BatchUploadField>();
    }

    public class BatchUploadField
    {
        public string Key { get; set; }
        public string Label { get; set; }
        public string Hint { get; set; }
        public string[] Groups { get; set; }
        public bool Visible { get; set; }
        public bool IsGroup { get; set; }
        public string ShowInGroup { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Required is text, not a bool, so it holds whatever value the caller stores.
        /// </summary>
        public string Required { get; set; }
        public string Color { get; set; }
    }

    public class BatchUploadMessageSetting
    {
        public BatchUploadSubmissionMessage BeforeSubmission { get; set; }
        public BatchUploadSubmissionMessage AfterSubmission { get; set; }
    }

    public class BatchUploadSubmissionMessage
    {
        public string Title { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// MaxWidth is kept as text, not as a number.
        /// </summary>
        public string MaxWidth { get; set; }
        public string OkButtonText { get; set; }
        public string CancelButtonText { get; set; }
    }
}

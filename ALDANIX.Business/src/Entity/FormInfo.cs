using ALDANIX.Business.Enums;
using System;
using System.Collections.Generic;

namespace ALDANIX.Business.Entity
{
    /// <summary>
    /// Similar to the FormRevisionInfo except for the revision properties.
    /// This is the form used for searching and contains everything the client needs to build the form.
    /// </summary>
    public class FormInfo: EntityRecord
    {
        public override string Prefix { get { return "FRM"; } }
        public string ClientCode { get; set; }
        public string Name { get; set; }
        public object Messages { get; set; }
        public object SubmissionConditions { get; set; }
        public string Description { get; set; }
        public bool OpenPdfOnSubmission { get; set; }
        public string Help { get; set; }
        public string HelpType { get; set; }
        public DateTime LastModified { get; set; }
        public List<string> TagList { get; set; } = new List<string>();
        public bool IsVisible { get; set; }
        public bool HasDraft { get; set; }
        /// <summary>
        /// Edit, CanSubmit and CanSave default to true, and the other flags default to false.
        /// </summary>
        public bool Edit { get; set; } = true;
        public bool CanSubmit { get; set; } = true;
        public bool CanSave { get; set; } = true;
        /// <summary>
        /// Info about the last user who saved the form
        /// </summary>
        public string ByUserKey { get; set; }
        public string ByUserFullName { get; set; }
        public string Entity { get; set; }
        public string FormString { get; set; }
        public List<FormRevisionInfo> Revisions { get; set; } = new List<FormRevisionInfo>();
        public List<string> AssociatedFacilities { get; set; } = new List<string>();
        public string DraftFormString { get; set; }
        public PortalStatus Status { get; set; }
        public bool ShowQuestionsPopup { get; set; }
        public bool AllowUnauthorizedAccess { get; set; }

        /// <summary>
        /// This is a shallow copy. Lists such as TagList and AssociatedFacilities are shared with
        /// the source, and only Revisions is cleared.
        /// </summary>
        public FormInfo FormOnly()
        {
            FormInfo copy = (FormInfo)this.MemberwiseClone();
            // Setting Revisions to null leaves the original's list untouched.
            copy.Revisions = null;
            return copy;
        }
    }
}

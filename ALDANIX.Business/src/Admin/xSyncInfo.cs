namespace ALDANIX.Business.Admin
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// One item waiting to sync between client, core and the lab system. Stamp defaults to local
    /// DateTime.Now when the object is created, and Priority defaults to 999. A deserializer that
    /// writes these properties replaces both defaults. UpdatedValues and AttachmentFileBytes start
    /// as null. The attachment bytes travel inside the item itself, so the item grows with the
    /// file.
    /// </summary>
    public class xSyncInfo
    {
        /// <summary>
        /// A seemingly unused property that is used to submit the key of the sync file's JSON item Info. item.
        /// It is populate when uploading and downloading the sync file.. 
        /// </summary>
        public string SyncKey { get; set; }

        /// <summary>
        /// The lims key of the entity will be populated if the item info is an item from entity ie sample, product etc
        /// </summary>
        public string EntityLimsKey { get; set; }

        /// <summary>
        /// This key is used to update the IE exitsing entity instancein local
        /// after creating a new entity with the returned stub instance from LIMS.
        /// </summary>
        public string CoreKey { get; set; }

        /// <summary>
        /// The name of the entity type class. It's set through the use of the lower class name function.
        ///  ie SampleType.
        /// </summary>
        public string EntityName { get; set; }

        /// <summary>
        /// The file name for an attachment file. This is not populated if not a sync file - only for attachments.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// The object that is used to set the item info. json string.
        /// </summary>
        public object InfoObject { get; set; }

        /// <summary>
        /// What action is the sync file to be performing when posting to either the client or core.
        /// Only actions are
        /// 
        /// 1. Update
        /// 2. UpdateEvent
        /// 3. Create
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// The full path where the sync file is located
        /// Client: 
        /// Client.Sync.Pre path
        /// Client.Sync.Post path
        /// 
        /// Core: 
        /// Core.Sync.Pre path
        /// Core.Sync.Post path
        /// </summary>
        public string SyncFileFullPath { get; set; }

        /// <summary>
        /// How many attempts has the sync file taken to be synchronized.
        /// This is not currently used yet, because there is no directory that moves the failed updates.
        /// However this is plans to automate a directory movement that checks each directory and moves the sync file
        /// that has been attempted too many times into a failed directory.
        /// </summary>
        public int SyncAttempts { get; set; }


        /// <summary>
        /// Setting this still compiles, with only a warning. Values sent through InfoObject and
        /// this string are separate, and nothing here keeps the two in step.
        /// </summary>
        [Obsolete("Please use the InfoObject property to send object over.")]
        public string ItemJsonString { get; set; }

        /// <summary>
        /// The time sync file has been stamped. used with Kb save sync files orderby and comparison functions.
        /// </summary>
        public DateTime Stamp { get; set; } = DateTime.Now;

        /// <summary>
        /// The order of priority for syncing background items to be uploaded/downloaded. (Pre/Post directories)
        /// </summary>
        public int Priority { get; set; } = 999;

        /// <summary>
        /// Describes if the sync has failed or succeeded when putting to the lims or core or when debugging synch actions are occuring
        /// and can be looked at in the xSync logs.
        /// </summary>
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
        public string SyncAction { get; set; }
        /// <summary>
        /// Like SyncAction, this is a plain string with no default, so it stays null until a sync
        /// step writes an error.
        /// </summary>
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
        public string LastError { get; set; }

        /// <summary>
        /// The name of the attachment file when uploading an attachment to the LIMS i.e. "Spindle Test.doc"
        /// </summary>
        public string AttachmentFileName { get; set; }

        /// <summary>
        /// The type of attachment it is when uploading attachments to the lims i.e. 'ExternalFile'
        /// </summary>
        public string AttachmentType { get; set; }

        /// <summary>
        /// File bytes are sotred in the syncInfo file when uploading the attachment file to the lims
        /// </summary>
        public byte[] AttachmentFileBytes { get; set; }

        /// <summary>
        /// The attachment client path where the attachment is uploading from. For instance KBPortal/CustomClient/ExperData/Samples/ServerAttachment.doc
        /// </summary>
        public string AttachmentClientPath { get; set; }

        /// <summary>
        /// Should the returned item be sent back to the client or is this sync file sent when nessasary.
        /// </summary>
        public bool SendBackToClient { get; set; }

        /// <summary>
        /// Should the returned item be sent back to the Core or is this sync file sent when nessasary
        /// </summary>
        public bool SendBackToCore { get; set; }

        /// <summary>
        /// A list of updates that are performed in xSyncApp Item change client or core post servers
        /// The Dictionary contains the property name and it's new value.
        /// This is then passed from each type (Post.cs, Pre.core, PostServer,Prebusiness) to make the synchronzation quicker
        /// if nessasary.
        /// </summary>
        public Dictionary<string, object> UpdatedValues { get; set; }
    }
}

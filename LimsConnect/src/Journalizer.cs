using ALDANIX.Business;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Journals;
using ALDANIX.Business.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LimsConnect
{
    /// <summary>
    /// Static helper over per-client folders under Settings.JournalLocation; every member reads the
    /// static Settings, so a Journalizer must be constructed before any of them is called.
    /// </summary>
    class Journalizer
    {
        static readonly object Locker = new object();
        static SyncSettings Settings { get; set; }

        /// <summary>
        /// Overwrites the shared static Settings, so the last instance constructed wins for every
        /// caller.
        /// </summary>
        public Journalizer(SyncSettings settings)
        {
            Settings = settings;
        }

       /// <summary>
       /// Take the data that is passed in and put index journals into all the other sync clients
       /// </summary>
       /// <param name="info"></param>
        public static void DistributeJournalToOtherClients(SyncIndex info)
        {
            var fromName = info.SyncFrom;

           
            
            // The sender is skipped so a client is never handed back its own change.
            Settings.Synchronizers.ForEach(x =>
            {
                if (fromName != x.Name)
                {
                    SaveJournal(x.Name, info);
                }
            }); ;
        }

        /// <summary>
        ///  Take the data that is passed in and put index journals into all the other sync clients
        /// </summary>
        /// <param name="info"></param>
        public static void DistributeJournal(SyncIndex info)
        {
            var fromName = info.SyncFrom;

            // ALDANIX always gets a copy unless it was the sender; if a synchronizer is also
            // named ALDANIX, the second save finds the file already present and writes nothing.
            if (fromName != "ALDANIX")
            {
                SaveJournal("ALDANIX", info);

            }

            Settings.Synchronizers.ForEach(x =>
            {
                if (fromName != x.Name)
                {
                    SaveJournal(x.Name, info);
                }
            }); ;
        }

        /// <summary>
        /// put the transaction files into the client trans folder so the sync client can take the files and go
        /// </summary>
        /// <param name="info"></param>
        public static void DistributeRunner(RunnerInfo info)
        {
            var forName = info.ClientName;

            // Every synchronizer whose name matches gets the runner; with no match nothing is
            // written and no error is raised.
            Settings.Synchronizers.ForEach(x =>
            {
                if (forName == x.Name)
                {
                    SaveRunner(x.Name, info);
                }
            }); ;
        }
        /// <summary>
        /// Save journal to the trans folder of the given system
        /// </summary>
        /// <param name="forSystem"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static bool SaveJournal(string forSystem, SyncIndex x)
        {
            // The journal title is the file name, so two journals with the same title for one
            // client collapse into one file.
            var fileName = $@"{x.JournalTitle}.Journal";
            var folderPath = Path.Combine(Settings.JournalLocation, forSystem);

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }


            var filePath = Path.Combine(folderPath, fileName);

            // An existing file is never overwritten; false tells the caller that a journal of that
            // title is still waiting.
            if (!File.Exists(filePath))
            {
                FileCache.DumpToFile(filePath, x);
                return true;
            }

            return false;
        }

       
        /// <summary>
        /// Save the runner (transaction index file) into the trans folder fo the sync client so the client can re-run a method
        /// </summary>
        /// <param name="forSystem"></param>
        /// <param name="x"></param>
        public static void SaveRunner(string forSystem, RunnerInfo x)
        {
            // One pending runner per method name; a second request for the same method is dropped
            // until the first is archived.
            var fileName = $@"RunMethod_{x.MethodName}.Runner";
            var folderPath = Path.Combine(Settings.JournalLocation, forSystem);

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }


            var filePath = Path.Combine(folderPath, fileName);

            if (!File.Exists(filePath))
            {
                FileCache.DumpToFile(filePath, x);
            }
        }

        /// <summary>
        /// Same folder layout as journals, keyed by Title with the .Indexer extension, and an
        /// existing file is kept.
        /// </summary>
        public static void SaveKeyIndexer(string forSystem, EntityItemKeyInfo x)
        {
            var fileName = $@"{x.Title}.Indexer";
            var folderPath = Path.Combine(Settings.JournalLocation, forSystem);

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }


            var filePath = Path.Combine(folderPath, fileName);

            if (!File.Exists(filePath))
            {
                FileCache.DumpToFile(filePath, x);
            }
        }

        /// <summary>
        /// Look in the trans folder of the sync service (from the clients) and get the journals to look at
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        internal static List<SyncIndex> GetStoredSyncs(string name)
        {
            var folderPath = Path.Combine(Settings.JournalLocation, name);

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }


            // The pattern has the same case as the ".Journal" files SaveJournal writes, so they
            // are found on case-sensitive file systems too. The names start with the priority, so
            // sorting them by name hands the journals on in priority order on every system.
            var files = Directory.GetFiles(folderPath, "*.Journal").OrderBy(Path.GetFileName, StringComparer.Ordinal);

            var returnList = new List<SyncIndex>();

            foreach (var file in files)
            {
                var readValue = FileCache.LoadFromFile<SyncIndex>(file);

               // A file that cannot be loaded is renamed to .BADJOURNAL so it is not read again on
               // every scan; a failed rename is ignored and the file is retried next time.
               if (readValue != null)
                {
                    // The source path is kept so ArchiveJournal can later rename this exact file.
                    readValue.SyncFilePath = file;
                    returnList.Add(readValue);
                }
                else
                {
                    try
                    {
                        var newFileName = Path.ChangeExtension(file, ".BADJOURNAL");
                        File.Move(file, newFileName);
                    }

                    catch(Exception)
                    {

                    }
                }
            }

            return returnList;
        }

        /// <summary>
        /// Gets the method runners so we can run them in sync client service
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        internal static List<RunnerInfo> GetMethodRunners(string name)
        {
            var folderPath = Path.Combine(Settings.JournalLocation, name);

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }


            var files = Directory.GetFiles(folderPath, "*.Runner");

            var returnList = new List<RunnerInfo>();

            foreach (var file in files)
            {
                var readValue = FileCache.LoadFromFile<RunnerInfo>(file);

                // A load that returns null is skipped, so one unreadable runner file does not
                // stop the whole scan.
                if (readValue == null)
                {
                    continue;
                }

                readValue.FileLocation = file;

                returnList.Add(readValue);
            }

            return returnList;
        }

        /// <summary>
        /// Gets the indexers that have been saved by sync client so they can be used in SyncService
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        internal static List<EntityItemKeyInfo> GetIndexerSyncs(string name)
        {
            var folderPath = Path.Combine(Settings.JournalLocation, name);

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }


            var files = Directory.GetFiles(folderPath, "*.Indexer");

            var returnList = new List<EntityItemKeyInfo>();

            foreach (var file in files)
            {
                var readValue = FileCache.LoadFromFile<EntityItemKeyInfo>(file);

                if (readValue == null)
                {
                    continue;
                }

                // The source path is kept so the caller can find the file this indexer came from.
                readValue.SyncFileLocation = file;

                returnList.Add(readValue);
            }

            return returnList;
        }
    
       /// <summary>
       /// Archive a journal so it is not used again.  Takes the archived journal and renames the extension.
       /// </summary>
       /// <param name="journal"></param>
        internal static void ArchiveJournal(SyncIndex journal)
        {
            // Already archived or removed, so archiving twice does nothing.
            if (!File.Exists(journal.SyncFilePath))
            {
                return;
            }

            var newFileName = Path.ChangeExtension(journal.SyncFilePath, $@"Synced");

            var oldFilePath = journal.SyncFilePath;

            var count = 0;

            // Picks a free name so earlier archives are never overwritten, e.g. A.Journal becomes
            // A.Synced, then A.1.Synced, then A.2.Synced.
            while (File.Exists(newFileName))
            {
                count++;

                newFileName = Path.ChangeExtension(journal.SyncFilePath, $@"{count}.Synced");
            }

            File.Move(oldFilePath, newFileName);
        }

        /// <summary>
        /// Ree move the run method after it has been ran so it does not run again on next can for data
        /// </summary>
        /// <param name="runner"></param>
        internal static void ArchiveRunner(RunnerInfo runner)
        {
            if (!File.Exists(runner.FileLocation))
            {
                return;
            }

            var newFileName = Path.ChangeExtension(runner.FileLocation, $@"RunnerSynced");

            var oldFilePath = runner.FileLocation;

            var count = 0;

            // Same numbering as journals, e.g. RunMethod_X.1.RunnerSynced when
            // RunMethod_X.RunnerSynced already exists.
            while (File.Exists(newFileName))
            {
                count++;

                newFileName = Path.ChangeExtension(runner.FileLocation, $@"{count}.RunnerSynced");
            }

            File.Move(oldFilePath, newFileName);
        }
    }
}

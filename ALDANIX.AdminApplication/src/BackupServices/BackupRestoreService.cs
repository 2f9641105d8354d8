/*
 * Restores entity records from a JSON backup file by streaming it and deserializing each object it
 * encounters as T. Each record has its Id set to Guid.Empty and is passed to
 * ALDANIXService.UpdateEntity under the given repository name. After every successful post, the
 * caller receives progress as bytes read out of total bytes. A failure while posting is logged and
 * skipped, so one bad record does not stop the restore.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ALDANIX.Business;
using ALDANIX.Business.Entity;

namespace ALDANIX.AdminApplication.BackupServices
{
    public class BackupRestoreService
    {
        /// <summary>
        /// Progress snapshot measured in bytes of the backup file, not in records.
        /// </summary>
        public class BackupProcessing
        {
            public long Total { get; }

            public long Current { get; }

            public BackupProcessing(long total, long current)
            {
                this.Total = total;
                this.Current = current;
            }

        }

        public async Task RestoreFromFile<T>(string filepath, string repoName, IProgress<BackupProcessing>? progress = null) where T : EntityRecord
        {
            Newtonsoft.Json.JsonSerializer serializer = new Newtonsoft.Json.JsonSerializer();

            using (FileStream openFileStream = new FileStream(filepath, FileMode.Open))
            {
                using (StreamReader sr = new StreamReader(openFileStream))
                using (Newtonsoft.Json.JsonReader reader = new Newtonsoft.Json.JsonTextReader(sr))
                {
                    while (reader.Read())
                    {
                        // deserialize only when there's "{" character in the stream
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                        {
                            // Deserialize consumes the whole object, so the next Read lands after
                            // it; nested objects are never read as separate records.
                            var cadet = serializer.Deserialize<T>(reader);
                            System.Console.WriteLine(cadet);
                            try
                            {
                                // The Id stored in the backup is discarded and the record is
                                // posted with Guid.Empty.
                                cadet.Id = Guid.Empty;
                                await this.PostEntity<T>(cadet, repoName);
                                // Position counts bytes the StreamReader has buffered, so it can
                                // run ahead of the record just posted.
                                progress?.Report(new BackupProcessing(openFileStream.Length, openFileStream.Position));
                            }
                            catch (System.Exception exc)
                            {
                                System.Console.WriteLine($"Error {exc.Message} {exc.StackTrace}");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// UpdateEntity runs synchronously on the caller's thread; its bool is only wrapped in a
        /// completed task.
        /// </summary>
        public async Task<bool> PostEntity<T>(T entity, string repoName) where T : EntityRecord
        {
            return await Task.FromResult(ALDANIXService.UpdateEntity(repoName, entity!));
        }
    }
}

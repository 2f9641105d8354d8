/*
 * Builds and runs a queue of report migrations. Set StartDate and EndDate, call FilterReport to
 * fill Reports, then AddJobs or AddJob to queue them. Migrate runs the queued jobs one at a time
 * through MoveReportToS3, with retries. Jobs is the shared state: RemoveDoneJobs prunes it, and
 * SaveJobsToFile and LoadFromJobsFile persist it as JSON so later runs can continue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ALDANIX.Business;
using ALDANIX.Business.Entity;
using Newtonsoft.Json;

namespace ALDANIX.AdminApplication.Forms.Migration
{
    public class ReportMigrationHelper
    {
        public List<ReportInfo> Reports { get; set; } = new List<ReportInfo>();

        public List<MigrationJob> Jobs { get; protected set; } = new List<MigrationJob>();

        public DateTime StartDate { get; set; }
        
        public DateTime EndDate { get; set; }


        /// <summary>
        /// No duplicate check, so calling this twice queues every report twice.
        /// </summary>
        public void AddJobs()
        {
            var jobs = Reports.Select(x => x.Key).Select(x => new MigrationJob(x));
            if (Jobs == null)
            {
                Jobs = new List<MigrationJob>(jobs);
            }
            else
            {
                Jobs.AddRange(jobs);
            }
        }


        public void AddJob(ReportInfo info) 
        {
            var job = new MigrationJob(info.Key);
            if (Jobs == null)
            {
                Jobs = new List<MigrationJob>();
            }

            Jobs.Add(job);
        }

        /// <summary>
        /// Replaces Reports for the date range; Jobs is left unchanged.
        /// </summary>
        public async Task FilterReport()
        {
            var reports = await ALDANIXService.GetReportsForMigration(StartDate, EndDate);
            Reports = new List<ReportInfo>(reports);
        }

        /// <summary>
        /// The retries count is decremented before each attempt. With 3 it becomes 2, then 1, then
        /// 0, which gives three attempts; the default 0 gives one attempt. Duration and
        /// ErrorMessage keep only the last attempt's values.
        /// </summary>
        private async Task<MigrationJob> ProcessJob(MigrationJob job, int retries = 0)
        {
            var star = DateTime.Now;
            retries--;
            try
            {
                job.Status = MigrationJobStatus.InProgress;
                var (success, error) = await ALDANIXService.MoveReportToS3(job.ReportId);

                job.Status = success ? MigrationJobStatus.Done : MigrationJobStatus.Failed;
                job.ErrorMessage = error;
                job.Duration = (DateTime.Now - star).TotalMilliseconds;
            }
            catch (Exception exc){
                job.Status = MigrationJobStatus.Failed;
                job.Duration = (DateTime.Now - star).TotalMilliseconds;
                job.ErrorMessage = exc.Message;

                Console.WriteLine(exc);
            }

            if (retries > 0 && job.Status == MigrationJobStatus.Failed)
            {
                job = await this.ProcessJob(job, retries);
            }

            return job;
        }

        /// <summary>
        /// Jobs run sequentially. The reporter receives each job after its final attempt, and that
        /// is the same instance held in Jobs.
        /// </summary>
        public async Task Migrate(IProgress<MigrationJob>? jobReporter = null)
        {
            for(int i = 0; i < Jobs.Count; ++i)
            {
                var job = await this.ProcessJob(Jobs[i], retries:3);

                jobReporter?.Report(job);
            }
        }


        /// <summary>
        /// Keeps Scheduled, InProgress and Failed jobs.
        /// </summary>
        public void RemoveDoneJobs()
        {
            var list = Jobs.Where(job => job.Status != MigrationJobStatus.Done);
            Jobs = new List<MigrationJob>(list);
        }

        public void LoadFromJobsFile(string path)
        {
            var data = File.ReadAllText(path);
            var list = JsonConvert.DeserializeObject<List<MigrationJob>>(data);

            // A file containing only null makes the list constructor throw ArgumentNullException.
            Jobs = new List<MigrationJob>(list);
        }

        public void SaveJobsToFile(string path)
        {
            string data = JsonConvert.SerializeObject(Jobs);

            File.WriteAllText(path, data);
        }
    }
}

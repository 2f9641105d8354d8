/*
 * Tracks one report's migration: its key, status, last error and how long the attempt took in
 * milliseconds. The parameterless constructor leaves Status at Scheduled, the enum's zero value.
 */
using System;
namespace ALDANIX.AdminApplication.Forms.Migration
{
	public class MigrationJob
	{
		public Guid ID { get; private set; }

		public string ReportId { get; set; }

		public double Duration { get; set; }	
		
		public MigrationJobStatus Status { get; set; }

		public string? ErrorMessage { get; set; }

		public MigrationJob(string reportKey)
		{
			this.ID = Guid.NewGuid();
			this.ReportId = reportKey;
			this.Status = MigrationJobStatus.Scheduled;
		}

		public MigrationJob() : base()
		{
			this.ID = Guid.NewGuid();
		}

	}

    public enum MigrationJobStatus
    {
        Scheduled,
        InProgress,
        Done,
        Failed
    }
}

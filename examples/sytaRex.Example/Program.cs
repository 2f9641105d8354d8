using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Entity;
using Newtonsoft.Json;

namespace sytaRex.Example
{
    /// <summary>
    /// Connects to the core named in sytaRex.Example.json (beside the exe), stores a patient, reads it
    /// back by key and by a filter, then deletes it.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sytaRex.Example.json");
            // The settings file is looked up beside the executable, not in the working directory.
            // If it is missing, File.ReadAllText throws.
            var settings = JsonConvert.DeserializeObject<ConnectionSettings>(File.ReadAllText(file));
            var api = new Api(settings);
            Console.WriteLine($"Logged in to {settings.ApiUrlBase} as {settings.UserName}");

            // The Ticks suffix gives each run a fresh MRN, so the filter below should match only
            // this run's patient.
            var patient = new PatientInfo { FirstName = "Ada", LastName = "Example", DateOfBirth = "1990-02-03", Mrn = "MRN-" + DateTime.Now.Ticks };
            // GetAwaiter().GetResult() blocks and rethrows the task's own exception rather than an
            // AggregateException.
            var stored = api.Patients.Upsert(patient).GetAwaiter().GetResult();
            Console.WriteLine($"Stored:         {stored.Key}  {stored.FullName}  born {stored.DateOfBirth}  {stored.Mrn}");

            var byKey = api.Patients.Get(stored.Key).GetAwaiter().GetResult();
            Console.WriteLine($"Read by key:    {byKey.Key}  {byKey.FullName}  born {byKey.DateOfBirth}  {byKey.Mrn}");

            var filter = new List<FieldFilterInfo> { FieldFilterInfo.EqualsValue("Mrn", stored.Mrn) };
            var byFilter = api.Patients.Get(filter).GetAwaiter().GetResult().ToList();
            foreach (var p in byFilter)
                Console.WriteLine($"Read by filter: {p.Key}  {p.FullName}  born {p.DateOfBirth}  {p.Mrn}");

            api.Patients.Delete(stored.Key).GetAwaiter().GetResult();
            var gone = api.Patients.Get(stored.Key).GetAwaiter().GetResult();
            // "Still there" is printed when Get by key still returns an item after the delete.
            Console.WriteLine(gone == null ? $"Deleted:        {stored.Key}" : $"Still there:    {gone.Key}");
        }
    }
}

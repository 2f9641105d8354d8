/*
 * Builds randomized JSON records for batch-upload integration tests, and resolves paths to
 * batch-upload data files. Callers first assign the shared Facilities and Patients lists.
 * GenerateMockData then builds one JObject per requested record: it adds fixed fields chosen by
 * the template key, then appends common fields drawn through GetFacilityKey, GetPatientKey and
 * GetDate. Those helpers all read the lazily created _rnd, so they depend on GenerateMockData
 * having run at least once. Template keys without a filled case produce no records at all.
 */
using ALDANIX.Business.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;


namespace ALDANIX.Testing.Helpers
{
  /// <summary>
  /// Being static, the random source and both lists are shared by every caller in the process, so
  /// lists assigned by one test stay in place for the next until reassigned.
  /// </summary>
  public static class BatchUpload
  {

    /// <summary>
    /// Created on the first GenerateMockData call, seeded from the current tick count cast to int.
    /// GetFacilityKey, GetPatientKey and both GetDate overloads use it without a null check, so
    /// calling any of them before GenerateMockData throws a NullReferenceException.
    /// </summary>
    private static Random _rnd;
    /// <summary>
    /// Must be assigned before GenerateMockData; each record's facilityKey is the Key of one
    /// randomly picked entry. A null list makes GenerateMockData throw DataException, while an
    /// empty list passes that check and fails later when an index is taken.
    /// </summary>
    public static List<FacilityInfo> Facilities;
    /// <summary>
    /// Must be assigned before GenerateMockData; each record's patientKey is the Key of one
    /// randomly picked entry, with the same null and empty behavior as Facilities.
    /// </summary>
    public static List<PatientInfo> Patients;

    /// <summary>
    /// Resolves against the process's current working directory, not the assembly location, under a
    /// BatchUploadData folder. For example, working directory /work and fileName "a.json" give
    /// /work/BatchUploadData/a.json. A rooted fileName makes Path.Combine return it unchanged, and
    /// the file's existence is not checked.
    /// </summary>
    public static string GetBatchUploadFile(string fileName)
    {
      return Path.Combine(Path.Combine(Directory.GetCurrentDirectory(), "BatchUploadData"), fileName);
    }

    /// <summary>
    /// Returns at most generateRecords records built from the template named by templateKey. A zero
    /// or negative count skips the loop and yields an empty array.
    /// </summary>
    public static JObject[] GenerateMockData(string templateKey, int generateRecords)
    {
      // Lazy creation means the seed is taken once per process, at the first call, and later calls
      // continue the same random sequence.
      if (_rnd == null)
        _rnd = new Random((int)DateTime.Now.Ticks);

      // Only null is rejected here; list contents are not validated until a key is drawn.
      if (Facilities == null)
        throw new DataException("Facilities not initialized");

      if (Patients == null)
        throw new DataException("Patients not initialized");

      JArray items = new JArray();
      // Captured once before the loop, so every comment in one call shows the same timestamp even
      // if building many records takes time.
      DateTime utcNow = DateTime.UtcNow;

      for (int i = 0; i < generateRecords; i++)
      {
        // A fresh object per iteration; its property count after the switch decides whether it is
        // kept.
        JObject item = new JObject();

        // Each recognized key adds its own fixed set of fields. Value types differ by template
        // (strings, nulls, arrays, booleans and numbers), and a null stays distinct from an empty
        // string in the output.
        switch (templateKey)
        {
          case "e5f1e901-0ed9-45c0-9e06-4a288d8654d5":
            item.Add("tests", new JArray() {
              "Novel Coronavirus 2019 Molecular Test"
            });
            item.Add("physicianKey", "CNT19200003606");
            // Passing null to JObject.Add stores a property with a JSON null value, so the name is
            // still present in the serialized record.
            item.Add("dateOnset", null);
            item.Add("specimenType", "Other");
            item.Add("specimenSource", null);
            item.Add("question1", "No");
            item.Add("question2", "No");
            item.Add("question3", "No");
            item.Add("question4", "No");
            item.Add("question5", "No");
            item.Add("question6", "No");
            item.Add("question7", "No");
            item.Add("question8", "No");
            item.Add("question9", "No");
            item.Add("question10", "No");
            item.Add("question11", "No");
            item.Add("question12", "");
            break;

          //---------------
          case "4a5c1a01-8860-41e9-b969-8de869619a83":
            item.Add("specimenSource", new JArray {
              "Anterior Nares"
            });

            item.Add("tests", new JArray {
              "Novel Coronavirus 2019 Real Time RT-PCR"
            });
            item.Add("physicianKey", "CNT19200003606");

            item.Add("dateOnset", null);
            item.Add("specimenSourceOther", null);
            item.Add("collectionFacilityKey", "FID19200000012");
            item.Add("question1", "null");
            item.Add("question2", "");

            break;

          //---------------
          case "c8acbd25-91db-4a41-83ac-eeedfc12a052":
            item.Add("specimenType", "Swab");
            item.Add("tests", new JArray {
              "Novel Coronavirus 2019 Real Time RT-PCR"
            });
            item.Add("physicianKey", "CNT19200003606");

            item.Add("specimenSource", new JArray {
              "Sputum"
            });
            item.Add("specimenSourceOther", null);

            item.Add("screeningReasons", new JArray {
              "Surveillance"
            });
            item.Add("contactKey", "CNT19200000076");
            item.Add("investigationId", "Sample ID");
            item.Add("question1", null);
            item.Add("question2", null);
            item.Add("question3", null);
            break;

          //---------------
          case "d84300f0-2945-4d0d-832a-c7f06111c455":
            item.Add("specimenType", "Tissue");
            item.Add("tests", new JArray {
              "Novel Coronavirus 2019 Real Time RT-PCR"
            });
            item.Add("physicianKey", null);
            // Unlike most templates, dateOnset here is a random date 1 to 29 days back. It is
            // drawn independently of the dateCollected added later, so either date may be the
            // earlier.
            item.Add("dateOnset", GetDate());

            item.Add("shippingProvider", "TSA");
            item.Add("investigationId", "Submitting Specimen ID");

            item.Add("question1", "Close contact of a confirmed case");
            item.Add("question2", null);
            item.Add("question3", "");
            item.Add("question4", "No");
            item.Add("question5", "");
            item.Add("question6", null);
            item.Add("question7", null);
            item.Add("question8", "No");
            item.Add("question9", null);
            item.Add("question10", "");
            item.Add("question11", null);
            item.Add("question12", "");

            item.Add("dstPerformed", "No");
            item.Add("dstMethod", null);
            break;

          //---------------
          case "fd97c98e-2c63-463f-8439-54d65e074381":
            item.Add("specimenType", "Sputum");
            item.Add("tests", new JArray {
              "Novel Coronavirus 2019 Real Time RT-PCR"
            });
            item.Add("dateOnset", null);
            item.Add("physicianKey", "CNT19200003606");
            item.Add("contactKey", "CNT19200000076");

            item.Add("patientInsuranceKey", null);
            item.Add("primaryInsuranceKey", null);
            item.Add("labLocationKey", "LOC19200000005");

            item.Add("question1", "No");
            item.Add("question2", "No");
            item.Add("question3", "No");
            item.Add("question4", null);
            item.Add("question5", "No");
            item.Add("question6", "No");
            item.Add("question7", "No");
            item.Add("question8", "No");
            break;

          //---------------
          case "00ca07ea-cbeb-4df8-abeb-d8580e933878":
            item.Add("tests", new JArray {
              "Novel Coronavirus 2019 Real Time RT-PCR"
            });

            item.Add("dateOnset", null);
            item.Add("physicianKey", "CNT19200003606");
            item.Add("specimenSource", new JArray { "Nasopharyngeal Swab" });

            item.Add("question1", null);
            item.Add("question2", null);
            break;

          //---------------
          case "feb7fb5e-0994-47e0-9a5f-abfaa75c1dc0":
            item.Add("specimenType", "Swab");
            item.Add("tests", new JArray {
              "Novel Coronavirus 2019 Real Time RT-PCR"
            });

            item.Add("physicianKey", "CNT19200003606");
            item.Add("specimenSource", new JArray { "Sputum" });
            item.Add("referralId", "2nd Unique ID");

            item.Add("contactKey", "CNT19200000076");
            item.Add("dateFrozen", null);
            item.Add("specimenSourceOther", null);
            item.Add("needCourier", null);

            item.Add("screeningReasons", new JArray { "Immune Surveillance" });

            item.Add("patientInsuranceKey", null);
            item.Add("primaryInsuranceKey", null);
            item.Add("courierPickupDate", null);

            item.Add("question1", "Yes");
            item.Add("question2", "No");
            item.Add("question3", "No");
            item.Add("question4", null);
            item.Add("question5", null);
            item.Add("question6", "");
            item.Add("question7", "No");
            item.Add("question8", "No");
            item.Add("question9", "No");
            break;

          //---------------
          case "e8e47d05-ac9a-41e5-b907-e5f40d590d9e":
            item.Add("specimenType", "Swab - Nasal");
            item.Add("tests", new JArray {
              "SARS-CoV-2 PCR (COVID-19)"
            });
            item.Add("physicianKey", null);
            item.Add("dateOnset", null);
            item.Add("specimenTypeOther", null);
            item.Add("question1", "No");
            item.Add("question2", "No");
            item.Add("question3", "No");
            item.Add("question4", "No");
            item.Add("question5", "No");
            item.Add("question6", "No");
            item.Add("question7", "No");

            item.Add("investigationId", null);
            item.Add("cnsOther", null);

            break;

          //---------------
          case "0e2071d7-192e-4bfa-b408-5eb0f97923ba":
            item.Add("physicianKey", "CNT19200003606");
            item.Add("tests", new JArray {
              "Novel Coronavirus 2019 Real Time RT-PCR"
            });
            item.Add("specimenSource", "Nasal");

            item.Add("specimenType", null);
            item.Add("specimenTypeOther", null);
            item.Add("orderingPhysicianInitials", "");
            item.Add("icdCodes", new JArray() { });
            item.Add("trackingNumber", "");

            item.Add("question1", null);
            item.Add("question2", null);
            item.Add("question3", "");
            item.Add("question4", null);
            item.Add("question5", "");
            item.Add("question6", null);
            item.Add("question7", null);
            item.Add("question8", "");
            item.Add("question9", "No");
            item.Add("question10", null);
            item.Add("question11", "Unsure");
            item.Add("question12", "No");
            item.Add("question13", null);
            item.Add("question14", null);
            break;

          //---------------
          case "efb6e980-36e5-40a3-9967-73be0c8bc7f6":
            item.Add("specimenSource", "Nasal");
            item.Add("tests", new JArray {
              "Novel Coronavirus 2019 Real Time RT-PCR"
            });

            item.Add("physicianKey", "CNT19200003606");
            item.Add("question1", "Yes");
            item.Add("question2", "No");
            item.Add("question3", "No");
            item.Add("question4", null);
            item.Add("question5", "No");
            item.Add("question6", "No");
            item.Add("question7", "No");
            break;

          //---------------
          case "16af2ecc-f974-4004-a9fe-0954559d59fd":
            item.Add("specimenSource", "Nasal");
            item.Add("tests", new JArray {
              "SARS-COV-2 Test"
            });

            item.Add("physicianKey", "CNT19200003606");

            item.Add("dateOnset", null);
            item.Add("contactKey", null);
            item.Add("investigationId", "");
            break;

          //---------------
          case "814b9efe-060c-4cc4-824f-7e3290ee4a6e":
            item.Add("specimenSource", "Nasal Swab (NS)");

            item.Add("tests", new JArray {
              "Novel Coronavirus 2019 Real Time RT-PCR"
            });
            item.Add("physicianKey", "CNT19200003606");

            item.Add("dateOnset", null);
            item.Add("icdCodes", new JArray {
              "Y93.84 Activity, sleeping"
            });
            item.Add("calredieNumber", "");
            item.Add("referralId", "");
            item.Add("contactKey", null);

            item.Add("question1", "No");
            item.Add("question2", "N/A");
            item.Add("question3", "No");
            item.Add("question4", "No");

            item.Add("question5", null);
            item.Add("question6", "No");

            item.Add("question7", "No");
            item.Add("question8", "No");
            item.Add("question9", "No");
            // In this template question10 holds an array of strings rather than a single answer,
            // so consumers of these records must accept both shapes.
            item.Add("question10", new JArray { "Sneezing", "Runny Nose" });
            item.Add("question11", "");
            break;

          //---------------
          case "8eed5bee-ebf6-42eb-82c9-25a409601891":
            item.Add("specimenType", "Stool");
            item.Add("tests", new JArray {
              "COVID-19 RNA PCR"
            });
            item.Add("physicianKey", "CNT19200003606");

            item.Add("outbreakCode", null);
            // cdcSpecial is the number 1 here but a boolean in another template; each record keeps
            // whatever type its template sets.
            item.Add("cdcSpecial", 1);
            item.Add("contactKey", "CNT19200000076");
            item.Add("labLocationKey", "LOC19200000005");

            item.Add("question1", "No");
            item.Add("question2", "No");
            item.Add("question3", "No");

            item.Add("question4", "No");
            item.Add("question5", "No");
            item.Add("question6", "No");

            break;
          //---------------
          case "e5fe4427-59b3-477a-a598-e7c756ed0900":
            item.Add("tests", new JArray {
              "SARS-CoV-2 RT-PCR"
            });
            item.Add("dateOnset", null);
            item.Add("physicianKey", "CNTUT200000012");
            item.Add("specimenSource", new JArray { "Sputum" });
            item.Add("specimenSourceOther", null);
            item.Add("question1", "No");
            item.Add("question2", "No");
            item.Add("question3", new JArray {"Cough", "Fatigue", "Headache"});
            item.Add("question4", "No");
            item.Add("question5", "No");
            item.Add("question6", "No");
            item.Add("question7", "No");
            item.Add("question8", "No");
            item.Add("question9", null);

            break;

          //---------------
          case "ac001c5f-6d9a-4e81-85eb-0c17d0a2d1b2":
            item.Add("specimenSource", new JArray { "Nasal"});
            item.Add("tests", new JArray { "Coronavirus by rRT-PCR" });
            item.Add("physicianKey", "CNT19200003606");


            item.Add("specimenSourceOther", null);
            item.Add("patientInsuranceKey", null);
            item.Add("primaryInsuranceKey", null);
            item.Add("referralId", "");
            item.Add("externalId", "");
            item.Add("screeningReason", null);
            item.Add("secondaryInsuranceKey", null);
            item.Add("question1", "No");
            item.Add("question2", "No");
            item.Add("question3", "No");
            item.Add("question4", null);
            item.Add("question5", "No");
            item.Add("question6", "No");
            item.Add("question7", "No");
            item.Add("question8", "Unknown");

            break;

          //---------------
          case "c0d0cb4c-75a0-40b8-8b04-9b28a03ed7eb":
            item.Add("specimenSource", new JArray { "Nasal" });
            item.Add("tests", new JArray { "SARS-CoV-2 PCR" });
            item.Add("physicianKey", "CNT19200003606");

            // Random past date, drawn separately from dateCollected, so the two dates are not
            // ordered relative to each other.
            item.Add("dateOnset", GetDate());
            item.Add("icdCodes", new JArray { "U07.1 COVID-19 acute respiratory disease" });
            item.Add("question1", new JArray {"Cough", "Sore throat"});
            item.Add("question2", new JArray {
              "None of the above"
            });
            item.Add("question3", "");
            item.Add("question4", null);
            item.Add("question5", "No");
            item.Add("question6", new JArray {
              "Not applicable"
            });
            item.Add("question7", null);
            item.Add("question8", "No");
            item.Add("question9", null);
            item.Add("question10", null);
            item.Add("question11", null);
            break;

          //---------------
          case "88893615-f59c-4e9c-af83-01f9d61e17fe":
            item.Add("specimenSource", new JArray { "Nasal" });
            item.Add("tests", new JArray {
              "Novel Coronavirus 2019 Real Time RT-PCR"
            });

            item.Add("physicianKey", "CNT19200003606");

            item.Add("dateOnset", null);
            item.Add("contactKey", "CNT19200000076");
            item.Add("billingMethod", "Yes");
            item.Add("patientInsuranceKey", null);
            item.Add("primaryInsuranceKey", "PIS19200000072");
            item.Add("patientMedicaidNumber", "Medicad/ARKids Number");
            item.Add("alienNumber", "Medicare Number");
            // These four fields are booleans in this template, while other templates that include
            // cnsOther or calredieNumber set them to null or a string.
            item.Add("cnsOther", true);
            item.Add("calredieNumber", true);
            item.Add("cdcSpecial", true);
            item.Add("clinicCode", true);

            item.Add("question1", "No");
            item.Add("question2", "No");
            item.Add("question3", "No");
            item.Add("question4", new JArray {
              "Cough",
              "Headache"
            });
            item.Add("question5", "");
            item.Add("question6", "No");
            item.Add("question7", "");
            item.Add("question8", "No");
            item.Add("question9", "No");
            item.Add("question10", "No");
            item.Add("question11", "No");
            break;

          //---------------
          case "47d5d0b0-1772-450a-8be6-86ef85a6805f":
            // This key adds no fields, so, like the default branch, it leaves item empty and the
            // check below drops every iteration; such calls return an empty array whatever
            // generateRecords is.
            break;

          default:
            break;

        }

        // add common properties to item
        if (item.Count > 0)
        {
          // facilityKey and patientKey are drawn independently and with replacement, so records
          // can repeat a facility or patient, and any facility can pair with any patient.
          item.Add("facilityKey", GetFacilityKey());
          item.Add("patientKey", GetPatientKey());
          // Always 1 to 29 days before the current UTC time, via the parameterless GetDate.
          item.Add("dateCollected", GetDate());
          // items.Count + 1 is this record's 1-based position in the returned array, since items
          // grows only when a record is kept.
          item.Add("comment",
            $"IntegrationTest _BatchUpload_ {utcNow:yyyy-MMM-dd HH:mm:ss}.  Comment for BatchItem # {items.Count + 1}");
          // A new random GUID per record, so each generated record carries its own key even across
          // separate calls.
          item.Add("key", System.Guid.NewGuid().ToString());

          items.Add(item);
        }
      }

      // Serializing the JArray to text and reading it back as JObject[] yields a plain array of
      // newly parsed objects, detached from the items array built above.
      return JsonConvert.DeserializeObject<JObject[]>(JsonConvert.SerializeObject(items));
    }

    internal static string GetFacilityKey()
    {
      // Next(0, Count) returns 0 to Count - 1, a valid index. With Count 0 it returns 0, and the
      // indexer throws ArgumentOutOfRangeException.
      int i = _rnd.Next(0, Facilities.Count);
      return Facilities[i].Key;
    }

    internal static string GetPatientKey()
    {
      // Same selection rule as GetFacilityKey: a uniform index from 0 to Count - 1, and an empty
      // list throws at the indexer.
      int i = _rnd.Next(0, Patients.Count);
      return Patients[i].Key;
    }

    internal static DateTime GetDate()
    {
      // Next(1, 30) yields 1 to 29, so the result is 1 to 29 whole days before now, keeping the
      // current UTC time of day. For example, a draw of 5 gives exactly five days ago.
      return DateTime.UtcNow.AddDays(-_rnd.Next(1, 30));
    }

    internal static DateTime GetDate(DateTime date)
    {
      // Applies the same 1 to 29 day back-offset to the given date instead of now, keeping that
      // date's time of day and Kind.
      return date.AddDays(-_rnd.Next(1, 30));
    }
  }
}

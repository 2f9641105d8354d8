/*
 * Extends a test order with name and result lists and a full set of fields for a second patient.
 * FillSecondaryPatientDetails copies those fields from a PatientInfo, and SecondaryPatientName and
 * the three age properties derive values from them on each read. The age properties repeat one
 * calculation and differ only in what they return: a number, its unit, or both as text, so a
 * change to the age rules has to be made in all three to keep them in step. The age properties are
 * marked NoJournal and have no setters.
 */
using System;
using System.Collections.Generic;
using ALDANIX.Business.Entity;

namespace ALDANIX.Business.SupportClasses
{
    public class TestOrderExt:TestOrderInfo
    {
        /// <summary>
        /// The other lists are IEnumerable of object, so any element type can be assigned;
        /// DrugsNames and ContactNames hold strings.
        /// </summary>
        public IEnumerable<string> DrugsNames { get; set; }
        public IEnumerable<object> AnalytesNames { get; set; }
        public IEnumerable<object> AnalytesResults { get; set; }
        public IEnumerable<object> TestsNames { get; set; }
        public IEnumerable<object> TestsResults { get; set; }

        public string TestInfoCategory { get; set; }

        public IEnumerable<object> ValidityTestsNames { get; set; }
        public List<string> ContactNames { get; set; }
        public string SecondaryPatientLimsKey { get; set; }
        public string  SecondaryPatientMrn { get; set; }


        public string SecondaryPatientMedicaidNumber { get; set; }

        public string SecondaryPatientMaritalStatus { get; set; }

        public string SecondaryPatientMaritalStatusOther { get; set; }

        public string SecondaryPatientOccupation { get; set; }


        public DateTime? SecondaryPatientEstimatedDueDate { get; set; }


        public string SecondaryPatientPhoneMain { get; set; }


        public string SecondaryPatientPhoneWork { get; set; }


        public string SecondaryPatientPhoneSecondary { get; set; }


        public string SecondaryPatientPhoneFax { get; set; }


        public string  SecondaryPatientEmail { get; set; }


        public string SecondaryPatientGender { get; set; }
        public string SecondaryPatientRace { get; set; }
        public string SecondaryPatientReligion { get; set; }
        public List<string> SecondaryPatientRaces { get; set; }

        public string SecondaryPatientRaceOther { get; set; }

        public string SecondaryPatientEthnicity { get; set; }
        public string SecondaryPatientGenderOther { get; set; }

        public string SecondaryPatientPregnant { get; set; }

        public string  SecondaryPatientSocialSecurityNumber { get; set; }
        public string SecondaryPatientLastName { get; set; }
        public string SecondaryPatientFirstName { get; set; }
        public string SecondaryPatientMiddleName { get; set; }
        public string SecondaryPatientDateOfBirth { get; set; }

        public string SecondaryPatientDateOfDeath { get; set; }
        public string SecondaryPatientAddress { get; set; }

        public string SecondaryPatientAddressLine2 { get; set; }
        public string SecondaryPatientCity { get; set; }
        public string SecondaryPatientCounty { get; set; }
        public string SecondaryPatientCountry { get; set; }
        public string SecondaryPatientState { get; set; }
        public string SecondaryPatientZipCode { get; set; }
        public string SecondaryPatientExternalPid { get; set; }
        public string SecondaryPatientIsDeceased { get; set; }
        public string SecondaryPatientRecentTravelHistory { get; set; }
        public string SecondaryPatientSuspectedDisease { get; set; }
        
        /// <summary>
        /// Formats as Last, First Middle, so L, F and M give L, F M, and an empty middle name drops
        /// the last part. The result is empty only when both last and first names are empty; a
        /// first name alone gives , F.
        /// </summary>
        public string SecondaryPatientName => string.IsNullOrEmpty(SecondaryPatientLastName) && string.IsNullOrEmpty(SecondaryPatientFirstName) ? "" :
                    SecondaryPatientLastName + ", " + SecondaryPatientFirstName + (string.IsNullOrEmpty(SecondaryPatientMiddleName)?"":" " + SecondaryPatientMiddleName);
        

        /// <summary>
        /// Returns the age as a number in the largest unit that applies: whole years when at least
        /// one, else whole months, else weeks or days. Both dates go through Convert.ToDateTime, so
        /// unparseable text throws FormatException and the current culture decides how the text is
        /// read. -1 means there is no date of birth or the birth is on or after the reference date.
        /// </summary>
        [NoJournal] public string SecondaryPatientAge
        {
            get
            {
                if (string.IsNullOrEmpty(SecondaryPatientDateOfBirth))
                    return @"-1";

                var birthDay = Convert.ToDateTime(SecondaryPatientDateOfBirth);

                var currDay = DateTime.Now;
                // The reference date is the current time unless a date of death is set, so a
                // deceased patient's age stops at death.
                if (!string.IsNullOrEmpty(SecondaryPatientDateOfDeath))
                {
                    currDay = Convert.ToDateTime(SecondaryPatientDateOfDeath);
                }

                if (birthDay >= currDay)
                    return @"-1";

                // Total elapsed time; its Days count is used only when less than a month has
                // passed.
                var resultDiff = currDay - birthDay;

                var years = currDay.Year - birthDay.Year;
                var months = 0;
                var days = 0;

                if (years > 0)
                {
                    // Takes one year off while this year's birthday is still ahead: born on day 15
                    // of month 6 and measured on day 1 of month 3, fourteen calendar years later,
                    // gives 14 - 1 = 13.
                    years -= Convert.ToInt32(currDay.Date < birthDay.Date.AddYears(years));
                }
                else
                {
                    years = 0;
                }

                // Months are counted only when under a year: born on day 20 of month 11 and
                // measured on day 10 of month 2 the next year gives 12 - 11 + 2 = 3, less one
                // because day 10 comes before day 20, so 2.
                if (years == 0)
                {
                    if (currDay.Year == birthDay.Year)
                    {
                        months = currDay.Month - birthDay.Month;
                    }
                    else
                    {
                        months = 12 - birthDay.Month + currDay.Month;
                    }
                    if (currDay.Day < birthDay.Day)
                    {
                        months--;
                    }
                    if (months == 0)
                    {
                        // Whole days are counted only when under a month: born on day 30 of month
                        // 1 and measured on day 28 of month 2 gives 1 month less one, so 0, and 29
                        // days.
                        days = resultDiff.Days;
                    }
                }
                var age = "";
                // Years are tested before months and months before days, so each later branch sees
                // only smaller ages.
                if (years == 1)
                {
                    return "1";
                }
                if (years > 0)
                {
                    return string.Format("{0}", years);
                }
                if (months > 0)
                {
                    return string.Format("{0}", months);
                }
                // Days map to weeks in bands: 28 gives 4, 21 to 27 and also 29 or more give 3, 14
                // to 20 give 2, and 7 to 13 give 1, so the 29-day example above returns 3.
                if (days == 28)
                {
                    return string.Format("{0}", 4);
                }
                if (days >= 21)
                {
                    return string.Format("{0}", 3);
                }
                if (days >= 14)
                {
                    return string.Format("{0}", 2);
                }
                if (days >= 7)
                {
                    return string.Format("{0}", 1);
                }
                // Under a week, 0 and 1 day both give 1, so a birth earlier on the same day reads
                // as 1; 2 to 6 days return the count itself.
                if (days == 1)
                {
                    return "1";
                }
                if (days == 0)
                {
                    return "1";
                }

                if (days > 1)
                {
                    return string.Format("{0}", days);
                }

                return age;

            }
        }

        /// <summary>
        /// Same calculation as SecondaryPatientAge, returning only the unit word that matches that
        /// number, or -1 for the same missing or invalid birth dates.
        /// </summary>
        [NoJournal]
        public string  SecondaryPatientAgeUnits
        {
            
            get
            {
                if (string.IsNullOrEmpty(SecondaryPatientDateOfBirth))
                    return @"-1";

                var birthDay = Convert.ToDateTime(SecondaryPatientDateOfBirth);

                var currDay = DateTime.Now;
                if (!string.IsNullOrEmpty(SecondaryPatientDateOfDeath))
                {
                    currDay = Convert.ToDateTime(SecondaryPatientDateOfDeath);
                }

                if (birthDay >= currDay)
                    return @"-1";

                var resultDiff = currDay - birthDay;

                var years = currDay.Year - birthDay.Year;
                var months = 0;
                var days = 0;

                if (years > 0)
                {
                    years -= Convert.ToInt32(currDay.Date < birthDay.Date.AddYears(years));
                }
                else
                {
                    years = 0;
                }

                if (years == 0)
                {
                    if (currDay.Year == birthDay.Year)
                    {
                        months = currDay.Month - birthDay.Month;
                    }
                    else
                    {
                        months = 12 - birthDay.Month + currDay.Month;
                    }
                    if (currDay.Day < birthDay.Day)
                    {
                        months--;
                    }
                    if (months == 0)
                    {
                        days = resultDiff.Days;
                    }
                }
                var age = "";
                // Unit words follow the same branch order: year for exactly one, years above that,
                // month for any month count, weeks for 14 to 27 days and for 29 or more, week for
                // 7 to 13, day for 0 or 1, and days for 2 to 6.
                if (years == 1)
                {
                    return "year";
                }
                if (years > 0)
                {
                    return  "years";
                }
                if (months > 0)
                {
                    return "month";
                }
                if (days == 28)
                {
                    return "weeks";
                }
                if (days >= 21)
                {
                    return "weeks";
                }
                if (days >= 14)
                {
                    return "weeks";
                }
                if (days >= 7)
                {
                    return "week";
                }
                if (days == 1)
                {
                    return "day";
                }
                if (days == 0)
                {
                    return "day";
                }

                if (days > 1)
                {
                    return  "days";
                }

                return age;

            }
        }

        /// <summary>
        /// Same calculation again, returning number and unit as one string such as 13 Years, 2
        /// Month, 3 Weeks or 5 Days.
        /// </summary>
        [NoJournal]
        public string SecondaryPatientAgeFormatted
        {
            
            get
            {
                if (string.IsNullOrEmpty(SecondaryPatientDateOfBirth))
                    return @"-1";

                var birthDay = Convert.ToDateTime(SecondaryPatientDateOfBirth);

                var currDay = DateTime.Now;
                if (!string.IsNullOrEmpty(SecondaryPatientDateOfDeath))
                {
                    currDay = Convert.ToDateTime(SecondaryPatientDateOfDeath);
                }

                // The bare text -1 is returned here too, so callers reading this string see -1
                // rather than a number with a unit.
                if (birthDay >= currDay)
                    return @"-1";

                var resultDiff = currDay - birthDay;

                var years = currDay.Year - birthDay.Year;
                var months = 0;
                var days = 0;

                if (years > 0)
                {
                    years -= Convert.ToInt32(currDay.Date < birthDay.Date.AddYears(years));
                }
                else
                {
                    years = 0;
                }

                if (years == 0)
                {
                    if (currDay.Year == birthDay.Year)
                    {
                        months = currDay.Month - birthDay.Month;
                    }
                    else
                    {
                        months = 12 - birthDay.Month + currDay.Month;
                    }
                    if (currDay.Day < birthDay.Day)
                    {
                        months--;
                    }
                    if (months == 0)
                    {
                        days = resultDiff.Days;
                    }
                }
                var age = "";
                if (years == 1)
                {
                    return "1 Year";
                }
                if (years > 0)
                {
                    return string.Format("{0} Years", years);
                }
                if (months > 0)
                {
                    return string.Format("{0} Month", months);
                }
                if (days == 28)
                {
                    return "4 Weeks";
                }
                if (days >= 21)
                {
                    return "3 Weeks";
                }
                if (days >= 14)
                {
                    return "2 Weeks";
                }
                if (days >= 7)
                {
                    return "1 Week";
                }
                if (days == 1)
                {
                    return "1 Day";
                }
                if (days == 0)
                {
                    return "1 Day";
                }

                if (days > 1)
                {

                    return string.Format("{0} Days", days);
                }

                return age;

            }
        }
        public string SecondaryPatientStateCode { get; set; }
        public string SecondaryPatientCountyCode { get; set; }

        /// <summary>
        /// Overwrites the secondary patient fields from patient, which must not be null. Date of
        /// death, deceased flag, external id, pregnancy, travel history, suspected disease and the
        /// state and county codes are not set here and keep their earlier values, so the age
        /// properties measure to the current time unless a date of death is set separately.
        /// </summary>
        public void FillSecondaryPatientDetails(PatientInfo patient)
        {
            SecondaryPatientKey = patient.Key;
            SecondaryPatientLimsKey = patient.LimsPID;
            SecondaryPatientMrn = patient.Mrn;
            SecondaryPatientLastName = patient.LastName;
            SecondaryPatientMiddleName = patient.MiddleName;
            SecondaryPatientFirstName = patient.FirstName;
            
            SecondaryPatientSocialSecurityNumber = patient.SocialSecurityNumber;
            SecondaryPatientAddress = patient.Address;
            SecondaryPatientAddressLine2 = patient.Address2;
            SecondaryPatientCity = patient.City;
            SecondaryPatientState = patient.State;
            SecondaryPatientZipCode = patient.ZipCode;
            SecondaryPatientCounty = patient.County;
            SecondaryPatientCountry = patient.Country;
            // Copied as text; the age properties parse it on every read, so a value
            // Convert.ToDateTime cannot read makes them throw.
            SecondaryPatientDateOfBirth = patient.DateOfBirth;
            SecondaryPatientGender =  patient.Gender;
            SecondaryPatientGenderOther = patient.GenderOther;
            SecondaryPatientReligion = patient.Religion;
            SecondaryPatientRace = patient.Race;
            SecondaryPatientRaceOther = patient.RaceOther;
            // The list is assigned by reference, so this order and patient share one Races list
            // and later edits through either show in both.
            SecondaryPatientRaces = patient.Races;
            SecondaryPatientPhoneMain = patient.PhoneMain;
           
            SecondaryPatientOccupation = patient.Occupation;
            SecondaryPatientEstimatedDueDate = patient.EstimatedDueDate;
            SecondaryPatientPhoneWork = patient.PhoneWork;
            SecondaryPatientPhoneSecondary = patient.PhoneSecondary;
            SecondaryPatientPhoneFax = patient.PhoneFax;
            SecondaryPatientMedicaidNumber = patient.MedicaidNumber;
            
            SecondaryPatientMaritalStatus = patient.MaritalStatus;
            SecondaryPatientMaritalStatusOther = patient.MaritalStatusOther;
            SecondaryPatientEthnicity = patient.Ethnicity;
            SecondaryPatientEstimatedDueDate = patient.EstimatedDueDate;
            SecondaryPatientEmail = patient.Email;

        }
    }
}

/*
 * Defines a program for one Epi state code: which test codes get flagged for review, its priority
 * and approval rule, active and retired statuses and priorities, and its questions.
 * ProgramQuestionInfo entries hold per-program settings for a question, referenced by key, along
 * with its order. The constructor fills every collection with an empty one, so callers can add
 * without null checks.
 */
using System;
using System.Collections.Generic;
using ALDANIX.Business.Enums;
using ALDANIX.Business.Helpers;

namespace ALDANIX.Business.Entity
{
    [Serializable]
    public class EpiProgramInfo : EntityRecord
    {
        public string EpiStateCode { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// test codes to flagged out to Program
        /// </summary>
        public Dictionary<string, FlaggedForReview> Tests { get; set; }
        public string Priority { get; set; }
        public bool RequireApproval { get; set; }

        /// <summary>
        /// Epistatuses Code and Text
        /// </summary>
        public Dictionary<string, string> Statuses { get; set; }
        public Dictionary<string, string> RetiredStatuses { get; set; }

        /// <summary>
        /// Questions Text and IsRequired
        /// </summary>
        public Dictionary<string, bool> Questions { get; set; }
        /// <summary>
        /// EpiQuestions is a list separate from the Questions dictionary, which is keyed by
        /// question text.
        /// </summary>
        public List<ProgramQuestionInfo> EpiQuestions { get; set; }

        /// <summary>
        /// Priorities Code and text
        /// </summary>
        public List<string> Priorities { get; set; }
        public List<string> RetiredPriorities { get; set; }

        public EpiProgramInfo()
        {
            Tests = new Dictionary<string, FlaggedForReview> { };
            Statuses = new Dictionary<string, string> { };
            RetiredStatuses = new Dictionary<string, string> { };
            Questions = new Dictionary<string, bool> { };
            EpiQuestions = new List<ProgramQuestionInfo> { };
            Priorities = new List<string> { };
            RetiredPriorities = new List<string> { };
        }
    }

    [Serializable]
    public class ProgramQuestionInfo
    {
        public string QuestionKey { get; set; }
        public bool IsDisabled { get; set; }
        public bool IsRequired { get; set; }
        public bool IsHidden { get; set; }
        /// <summary>
        /// These share their names with IsRequired, IsHidden, Index and BatchFieldIndex on
        /// EpiQuestionInfo, but nothing here copies values from one to the other.
        /// </summary>
        public int Index { get; set; }
        public int BatchFieldIndex { get; set; }
    }
}

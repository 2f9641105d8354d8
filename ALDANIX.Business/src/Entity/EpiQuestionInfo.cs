/*
 * A state-scoped question together with the user's answer to it. SetAnswer parses incoming text,
 * or a list of strings, according to the question Type into the matching slot of a fresh
 * EpiQuestionAnswer. AnswerString turns that slot back into text, and AnswerStringDisplay does the
 * same but shifts date-time answers into the user's time zone. Each Type uses one field of
 * EpiQuestionAnswer, and Date and DateTime share the Date field.
 */
using ALDANIX.Business.Enums;
using ALDANIX.Business.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALDANIX.Business.Entity
{
    /// <summary>
    /// StateCode-QuestionText as the key for EpiQuestionInfo
    /// </summary>
    public class EpiQuestionInfo : EntityRecord
    {
        public string QuestionText { get; set; }
        public QuestionType Type { get; set; }
        public string TypeString { get { return Type.EnumToString(); } }
        public List<string> SelectDataSource { get; set; }
        public EpiQuestionAnswer UserAnswer { get; set; }
        public bool IsRequired { get; set; }
        public bool IsHidden { get; set; }
        public string StateCode { get; set; }
        public string Display { get { return this.StateCode + " " + this.QuestionText; } }

        public int Index { get; set; }
        public int BatchFieldIndex { get; set; }

        public string AnswerString
        {
            get
            {
                if (this.UserAnswer == null)
                     return null;

                // Any Type outside the six handled cases falls through to null.
                switch (this.Type)
                {
                    case QuestionType.YesNo:
                        return this.UserAnswer.Option?.EnumToString();
                    case QuestionType.Date:
                        // Uses the current culture's short date pattern, so the text varies by
                        // culture and drops the time.
                        return this.UserAnswer.Date?.ToString("d");
                    case QuestionType.DateTime:
                        return this.UserAnswer.Date?.ToString();
                    case QuestionType.SingleSelect:
                        return this.UserAnswer?.Value;
                    case QuestionType.MultiSelect:
                        // A null Values list gives an empty string rather than null.
                        return string.Join(", ", this.UserAnswer?.Values ?? new List<string>());
                    case QuestionType.Text:
                        return this.UserAnswer.Text;
                }

                return null;
            }
        }

        public string AnswerStringDisplay
        {
            get
            {
                if (this.UserAnswer == null)
                    return null;

                // DateTime answers go through ToUserTimeZone with the stored UserLocalTime, and a
                // missing date gives null. Every other Type defers to AnswerString.
                if (this.Type == QuestionType.DateTime)
                {
                    if (this.UserAnswer.Date.HasValue)
                        return this.UserAnswer.Date.Value.ToUserTimeZone(this.UserAnswer.UserLocalTime).ToString();

                    return null;
                }

                return this.AnswerString;
            }
        }

        public void SetAnswer(string answer, string userLocalTime = null)
        {
            // Every call replaces the previous answer, so an unparsable value leaves an empty
            // answer rather than the old one.
            this.UserAnswer = new EpiQuestionAnswer();
            this.UserAnswer.UserLocalTime = userLocalTime;

            switch (this.Type)
            {
                case QuestionType.YesNo:
                    // Enum.TryParse is case-sensitive and also accepts numeric strings. Unmatched
                    // text leaves Option null.
                    if (Enum.TryParse<AnswerOption>(answer, out AnswerOption option))
                    {
                        this.UserAnswer.Option = option;
                    }
                    break;

                case QuestionType.Date:
                    if (DateTime.TryParse(answer, out DateTime date))
                    {
                        this.UserAnswer.Date = date;
                    }
                    break;

                case QuestionType.DateTime:
                    if (DateTime.TryParse(answer, out DateTime dateTime))
                    {
                        // No conversion is needed here as saved date time is UTC
                        this.UserAnswer.Date = dateTime;
                    }
                    break;

                case QuestionType.SingleSelect:
                    this.UserAnswer.Value = answer;
                    break;

                case QuestionType.MultiSelect:
                    // Example: " a, b,c" trims to "a, b,c", becomes "a,b,c" and splits into a, b
                    // and c. Only one space after each comma is removed. A null answer throws
                    // here, and an empty answer gives one empty string.
                    String[] values = answer.Trim(' ').Replace(", ", ",").Split(',');
                    this.UserAnswer.Values = new List<string>(values);
                    break;

                case QuestionType.Text:
                    this.UserAnswer.Text = answer;
                    break;
            }
        }

        /// <summary>
        /// Handles only the two select Types; for any other Type the answer stays empty.
        /// UserLocalTime is not set by this overload.
        /// </summary>
        public void SetAnswer(IEnumerable<string> answer)
        {
            this.UserAnswer = new EpiQuestionAnswer();

            switch (this.Type)
            {
                case QuestionType.SingleSelect:
                    // SingleSelect keeps only the first element, and an empty list leaves Value
                    // null. A null list throws in both cases.
                    if (answer.Any())
                    {
                        this.UserAnswer.Value = answer.First();
                    }
                    break;

                case QuestionType.MultiSelect:
                    this.UserAnswer.Values = new List<string>(answer);
                    break;
            }
        }

        public EpiQuestionInfo()
        {
            // UserAnswer stays null until SetAnswer runs, so both answer getters return null until
            // then.
            SelectDataSource = new List<string>();
        }
    }

    public class EpiQuestionAnswer
    {
        public AnswerOption? Option { get; set; }
        public DateTime? Date { get; set; }
        public string Text { get; set; }
        public List<string> Values { get; set; }
        public string Value { get; set; }
        public string UserLocalTime { get; set; }
    }
}

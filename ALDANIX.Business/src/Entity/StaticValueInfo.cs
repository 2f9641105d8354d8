/*
 * Holds one lookup value within a Category, with its code, display text, default flag, sort Order
 * and matching HL7 fields; it carries no behavior.
 */
using System.Collections.Generic;

namespace ALDANIX.Business.Entity
{
    public class StaticValueInfo : EntityRecord
    {
        public string Category { get; set; }
        public string Value { get; set; }
        public string Code { get; set; }
        public string SearchValue { get; set; }
        /// <summary>
        /// Codes and Sources have no initializer and stay null until assigned.
        /// </summary>
        public IEnumerable<string> Codes { get; set; }
        public IEnumerable<string> Sources { get; set; }
        public string Display { get; set; }
        public bool IsDefault { get; set; }
        public int Order { get; set; }
        public string HL7Description { get; set; }
        public string HL7Code { get; set; }
        public string HL7CodingSystem { get; set; }
        public string HL7HelpText { get; set; }
    }
}

using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ALDANIX.Business.Request
{
    /// <summary>
    /// Asks whether FieldValue is unused in FieldName, with CurrentKey letting a record match
    /// itself when edited.
    /// </summary>
    public class UniqueEntityRequest
    {
        /// <summary>
        /// Gets or sets the name of the field we want to check uniqueness for.
        /// </summary>
        /// <value>
        /// The name of the field.
        /// </value>
        public string FieldName { get; set; }

        /// <summary>
        /// Gets or sets the field value.
        /// </summary>
        /// <value>
        /// The field value.
        /// </value>
        public object FieldValue { get; set; }

        /// <summary>
        /// Gets or sets the current key.
        /// </summary>
        /// <value>
        /// The current key.
        /// </value>
        public string CurrentKey { get; set; }


        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        /// <value>
        /// The filter.
        /// </value>
        public List<object> Filter { get; set; }
    }
}

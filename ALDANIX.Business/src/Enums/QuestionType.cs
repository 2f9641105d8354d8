/*
 * Lists the answer formats a question can take, numbered from zero in order.
 */
using System;

namespace ALDANIX.Business.Enums
{
    public enum QuestionType
    {
        YesNo,
        Date,
        SingleSelect,
        MultiSelect,
        Text,
        DateTime
    }
}

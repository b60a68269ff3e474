using System;

namespace InputClasses
{
    [Flags]
    public enum ContentTypeEnum
    {
        None = 0,
        Inquiry = 1,
        Foreign = 10,
        Business = 100,
        Deduction = 1000,
        Account = 10000,
        /// <summary>
        /// Equals Deduction | Inquiry (1000 | 1), so HasFlag is true for both.
        /// </summary>
        Start_Simple = 1001,
    }
}

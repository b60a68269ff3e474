using System;

namespace InputClasses
{
    // One bit each. A number saved with the earlier values 1, 10, 100, 1000, 10000 still gives
    // the same Inquiry, Foreign, Business and Account bits.
    [Flags]
    public enum ContentTypeEnum
    {
        None = 0,
        Inquiry = 1,
        Foreign = 2,
        Business = 4,
        Deduction = 8,
        Account = 16,
        /// <summary>
        /// Equals Deduction | Inquiry (8 | 1), so HasFlag is true for both.
        /// </summary>
        Start_Simple = 9,
    }
}

/*
 * Holds the standard-deduction input: a yearly choice for the taxpayer's own deduction, twelve
 * monthly choices, six sums and a list of children. The constructor sets every choice to
 * Deduct218.None, every sum to zero and the list to empty, so a new object claims nothing.
 */
using System.Collections.Generic;

namespace InputClasses
{
    /// <summary>
    /// Стандартные вычеты: на себя (коды 104, 105) и на детей
    /// </summary>
    public class StandartDeduct
    {
        public Deduct218 Deduct218 { get; set; } // вычет на себя за год, Dif - по месяцам
        // вычет на себя по месяцам (при Deduct218.Dif)
        public Deduct218 Jan { get; set; }
        public Deduct218 Feb { get; set; }
        public Deduct218 Mar { get; set; }
        public Deduct218 Apr { get; set; }
        public Deduct218 May { get; set; }
        public Deduct218 Jun { get; set; }
        public Deduct218 Jul { get; set; }
        public Deduct218 Aug { get; set; }
        public Deduct218 Sep { get; set; }
        public Deduct218 Oct { get; set; }
        public Deduct218 Nov { get; set; }
        public Deduct218 Dec { get; set; }
        public decimal S010Sum { get; set; }
        public decimal S020Sum { get; set; }
        public decimal S030Sum { get; set; }
        public decimal S040Sum { get; set; }
        public decimal S050Sum { get; set; }
        public decimal S060Sum { get; set; }
        public List<ChildInfo> ChildInfoList { get; set; } // список детей

        public StandartDeduct()
        {
            // The property has the same name as its enum type; C# still resolves Deduct218.None to
            // the enum member here.
            Deduct218 = Deduct218.None;
            Jan = Deduct218.None;
            Feb = Deduct218.None;
            Mar = Deduct218.None;
            Apr = Deduct218.None;
            May = Deduct218.None;
            Jun = Deduct218.None;
            Jul = Deduct218.None;
            Aug = Deduct218.None;
            Sep = Deduct218.None;
            Oct = Deduct218.None;
            Nov = Deduct218.None;
            Dec = Deduct218.None;
            S010Sum = 0;
            S020Sum = 0;
            S030Sum = 0;
            S040Sum = 0;
            S050Sum = 0;
            S060Sum = 0;
            // Starting empty rather than null lets callers add or enumerate children without a
            // null check.
            ChildInfoList = [];
        }
    }
}

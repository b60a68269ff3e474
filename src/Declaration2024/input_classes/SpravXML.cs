/*
 * Two plain data holders: FL keeps one person's name fields, INN and document fields, and SpravXML
 * gathers a record's fields and owns two FL instances, NP and Client. Nothing is validated, and
 * strings with no initializer start as null.
 */
using System;

namespace Declaration2024.input_classes
{
    public class FL
    {
        /// <summary>
        /// The dates get fixed defaults instead of DateTime.MinValue; the string properties stay
        /// null.
        /// </summary>
        public FL()
        {
            DateOfBirthday = new DateTime(1984, 1, 1);
            DateDoc = new DateTime(2010, 1, 1);
        }

        public string Name { get; set; }
        public string SurName { get; set; }
        public string Patronymic { get; set; }
        public string INN { get; set; }
        public DateTime DateOfBirthday { get; set; }
        public DateTime DateDoc { get; set; }
        public string SerNumDoc { get; set; }
        public string CodeDoc { get; set; }
    }

    public class SpravXML
    {
        public SpravXML()
        {
            NP = new FL();
            Client = new FL();
            // Each SpravXML gets its own two FL objects, so they never share state. DateSprav has
            // no default here and starts as DateTime.MinValue.
            AgrDate = new DateTime(2024, 1, 1);
        }

        public string Soun { get; set; }
        public int SelectedType { get; set; }
        public string ULName { get; set; }
        public bool IsUL { get; set; }
        public string IPName { get; set; }
        public string IPSurName { get; set; }
        public string IPPatronymic { get; set; }
        public string DLName { get; set; }
        public string DLSurName { get; set; }
        public string DLPatronymic { get; set; }
        public string INN { get; set; }
        public string KPP { get; set; }
        public string Num { get; set; }
        /// <summary>
        /// UInt16 limits this to 0 through 65535 and rules out negatives.
        /// </summary>
        public UInt16 NumberCorr { get; set; }
        public DateTime AgrDate { get; set; }
        public string AgrName { get; set; }
        public UInt16 AgrType { get; set; }
        public decimal Sum1 { get; set; }
        public bool IsFullTime { get; set; }
        public decimal Sum2 { get; set; }
        public DateTime DateSprav { get; set; }
        public bool IsSelf { get; set; }

        /// <summary>
        /// NP and Client are public fields, not properties, so code that lists properties by
        /// reflection does not see them.
        /// </summary>
        public FL NP;

        public FL Client;
    }
}

/*
 * Holds the input for a housing construction or purchase deduction: a growing list of
 * ConstructionObject entries, a pensioner flag, carried-over sums from earlier years and
 * simplified-procedure amounts. Working totals sit beside them in NonSerialized fields.
 * AddConstructionObject appends a default object and returns its position, read back through
 * ConstructionObjectsQuantity. The constructor starts with an empty list and every sum at zero.
 */
using System;
using System.Collections.Generic;

namespace InputClasses
{
    public class ConstructionDeduct
    {
        public List<ConstructionObject> ConstructionObjectsList { get; set; }
        public bool IsPensioner { get; set; }
        /// <summary>
        /// These working sums are public fields, not properties, and are marked NonSerialized, so
        /// any serializer that honours that attribute skips them; the constructor sets each one to
        /// zero.
        /// </summary>
        [NonSerialized]
        public decimal TotalSum;
        [NonSerialized]
        public decimal TotalCreditSum;
        [NonSerialized]
        public decimal TaxAgentDeductSum;
        [NonSerialized]
        public decimal TaxAgentDeductCreditSum;
        [NonSerialized]
        public decimal ConfirmedSum;
        [NonSerialized]
        public decimal ConfirmedCreditSum;
        [NonSerialized]
        public decimal TransferringSum;
        [NonSerialized]
        public decimal TransferringCreditSum;

        public decimal LastYearsSum { get; set; } // сумма предыдущих лет

        public decimal LastYearsCreditSum { get; set; }

        public decimal SimplifiedDeductSum { get; set; }
        public decimal SimplifiedCreditDeductSum { get; set; }
        public decimal SimplifiedReturnSum { get; set; }
        public decimal SimplifiedCreditReturnSum { get; set; }

        /// <summary>
        /// The returned index is the count after adding minus one, so on an empty list the first
        /// call returns 0.
        /// </summary>
        public int AddConstructionObject()
        {
            ConstructionObjectsList.Add(new ConstructionObject());

            return ConstructionObjectsQuantity - 1;
        }

        public int ConstructionObjectsQuantity
        {
            get => ConstructionObjectsList.Count;
        }

        public ConstructionDeduct()
        {
            ConstructionObjectsList = [];

            LastYearsSum = 0;
            LastYearsCreditSum = 0;
            SimplifiedDeductSum = 0;
            SimplifiedCreditDeductSum = 0;
            SimplifiedReturnSum = 0;
            SimplifiedCreditReturnSum = 0;
            IsPensioner = false;
            TotalSum = 0;
            TotalCreditSum = 0;
            TaxAgentDeductSum = 0;
            TaxAgentDeductCreditSum = 0;
            ConfirmedSum = 0;
            TransferringSum = 0;
            ConfirmedCreditSum = 0;
            TransferringCreditSum = 0;
        }
    }
}

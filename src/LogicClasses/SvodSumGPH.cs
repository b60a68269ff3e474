/*
 * Totals the deduction-related sums N120 to N150 from income records, either from per-source lists
 * of Income13 and Income15 rows or from a flat list of CurrencyIncome rows. Only income codes 2010
 * and 2201–2209 count, and only with particular subtract codes. Each counted amount is capped at
 * the smaller of the deducted sum and the income. Both forming methods clear the totals first, so
 * calling one again replaces the previous result rather than adding to it.
 */
using InputClasses;
using System;
using System.Collections.ObjectModel;



namespace LogicClasses
{

    //[N1510, N120], [N1510, N130], [N1510, N140] и [N1510, N150]



    public class SvodSumGPH
    {

        /// <summary>
        /// Each forming method sets N150 to the sum of N120, N130 and N140.
        /// </summary>
        public decimal N120 { get; set; }
        public decimal N130 { get; set; }
        public decimal N140 { get; set; }
        public decimal N150 { get; set; }


        public SvodSumGPH()
        {
            Reset();
        }


        /// <summary>
        /// Walks every source and both of its row lists, applying the same code rules to Income13
        /// and Income15 rows.
        /// </summary>
        public void FormSvodSum(ObservableCollection<SourseInfo> RFSourses)
        {
            Reset();

            foreach(SourseInfo a in RFSourses)
            {
                // These accumulators restart for each source, so the 2010 cap is applied per
                // source and never mixes amounts across sources.
                decimal svod120 = decimal.Zero;
                decimal svod32 = decimal.Zero;

                foreach (Income13 b in a.Income13List)
                {
                    switch (b.IncomeCod)
                    {
                        case "2010":
                            if (b.SubtractCod == "403" || b.SubtractCod == "406")
                            {
                                svod120 += b.IncomeSum;
                                svod32 += b.SubtractSum;
                            }
                            break;
                        case "2201":
                        case "2202":
                        case "2203":
                        case "2204":
                        case "2205":
                        case "2206":
                        case "2207":
                        case "2208":
                        case "2209":
                            // Unlike code 2010, these rows are capped one by one; any subtract
                            // code other than 404 or 405 adds nothing.
                            if (b.SubtractCod == "404")
                                N130 += Math.Min(b.SubtractSum, b.IncomeSum);
                            if (b.SubtractCod == "405")
                                N140 += Math.Min(b.SubtractSum, b.IncomeSum);
                            break;
                    }
                }


                foreach (Income15 b in a.Income15List)
                {
                    switch (b.IncomeCod)
                    {
                        case "2010":
                            if (b.SubtractCod == "403" || b.SubtractCod == "406")
                            {
                                svod120 += b.IncomeSum;
                                svod32 += b.SubtractSum;
                            }
                            break;
                        case "2201":
                        case "2202":
                        case "2203":
                        case "2204":
                        case "2205":
                        case "2206":
                        case "2207":
                        case "2208":
                        case "2209":
                            if (b.SubtractCod == "404")
                                N130 += Math.Min(b.SubtractSum, b.IncomeSum);
                            if (b.SubtractCod == "405")
                                N140 += Math.Min(b.SubtractSum, b.IncomeSum);
                            break;
                    }
                }

                // With two 2010 rows in one source, income 100 with deduction 150 and income 200
                // with deduction 50, the sums are 300 and 200, so N120 grows by 200. Capping each
                // row separately would give 150.
                N120 += Math.Min(svod120, svod32);
            }

            N150 = N120 + N130 + N140;

        }



        /// <summary>
        /// Here code 2010 is capped row by row against the rouble income, with no grouping by
        /// source.
        /// </summary>
        public void FormSvodSum_In(ObservableCollection<CurrencyIncome> curIncomes)
        {
            Reset();

            foreach (CurrencyIncome a in curIncomes)
            {
                switch (a.IncomeCod)
                {
                    case "2010":
                        if (a.SubtractCod == "403" || a.SubtractCod == "406")
                        {
                            N120 += Math.Min(a.SubtractSum, a.IncomeRoubleSum);
                        }
                        break;
                    case "2201":
                    case "2202":
                    case "2203":
                    case "2204":
                    case "2205":
                    case "2206":
                    case "2207":
                    case "2208":
                    case "2209":
                        if (a.SubtractCod == "404")
                            N130 += Math.Min(a.SubtractSum, a.IncomeRoubleSum);
                        if (a.SubtractCod == "405")
                            N140 += Math.Min(a.SubtractSum, a.IncomeRoubleSum);
                        break;
                }
            }

            N150 = N120 + N130 + N140;
        }

        /// <summary>
        /// Called by the constructor and at the start of both forming methods.
        /// </summary>
        private void Reset()
        {
            N120 = decimal.Zero;
            N130 = decimal.Zero;
            N140 = decimal.Zero;
            N150 = decimal.Zero;
        }

        /// <summary>
        /// Sets fixed values in which N150 still equals 10 + 20 + 30.
        /// </summary>
        public void FakeList()
        {
            N120 = 10;
            N130 = 20;
            N140 = 30;
            N150 = 60;
        }


    }

    
}

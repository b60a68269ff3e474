using System;
using System.Collections.ObjectModel;
using System.Linq;
using InputClasses;

namespace LogicClasses
{
    /// <summary>
    /// Операции по договорам инвестиционного товарищества (коды 1539, 1541; на ИИС - 1553, 1554)
    /// </summary>
    public class SvodSumI
    {
        public decimal Doh_6, Rash_6, Ub_LY, InvV, Baza;
        public decimal Ub_6; // убыток товарищества, учитываемый в SvodSumJ
        public decimal Doh_6is, Rash_6is, Baza_is;
        public decimal Ub_6is; // то же для ИИС

        /// <summary>
        /// A profit is reduced by past years' partnership losses and then by the investment
        /// deduction of art. 219.1 p.1; a loss is handed to SvodSumJ through Ub_6 / Ub_6is.
        /// </summary>
        public void FormSvodSum(ObservableCollection<SourseInfo> RFSourses, InvestmentDeduct id, PastYearSecurities py)
        {
            Doh_6 = Rash_6 = Doh_6is = Rash_6is = 0;
            foreach (SourseInfo s in RFSourses)
            {
                foreach (var t in s.Income13List.Select(t => (t.IncomeCod, t.IncomeSum, t.SubtractCod, t.SubtractSum))
                    .Concat(s.Income15List.Select(t => (t.IncomeCod, t.IncomeSum, t.SubtractCod, t.SubtractSum)))
                    .Concat(s.IncomeOtherList.Select(t => (t.IncomeCod, t.IncomeSum, t.SubtractCod, t.SubtractSum))))
                {
                    if (t.SubtractCod == "0") continue;
                    if (t.IncomeCod is "1539" or "1541")
                    {
                        Doh_6 += t.IncomeSum;
                        Rash_6 += t.SubtractSum;
                    }
                    else if (t.IncomeCod is "1553" or "1554")
                    {
                        Doh_6is += t.IncomeSum;
                        Rash_6is += t.SubtractSum;
                    }
                }
            }
            decimal pr = Math.Max(0, Doh_6 - Rash_6);
            Ub_6 = Math.Max(0, Rash_6 - Doh_6);
            Ub_LY = Math.Min(pr, py.InvestmentPartnershipSum);
            InvV = Math.Min(pr - Ub_LY, id.P1InvestmentPartnershipsSum);
            Baza = pr - Ub_LY - InvV;
            Baza_is = Math.Max(0, Doh_6is - Rash_6is);
            Ub_6is = Math.Max(0, Rash_6is - Doh_6is);
        }
    }
}

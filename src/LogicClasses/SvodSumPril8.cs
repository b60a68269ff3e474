using System.Collections.Generic;
using System.Linq;

namespace LogicClasses
{
    /// <summary>
    /// Строка Приложения 8: один вид операций с ценными бумагами, ПФИ, долями товарищества
    /// </summary>
    public class bmPril8Rec
    {
        public string N10 { get; set; } // вид операции
        public decimal N20 { get; set; } // доходы
        public decimal N30 { get; set; } // расходы по реализации ЦБ
        public decimal N40 { get; set; } // расходы, уменьшающие доходы
        public bool N50 { get; set; } // признак учета убытка
        public decimal N60 { get; set; } // вычет по пп.1 п.1 ст.219.1
        public decimal N70 { get; set; } // вычет по пп.3 п.1 ст.219.1
        public string N51_1 { get; set; }
        public string N51_2 { get; set; }
        public string N51_3 { get; set; }
        public decimal N52_1 { get; set; }
        public decimal N52_2 { get; set; }
        public decimal N52_3 { get; set; }

        public bmPril8Rec()
        {
            N10 = string.Empty;
            N51_1 = string.Empty;
            N51_2 = string.Empty;
            N51_3 = string.Empty;
        }
    }

    public class SvodSumPril8
    {
        public List<bmPril8Rec> Spis { get; set; }

        public SvodSumPril8()
        {
            Spis = new List<bmPril8Rec>();
        }

        /// <summary>
        /// One row per kind of operation with any figures: 01/02 securities traded or not, 03/04
        /// derivatives traded or not, 05 repo, 06 securities loans, 07 the IIS, 08 the investment
        /// partnership. The losses of other operations that SvodSumJ set off against a row go to
        /// its N51_x/N52_x, at most three.
        /// </summary>
        public void MakeList(SvodSumI si, SvodSumJ sj, SvodSumJ siis)
        {
            Spis.Clear();
            Add("01", sj.Doh_11, sj.Rash_12, sj.Rash_15_Dop, sj.InvV, 0, ("05", sj.Ub_13), ("06", sj.Ub_14), ("03", sj.Ub_110));
            Add("02", sj.Doh_21 + sj.Doh_31, sj.Rash_22 + sj.Rash_32, sj.Rash_35_Dop, 0, 0, ("01", sj.Ub_23), ("05", sj.Ub_33), ("06", sj.Ub_34), ("08", sj.Ub_36));
            Add("03", sj.Doh_41 + sj.Doh_51, 0, sj.Rash_42 + sj.Rash_52, 0, 0, ("01", sj.Ub_46));
            Add("04", sj.Doh_61, 0, sj.Rash_62, 0, 0);
            Add("05", sj.Doh_71_itog, 0, sj.Rash_72_itog, 0, 0);
            Add("06", sj.Doh_81_itog, 0, sj.Rash_82_itog, 0, 0);
            Add("07", siis.Doh_11 + siis.Doh_21 + siis.Doh_31 + siis.Doh_41 + siis.Doh_51 + siis.Doh_61 + siis.Doh_71_itog + siis.Doh_81_itog,
                siis.Rash_12 + siis.Rash_22 + siis.Rash_32, siis.Rash_15_Dop + siis.Rash_35_Dop + siis.Rash_42 + siis.Rash_52 + siis.Rash_62 + siis.Rash_72_itog + siis.Rash_82_itog,
                0, siis.Inv_1 + siis.Inv_2 + siis.Inv_3 + siis.Inv_4 + siis.Inv_5 + siis.Inv_6 + siis.Inv_7 + siis.Inv_8, ("01", siis.Ub_23), ("08", siis.Ub_36));
            Add("08", si.Doh_6 + si.Doh_6is, 0, si.Rash_6 + si.Rash_6is, si.InvV, 0);
        }

        private void Add(string vid, decimal doh, decimal rash, decimal rashDop, decimal inv1, decimal inv3, params (string Vid, decimal Sum)[] ub)
        {
            if (doh == 0 && rash == 0 && rashDop == 0) return;
            var row = new bmPril8Rec { N10 = vid, N20 = doh, N30 = rash, N40 = rashDop, N60 = inv1, N70 = inv3 };
            var used = ub.Where(u => u.Sum > 0).Take(3).ToList();
            row.N50 = used.Count > 0;
            if (used.Count > 0) { row.N51_1 = used[0].Vid; row.N52_1 = used[0].Sum; }
            if (used.Count > 1) { row.N51_2 = used[1].Vid; row.N52_2 = used[1].Sum; }
            if (used.Count > 2) { row.N51_3 = used[2].Vid; row.N52_3 = used[2].Sum; }
            Spis.Add(row);
        }

        public void FakeList()
        {
            Spis.Add(new bmPril8Rec { N10 = "01", N20 = 1000, N30 = 500 });
        }
    }
}

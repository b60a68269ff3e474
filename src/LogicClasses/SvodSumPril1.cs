using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using InputClasses;

namespace LogicClasses
{
    /// <summary>
    /// Строка Приложения 1: доход от одного источника в РФ по одному виду дохода и ставке
    /// </summary>
    public class bmPril1Rec
    {
        public string S10 { get; set; } // вид дохода
        public string S20 { get; set; } // ставка
        public string S30 { get; set; } // ИНН
        public string S40 { get; set; } // КПП
        public string S50 { get; set; } // ОКТМО
        public string S60 { get; set; } // наименование источника
        public decimal N70 { get; set; } // сумма дохода
        public decimal N80 { get; set; } // сумма налога удержанная

        public bmPril1Rec()
        {
            S10 = string.Empty;
            S20 = string.Empty;
            S30 = string.Empty;
            S40 = string.Empty;
            S50 = string.Empty;
            S60 = string.Empty;
        }
    }

    /// <summary>
    /// Приложение 1, доходы от источников в РФ, и итоги по видам дохода для Раздела 2
    /// </summary>
    public class SvodSumPril1
    {
        public List<bmPril1Rec> Arr { get; set; }
        public decimal Sum_For_Blag { get; set; }
        public decimal Sum_For_Vych { get; set; }
        // налог, исчисленный по ставкам строк вида дохода 25
        public decimal Isch_V25 { get; set; }
        // по видам дохода 1..25: доход, удержанный налог, из него удержанный по ставке 15%
        public decimal[] Doh = new decimal[26];
        public decimal[] Hold = new decimal[26];
        public decimal[] Hold15 = new decimal[26];

        public SvodSumPril1()
        {
            Arr = new List<bmPril1Rec>();
        }

        /// <summary>
        /// One row per source, kind of income and rate. The tax a source withheld on its 13% and 15%
        /// lists is split over the kinds of that list by Common_Func.SplitHoldSum; the other list
        /// carries its tax per row.
        /// </summary>
        public void MakeList(ObservableCollection<SourseInfo> RFSourses, bool isSimple)
        {
            Arr.Clear();
            Array.Clear(Doh);
            Array.Clear(Hold);
            Array.Clear(Hold15);
            Isch_V25 = 0;
            foreach (SourseInfo s in RFSourses)
            {
                AddList(s, s.Income13List.Select(t => (t.IncomeCod, t.IncomeSum, t.SubtractSum)), s.CorpIncomeTaxSum, "13", isSimple);
                AddList(s, s.Income15List.Select(t => (t.IncomeCod, t.IncomeSum, t.SubtractSum)), s.CorpIncomeTaxSum15, "15", isSimple);
                foreach (IncomeOther t in s.IncomeOtherList)
                {
                    int v = Vid(t.IncomeCod, isSimple);
                    string st = t.TaxRate > 0 ? t.TaxRate.ToString() : Rate(v, isSimple);
                    AddRow(s, v, st, t.IncomeSum, t.HoldSum);
                    if (v == 25) Isch_V25 += Math.Round(t.IncomeSum * decimal.Parse(st) / 100, MidpointRounding.AwayFromZero);
                }
            }
            Sum_For_Vych = Doh[8] + Doh[10] + Doh[11] + Doh[12] + Doh[13] + Doh[17] + Doh[18];
            Sum_For_Blag = Sum_For_Vych + Doh[1] + Doh[2] + Doh[3] + Doh[4] + Doh[5] + Doh[6] + Doh[9]
                + Doh[19] + Doh[21] + Doh[22] + Doh[24] + Doh[25];
        }

        private static int Vid(string kod, bool isSimple) => int.Parse(isSimple ? Common_Func.KodToVid(kod) : Common_Func.KodToVidNR(kod));

        /// <summary>
        /// Ставка вида дохода, не зависящая от порога 5 млн. руб.
        /// </summary>
        public static string Rate(int vid, bool isSimple) => vid switch
        {
            19 => "35",
            20 or 24 => "30",
            21 => "15",
            22 => "5",
            23 => "9",
            15 => "13",
            _ => isSimple ? "13" : "30",
        };

        private void AddList(SourseInfo s, IEnumerable<(string Kod, decimal Sum, decimal Vych)> list, decimal holdSum, string st, bool isSimple)
        {
            // столбцы: 0 - доход, 1 - вычеты, 2 - доход за вычетом вычетов, 3 - удержанный налог
            decimal[,] ar = new decimal[26, 5];
            foreach (var t in list)
            {
                int v = Vid(t.Kod, isSimple);
                ar[v, 0] += t.Sum;
                ar[v, 1] += Math.Min(t.Vych, t.Sum);
            }
            for (int v = 1; v < 26; v++) ar[v, 2] = ar[v, 0] - ar[v, 1];
            if (holdSum > 0) Common_Func.SplitHoldSum(ref ar, holdSum);
            for (int v = 1; v < 26; v++)
            {
                if (ar[v, 0] <= 0) continue;
                AddRow(s, v, isSimple || v == 15 ? st : Rate(v, false), ar[v, 0], ar[v, 3]);
                if (st == "15") Hold15[v] += ar[v, 3];
            }
        }

        private void AddRow(SourseInfo s, int v, string st, decimal sum, decimal hold)
        {
            string vid = Common_Func.NumVidToStr(v);
            var row = Arr.Find(r => r.S30 == s.INN && r.S40 == s.KPP && r.S60 == s.Name && r.S50 == s.OKTMO && r.S10 == vid && r.S20 == st);
            if (row == null)
            {
                row = new bmPril1Rec { S10 = vid, S20 = st, S30 = s.INN, S40 = s.KPP, S50 = s.OKTMO, S60 = s.Name };
                Arr.Add(row);
            }
            row.N70 += sum;
            row.N80 += hold;
            Doh[v] += sum;
            Hold[v] += hold;
        }

        public void FakeList()
        {
            Arr.Add(new bmPril1Rec { S10 = "10", S20 = "13", S30 = "7707083893", S40 = "773601001", S50 = "45382000", S60 = "Источник", N70 = 100000, N80 = 13000 });
        }
    }
}

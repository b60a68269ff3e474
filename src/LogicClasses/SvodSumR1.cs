using System;
using System.Collections.Generic;
using InputClasses;

namespace LogicClasses
{
    /// <summary>
    /// Строка Раздела 1: сумма к уплате или возврату по КБК и ОКТМО
    /// </summary>
    public class bmR1Rec
    {
        public string KBK { get; set; }
        public string OKTMO { get; set; }
        public decimal Uplata { get; set; }
        public decimal Vozvrat { get; set; }

        public bmR1Rec()
        {
            KBK = string.Empty;
            OKTMO = string.Empty;
        }
    }

    /// <summary>
    /// Раздел 1 (кроме сумм по статье 227, их считает SvodSumR1_P2)
    /// </summary>
    public class SvodSumR1
    {
        public List<bmR1Rec> ListP1 { get; set; }

        public SvodSumR1()
        {
            ListP1 = new List<bmR1Rec>();
        }

        /// <summary>
        /// Sums the sheets of section 2 (sheet 7 is SvodSumR1_P2's) by budget code and OKTMO. The
        /// part of a sheet's sum due to the 15% rate goes to its own code; a refund of tax that
        /// agents withheld goes to the agents' code.
        /// </summary>
        public void MakeList(DeclarationClass decl, SvodSum sv)
        {
            ListP1.Clear();
            SvodSumR2[] list = [sv.svodSumR2_1, sv.svodSumR2_2, sv.svodSumR2_3, sv.svodSumR2_4, sv.svodSumR2_5, sv.svodSumR2_6,
                sv.svodSumR2_8, sv.svodSumR2_9, sv.svodSumR2_10, sv.svodSumR2_11, sv.svodSumR2_12, sv.svodSumR2_13, sv.svodSumR2_14,
                sv.svodSumR2_15, sv.svodSumR2_16, sv.svodSumR2_17, sv.svodSumR2_18, sv.svodSumR2_19, sv.svodSumR2_20, sv.svodSumR2_21,
                sv.svodSumR2_22, sv.svodSumR2_23, sv.svodSumR2_24, sv.svodSumR2_25];
            string oktmo = decl.PersonInfo.OKTMO;
            foreach (SvodSumR2 r in list)
            {
                if (r.N15 == 0 && r.N16 == 0) continue;
                int k = int.Parse(r.VidDoh);
                decimal d15 = r.N7_15 - r.N8_15;
                decimal upl15 = Math.Min(r.N15, Math.Max(0, d15));
                decimal voz15 = Math.Min(r.N16, Math.Max(0, -d15));
                Add(KBK(k, true, false), oktmo, upl15 - voz15);
                Add(KBK(k, false, false), oktmo, r.N15 - upl15);
                Add(KBK(k, false, true), oktmo, voz15 - r.N16);
            }
            ListP1.RemoveAll(p => p.Uplata == 0 && p.Vozvrat == 0);
        }

        // sum > 0 - к уплате, < 0 - к возврату; по одному КБК и ОКТМО они сальдируются
        private void Add(string kbk, string oktmo, decimal sum)
        {
            if (sum == 0) return;
            var row = ListP1.Find(p => p.KBK == kbk && p.OKTMO == oktmo);
            if (row == null)
            {
                row = new bmR1Rec { KBK = kbk, OKTMO = oktmo };
                ListP1.Add(row);
            }
            decimal d = row.Uplata - row.Vozvrat + sum;
            row.Uplata = Math.Max(0, d);
            row.Vozvrat = Math.Max(0, -d);
        }

        /// <summary>
        /// КБК: дивиденды, прибыль КИК, фиксированная прибыль КИК; для прочих доходов - часть налога
        /// по ставке 15%, возврат налога, удержанного агентом, и налог по статье 228
        /// </summary>
        private static string KBK(int vid, bool is15, bool isVozvrat) => vid switch
        {
            1 => is15 ? "18210102140011000110" : "18210102130011000110",
            5 => is15 ? "18210102100011000110" : "18210102050011000110",
            6 => "18210102090011000110",
            _ => is15 ? "18210102080011000110" : isVozvrat ? "18210102010011000110" : "18210102030011000110",
        };

        public void FakeList()
        {
            ListP1.Add(new bmR1Rec { KBK = "18210102030011000110", OKTMO = "45382000", Uplata = 0, Vozvrat = 1300 });
        }
    }
}

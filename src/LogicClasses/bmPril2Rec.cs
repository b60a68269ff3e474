/*
 * Holds one record of plain settable values: text codes, decimal amounts and rates, two dates and
 * a KIKIncomeTypeEnum value from InputClasses. The only logic is the constructor, which gives the
 * text fields and the enum their starting values.
 */
using System;
using InputClasses;

namespace LogicClasses
{
    public class bmPril2Rec
    {
        public int Order { get; set; }
        public Decimal Proc { get; set; }
        public Decimal N_to_7 { get; set; }

        public string S10_OKSM { get; set; }
        public string S11_OKSM { get; set; }
        public string S20_NaimIstVypl { get; set; }
        public string S30_KodCur { get; set; }
        public string S31_VidDoh { get; set; }
        public string S32_KIKNum { get; set; }
        /// <summary>
        /// No constructor sets this, so a new record holds DateTime.MinValue until assigned, as
        /// does D110_DateUplNal.
        /// </summary>
        public DateTime D40_DatePoluch { get; set; }
        public string S41_Stavka { get; set; }
        public decimal N50_Kurs1 { get; set; }
        public decimal N60_SumDohCur { get; set; }
        public decimal N70_SumDohRubl { get; set; }
        
        public string KodDoh { get; set; }
        
        public decimal SumVych { get; set; }
        public string KodVych { get; set; }

        public decimal N80_DohOsvob { get; set; }
        public string S90_VidOsvob { get; set; }
        /// <summary>
        /// Starts at NotUse, and S100_KIKIncomeType starts empty, both set in the constructor.
        /// </summary>
        public KIKIncomeTypeEnum N100_KIKIncomeType { get; set; }
        public string S100_KIKIncomeType { get; set; }
        public DateTime D110_DateUplNal { get; set; }
        public decimal N120_Kurs2 { get; set; }
        public decimal N130_SumNalCur { get; set; }
        public decimal N140_SumNalRubl { get; set; }
        public decimal N150_SumNalIschislKIKRF { get; set; }
        public decimal N160_SumNalIschislRF { get; set; }
        public decimal N170_SumNalPodlZach { get; set; }

        /// <summary>
        /// Sets every string property to an empty string, so a fresh record never holds null text.
        /// Order, Proc, N_to_7 and the other decimals keep their default of 0.
        /// </summary>
        public bmPril2Rec()
        {
            S10_OKSM = string.Empty;
            S11_OKSM = string.Empty;
            S20_NaimIstVypl = string.Empty;
            S30_KodCur = string.Empty;
            S31_VidDoh = string.Empty;
            S32_KIKNum = string.Empty;
            S41_Stavka = string.Empty;
            KodDoh = string.Empty;
            KodVych = string.Empty;
            S90_VidOsvob = string.Empty;
            N100_KIKIncomeType = KIKIncomeTypeEnum.NotUse;
            S100_KIKIncomeType = string.Empty;
        }
    }
}

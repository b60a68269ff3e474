using System;
using InputClasses;

namespace LogicClasses
{
    /// <summary>
    /// Раздел 2, расчет налоговой базы и суммы налога по одному виду дохода. Первый шаг считает
    /// базу и налог, второй - зачеты и суммы к уплате или возврату.
    /// </summary>
    public class SvodSumR2
    {
        public string VidDoh = "00";
        public decimal N1, N2, N3, N4, N5, N6, N61, N62, N63, N7, N8, N81, N9, N10, N12, N13, N14, N15, N16, N17;
        // налог исчисленный и удержанный по ставке 15% (для КБК Раздела 1)
        public decimal N7_15, N8_15;

        private void Reset()
        {
            N1 = N2 = N3 = N4 = N5 = N6 = N61 = N62 = N63 = N7 = N8 = N81 = N9 = N10 = N12 = N13 = N14 = N15 = N16 = N17 = N7_15 = N8_15 = 0;
        }

        public void FakeList(int vid)
        {
            Reset();
            VidDoh = Common_Func.NumVidToStr(vid);
            N1 = 100; N3 = 100; N6 = 100; N61 = 100; N7 = 13;
        }

        private static decimal Nal(decimal baza, decimal st) => Math.Round(baza * st / 100, MidpointRounding.AwayFromZero);

        // виды дохода, уменьшаемые стандартными, социальными и имущественными вычетами
        private static bool IsVych(int k) => k is 8 or (>= 10 and <= 14) or 17 or 18;

        /// <summary>
        /// Draws deductions for a base: first those an agent gave, then those got in the simplified
        /// procedure, then those claimed in this return.
        /// </summary>
        private static decimal TakeVych(SvodSum sv, decimal sum, bool agent)
        {
            decimal v = agent ? sv.Make_AgentV(sum) : 0;
            v += sv.Make_UprV(sum - v, sum - v);
            return v + sv.Make_DeclV(sum - v);
        }

        /// <summary>
        /// The base of one kind of income: Russian income from appendix 1, foreign from appendix 2,
        /// less the non-taxable part n2, the sheet's own deductions dop, the shared deductions and
        /// the expenses rash.
        /// </summary>
        private void First(SvodSum sv, int k, decimal n2 = 0, decimal dop = 0, decimal rash = 0, decimal doh = 0)
        {
            Reset();
            VidDoh = Common_Func.NumVidToStr(k);
            N1 = sv.svodSumPril1.Doh[k] + P2(sv.svodSumPril2, k, false) + doh;
            N2 = Math.Min(n2, N1);
            N3 = N1 - N2;
            N4 = Math.Min(dop, N3);
            if (IsVych(k)) N4 += TakeVych(sv, N3 - N4, true);
            N5 = Math.Max(0, Math.Min(rash, N3 - N4));
            N6 = N3 - N4 - N5;
            N8 = sv.svodSumPril1.Hold[k];
            N8_15 = sv.svodSumPril1.Hold15[k];
            // прибыль КИК при уплате фиксированной суммы налога
            if (k == 6) N7 = N1 > 0 ? 5000000 : 0;
            else if (k <= 16) Porog(sv);
            else N7 = Nal(N6, decimal.Parse(SvodSumPril1.Rate(k, true)));
        }

        /// <summary>
        /// 13% on the part of the base still under the 5,000,000 threshold, 15% above it. The sheet
        /// where the threshold runs out marks the break for appendix 2, whose rows of that kind
        /// get the 13% part first.
        /// </summary>
        private void Porog(SvodSum sv)
        {
            N61 = Math.Min(N6, sv.Base_13_ost);
            N62 = N6 - N61;
            sv.Base_13_ost -= N61;
            if (N62 > 0 && sv.BreakVid == "00")
            {
                sv.BreakVid = VidDoh;
                sv.SumFor13InPril2 = Math.Min(N61, P2(sv.svodSumPril2, int.Parse(VidDoh), false));
            }
            N7_15 = Nal(N62, 15);
            N7 = Nal(N61, 13) + N7_15;
        }

        private void Second(SvodSum sv, int k, decimal fix = 0)
        {
            // зачет налога, уплаченного за рубежом, и фиксированных авансовых платежей - не более налога к доплате
            N13 = Math.Max(0, Math.Min(P2(sv.svodSumPril2, k, true), N7 - N8));
            N12 = Math.Max(0, Math.Min(fix, N7 - N8 - N13));
            if (IsVych(k)) N17 = sv.Make_UprVozvr(N8, N8);
            Itog();
        }

        private void Itog()
        {
            decimal d = N7 - N8 - N9 - N10 - N12 - N13 - N14 + N17;
            N15 = Math.Max(0, d);
            N16 = Math.Max(0, -d);
        }

        private static decimal P2(SvodSumPril2 p, int k, bool zach) => k switch
        {
            1 => zach ? p.Zach_V1 : p.Sum_V1,
            2 => zach ? p.Zach_V2 : p.Sum_V2,
            3 => zach ? p.Zach_V3 : p.Sum_V3,
            4 => zach ? p.Zach_V4 : p.Sum_V4,
            5 => zach ? p.Zach_V5 : p.Sum_V5,
            6 => zach ? p.Zach_V6 : p.Sum_V6,
            8 => zach ? p.Zach_V8 : p.Sum_V8,
            9 => zach ? p.Zach_V9 : p.Sum_V9,
            10 => zach ? p.Zach_V10 : p.Sum_V10,
            11 => zach ? p.Zach_V11 : p.Sum_V11,
            12 => zach ? p.Zach_V12 : p.Sum_V12,
            13 => zach ? p.Zach_V13 : p.Sum_V13,
            17 => zach ? p.Zach_V17 : p.Sum_V17,
            18 => zach ? p.Zach_V18 : p.Sum_V18,
            19 => zach ? p.Zach_V19 : p.Sum_V19,
            21 => zach ? p.Zach_V21 : p.Sum_V21,
            22 => zach ? p.Zach_V22 : p.Sum_V22,
            24 => zach ? p.Zach_V24 : p.Sum_V24,
            25 => zach ? p.Zach_V25 : p.Sum_V25,
            _ => 0,
        };

        // итоги частей листа операций с ценными бумагами и ПФИ (SvodSumJ)
        private static decimal JDoh(SvodSumJ j) => j.Doh_11 + j.Doh_21 + j.Doh_31 + j.Doh_41 + j.Doh_51 + j.Doh_61 + j.Doh_71_itog + j.Doh_81_itog;

        private static decimal JInv(SvodSumJ j) => j.Inv_1 + j.Inv_2 + j.Inv_3 + j.Inv_4 + j.Inv_5 + j.Inv_6 + j.Inv_7 + j.Inv_8;

        private static decimal JBase(SvodSumJ j) => Math.Max(0, Math.Max(0, j.Pr_17 - j.Ub_111 - j.Ub_110)
            + Math.Max(0, j.Doh_21 - j.Rash_22 - j.Ub_23 - j.Ub_to2fromCFA) + Math.Max(0, j.R3_temp)
            + Math.Max(0, j.Pr_43 - j.Ub_45 - j.Ub_47 - j.Ub_46) + Math.Max(0, j.Pr_53 - j.Ub_55 - j.Ub_56)
            + Math.Max(0, j.Doh_61 - j.Rash_62) + Math.Max(0, j.Doh_71_itog - j.Rash_72_itog)
            + Math.Max(0, j.Doh_81_itog - j.Rash_82_itog) - JInv(j));

        public void FormSvodSumR2_First_1(SvodSum sv) => First(sv, 1, sv.svodSumPril2.Osv_V1);
        public void FormSvodSumR2_First_2(SvodSum sv) => First(sv, 2, sv.svodSumPril4.N110_to_2 + sv.svodSumPril4.S80);

        /// <summary>
        /// Securities, derivatives, the IIS and the partnership: the investment deductions go to
        /// N4, everything else SvodSumJ and SvodSumI set against the income to N5.
        /// </summary>
        public void FormSvodSumR2_First_3(SvodSum sv)
        {
            SvodSumJ j = sv.svodSumJ, ji = sv.svodSumJiis;
            SvodSumI i = sv.svodSumI;
            decimal inv = j.InvV + JInv(ji) + i.InvV;
            decimal rash = JDoh(j) + JDoh(ji) + i.Doh_6 + i.Doh_6is - JBase(j) - JBase(ji) - i.Baza - i.Baza_is - inv;
            First(sv, 3, 0, inv, rash);
        }

        public void FormSvodSumR2_First_4(SvodSum sv) => First(sv, 4, 0, 0, Math.Min(sv.svodSumJ.Rash_Cupon, sv.svodSumJ.Doh_Cupon));
        public void FormSvodSumR2_First_5(SvodSum sv) => First(sv, 5);
        public void FormSvodSumR2_First_6(SvodSum sv) => First(sv, 6);

        /// <summary>
        /// Business: N4 holds the professional deduction (expenses) with the standard deduction of
        /// the entrepreneur, as SvodSumPril3_Dop expects. The tax is 13/15% for a resident, 30% for a
        /// non-resident, and the 2025 scale for a NextYear return.
        /// </summary>
        public void FormSvodSumR2_First_7(SvodSum sv, TypeDeclEnum type)
        {
            Reset();
            VidDoh = "07";
            N1 = sv.svodSumPril3.SumDohItogo;
            N3 = N1;
            N4 = Math.Min(sv.svodSumPril3.SumRashItogo + sv.svodSumPril5.SumST_IP, N3);
            if (type == TypeDeclEnum.Simple) N4 += TakeVych(sv, N3 - N4, false);
            N6 = N3 - N4;
            if (type == TypeDeclEnum.Simple) Porog(sv);
            else N7 = type == TypeDeclEnum.NeRez ? Nal(N6, 30) : SvodSumPril3_Dop.TakeNal(N6);
        }

        public void FormSvodSumR2_First_8(SvodSum sv) => First(sv, 8);
        public void FormSvodSumR2_First_9(SvodSum sv) => First(sv, 9, 0, 0, Math.Max(0, sv.svodSumJ.Doh_CFA - sv.svodSumJ.Prib_CFA));

        public void FormSvodSumR2_First_10(SvodSum sv) => First(sv, 10, sv.svodSumPril4.ToR2_10 + sv.svodSumPril2.Osv_V10,
            sv.svodSumGPH.N150 + sv.svodSumGPH_In.N150 + sv.svodSumPril6.N160_to_10, 0, sv.svodSumPril5.S220);

        public void FormSvodSumR2_First_11(SvodSum sv) => First(sv, 11);
        public void FormSvodSumR2_First_12(SvodSum sv) => First(sv, 12);
        public void FormSvodSumR2_First_13(SvodSum sv) => First(sv, 13);
        public void FormSvodSumR2_First_14(SvodSum sv) => First(sv, 14, sv.svodSumPril4.N110_to_14);
        public void FormSvodSumR2_First_15(SvodSum sv) => First(sv, 15, sv.svodSumPril4.N110_to_15);
        public void FormSvodSumR2_First_16(SvodSum sv) => First(sv, 16);
        public void FormSvodSumR2_First_17(SvodSum sv) => First(sv, 17, sv.svodSumPril4.N20_to_17);
        public void FormSvodSumR2_First_18(SvodSum sv) => First(sv, 18, 0, sv.svodSumPril6.N160_to_18);
        public void FormSvodSumR2_First_19(SvodSum sv) => First(sv, 19, sv.svodSumPril4.N110_to_19 + sv.svodSumPril4.S60);
        public void FormSvodSumR2_First_20(SvodSum sv) => First(sv, 20);
        public void FormSvodSumR2_First_21(SvodSum sv) => First(sv, 21);
        public void FormSvodSumR2_First_22(SvodSum sv) => First(sv, 22);
        public void FormSvodSumR2_First_23(SvodSum sv) => First(sv, 23);
        public void FormSvodSumR2_First_24(SvodSum sv) => First(sv, 24);
        public void FormSvodSumR2_First_25(SvodSum sv) => First(sv, 25, sv.svodSumPril4.N110_to_25);

        public void FormSvodSumR2_Second_1(SvodSum sv) => Second(sv, 1);
        public void FormSvodSumR2_Second_2(SvodSum sv) => Second(sv, 2);
        public void FormSvodSumR2_Second_3(SvodSum sv) => Second(sv, 3);
        public void FormSvodSumR2_Second_4(SvodSum sv) => Second(sv, 4);
        public void FormSvodSumR2_Second_5(SvodSum sv) => Second(sv, 5);
        public void FormSvodSumR2_Second_6(SvodSum sv) => Second(sv, 6);

        public void FormSvodSumR2_Second_7(Business bus)
        {
            // торговый сбор и патент засчитываются в пределах налога
            N10 = Math.Min(bus.TradeTaxSum, N7);
            N14 = Math.Min(bus.PatentPaymentSum, N7 - N10);
            Itog();
        }

        public void FormSvodSumR2_Second_8(SvodSum sv) => Second(sv, 8);
        public void FormSvodSumR2_Second_9(SvodSum sv) => Second(sv, 9);
        // фиксированные авансовые платежи, не зачтенные на листе 16
        public void FormSvodSumR2_Second_10(SvodSum sv, decimal FixedPaymentSum) => Second(sv, 10, FixedPaymentSum - sv.svodSumR2_16.N12);
        public void FormSvodSumR2_Second_11(SvodSum sv) => Second(sv, 11);
        public void FormSvodSumR2_Second_12(SvodSum sv) => Second(sv, 12);
        public void FormSvodSumR2_Second_13(SvodSum sv) => Second(sv, 13);
        public void FormSvodSumR2_Second_14(SvodSum sv) => Second(sv, 14);
        public void FormSvodSumR2_Second_15(SvodSum sv) => Second(sv, 15);
        public void FormSvodSumR2_Second_16(SvodSum sv, decimal FixedPaymentSum) => Second(sv, 16, FixedPaymentSum);
        public void FormSvodSumR2_Second_17(SvodSum sv) => Second(sv, 17);
        public void FormSvodSumR2_Second_18(SvodSum sv) => Second(sv, 18);
        public void FormSvodSumR2_Second_19(SvodSum sv) => Second(sv, 19);
        public void FormSvodSumR2_Second_20(SvodSum sv) => Second(sv, 20);
        public void FormSvodSumR2_Second_21(SvodSum sv) => Second(sv, 21);
        public void FormSvodSumR2_Second_22(SvodSum sv) => Second(sv, 22);
        public void FormSvodSumR2_Second_23(SvodSum sv) => Second(sv, 23);
        public void FormSvodSumR2_Second_24(SvodSum sv) => Second(sv, 24);

        /// <summary>
        /// Other rates: the tax at each row's own rate from appendices 1 and 2; without any, the
        /// base rate of the return.
        /// </summary>
        public void FormSvodSumR2_Second_25(SvodSum sv, bool isSimple)
        {
            decimal isch = sv.svodSumPril1.Isch_V25 + sv.svodSumPril2.Isch_V25;
            N7 = isch > 0 ? isch : Nal(N6, isSimple ? 13 : 30);
            Second(sv, 25);
        }
    }
}

/*
 * Splits a series of four values from SvodSumPril3_Dop into per-step increases (A fields) and
 * decreases (V fields), spreads them across brackets with their own KBK codes, and stores the
 * OKTMO codes to go with them. MakeList is the entry point: it calls Reset, assigns KBK and OKTMO
 * strings from the declaration, then branches on DeclType. Simple splits against one cap of
 * 650,000 into base and _15 fields, NextYear splits against four caps into base, _15, _18, _20 and
 * _22, and NeRez uses the base fields only. Has flags record which extra brackets received any
 * increase. FakeList fills fixed test values instead.
 */
using System;
using InputClasses;

namespace LogicClasses
{
    public class SvodSumR1_P2
    {
        public string KBK { get; set; } // КБК для всего, кроме сумм в 2023 году
        public string KBK_15 { get; set; } // КБК для сумм в 2023 году
        public string KBK_18 { get; set; } // КБК для сумм в 2021 году
        public string KBK_20 { get; set; } // КБК для сумм в 2022 году
        public string KBK_22 { get; set; } // КБК для сумм в 2023 году

        /// <summary>
        /// Filled by MakeList either from the Business OKTMO strings or from PersonInfo, depending
        /// on IsDifferentOKTMO.
        /// </summary>
        public string OKTMO_70 { get; set; }
        public string OKTMO_90 { get; set; }
        public string OKTMO_120 { get; set; }
        public string OKTMO_150 { get; set; }

        /// <summary>
        /// Turned true only by MakeList or FakeList when the matching bracket's A fields sum above
        /// zero; Reset turns them back to false.
        /// </summary>
        public bool Has_15 { get; set; }
        public bool Has_18 { get; set; }
        public bool Has_20 { get; set; }
        public bool Has_22 { get; set; }

        /// <summary>
        /// A80 holds the first value itself, while A100, A130 and A160 hold the growth of each
        /// later step, clamped at zero.
        /// </summary>
        public decimal A80 { get; set; }    //810
        public decimal A100 { get; set; }   //850
        public decimal A130 { get; set; }   //860
        public decimal A160 { get; set; }   //870

        public decimal A80_15 { get; set; } //815
        public decimal A100_15 { get; set; }    //818
        public decimal A130_15 { get; set; }    //822    
        public decimal A160_15 { get; set; }    //825

        public decimal A80_18 { get; set; } //811
        public decimal A100_18 { get; set; }    //815
        public decimal A130_18 { get; set; }    //816    
        public decimal A160_18 { get; set; }    //819

        public decimal A80_20 { get; set; } //820
        public decimal A100_20 { get; set; }   //824
        public decimal A130_20 { get; set; }   //826
        public decimal A160_20 { get; set; }   //828

        public decimal A80_22 { get; set; } //830
        public decimal A100_22 { get; set; }   //834
        public decimal A130_22 { get; set; }   //836
        public decimal A160_22 { get; set; }   //838

        /// <summary>
        /// Decreases between consecutive steps; the first step has no V field because it has
        /// nothing before it.
        /// </summary>
        public decimal V110 { get; set; }    //970
        public decimal V140 { get; set; }    //980
        public decimal V170 { get; set; }    //990

        public decimal V110_15 { get; set; } //1115
        public decimal V140_15 { get; set; } //1115
        public decimal V170_15 { get; set; }    //1116

        public decimal V110_18 { get; set; }    //971
        public decimal V140_18 { get; set; }    //981
        public decimal V170_18 { get; set; }    //991

        public decimal V110_20 { get; set; } //994
        public decimal V140_20 { get; set; }    //1004
        public decimal V170_20 { get; set; }    //1006

        public decimal V110_22 { get; set; } //1008
        public decimal V140_22 { get; set; } //1008
        public decimal V170_22 { get; set; } //1009

        /// <summary>
        /// Only KBK, KBK_15 and the four OKTMO strings get empty defaults; KBK_18, KBK_20 and
        /// KBK_22 stay null until MakeList runs, and every decimal and bool keeps its default of
        /// zero or false.
        /// </summary>
        public SvodSumR1_P2()
        {
            KBK = string.Empty;
            KBK_15 = string.Empty;

            OKTMO_70 = string.Empty;
            OKTMO_90 = string.Empty;
            OKTMO_120 = string.Empty;
            OKTMO_150 = string.Empty;
        }

        /// <summary>
        /// Сброс всех сумм ВЫПЛАТ по кварталам к нулю и сброс
        /// Has-переменных
        /// </summary>
        public void Reset()
        {
            // KBK and OKTMO strings are left untouched here; MakeList reassigns them after calling
            // this.
            Has_15 = false;
            Has_18 = false;
            Has_20 = false;
            Has_22 = false;

            A80 = 0;
            A100 = 0;
            A130 = 0;
            A160 = 0;

            A80_15 = 0;
            A100_15 = 0;
            A130_15 = 0;
            A160_15 = 0;

            A80_18 = 0;
            A100_18 = 0;
            A130_18 = 0;
            A160_18 = 0;

            A80_20 = 0;
            A100_20 = 0;
            A130_20 = 0;
            A160_20 = 0;

            A80_22 = 0;
            A100_22 = 0;
            A130_22 = 0;
            A160_22 = 0;

            V110 = 0;
            V140 = 0;
            V170 = 0;

            V110_15 = 0;
            V140_15 = 0;
            V170_15 = 0;

            V110_18 = 0;
            V140_18 = 0;
            V170_18 = 0;

            V110_20 = 0;
            V140_20 = 0;
            V170_20 = 0;

            V110_22 = 0;
            V140_22 = 0;
            V170_22 = 0;
        }
        /// <summary>
        /// Метод заполняет Приложение для тестирования
        /// </summary>

        public void FakeList()
        {
            // Reset is not called, and only the base and _15 brackets are filled, so fields and
            // flags of the other brackets keep whatever they held before.
            KBK = "12345678901234567890";
            KBK_15 = "12345678901234567890";

            OKTMO_70 = "12345678901";
            OKTMO_90 = "12345678901";
            OKTMO_120 = "12345678901";
            OKTMO_150 = "12345678901";

            A80 = 80;
            A100 = 100;
            A130 = 130;
            A160 = 160;

            A80_15 = 815;
            A100_15 = 1015;
            A130_15 = 1315;
            A160_15 = 1615;

            Has_15 = true;

            V110 = 110;
            V140 = 140;
            V170 = 170;

            V110_15 = 1115;
            V140_15 = 1415;
            V170_15 = 1715;
        }

        /// <summary>
        /// Метод заполняет данные о приложении
        /// </summary>
        public void MakeList(DeclarationClass decl, SvodSumPril3_Dop sv)
        {
            // Running amount per bracket, raised by each increase placed in it and lowered by each
            // decrease taken from it, so later caps see how much room is left. total_18 to
            // total_22 are used only by the NextYear branch.
            decimal total = 0,
                total_18 = 0,
                total_20 = 0,
                total_15 = 0,
                total_22 = 0;

            // Must run first: each branch writes only some fields (an increase step never touches
            // its V fields, NeRez never touches suffixed ones), so values from an earlier call
            // would otherwise survive.
            Reset();

            // All KBK codes are set whatever the DeclType; for a DeclType matching none of the
            // three branches, only these strings and the OKTMO codes change and all sums stay
            // zero.
            KBK = "18210102020011000110";
            KBK_15 = "18210102080011000110";
            KBK_18 = "18210102022011000110";
            KBK_20 = "18210102023011000110";
            KBK_22 = "18210102024011000110";

            // With IsDifferentOKTMO false, the three fields share PersonInfo.OKTMO; OKTMO_150
            // comes from PersonInfo in both cases.
            if (decl.Business.IsDifferentOKTMO)
            {
                OKTMO_70 = decl.Business.OKTMO1;
                OKTMO_90 = decl.Business.OKTMO2;
                OKTMO_120 = decl.Business.OKTMO3;
            }
            else
            {
                OKTMO_70 = decl.PersonInfo.OKTMO;
                OKTMO_90 = decl.PersonInfo.OKTMO;
                OKTMO_120 = decl.PersonInfo.OKTMO;
            }
            OKTMO_150 = decl.PersonInfo.OKTMO;

            // Non-resident branch: there are no brackets, and each step's change goes whole into
            // the base A or V field. At most one of each A and V pair is positive.
            if (decl.DeclType == TypeDeclEnum.NeRez)
            {
                Has_15 = false;

                A80 = sv.N51;
                A100 = Math.Max(0, sv.N52 - sv.N51);
                V110 = Math.Max(0, sv.N51 - sv.N52);

                A130 = Math.Max(0, sv.N53 - sv.N52);
                V140 = Math.Max(0, sv.N52 - sv.N53);

                // The last step's growth is reduced by PatentPaymentSum and TradeTaxSum and
                // clamped at zero; V170 is computed without them.
                A160 = Math.Max(0, sv.N54 - sv.N53 - decl.Business.PatentPaymentSum - decl.Business.TradeTaxSum);
                V170 = Math.Max(0, sv.N53 - sv.N54);
            }
            else if (decl.DeclType == TypeDeclEnum.Simple)
            {
                // The first value fills the base bracket up to 650,000, and the excess goes to
                // _15. Example: N51 = 800,000 gives A80 = 650,000 and A80_15 = 150,000.
                A80 = Math.Min(650_000, sv.N51);
                A80_15 = Math.Max(0, sv.N51 - 650_000);

                total = A80;
                total_15 = A80_15;

                // Growth fills the base bracket's remaining room (650,000 minus total), and the
                // rest goes to _15; equal values go to the else branch and yield zeros. Example:
                // total = 600,000 and growth 200,000 give A100 = 50,000 and A100_15 = 150,000.
                if (sv.N52 > sv.N51)
                {
                    A100 = Math.Max(0, Math.Min(650_000 - total, sv.N52 - sv.N51));
                    A100_15 = Math.Max(0, sv.N52 - sv.N51 - A100);
                    total += A100;
                    total_15 += A100_15;
                }
                else
                {
                    // A drop is taken first from what _15 holds, and only the remainder from the
                    // base, which has no limit. Example: total_15 = 150,000 and a drop of 100,000
                    // give V110_15 = 100,000 and V110 = 0, leaving total_15 = 50,000.
                    V110_15 = Math.Max(0, Math.Min(total_15, sv.N51 - sv.N52));
                    V110 = Math.Max(0, sv.N51 - sv.N52 - V110_15);
                    total_15 -= V110_15;
                    total -= V110;
                }

                if (sv.N53 > sv.N52)
                {
                    A130 = Math.Max(0, Math.Min(650_000 - total, sv.N53 - sv.N52));
                    A130_15 = Math.Max(0, sv.N53 - sv.N52 - A130);
                    total += A130;
                    total_15 += A130_15;
                }
                else
                {
                    V140_15 = Math.Max(0, Math.Min(total_15, sv.N52 - sv.N53));
                    V140 = Math.Max(0, sv.N52 - sv.N53 - V140_15);
                    total_15 -= V140_15;
                    total -= V140;
                }

                // Last step: PatentPaymentSum and TradeTaxSum are subtracted from the growth
                // before splitting, and _15 takes what remains after A160. Totals are not updated
                // because nothing reads them afterwards.
                if (sv.N54 > sv.N53)
                {
                    A160 = Math.Max(0, Math.Min(650_000 - total, sv.N54 - sv.N53 - decl.Business.PatentPaymentSum - decl.Business.TradeTaxSum));
                    A160_15 = Math.Max(0, sv.N54 - sv.N53 - decl.Business.PatentPaymentSum - decl.Business.TradeTaxSum - A160);
                }
                else
                {
                    V170_15 = Math.Max(0, Math.Min(total_15, sv.N53 - sv.N54));
                    V170 = Math.Max(0, sv.N53 - sv.N54 - V170_15);
                }

                // This is the only place Has_15 becomes true in this branch; the false comes from
                // Reset.
                if ((A80_15 + A100_15 + A130_15 + A160_15) > 0)
                    Has_15 = true;
            }
            else if (decl.DeclType == TypeDeclEnum.NextYear)
            {
                // Same scheme as Simple, but with caps of 312,000, 390,000, 2,700,000 and
                // 6,000,000 for base, _15, _18 and _20, and no cap on _22. KBK_15 is replaced with
                // a different code than the one set above.
                KBK = "18210102020011000110";
                KBK_15 = "18210102021011000110";

                // Example: N51 = 1,000,000 gives A80 = 312,000, A80_15 = 390,000 and A80_18 =
                // 298,000, with zero in _20 and _22.
                A80 = Math.Min(312000, sv.N51);
                A80_15 = Math.Min(390000, Math.Max(0, sv.N51 - 312000));
                A80_18 = Math.Min(2700000, Math.Max(0, sv.N51 - 312000 - 390000));
                A80_20 = Math.Min(6000000, Math.Max(0, sv.N51 - 312000 - 390000 - 2700000));
                A80_22 = Math.Max(0, sv.N51 - 312000 - 390000 - 2700000 - 6000000);

                // total tracks the base bracket, and total_15 to total_22 track the bracket of
                // their suffix.
                total = A80;
                total_15 = A80_15;
                total_18 = A80_18;
                total_20 = A80_20;
                total_22 = A80_22;

                // Growth fills brackets from lowest to highest, each taking at most its cap minus
                // its running total from what lower brackets left. Example: totals 312,000,
                // 390,000 and 298,000 with growth 3,000,000 give A100 = 0, A100_15 = 0, A100_18 =
                // 2,402,000 and A100_20 = 598,000.
                if (sv.N52 > sv.N51)
                {
                    A100 = Math.Max(0, Math.Min(312000 - total, sv.N52 - sv.N51));
                    A100_15 = Math.Max(0, Math.Min(390_000 - total_15, sv.N52 - sv.N51 - A100));
                    A100_18 = Math.Max(0, Math.Min(2700000 - total_18, sv.N52 - sv.N51 - A100 - A100_15));
                    A100_20 = Math.Max(0, Math.Min(6000000 - total_20, sv.N52 - sv.N51 - A100 - A100_15 - A100_18));
                    A100_22 = Math.Max(0, sv.N52 - sv.N51 - A100 - A100_15 - A100_18 - A100_20);
                    
                    total += A100;
                    total_15 += A100_15;
                    total_18 += A100_18;
                    total_20 += A100_20;
                    total_22 += A100_22;
                    
                }
                else
                {
                    // A drop is removed from the highest bracket down (_22, _20, _18, _15), each
                    // limited by its running total, and whatever is left goes to the base V
                    // without a limit, so the suffixed totals never fall below zero.
                    V110_22 = Math.Max(0, Math.Min(total_22, sv.N51 - sv.N52));
                    V110_20 = Math.Max(0, Math.Min(total_20, sv.N51 - sv.N52 - V110_22));
                    V110_18 = Math.Max(0, Math.Min(total_18, sv.N51 - sv.N52 - V110_22 - V110_20));
                    V110_15 = Math.Max(0, Math.Min(total_15, sv.N51 - sv.N52 - V110_22 - V110_20 - V110_18));
                    V110 = Math.Max(0, sv.N51 - sv.N52 - V110_22 - V110_20 - V110_18 - V110_15);

                    total_22 -= V110_22;
                    total_20 -= V110_20;
                    total_18 -= V110_18;
                    total_15 -= V110_15;
                    total -= V110;
                }

                if (sv.N53 > sv.N52)
                {
                    A130 = Math.Max(0, Math.Min(312000 - total, sv.N53 - sv.N52));
                    A130_15 = Math.Max(0, Math.Min(390_000 - total_15, sv.N53 - sv.N52 - A130));
                    A130_18 = Math.Max(0, Math.Min(2700000 - total_18, sv.N53 - sv.N52 - A130 - A130_15));
                    A130_20 = Math.Max(0, Math.Min(6000000 - total_20, sv.N53 - sv.N52 - A130 - A130_15 - A130_18));
                    A130_22 = Math.Max(0, sv.N53 - sv.N52 - A130 - A130_15 - A130_18 - A130_20);

                    total += A130;
                    total_15 += A130_15;
                    total_18 += A130_18;
                    total_20 += A130_20;
                    total_22 += A130_22;
                }
                else
                {
                    V140_22 = Math.Max(0, Math.Min(total_22, sv.N52 - sv.N53));
                    V140_20 = Math.Max(0, Math.Min(total_20, sv.N52 - sv.N53 - V140_22));
                    V140_18 = Math.Max(0, Math.Min(total_18, sv.N52 - sv.N53 - V140_22 - V140_20));
                    V140_15 = Math.Max(0, Math.Min(total_15, sv.N52 - sv.N53 - V140_22 - V140_20 - V140_18));
                    V140 = Math.Max(0, sv.N52 - sv.N53 - V140_22 - V140_20 - V140_18 - V140_15);

                    total_22 -= V140_22;
                    total_20 -= V140_20;
                    total_18 -= V140_18;
                    total_15 -= V140_15;
                    total -= V140;
                }

                // As in Simple, the final step subtracts PatentPaymentSum and TradeTaxSum from the
                // growth each bracket sees and leaves the totals unchanged.
                if (sv.N54 > sv.N53)
                {
                    A160 = Math.Max(0, Math.Min(312000 - total, sv.N54 - sv.N53 - decl.Business.PatentPaymentSum - decl.Business.TradeTaxSum));
                    A160_15 = Math.Max(0, Math.Min(390_000 - total_15, sv.N54 - sv.N53 - A160 - decl.Business.PatentPaymentSum - decl.Business.TradeTaxSum));
                    A160_18 = Math.Max(0, Math.Min(2700000 - total_18, sv.N54 - sv.N53 - A160 - A160_15 - decl.Business.PatentPaymentSum - decl.Business.TradeTaxSum));
                    A160_20 = Math.Max(0, Math.Min(6000000 - total_20, sv.N54 - sv.N53 - A160 - A160_15 - A160_18 - decl.Business.PatentPaymentSum - decl.Business.TradeTaxSum));
                    A160_22 = Math.Max(0, sv.N54 - sv.N53 - A160 - A160_15 - A160_18 - A160_20 - decl.Business.PatentPaymentSum - decl.Business.TradeTaxSum);
                }
                else
                {
                    V170_22 = Math.Max(0, Math.Min(total_22, sv.N53 - sv.N54));
                    V170_20 = Math.Max(0, Math.Min(total_20, sv.N53 - sv.N54 - V170_22));
                    V170_18 = Math.Max(0, Math.Min(total_18, sv.N53 - sv.N54 - V170_22 - V170_20));
                    V170_15 = Math.Max(0, Math.Min(total_15, sv.N53 - sv.N54 - V170_22 - V170_20 - V170_18));
                    V170 = Math.Max(0, sv.N53 - sv.N54 - V170_22 - V170_20 - V170_18 - V170_15);
                }

                // Each extra bracket's flag turns true when its four A fields sum above zero; V
                // fields play no part in it.
                if ((A80_15 + A100_15 + A130_15 + A160_15) > 0)
                    Has_15 = true;

                if ((A80_18 + A100_18 + A130_18 + A160_18) > 0)
                    Has_18 = true;

                if ((A80_20 + A100_20 + A130_20 + A160_20) > 0)
                    Has_20 = true;

                if ((A80_22 + A100_22 + A130_22 + A160_22) > 0)
                    Has_22 = true;
            }
        }
    }
}

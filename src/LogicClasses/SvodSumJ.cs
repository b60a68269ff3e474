/*
 * Totals one set of securities income and deduction figures per group, then moves losses, capped
 * deductions and carry-forwards between the groups, and leaves every figure in public decimal
 * fields for callers to read. FormSvodSum and FormSvodSumIIS both call Reset first, so each call
 * replaces all results of the previous one. Each walks the three income lists of every source and
 * then the currency list, adding amounts into accumulators chosen by income code. It then derives
 * per-group profits and losses and places each deduction against a running remainder, so no
 * deduction exceeds the income it is set against. The order of these placements decides how income
 * is shared between competing deductions.
 */
using System.Collections.ObjectModel;

namespace LogicClasses
{
    /// <summary>
    /// The instance keeps no state besides its fields, so the results of one call stay readable
    /// only until the next call to a form method on the same object.
    /// </summary>
    public class SvodSumJ
    {
        /// <summary>
        /// Raw accumulators filled by the input loops: Doh_ fields take income sums and Rash_
        /// fields take subtract sums, numbered by group. Groups 7 and 8 are split into _o and _n
        /// subgroups, which the _itog fields add together. LY_UB_91 and LY_UB_92 hold the two
        /// carry-forward amounts. Rash_15_Dop and Rash_35_Dop start as accumulators but are later
        /// overwritten with their capped values.
        /// </summary>
        public decimal Doh_11, Rash_12, Rash_15_Dop, Doh_21, Rash_22, Doh_31, Rash_32, Rash_35_Dop, Doh_41,
            Rash_42, Doh_51, Rash_52, Doh_61, Rash_62, Doh_71_itog, Rash_72_itog, Doh_7_o, Rash_7_o,
            Doh_7_n, Rash_7_n, Doh_81_itog, Rash_82_itog, Doh_8_o, Rash_8_o, Doh_8_n, Rash_8_n,
            LY_UB_91, LY_UB_92;

        /// <summary>
        /// Figures derived after the input loops. Pr_ fields are non-negative profits and Ub_
        /// fields are non-negative losses or offset amounts, each bounded by the remainder it was
        /// placed against. Any field whose condition is not met keeps the zero that Reset gave it.
        /// </summary>
        public decimal Ub_13, Ub_14, Ub_16, Pr_17, Ub_18, InvV, Ub_110, Ub_111, Ub_113, Ub_114, Ub_23, Ub_33, Ub_34, Ub_36,
            Ub_37, Pr_43, Ub_44, Ub_45, Ub_46, Ub_47, Ub_49, Ub_410, Pr_53, Ub_54, Ub_55, Ub_56, Ub_58, Ub_74, Ub_75,
            Ub_76, Ub_84, Ub_85, Ub_86, New2012_Ub;

        /// <summary>
        /// R1_040 to R8_040 hold, per group, the smaller of income and subtract sum. R1_temp and
        /// R3_temp are the part 1 and part 3 income still free after each deduction is placed. Both
        /// start at zero or above, because the R_040 value never exceeds its income.
        /// </summary>
        public decimal R1_040, R2_040, R3_040, R4_040, R5_040, R6_040, R7_040, R8_040, R1_temp, R3_temp;

        //Для ИИС3
        public decimal Inv_1, Inv_2, Inv_3, Inv_4, Inv_5, Inv_6, Inv_7, Inv_8;

        //CFA
        public decimal Doh_CFA, Rash_CFA, Doh_Cupon, Rash_Cupon;
        /// <summary>
        /// Ub_CFA and Prib_CFA start as the net digital-asset loss or profit, and at most one of
        /// them is nonzero. Each transfer into or out of parts 2 and 3 is recorded in one of the
        /// four transfer fields and subtracted from them, so after the call they hold only what was
        /// not placed.
        /// </summary>
        public decimal Ub_CFA, Prib_CFA, Ub_to3fromCFA, Ub_to2fromCFA, Ub_toCFAfrom3, Ub_toCFAfrom2;
        

        /// <summary>
        /// Every field starts at zero here, as it would after Reset.
        /// </summary>
        public SvodSumJ() { }

        /// <summary>
        /// Fills every field from the source lists and currency incomes. id supplies the requested
        /// amount that becomes InvV, py supplies the two carry-forwards, and fromI caps Ub_36. A
        /// null collection makes its foreach throw, and a null id or py throws when its property is
        /// read.
        /// </summary>
        public void FormSvodSum(ObservableCollection<InputClasses.SourseInfo> RFSourses, ObservableCollection<InputClasses.CurrencyIncome> curIncomes,                        decimal fromI,    InputClasses.InvestmentDeduct id, InputClasses.PastYearSecurities py)
        {
            // This has to run first, because every loop below adds with += and would otherwise
            // build on the totals from an earlier call.
            Reset();
            
            // Each source passes its Income13List, Income15List and IncomeOtherList through nearly
            // the same code table. A row with an income code that is not listed changes nothing.
            foreach (var CurSour in RFSourses)
            {
                foreach (var Inc13 in CurSour.Income13List)
                {
                    switch (Inc13.IncomeCod)
                    {
                        case "1530":
                            // A row whose SubtractCod is "0" is skipped whole, so neither its
                            // income nor its subtract sum is counted.
                            if (Inc13.SubtractCod != "0")
                            {
                                Doh_11 += Inc13.IncomeSum;
                                // For group 1, income is always added, but the subtract sum goes
                                // to Rash_12 only for codes 201 and 253 and to Rash_15_Dop only
                                // for 218. For example, income 1000 with code 218 and subtract 300
                                // gives Doh_11 1000, Rash_12 0 and Rash_15_Dop 300. With any other
                                // nonzero code, only the income counts.
                                if (Inc13.SubtractCod == "201" || Inc13.SubtractCod == "253") Rash_12 += Inc13.SubtractSum;
                                if (Inc13.SubtractCod == "218") Rash_15_Dop += Inc13.SubtractSum;
                            }
                            break;
                        case "1536":
                            if (Inc13.SubtractCod != "0")
                            {
                                Doh_21 += Inc13.IncomeSum;
                                // Unlike groups 1 and 3, this group adds the subtract sum whatever
                                // the nonzero subtract code is.
                                Rash_22 += Inc13.SubtractSum;
                            }
                            break;
                        case "1531":
                            if (Inc13.SubtractCod != "0")
                            {
                                Doh_31 += Inc13.IncomeSum;
                                // Group 3 follows the group 1 pattern, with 202 or 253 going to
                                // Rash_32 and 219 going to Rash_35_Dop.
                                if (Inc13.SubtractCod == "202" || Inc13.SubtractCod == "253") Rash_32 += Inc13.SubtractSum;
                                if (Inc13.SubtractCod == "219") Rash_35_Dop += Inc13.SubtractSum;
                            }
                            break;
                        case "1532":
                            if (Inc13.SubtractCod != "0")
                            {
                                Doh_41 += Inc13.IncomeSum;
                                Rash_42 += Inc13.SubtractSum;
                            }
                            break;
                        case "1535":
                            if (Inc13.SubtractCod != "0")
                            {
                                Doh_51 += Inc13.IncomeSum;
                                Rash_52 += Inc13.SubtractSum;
                            }
                            break;
                        case "1533":
                            if (Inc13.SubtractCod != "0")
                            {
                                Doh_61 += Inc13.IncomeSum;
                                Rash_62 += Inc13.SubtractSum;
                            }
                            break;
                        case "1537":
                            if (Inc13.SubtractCod != "0")
                            {
                                // The 1537 and 9537 codes fill the separate _o and _n subgroups of
                                // group 7. Later steps set the _o losses against part 1 and the _n
                                // losses against part 3.
                                Doh_7_o += Inc13.IncomeSum;
                                Rash_7_o += Inc13.SubtractSum;
                            }
                            break;
                        case "9537":
                            if (Inc13.SubtractCod != "0")
                            {
                                Doh_7_n += Inc13.IncomeSum;
                                Rash_7_n += Inc13.SubtractSum;
                            }
                            break;
                        case "1538":
                            if (Inc13.SubtractCod != "0")
                            {
                                // The 1538 and 9538 codes split group 8 the same way as group 7.
                                Doh_8_o += Inc13.IncomeSum;
                                Rash_8_o += Inc13.SubtractSum;
                            }
                            break;
                        case "9538":
                            if (Inc13.SubtractCod != "0")
                            {
                                Doh_8_n += Inc13.IncomeSum;
                                Rash_8_n += Inc13.SubtractSum;
                            }
                            break;
                        case "2540":
                        case "3030":
                        case "3031":
                        case "3032":
                        case "3033":
                            if (Inc13.SubtractCod != "0")
                            {
                                // Five income codes share the digital-asset accumulators, so their
                                // amounts cannot be told apart later on.
                                Doh_CFA += Inc13.IncomeSum;
                                Rash_CFA += Inc13.SubtractSum;
                            }
                            break;
                        case "3023":
                            if (Inc13.SubtractCod != "0")
                            {
                                // Coupon rows are kept apart from the digital-asset totals and
                                // take no part in the offsets below.
                                Doh_Cupon += Inc13.IncomeSum;
                                Rash_Cupon += Inc13.SubtractSum;
                            }
                            break;
                    }
                }
                // The same code table as Income13List, including the 218 and 219 routing into the
                // extra deductions.
                foreach (var Inc15 in CurSour.Income15List)
                {
                    switch (Inc15.IncomeCod)
                    {
                        case "1530":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_11 += Inc15.IncomeSum;
                                if (Inc15.SubtractCod == "201" || Inc15.SubtractCod == "253") Rash_12 += Inc15.SubtractSum;
                                if (Inc15.SubtractCod == "218") Rash_15_Dop += Inc15.SubtractSum;
                            }
                            break;
                        case "1536":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_21 += Inc15.IncomeSum;
                                Rash_22 += Inc15.SubtractSum;
                            }
                            break;
                        case "1531":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_31 += Inc15.IncomeSum;
                                if (Inc15.SubtractCod == "202" || Inc15.SubtractCod == "253") Rash_32 += Inc15.SubtractSum;
                                if (Inc15.SubtractCod == "219") Rash_35_Dop += Inc15.SubtractSum;
                            }
                            break;
                        case "1532":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_41 += Inc15.IncomeSum;
                                Rash_42 += Inc15.SubtractSum;
                            }
                            break;
                        case "1535":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_51 += Inc15.IncomeSum;
                                Rash_52 += Inc15.SubtractSum;
                            }
                            break;
                        case "1533":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_61 += Inc15.IncomeSum;
                                Rash_62 += Inc15.SubtractSum;
                            }
                            break;
                        case "1537":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_7_o += Inc15.IncomeSum;
                                Rash_7_o += Inc15.SubtractSum;
                            }
                            break;
                        case "9537":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_7_n += Inc15.IncomeSum;
                                Rash_7_n += Inc15.SubtractSum;
                            }
                            break;
                        case "1538":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_8_o += Inc15.IncomeSum;
                                Rash_8_o += Inc15.SubtractSum;
                            }
                            break;
                        case "9538":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_8_n += Inc15.IncomeSum;
                                Rash_8_n += Inc15.SubtractSum;
                            }
                            break;
                        case "2540":
                        case "3030":
                        case "3031":
                        case "3032":
                        case "3033":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_CFA += Inc15.IncomeSum;
                                Rash_CFA += Inc15.SubtractSum;
                            }
                            break;
                        case "3023":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_Cupon += Inc15.IncomeSum;
                                Rash_Cupon += Inc15.SubtractSum;
                            }
                            break;
                    }
                }
                // In this list, codes 218 and 219 never reach Rash_15_Dop or Rash_35_Dop. A group
                // 1 or 3 row with such a code adds its income only.
                foreach (var IncomeOther in CurSour.IncomeOtherList)
                {
                    switch (IncomeOther.IncomeCod)
                    {
                        case "1530":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_11 += IncomeOther.IncomeSum;
                                if (IncomeOther.SubtractCod == "201" || IncomeOther.SubtractCod == "253") Rash_12 += IncomeOther.SubtractSum;
                            }
                            break;
                        case "1536":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_21 += IncomeOther.IncomeSum;
                                Rash_22 += IncomeOther.SubtractSum;
                            }
                            break;
                        case "1531":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_31 += IncomeOther.IncomeSum;
                                if (IncomeOther.SubtractCod == "202" || IncomeOther.SubtractCod == "253") Rash_32 += IncomeOther.SubtractSum;
                            }
                            break;
                        case "1532":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_41 += IncomeOther.IncomeSum;
                                Rash_42 += IncomeOther.SubtractSum;
                            }
                            break;
                        case "1535":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_51 += IncomeOther.IncomeSum;
                                Rash_52 += IncomeOther.SubtractSum;
                            }
                            break;
                        case "1533":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_61 += IncomeOther.IncomeSum;
                                Rash_62 += IncomeOther.SubtractSum;
                            }
                            break;
                        case "1537":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_7_o += IncomeOther.IncomeSum;
                                Rash_7_o += IncomeOther.SubtractSum;
                            }
                            break;
                        case "9537":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_7_n += IncomeOther.IncomeSum;
                                Rash_7_n += IncomeOther.SubtractSum;
                            }
                            break;
                        case "1538":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_8_o += IncomeOther.IncomeSum;
                                Rash_8_o += IncomeOther.SubtractSum;
                            }
                            break;
                        case "9538":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_8_n += IncomeOther.IncomeSum;
                                Rash_8_n += IncomeOther.SubtractSum;
                            }
                            break;
                        case "2540":
                        case "3030":
                        case "3031":
                        case "3032":
                        case "3033":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_CFA += IncomeOther.IncomeSum;
                                Rash_CFA += IncomeOther.SubtractSum;
                            }
                            break;
                        case "3023":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_Cupon += IncomeOther.IncomeSum;
                                Rash_Cupon += IncomeOther.SubtractSum;
                            }
                            break;
                    }
                }
            }
            // Currency rows add IncomeRoubleSum as income but SubtractSum as deduction, so the
            // subtract amount is taken as it is stored.
            foreach (var CurIncome in curIncomes)
            {
                switch (CurIncome.IncomeCod)
                {
                    case "1530":
                        // Besides "0", an empty SubtractCod also excludes the row here. A null
                        // code passes both checks, so its row is counted.
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_11 += CurIncome.IncomeRoubleSum;
                            if (CurIncome.SubtractCod == "201" || CurIncome.SubtractCod == "253") Rash_12 += CurIncome.SubtractSum;
                            if (CurIncome.SubtractCod == "218") Rash_15_Dop += CurIncome.SubtractSum;
                        }
                        break;
                    case "1536":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_21 += CurIncome.IncomeRoubleSum;
                            Rash_22 += CurIncome.SubtractSum;
                        }
                        break;
                    case "1531":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_31 += CurIncome.IncomeRoubleSum;
                            if (CurIncome.SubtractCod == "202" || CurIncome.SubtractCod == "253") Rash_32 += CurIncome.SubtractSum;
                            if (CurIncome.SubtractCod == "219") Rash_35_Dop += CurIncome.SubtractSum;
                        }
                        break;
                    case "1532":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_41 += CurIncome.IncomeRoubleSum;
                            Rash_42 += CurIncome.SubtractSum;
                        }
                        break;
                    case "1535":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_51 += CurIncome.IncomeRoubleSum;
                            Rash_52 += CurIncome.SubtractSum;
                        }
                        break;
                    case "1533":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_61 += CurIncome.IncomeRoubleSum;
                            Rash_62 += CurIncome.SubtractSum;
                        }
                        break;
                    case "1537":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_7_o += CurIncome.IncomeRoubleSum;
                            Rash_7_o += CurIncome.SubtractSum;
                        }
                        break;
                    case "9537":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_7_n += CurIncome.IncomeRoubleSum;
                            Rash_7_n += CurIncome.SubtractSum;
                        }
                        break;
                    case "1538":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_8_o += CurIncome.IncomeRoubleSum;
                            Rash_8_o += CurIncome.SubtractSum;
                        }
                        break;
                    case "9538":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_8_n += CurIncome.IncomeRoubleSum;
                            Rash_8_n += CurIncome.SubtractSum;
                        }
                        break;
                    case "2540":
                    case "3030":
                    case "3031":
                    case "3032":
                    case "3033":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_CFA += CurIncome.IncomeRoubleSum;
                            Rash_CFA += CurIncome.SubtractSum;
                        }
                        break;
                    case "3023":
                        if (CurIncome.SubtractCod != "0" && CurIncome.SubtractCod != "")
                        {
                            Doh_Cupon += CurIncome.IncomeRoubleSum;
                            Rash_Cupon += CurIncome.SubtractSum;
                        }
                        break;
                }
            }
            // This is the raw requested amount. It is capped by R1_temp below before it is used.
            InvV = id.P1SecuritiesSum;

            //связанные суммы
            Doh_71_itog = Doh_7_o + Doh_7_n;
            // These combined totals must exist before the R7_040 and R8_040 minimums and the group
            // 7 and 8 losses are worked out from them.
            Rash_72_itog = Rash_7_o + Rash_7_n;
            Doh_81_itog = Doh_8_o + Doh_8_n;
            Rash_82_itog = Rash_8_o + Rash_8_n;
            // Each R_040 value is the smaller of income and subtract. For example, Doh_11 1000 and
            // Rash_12 1200 give R1_040 1000, which leaves no part 1 income for further deductions.
            R1_040 = Doh_11 < Rash_12 ? Doh_11 : Rash_12;
            R2_040 = Doh_21 < Rash_22 ? Doh_21 : Rash_22;
            R3_040 = Doh_31 < Rash_32 ? Doh_31 : Rash_32;
            R4_040 = Doh_41 < Rash_42 ? Doh_41 : Rash_42;
            R5_040 = Doh_51 < Rash_52 ? Doh_51 : Rash_52;
            R6_040 = Doh_61 < Rash_62 ? Doh_61 : Rash_62;
            R7_040 = Doh_71_itog < Rash_72_itog ? Doh_71_itog : Rash_72_itog;
            R8_040 = Doh_81_itog < Rash_82_itog ? Doh_81_itog : Rash_82_itog;
            
            //УВ для CFA
            Prib_CFA = Rash_CFA < Doh_CFA ? Doh_CFA - Rash_CFA : 0;
            // When Doh_CFA equals Rash_CFA, both Prib_CFA and Ub_CFA are 0.
            Ub_CFA = Rash_CFA > Doh_CFA ? Rash_CFA - Doh_CFA : 0;
            
            //расчет УВ по спискам 13-15
            R1_temp = Doh_11 - R1_040; //отбивка по СД, убыток, и опцион
            // With Doh_31 800 and Rash_32 300, R3_040 is 300 and R3_temp is 500. If Rash_32 is
            // larger than Doh_31, R3_temp is 0.
            R3_temp = Doh_31 - R3_040;
            // With R1_temp 400 and a requested 600, InvV becomes 400 and R1_temp becomes 0, so
            // group 7, group 8 and the extra deduction get nothing in part 1. This amount is
            // placed before every other part 1 deduction.
            InvV = R1_temp < InvV ? R1_temp : InvV; //сумма, учитываемая в расходах по внесенным на счет ЦБ
            R1_temp -= InvV;
            // Ub_74 and Ub_84 are the full net losses of groups 7 and 8, worked out whatever
            // remains in parts 1 and 3.
            Ub_74 = Rash_72_itog > Doh_71_itog ? Rash_72_itog - Doh_71_itog : 0;
            Ub_84 = Rash_82_itog > Doh_81_itog ? Rash_82_itog - Doh_81_itog : 0;
            // Without free part 1 income, Ub_75 and Ub_85 keep their zero from Reset, so Ub_13 and
            // Ub_14 below are 0.
            if (R1_temp > 0) //есть ненулевой остаток в   Ч.1
            {
                // This takes the smaller of the total group 7 loss and the loss on the "_o"
                // subgroup alone, then floors it at zero. With a total loss of 100 and an "_o"
                // loss of 60, Ub_75 is 60. If the "_o" subgroup shows a gain, the result is
                // negative and the next line turns it into 0.
                Ub_75 = Rash_72_itog - Doh_71_itog > Rash_7_o - Doh_7_o ? Rash_7_o - Doh_7_o : Rash_72_itog - Doh_71_itog;
                Ub_75 = Ub_75 > 0 ? Ub_75 : 0;
                // Group 8 follows the same rule as Ub_75, using the _o subgroup of group 8.
                Ub_85 = Rash_82_itog - Doh_81_itog > Rash_8_o - Doh_8_o ? Rash_8_o - Doh_8_o : Rash_82_itog - Doh_81_itog;
                Ub_85 = Ub_85 > 0 ? Ub_85 : 0;
            }
            // Part 3 uses the _n subgroups in place of _o.
            if (R3_temp > 0) //есть ненулевой остаток в Ч.3
            {
                // With a total group 7 loss of 100 and an _n loss of 30, Ub_76 is 30. If the total
                // shows a gain, the value is negative and the next line floors it at 0.
                Ub_76 = Rash_72_itog - Doh_71_itog > Rash_7_n - Doh_7_n ? Rash_7_n - Doh_7_n : Rash_72_itog - Doh_71_itog;
                Ub_76 = Ub_76 > 0 ? Ub_76 : 0;
                Ub_86 = Rash_82_itog - Doh_81_itog > Rash_8_n - Doh_8_n ? Rash_8_n - Doh_8_n : Rash_82_itog - Doh_81_itog;
                Ub_86 = Ub_86 > 0 ? Ub_86 : 0;
            }
            // Each deduction is capped by what is left of R1_temp and then subtracted from it, so
            // the group 7 loss comes before group 8, which comes before the extra deduction. For
            // example, with R1_temp 500, Ub_75 300, Ub_85 300 and Rash_15_Dop 100, the results are
            // Ub_13 300, Ub_14 200 and Rash_15_Dop 0.
            Ub_13 = Ub_75 > R1_temp ? R1_temp : Ub_75;
            R1_temp -= Ub_13;
            Ub_14 = Ub_85 > R1_temp ? R1_temp : Ub_85;
            R1_temp -= Ub_14;
            // From here on, Rash_15_Dop holds the amount actually used, not the accumulated
            // request.
            Rash_15_Dop = Rash_15_Dop > R1_temp ? R1_temp : Rash_15_Dop;
            R1_temp -= Rash_15_Dop;
            // The terms after Rash_12 are all capped by R1_temp, so Ub_16 can exceed Doh_11 only
            // when Rash_12 alone does.
            Ub_16 = Rash_12 + Ub_13 + Ub_14 + Rash_15_Dop + InvV;
            // Pr_17 and Ub_18 cannot both be positive. When Ub_16 equals Doh_11, both are 0.
            Pr_17 = Doh_11 > Ub_16 ? Doh_11 - Ub_16 : 0;
            Ub_18 = Ub_16 > Doh_11 ? Ub_16 - Doh_11 : 0;

            // Ub_113 is the smaller of the part 1 loss and the part 2 gain. For example, Ub_18 150
            // against a gain of 100 gives 100. Without a part 2 gain, Ub_113 and Ub_23 stay 0.
            if (Doh_21 > Rash_22)
            {
                Ub_113 = Ub_18 > Doh_21 - Rash_22 ? Doh_21 - Rash_22 : Ub_18;
                Ub_23 = Ub_113;
            }
            // limit is set anew for each of the three caps below. Here it is the part 2
            // gain still left after Ub_23. For example, with Doh_21 500, Rash_22 200 and Ub_23
            // 100, it is 200.
            decimal limit = Doh_21 > Rash_22 + Ub_23 ? Doh_21 - Rash_22 - Ub_23 : 0;
            // The digital-asset loss is placed against the part 2 gain first. It is reduced by
            // what was placed, so only the rest can reach part 3 through Ub_to3fromCFA. Swapping
            // these steps would change how the loss is split between parts 2 and 3.
            Ub_to2fromCFA = Ub_CFA > limit ? limit : Ub_CFA;
            // Ub_CFA now holds only the loss that part 2 could not take.
            Ub_CFA -= Ub_to2fromCFA;
            // limit now holds the part 2 net loss. The digital-asset profit is reduced by at most
            // that amount.
            limit = Rash_22 > Doh_21 ? Rash_22 - Doh_21 : 0;
            // With Prib_CFA 80 and a part 2 net loss of 50, Ub_toCFAfrom2 is 50 and Prib_CFA drops
            // to 30.
            Ub_toCFAfrom2 = Prib_CFA > limit ? limit : Prib_CFA;
            Prib_CFA -= Ub_toCFAfrom2;

            // Part 3 uses the same capped chain as part 1: group 7, then group 8, then the extra
            // deduction, then the digital-asset loss, and fromI last.
            Ub_33 = Ub_76 > R3_temp ? R3_temp : Ub_76;
            R3_temp -= Ub_33;
            Ub_34 = Ub_86 > R3_temp ? R3_temp : Ub_86;
            R3_temp -= Ub_34;
            // Like Rash_15_Dop, Rash_35_Dop is overwritten with the capped amount actually used.
            Rash_35_Dop = Rash_35_Dop > R3_temp ? R3_temp : Rash_35_Dop;
            R3_temp -= Rash_35_Dop;
            // Only the digital-asset loss still left after part 2 can be placed here, and only up
            // to the remaining part 3 income.
            Ub_to3fromCFA = Ub_CFA > R3_temp ? R3_temp : Ub_CFA;
            R3_temp -= Ub_to3fromCFA;
            // Whatever stays in Ub_CFA after this line was placed in neither part.
            Ub_CFA -= Ub_to3fromCFA;
            // The digital-asset profit left after Ub_toCFAfrom2 is reduced again by the part 3 net
            // loss. If part 3 has no net loss, Ub_toCFAfrom3 is 0.
            limit = Rash_32 > Doh_31 ? Rash_32 - Doh_31 : 0;
            Ub_toCFAfrom3 = Prib_CFA > limit ? limit : Prib_CFA;
            Prib_CFA -= Ub_toCFAfrom3;
            // fromI is placed last, so it gets only the part 3 income that the earlier deductions
            // left.
            Ub_36 = fromI > R3_temp ? R3_temp : fromI;
            R3_temp -= Ub_36;
            // Ub_37 adds up every deduction placed against part 3. This includes the digital-asset
            // loss moved in through Ub_to3fromCFA.
            Ub_37 = Rash_32 + Ub_33 + Ub_34 + Rash_35_Dop + Ub_36 + Ub_to3fromCFA;

            // Profit and loss for parts 4 and 5 are computed as mutually exclusive non-negative
            // values. The offsets below rely on this.
            Pr_43 = Doh_41 > Rash_42 ? Doh_41 - Rash_42 : 0; //доходы по налогу Ч.4
            Ub_44 = Rash_42 > Doh_41 ? Rash_42 - Doh_41 : 0; //расходы по налогу Ч.4
            Pr_53 = Doh_51 > Rash_52 ? Doh_51 - Rash_52 : 0;  //доходы по налогу Ч.5
            Ub_54 = Rash_52 > Doh_51 ? Rash_52 - Doh_51 : 0;  //расходы по налогу Ч.5

            // Both carry-forwards are copied from py on each call, and nothing else in this class
            // changes these inputs.
            LY_UB_91 = py.SecuritiesSum;
            LY_UB_92 = py.FissSum;

            // Ub_111 is the part of the first carry-forward set against the part 1 profit. For
            // example, Pr_17 300 and LY_UB_91 500 give 300. With no part 1 profit, it stays 0.
            if (Pr_17 > 0)
            {
                Ub_111 = Pr_17 > LY_UB_91 ? LY_UB_91 : Pr_17;
            }
            if (Pr_53 > 0)
            {
                // The second carry-forward goes to the part 5 profit first. Only its remainder,
                // LY_UB_92 minus Ub_55, is offered to the part 4 profit as Ub_45. The order of
                // these two blocks therefore matters. For example, with LY_UB_92 100, Pr_53 70 and
                // Pr_43 50, Ub_55 is 70 and Ub_45 is 30.
                Ub_55 = Pr_53 > LY_UB_92 ? LY_UB_92 : Pr_53;
            }
            if (Pr_43 > 0)
            {
                // When Pr_53 is 0, Ub_55 stays 0 and the whole second carry-forward is open to
                // part 4.
                Ub_45 = Pr_43 > LY_UB_92 - Ub_55 ? LY_UB_92 - Ub_55 : Pr_43;
            }
            // The part 4 loss goes against the part 5 profit left after Ub_55. For example, Pr_53
            // 70, Ub_55 20 and Ub_44 80 give Ub_49 50. Ub_56 mirrors the same amount.
            if (Pr_53 > Ub_55)
            {
                Ub_49 = Ub_44 > Pr_53 - Ub_55 ? Pr_53 - Ub_55 : Ub_44;
                Ub_56 = Ub_49;
            }
            // Whatever part 4 loss is not used by Ub_49 is then offset against the part 1 profit
            // left after Ub_111. This must run after the Ub_49 block, because it subtracts Ub_49.
            if (Pr_17 > Ub_111)
            {
                // With Ub_44 80, Ub_49 50, Pr_17 300 and Ub_111 280, the leftover part 4 loss of
                // 30 is capped by the free profit of 20, so Ub_410 is 20.
                Ub_410 = (Ub_44 - Ub_49) > (Pr_17 - Ub_111) ? Pr_17 - Ub_111 : Ub_44 - Ub_49;
                Ub_110 = Ub_410;
            }
            // The part 5 loss is set against the part 4 profit left after Ub_45. Ub_47 mirrors the
            // result.
            if (Pr_43 > Ub_45)
            {
                Ub_58 = Ub_54 > (Pr_43 - Ub_45) ? Pr_43 - Ub_45 : Ub_54;
                Ub_47 = Ub_58;
            }
            // The part of Ub_18 not used in part 2 (Ub_113) is offset last, against the part 4
            // profit still left after Ub_45 and Ub_47. It therefore has to follow the Ub_113 and
            // Ub_47 blocks.
            if (Pr_43 > (Ub_45+Ub_47))
            {
                // With Ub_18 150, Ub_113 100, Pr_43 90, Ub_45 20 and Ub_47 30, the remaining loss
                // of 50 is capped by the free profit of 40, so Ub_114 is 40.
                Ub_114 = (Ub_18-Ub_113) > (Pr_43 - Ub_45 - Ub_47) ? Pr_43 - Ub_45 - Ub_47 : Ub_18 - Ub_113;
                Ub_46 = Ub_114;
            }
        }

        /// <summary>
        /// This is the investment-account variant. It uses its own income and subtract codes and
        /// has no digital-asset or coupon codes. It takes no prior-year data, so LY_UB_91 and
        /// LY_UB_92 are set to 0 and Ub_111, Ub_55 and Ub_45 stay at their Reset value of 0. That
        /// reduces the conditions of the part 4 and 5 offsets below to plain profit checks.
        /// </summary>
        public void FormSvodSumIIS(ObservableCollection<InputClasses.SourseInfo> RFSourses, ObservableCollection<InputClasses.CurrencyIncome> curIncomes, decimal fromI, InputClasses.InvestmentDeduct id)
        {
            // As in FormSvodSum, the accumulators must be zeroed before the += loops run.
            Reset();

            // The loop structure matches FormSvodSum, but it uses its own code table, and codes
            // that are not listed change nothing.
            foreach (var CurSour in RFSourses)
            {
                foreach (var Inc13 in CurSour.Income13List)
                {
                    switch (Inc13.IncomeCod)
                    {
                        case "1544":
                            if (Inc13.SubtractCod != "0")
                            {
                                // For group 1 here, subtract codes 225 or 253 go to Rash_12 and
                                // 233 goes to Rash_15_Dop. Other nonzero codes add income only.
                                Doh_11 += Inc13.IncomeSum;
                                if (Inc13.SubtractCod == "225" || Inc13.SubtractCod == "253") Rash_12 += Inc13.SubtractSum;
                                if (Inc13.SubtractCod == "233") Rash_15_Dop += Inc13.SubtractSum;
                            }
                            break;
                        case "1549":
                            if (Inc13.SubtractCod != "0")
                            {
                                Doh_21 += Inc13.IncomeSum;
                                Rash_22 += Inc13.SubtractSum;
                            }
                            break;
                        case "1545":
                            if (Inc13.SubtractCod != "0")
                            {
                                Doh_31 += Inc13.IncomeSum;
                                // Group 3 uses 226 or 253 for Rash_32 and 234 for Rash_35_Dop.
                                if (Inc13.SubtractCod == "226" || Inc13.SubtractCod == "253") Rash_32 += Inc13.SubtractSum;
                                if (Inc13.SubtractCod == "234") Rash_35_Dop += Inc13.SubtractSum;
                            }
                            break;
                        case "1546":
                            if (Inc13.SubtractCod != "0")
                            {
                                Doh_41 += Inc13.IncomeSum;
                                Rash_42 += Inc13.SubtractSum;
                            }
                            break;
                        case "1548":
                            if (Inc13.SubtractCod != "0")
                            {
                                Doh_51 += Inc13.IncomeSum;
                                Rash_52 += Inc13.SubtractSum;
                            }
                            break;
                        case "1547":
                            if (Inc13.SubtractCod != "0")
                            {
                                Doh_61 += Inc13.IncomeSum;
                                Rash_62 += Inc13.SubtractSum;
                            }
                            break;
                        case "1551":
                            if (Inc13.SubtractCod != "0")
                            {
                                // The 1551 and 9551 codes fill the _o and _n subgroups of group 7,
                                // and 1552 and 9552 do the same for group 8.
                                Doh_7_o += Inc13.IncomeSum;
                                Rash_7_o += Inc13.SubtractSum;
                            }
                            break;
                        case "9551":
                            if (Inc13.SubtractCod != "0")
                            {
                                Doh_7_n += Inc13.IncomeSum;
                                Rash_7_n += Inc13.SubtractSum;
                            }
                            break;
                        case "1552":
                            if (Inc13.SubtractCod != "0")
                            {
                                Doh_8_o += Inc13.IncomeSum;
                                Rash_8_o += Inc13.SubtractSum;
                            }
                            break;
                        case "9552":
                            if (Inc13.SubtractCod != "0")
                            {
                                Doh_8_n += Inc13.IncomeSum;
                                Rash_8_n += Inc13.SubtractSum;
                            }
                            break;
                    }
                }
                // The same table as Income13List, including the 233 and 234 extra-deduction
                // routing.
                foreach (var Inc15 in CurSour.Income15List)
                {
                    switch (Inc15.IncomeCod)
                    {
                        case "1544":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_11 += Inc15.IncomeSum;
                                if (Inc15.SubtractCod == "225" || Inc15.SubtractCod == "253") Rash_12 += Inc15.SubtractSum;
                                if (Inc15.SubtractCod == "233") Rash_15_Dop += Inc15.SubtractSum;
                            }
                            break;
                        case "1549":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_21 += Inc15.IncomeSum;
                                Rash_22 += Inc15.SubtractSum;
                            }
                            break;
                        case "1545":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_31 += Inc15.IncomeSum;
                                if (Inc15.SubtractCod == "226" || Inc15.SubtractCod == "253") Rash_32 += Inc15.SubtractSum;
                                if (Inc15.SubtractCod == "234") Rash_35_Dop += Inc15.SubtractSum;
                            }
                            break;
                        case "1546":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_41 += Inc15.IncomeSum;
                                Rash_42 += Inc15.SubtractSum;
                            }
                            break;
                        case "1548":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_51 += Inc15.IncomeSum;
                                Rash_52 += Inc15.SubtractSum;
                            }
                            break;
                        case "1547":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_61 += Inc15.IncomeSum;
                                Rash_62 += Inc15.SubtractSum;
                            }
                            break;
                        case "1551":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_7_o += Inc15.IncomeSum;
                                Rash_7_o += Inc15.SubtractSum;
                            }
                            break;
                        case "9551":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_7_n += Inc15.IncomeSum;
                                Rash_7_n += Inc15.SubtractSum;
                            }
                            break;
                        case "1552":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_8_o += Inc15.IncomeSum;
                                Rash_8_o += Inc15.SubtractSum;
                            }
                            break;
                        case "9552":
                            if (Inc15.SubtractCod != "0")
                            {
                                Doh_8_n += Inc15.IncomeSum;
                                Rash_8_n += Inc15.SubtractSum;
                            }
                            break;
                    }
                }
                // As in FormSvodSum, this list adds nothing to Rash_15_Dop or Rash_35_Dop.
                foreach (var IncomeOther in CurSour.IncomeOtherList)
                {
                    switch (IncomeOther.IncomeCod)
                    {
                        case "1544":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_11 += IncomeOther.IncomeSum;
                                if (IncomeOther.SubtractCod == "225" || IncomeOther.SubtractCod == "253") Rash_12 += IncomeOther.SubtractSum;
                            }
                            break;
                        case "1549":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_21 += IncomeOther.IncomeSum;
                                Rash_22 += IncomeOther.SubtractSum;
                            }
                            break;
                        case "1545":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_31 += IncomeOther.IncomeSum;
                                if (IncomeOther.SubtractCod == "226" || IncomeOther.SubtractCod == "253") Rash_32 += IncomeOther.SubtractSum;
                            }
                            break;
                        case "1546":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_41 += IncomeOther.IncomeSum;
                                Rash_42 += IncomeOther.SubtractSum;
                            }
                            break;
                        case "1548":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_51 += IncomeOther.IncomeSum;
                                Rash_52 += IncomeOther.SubtractSum;
                            }
                            break;
                        case "1547":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_61 += IncomeOther.IncomeSum;
                                Rash_62 += IncomeOther.SubtractSum;
                            }
                            break;
                        case "1551":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_7_o += IncomeOther.IncomeSum;
                                Rash_7_o += IncomeOther.SubtractSum;
                            }
                            break;
                        case "9551":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_7_n += IncomeOther.IncomeSum;
                                Rash_7_n += IncomeOther.SubtractSum;
                            }
                            break;
                        case "1552":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_8_o += IncomeOther.IncomeSum;
                                Rash_8_o += IncomeOther.SubtractSum;
                            }
                            break;
                        case "9552":
                            if (IncomeOther.SubtractCod != "0")
                            {
                                Doh_8_n += IncomeOther.IncomeSum;
                                Rash_8_n += IncomeOther.SubtractSum;
                            }
                            break;
                    }
                }
            }
            // Currency rows add the rouble income and also skip an empty SubtractCod.
            foreach (var CurIncome in curIncomes)
            {
                switch (CurIncome.IncomeCod)
                {
                    case "1544":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_11 += CurIncome.IncomeRoubleSum;
                            if (CurIncome.SubtractCod == "225" || CurIncome.SubtractCod == "253") Rash_12 += CurIncome.SubtractSum;
                            if (CurIncome.SubtractCod == "233") Rash_15_Dop += CurIncome.SubtractSum;
                        }
                        break;
                    case "1549":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_21 += CurIncome.IncomeRoubleSum;
                            Rash_22 += CurIncome.SubtractSum;
                        }
                        break;
                    case "1545":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_31 += CurIncome.IncomeRoubleSum;
                            if (CurIncome.SubtractCod == "226" || CurIncome.SubtractCod == "253") Rash_32 += CurIncome.SubtractSum;
                            if (CurIncome.SubtractCod == "234") Rash_35_Dop += CurIncome.SubtractSum;
                        }
                        break;
                    case "1546":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_41 += CurIncome.IncomeRoubleSum;
                            Rash_42 += CurIncome.SubtractSum;
                        }
                        break;
                    case "1548":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_51 += CurIncome.IncomeRoubleSum;
                            Rash_52 += CurIncome.SubtractSum;
                        }
                        break;
                    case "1547":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_61 += CurIncome.IncomeRoubleSum;
                            Rash_62 += CurIncome.SubtractSum;
                        }
                        break;
                    case "1551":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_7_o += CurIncome.IncomeRoubleSum;
                            Rash_7_o += CurIncome.SubtractSum;
                        }
                        break;
                    case "9551":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_7_n += CurIncome.IncomeRoubleSum;
                            Rash_7_n += CurIncome.SubtractSum;
                        }
                        break;
                    case "1552":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_8_o += CurIncome.IncomeRoubleSum;
                            Rash_8_o += CurIncome.SubtractSum;
                        }
                        break;
                    case "9552":
                        if ((CurIncome.SubtractCod != "0") && (CurIncome.SubtractCod != ""))
                        {
                            Doh_8_n += CurIncome.IncomeRoubleSum;
                            Rash_8_n += CurIncome.SubtractSum;
                        }
                        break;
                }
            }

            //связанные суммы
            Doh_71_itog = Doh_7_o + Doh_7_n;
            Rash_72_itog = Rash_7_o + Rash_7_n;
            Doh_81_itog = Doh_8_o + Doh_8_n;
            Rash_82_itog = Rash_8_o + Rash_8_n;
            // Here Ub_74 and Ub_84 come before the R_040 minimums. Neither depends on the other,
            // so the order has no effect.
            Ub_74 = Rash_72_itog > Doh_71_itog ? Rash_72_itog - Doh_71_itog : 0;
            Ub_84 = Rash_82_itog > Doh_81_itog ? Rash_82_itog - Doh_81_itog : 0;
            R1_040 = Doh_11 < Rash_12 ? Doh_11 : Rash_12;
            R2_040 = Doh_21 < Rash_22 ? Doh_21 : Rash_22;
            R3_040 = Doh_31 < Rash_32 ? Doh_31 : Rash_32;
            R4_040 = Doh_41 < Rash_42 ? Doh_41 : Rash_42;
            R5_040 = Doh_51 < Rash_52 ? Doh_51 : Rash_52;
            R6_040 = Doh_61 < Rash_62 ? Doh_61 : Rash_62;
            R7_040 = Doh_71_itog < Rash_72_itog ? Doh_71_itog : Rash_72_itog;
            R8_040 = Doh_81_itog < Rash_82_itog ? Doh_81_itog : Rash_82_itog;

            
            //расчет УВ по спискам 13-15
            R1_temp = Doh_11 - R1_040; //отбивка по СД, убыток, и опцион
            R3_temp = Doh_31 - R3_040;
            //если выбрано возмещение убытка в соответствии с п.3.1. ст. 219.1 Налоговоого кодекса РФ
            //расчет выполняется только по Ч.2
            if (id.IsP3)
            {
                // In this branch each Inv_ field holds its group's income minus its R_040 value,
                // which is the income not covered by the group's own subtract sum. For example,
                // Doh_21 500 and Rash_22 200 give Inv_2 300.
                Inv_1 = R1_temp;
                Inv_2 = Doh_21 - R2_040;
                Inv_3 = R3_temp;
                Inv_4 = Doh_41 - R4_040;
                Inv_5 = Doh_51 - R5_040;
                Inv_6 = Doh_61 - R6_040;
                Inv_7 = Doh_71_itog - R7_040;
                Inv_8 = Doh_81_itog - R8_040;
                // Both extra deductions are set to 0, so the raw accumulated requests are not left
                // in fields that callers read as used amounts.
                Rash_15_Dop = 0;
                Rash_35_Dop = 0;
                // The early return skips every offset below. All Ub_ and Pr_ fields, including the
                // part 4 and 5 figures, keep their zero from Reset.
                return;
            }
            else
            {
                // Without IsP3, part 1 follows the same capped chain as FormSvodSum, but with no
                // InvV step.
                if (R1_temp > 0) //есть ненулевой остаток в   Ч.1
                {
                    Ub_75 = Rash_72_itog - Doh_71_itog > Rash_7_o - Doh_7_o ? Rash_7_o - Doh_7_o : Rash_72_itog - Doh_71_itog;
                    Ub_75 = Ub_75 > 0 ? Ub_75 : 0;
                    Ub_85 = Rash_82_itog - Doh_81_itog > Rash_8_o - Doh_8_o ? Rash_8_o - Doh_8_o : Rash_82_itog - Doh_81_itog;
                    Ub_85 = Ub_85 > 0 ? Ub_85 : 0;
                }
                if (R3_temp > 0) //есть ненулевой остаток в Ч.3
                {
                    Ub_76 = Rash_72_itog - Doh_71_itog > Rash_7_n - Doh_7_n ? Rash_7_n - Doh_7_n : Rash_72_itog - Doh_71_itog;
                    Ub_76 = Ub_76 > 0 ? Ub_76 : 0;
                    Ub_86 = Rash_82_itog - Doh_81_itog > Rash_8_n - Doh_8_n ? Rash_8_n - Doh_8_n : Rash_82_itog - Doh_81_itog;
                    Ub_86 = Ub_86 > 0 ? Ub_86 : 0;
                }
                Ub_13 = Ub_75 > R1_temp ? R1_temp : Ub_75;
                R1_temp -= Ub_13;
                Ub_14 = Ub_85 > R1_temp ? R1_temp : Ub_85;
                R1_temp -= Ub_14;
                Rash_15_Dop = Rash_15_Dop > R1_temp ? R1_temp : Rash_15_Dop;
                R1_temp -= Rash_15_Dop;
                // InvV is never assigned in this method and stays 0, so Ub_16 leaves it out. Ub_16
                // exceeds Doh_11 only when Rash_12 does.
                Ub_16 = Rash_12 + Ub_13 + Ub_14 + Rash_15_Dop;
                Pr_17 = Doh_11 > Ub_16 ? Doh_11 - Ub_16 : 0;
                Ub_18 = Ub_16 > Doh_11 ? Ub_16 - Doh_11 : 0;

                // Part 2 takes only the part 1 loss here, and no digital-asset steps follow.
                if (Doh_21 > Rash_22)
                {
                    Ub_113 = Ub_18 > Doh_21 - Rash_22 ? Doh_21 - Rash_22 : Ub_18;
                    Ub_23 = Ub_113;
                }

                // The part 3 chain puts group 7, then group 8, then the extra deduction, then
                // fromI against R3_temp, each capped by the remaining income.
                Ub_33 = Ub_76 > R3_temp ? R3_temp : Ub_76;
                R3_temp -= Ub_33;
                Ub_34 = Ub_86 > R3_temp ? R3_temp : Ub_86;
                R3_temp -= Ub_34;
                Rash_35_Dop = Rash_35_Dop > R3_temp ? R3_temp : Rash_35_Dop;
                R3_temp -= Rash_35_Dop;

                Ub_36 = fromI > R3_temp ? R3_temp : fromI;
                R3_temp -= Ub_36;
                // Without the digital-asset step, Ub_37 is just the sum of the part 3 deductions
                // that were placed.
                Ub_37 = Rash_32 + Ub_33 + Ub_34 + Rash_35_Dop + Ub_36;
            }
            // At most one of the pair Pr_43 and Ub_44 is positive, and the same holds for Pr_53
            // and Ub_54. The offsets below rely on this.
            Pr_43 = Doh_41 > Rash_42 ? Doh_41 - Rash_42 : 0; //доходы по налогу Ч.4
            Ub_44 = Rash_42 > Doh_41 ? Rash_42 - Doh_41 : 0; //расходы по налогу Ч.4
            Pr_53 = Doh_51 > Rash_52 ? Doh_51 - Rash_52 : 0;  //доходы по налогу Ч.5
            Ub_54 = Rash_52 > Doh_51 ? Rash_52 - Doh_51 : 0;  //расходы по налогу Ч.5

            // This method takes no prior-year input, so both carry-forwards are forced to 0 after
            // the part sums.
            LY_UB_91 = 0;
            LY_UB_92 = 0;

            if (Pr_53 > Ub_55)
            {
                // Ub_55 is 0 here, so this offset needs only a part 5 profit. With Pr_53 40 and
                // Ub_44 60, Ub_49 is 40.
                Ub_49 = Ub_44 > Pr_53 - Ub_55 ? Pr_53 - Ub_55 : Ub_44;
                Ub_56 = Ub_49;
            }
            if (Pr_17 > Ub_111)
            {
                // Ub_111 is 0 here, so the whole Pr_17 is open to the part 4 loss left after
                // Ub_49. This has to run after the Ub_49 block.
                Ub_410 = (Ub_44 - Ub_49) > (Pr_17 - Ub_111) ? Pr_17 - Ub_111 : Ub_44 - Ub_49;
                Ub_110 = Ub_410;
            }
            if (Pr_43 > Ub_45)
            {
                // Ub_45 is 0 here, so the part 5 loss is capped by the whole part 4 profit.
                Ub_58 = Ub_54 > (Pr_43 - Ub_45) ? Pr_43 - Ub_45 : Ub_54;
                Ub_47 = Ub_58;
            }
            if (Pr_43 > (Ub_45 + Ub_47))
            {
                // This runs last, because it uses both Ub_113 from part 2 and Ub_47 from the block
                // above. Only the part 4 profit still free after Ub_47 takes the remaining part 1
                // loss.
                Ub_114 = (Ub_18 - Ub_113) > (Pr_43 - Ub_45 - Ub_47) ? Pr_43 - Ub_45 - Ub_47 : Ub_18 - Ub_113;
                Ub_46 = Ub_114;
            }
        }

        /// <summary>
        /// Zeroes every field of the class. The form methods depend on this, because all their
        /// accumulators add with += and many offset fields are assigned only under conditions.
        /// </summary>
        private void Reset() //сброс всех сумм
        {
            // The chained assignment gives the same 0.0m to every listed field, since each
            // assignment returns the value it stored. A new field left out of this chain would
            // keep its value from the previous call.
            Doh_11 = Rash_12 = Rash_15_Dop = Doh_21 = Rash_22 = Doh_31 = Rash_32 = Rash_35_Dop = Doh_41 = Rash_42 = Doh_51 = Rash_52 =
            Doh_61 = Rash_62 = Doh_71_itog = Rash_72_itog = Doh_7_o = Rash_7_o = Doh_7_n = Rash_7_n = Doh_81_itog = Rash_82_itog =
            Doh_8_o = Rash_8_o = Doh_8_n = Rash_8_n = LY_UB_91 = LY_UB_92 = Ub_13 = Ub_14 = Ub_16 = Pr_17 = Ub_18 = InvV = Ub_110 = Ub_111 =
            Ub_113 = Ub_114 = Ub_23 = Ub_33 = Ub_34 = Ub_36 = Ub_37 = Pr_43 = Ub_44 = Ub_45 = Ub_46 = Ub_47 = Ub_49 = Ub_410 = Pr_53 = Ub_54 =
            Ub_55 = Ub_56 = Ub_58 = Ub_74 = Ub_75 = Ub_76 = Ub_84 = Ub_85 = Ub_86 = New2012_Ub =
                R1_040 = R2_040 = R3_040 = R4_040 = R5_040 = R6_040 = R7_040 = R8_040 = R1_temp = R3_temp = Inv_1 = Inv_2 = Inv_3 = Inv_4 = Inv_5 = Inv_6 = Inv_7 = Inv_8 =
                /*CFA*/ Doh_CFA = Rash_CFA = Doh_Cupon = Rash_Cupon =
            Ub_CFA = Prib_CFA = Ub_to3fromCFA = Ub_to2fromCFA = Ub_toCFAfrom3 = Ub_toCFAfrom2 = 0.0m;
        }

    }
}

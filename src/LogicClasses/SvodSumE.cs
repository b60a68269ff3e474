/*
 * Computes a year's totals of standard deductions from monthly income. FormSvodSum first clears
 * every total through Reset. It then gathers net income per month from primary-work sources and
 * from business incomes marked standard, and flags the months that carry income. Next it adds
 * fixed monthly amounts chosen by the Deduct218 setting. From the month in which cumulative income
 * first passes 350000, it drops the month flags that the per-child amounts depend on. Any amount
 * added for a month flagged by business status is also posted to a quarter through FormKv.
 * SumStWithLim then caps the summed deductions at the year's net income, floored at zero.
 */
using System.Collections.ObjectModel;
using InputClasses;
namespace LogicClasses
{
    /// <summary>
    /// Holds the results of one calculation in public properties that are read after FormSvodSum
    /// returns. All totals are built with +=, so an instance can be reused only because FormSvodSum
    /// calls Reset before adding anything.
    /// </summary>
    public class SvodSumE
    {
        /// <summary>
        /// Codes that decide which Income13 and Income15 entries count toward the monthly base.
        /// Each entry's IncomeCod goes through Common_Func.KodToVid, and the entry counts only when
        /// the result equals one of these five strings. Contains uses default string equality here,
        /// so case and padding must match exactly.
        /// </summary>
        private static readonly string[] RightBase = ["10", "08", "14", "17", "18"];
        /// <summary>
        /// Reset sets this to false, and FormSvodSum sets it to true only when called with
        /// isDeducts true. It stays true even if the call then returns early because there is
        /// neither a Deduct218 setting nor any child.
        /// </summary>
        public bool IsRecount { get; set; }
        /// <summary>
        /// Gets 3000 for each month with income under Deduct218.Is105, or for each month whose own
        /// monthly setting is Is105 under Deduct218.Dif. The 350000 cutoff does not limit it,
        /// because the fixed amounts are added before the cutoff runs.
        /// </summary>
        public decimal SumStandVych2_1 { get; set; }
        /// <summary>
        /// Counterpart of SumStandVych2_1 at 500 per month, taken from Is104 months under the same
        /// rules.
        /// </summary>
        public decimal SumStandVych2_2 { get; set; }
        /// <summary>
        /// Gets 1400 per eligible child-month for a FirstOrSecond child, or 3000 for any other
        /// ChildNum value, when the parent test picks the regular branch.
        /// </summary>
        public decimal SumStVychRebenok { get; set; }
        /// <summary>
        /// Gets the doubled base rates, 2800 or 6000 per eligible child-month, when the parent test
        /// picks the other branch.
        /// </summary>
        public decimal SumStVychRebenokOdinRoditel { get; set; }
        /// <summary>
        /// Disability amount added on top of a child's base amount in the regular parent branch:
        /// 6000 when IsOpek is set, otherwise 12000.
        /// </summary>
        public decimal SumStVychRebenokInvalid { get; set; }
        /// <summary>
        /// Disability amount in the other parent branch, double the regular figures: 12000 when
        /// IsOpek is set, otherwise 24000.
        /// </summary>
        public decimal SumStVychRebenokInvalidOdinRoditel { get; set; }
        /// <summary>
        /// Final capped figure: the six deduction totals above added together, then limited to the
        /// year's summed net income and never below zero. Example: deductions of 40200 against a
        /// yearly net income of 20000 give 20000. A yearly net income of -5000 gives 0.
        /// </summary>
        public decimal SumStWithLim { get; set; }
        /// <summary>
        /// Quarter totals. Each amount added for a month whose business status flag is set also
        /// lands here through FormKv: months 0-2 go to kv1, 3-5 to kv2, 6-8 to kv3 and 9-11 to kv4.
        /// They are not capped the way SumStWithLim is. Amounts for months counted only through
        /// primary-work income never reach them.
        /// </summary>
        public decimal SumST_kv1 { get; set; }
        public decimal SumST_kv2 { get; set; }
        public decimal SumST_kv3 { get; set; }
        public decimal SumST_kv4 { get; set; }
        /// <summary>
        /// Leaves every total at zero and IsRecount false until FormSvodSum fills them.
        /// </summary>
        public SvodSumE()
        {
        }
        /// <summary>
        /// Adds sum to the quarter that holds the zero-based month index i. Any index outside 0..11
        /// falls to default and the amount is dropped. Example: FormKv(4, 1400) adds 1400 to
        /// SumST_kv2, and FormKv(11, 500) adds 500 to SumST_kv4. FormSvodSum only ever passes
        /// indexes 0..11.
        /// </summary>
        private void FormKv(int i, decimal sum)
        {
            switch (i)
            {
                case 0:
                case 1:
                case 2:
                    SumST_kv1 += sum;
                    break;
                case 3:
                case 4:
                case 5:
                    SumST_kv2 += sum;
                    break;
                case 6:
                case 7:
                case 8:
                    SumST_kv3 += sum;
                    break;
                case 9:
                case 10:
                case 11:
                    SumST_kv4 += sum;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Recomputes all totals from scratch. sou may be null and is then skipped. bus and sd are
        /// dereferenced without checks, so they, bus.BusinessIncomeList and sd.ChildInfoList must
        /// be non-null. The steps depend on their order: income and flags are built first, then the
        /// Deduct218 amounts use the uncut flags, then the 350000 cutoff clears flags that only the
        /// child loop reads, and finally the cap uses the full-year income.
        /// </summary>
        public void FormSvodSum(ObservableCollection<SourseInfo>? sou, Business bus, StandartDeduct sd, bool isDeducts)
        {
            // Runs before every early return, so such a return leaves zeros rather than the
            // previous call's results. It also makes every += below start from zero.
            Reset();
            // With deductions switched off, the call ends here with all totals zero and IsRecount
            // false.
            if (!isDeducts)
                return;
            // Always true at this point. It is set before the next check so that a call which
            // finds nothing to deduct still reports that it ran.
            IsRecount = isDeducts;
            // With no fixed-deduction setting and no child, there is nothing to add, and every
            // total stays at zero.
            if (sd.Deduct218 == Deduct218.None && sd.ChildInfoList.Count == 0)
                return;
            // Net income per zero-based month (index = Month - 1), summed over every counted
            // entry. It feeds both the 350000 cutoff and the final cap.
            decimal[] vMesIncomeString = new decimal[12];
            // Months that carry income for deduction purposes. A counted primary-work entry in
            // that month sets the flag, and so does a standard business income's StatusByMonth.
            // Every deduction amount needs this flag.
            bool[] vMes = new bool[12];
            // Months flagged by business StatusByMonth alone. This flag decides whether a month's
            // amounts are also posted to the quarter totals. Wherever it is set, vMes is set too,
            // so quarter postings are always a subset of the yearly ones.
            bool[] vMesKv = new bool[12];
            // Without sou, only business income contributes to the monthly base.
            if (sou != null)
            {
                foreach (SourseInfo sou1 in sou)
                {
                    // Only sources marked as primary work count. Other sources add neither income
                    // nor month flags.
                    if (sou1.IsPrimaryWork)
                    {
                        foreach (Income13 income in sou1.Income13List)
                        {
                            // An entry counts only when its code maps into RightBase. Its Month
                            // must lie in 1..12, because Month - 1 indexes the 12-element arrays
                            // and any other value throws IndexOutOfRangeException.
                            if (RightBase.Contains(Common_Func.KodToVid(income.IncomeCod)))
                            {
                                // The net amount is IncomeSum minus SubtractSum, and several
                                // entries in one month add up. The month is flagged even when this
                                // net amount is zero or negative.
                                vMesIncomeString[income.Month - 1] += (income.IncomeSum - income.SubtractSum);
                                vMes[income.Month - 1] = true;
                            }
                        }
                        // Income15 entries are filtered, netted and flagged exactly like Income13
                        // entries.
                        foreach (Income15 income in sou1.Income15List)
                        {
                            if (RightBase.Contains(Common_Func.KodToVid(income.IncomeCod)))
                            {
                                vMesIncomeString[income.Month - 1] += (income.IncomeSum - income.SubtractSum);
                                vMes[income.Month - 1] = true;
                            }
                        }
                    }
                }
            }
            // Only business incomes with IsStandart set contribute. IncomeByMonth, ExpenseByMonth
            // and StatusByMonth are read at indexes 0..11, so each needs at least 12 elements.
            foreach (BusinessIncome income in bus.BusinessIncomeList)
            {
                if (income.IsStandart)
                {
                    for (int j = 0; j < 12; j++)
                    {
                        // Net business income is added for every month whatever its status. A
                        // month with status false therefore still raises the income total and the
                        // cutoff sum, but it gains no flag from this income.
                        vMesIncomeString[j] += (income.IncomeByMonth[j] - income.ExpenseByMonth[j]);
                        // Flags are OR-ed across sources: once any source has set a month to true,
                        // a later false status cannot clear it.
                        if (!vMes[j])
                            vMes[j] = income.StatusByMonth[j];
                        // vMesKv follows business status only, so it stays false for months
                        // counted solely through primary-work income.
                        if (!vMesKv[j])
                            vMesKv[j] = income.StatusByMonth[j];
                    }
                }
            }
            // The fixed monthly deduction is chosen before the 350000 cutoff is applied, so it
            // counts every flagged month of the year. A Deduct218 value that none of these cases
            // lists leaves both totals at zero from Reset.
            switch (sd.Deduct218)
            {
                case Deduct218.None:
                    // Both totals are already zero from Reset; None adds nothing to them or to the
                    // quarters.
                    SumStandVych2_1 = decimal.Zero;
                    SumStandVych2_2 = decimal.Zero;
                    break;
                // Adds 500 for each month with income. Example: 7 flagged months give
                // SumStandVych2_2 = 3500. If only 4 of those months were flagged by business
                // status, the quarters receive 2000 in all.
                case Deduct218.Is104:
                    for (int j = 0; j < 12; j++)
                    {
                        // The yearly total needs vMes, while the quarter posting below needs
                        // vMesKv. A month flagged by business status therefore gets both, and a
                        // month flagged only by primary work gets only the yearly amount.
                        if (vMes[j])
                        {
                            SumStandVych2_2 += 500;
                        }
                        if (vMesKv[j])
                        {
                            FormKv(j, 500);
                        }
                    }
                    break;
                // Adds 3000 for each month with income into SumStandVych2_1. All 12 months flagged
                // gives 36000, and if they are all business-flagged, each quarter gets 9000.
                case Deduct218.Is105:
                    for (int j = 0; j < 12; j++)
                    {
                        if (vMes[j])
                        {
                            SumStandVych2_1 += 3000;
                        }
                        if (vMesKv[j])
                        {
                            FormKv(j, 3000);
                        }
                    }
                    break;
                // Each month's own setting, sd.Jan through sd.Dec, chooses between 500 into
                // SumStandVych2_2 and 3000 into SumStandVych2_1. A month set to anything else adds
                // nothing. Example: Jan-Jun set to Is104 and Jul-Dec set to Is105, with every
                // month flagged, give SumStandVych2_2 = 3000 and SumStandVych2_1 = 18000.
                case Deduct218.Dif:
                    if (vMes[0])
                    {
                        if (sd.Jan == Deduct218.Is104)
                            SumStandVych2_2 += 500;
                        else if (sd.Jan == Deduct218.Is105)
                            SumStandVych2_1 += 3000;
                    }
                    // February reads sd.Feb. The blocks through December repeat the pattern, each
                    // with its own month field and vMes index.
                    if (vMes[1])
                    {
                        if (sd.Feb == Deduct218.Is104)
                            SumStandVych2_2 += 500;
                        else if (sd.Feb == Deduct218.Is105)
                            SumStandVych2_1 += 3000;
                    }
                    if (vMes[2])
                    {
                        if (sd.Mar == Deduct218.Is104)
                            SumStandVych2_2 += 500;
                        else if (sd.Mar == Deduct218.Is105)
                            SumStandVych2_1 += 3000;
                    }
                    if (vMes[3])
                    {
                        if (sd.Apr == Deduct218.Is104)
                            SumStandVych2_2 += 500;
                        else if (sd.Apr == Deduct218.Is105)
                            SumStandVych2_1 += 3000;
                    }
                    if (vMes[4])
                    {
                        if (sd.May == Deduct218.Is104)
                            SumStandVych2_2 += 500;
                        else if (sd.May == Deduct218.Is105)
                            SumStandVych2_1 += 3000;
                    }
                    if (vMes[5])
                    {
                        if (sd.Jun == Deduct218.Is104)
                            SumStandVych2_2 += 500;
                        else if (sd.Jun == Deduct218.Is105)
                            SumStandVych2_1 += 3000;
                    }
                    if (vMes[6])
                    {
                        if (sd.Jul == Deduct218.Is104)
                            SumStandVych2_2 += 500;
                        else if (sd.Jul == Deduct218.Is105)
                            SumStandVych2_1 += 3000;
                    }
                    if (vMes[7])
                    {
                        if (sd.Aug == Deduct218.Is104)
                            SumStandVych2_2 += 500;
                        else if (sd.Aug == Deduct218.Is105)
                            SumStandVych2_1 += 3000;
                    }
                    if (vMes[8])
                    {
                        if (sd.Sep == Deduct218.Is104)
                            SumStandVych2_2 += 500;
                        else if (sd.Sep == Deduct218.Is105)
                            SumStandVych2_1 += 3000;
                    }
                    if (vMes[9])
                    {
                        if (sd.Oct == Deduct218.Is104)
                            SumStandVych2_2 += 500;
                        else if (sd.Oct == Deduct218.Is105)
                            SumStandVych2_1 += 3000;
                    }
                    if (vMes[10])
                    {
                        if (sd.Nov == Deduct218.Is104)
                            SumStandVych2_2 += 500;
                        else if (sd.Nov == Deduct218.Is105)
                            SumStandVych2_1 += 3000;
                    }
                    if (vMes[11])
                    {
                        if (sd.Dec == Deduct218.Is104)
                            SumStandVych2_2 += 500;
                        else if (sd.Dec == Deduct218.Is105)
                            SumStandVych2_1 += 3000;
                    }
                    // This second pass posts the same per-month amounts to quarters, but only for
                    // business-flagged months. January through March land in SumST_kv1. Because it
                    // is a separate pass, a month can count toward the yearly totals without
                    // reaching any quarter.
                    if (vMesKv[0])
                    {
                        if (sd.Jan == Deduct218.Is104)
                            FormKv(0, 500);
                        else if (sd.Jan == Deduct218.Is105)
                            FormKv(0, 3000);
                    }
                    if (vMesKv[1])
                    {
                        if (sd.Feb == Deduct218.Is104)
                            FormKv(1, 500);
                        else if (sd.Feb == Deduct218.Is105)
                            FormKv(1, 3000);
                    }
                    if (vMesKv[2])
                    {
                        if (sd.Mar == Deduct218.Is104)
                            FormKv(2, 500);
                        else if (sd.Mar == Deduct218.Is105)
                            FormKv(2, 3000);
                    }
                    // April through June land in SumST_kv2.
                    if (vMesKv[3])
                    {
                        if (sd.Apr == Deduct218.Is104)
                            FormKv(3, 500);
                        else if (sd.Apr == Deduct218.Is105)
                            FormKv(3, 3000);
                    }
                    if (vMesKv[4])
                    {
                        if (sd.May == Deduct218.Is104)
                            FormKv(4, 500);
                        else if (sd.May == Deduct218.Is105)
                            FormKv(4, 3000);
                    }
                    if (vMesKv[5])
                    {
                        if (sd.Jun == Deduct218.Is104)
                            FormKv(5, 500);
                        else if (sd.Jun == Deduct218.Is105)
                            FormKv(5, 3000);
                    }
                    // July through September land in SumST_kv3.
                    if (vMesKv[6])
                    {
                        if (sd.Jul == Deduct218.Is104)
                            FormKv(6, 500);
                        else if (sd.Jul == Deduct218.Is105)
                            FormKv(6, 3000);
                    }
                    if (vMesKv[7])
                    {
                        if (sd.Aug == Deduct218.Is104)
                            FormKv(7, 500);
                        else if (sd.Aug == Deduct218.Is105)
                            FormKv(7, 3000);
                    }
                    if (vMesKv[8])
                    {
                        if (sd.Sep == Deduct218.Is104)
                            FormKv(8, 500);
                        else if (sd.Sep == Deduct218.Is105)
                            FormKv(8, 3000);
                    }
                    // October through December land in SumST_kv4.
                    if (vMesKv[9])
                    {
                        if (sd.Oct == Deduct218.Is104)
                            FormKv(9, 500);
                        else if (sd.Oct == Deduct218.Is105)
                            FormKv(9, 3000);
                    }
                    if (vMesKv[10])
                    {
                        if (sd.Nov == Deduct218.Is104)
                            FormKv(10, 500);
                        else if (sd.Nov == Deduct218.Is105)
                            FormKv(10, 3000);
                    }
                    if (vMesKv[11])
                    {
                        if (sd.Dec == Deduct218.Is104)
                            FormKv(11, 500);
                        else if (sd.Dec == Deduct218.Is105)
                            FormKv(11, 3000);
                    }
                    break;
            }
            // Running net income from January that sets the cutoff for child amounts. The month in
            // which the running total first exceeds 350000, and every later month, lose their vMes
            // flag, so child deductions stop with that month itself excluded. Example: 100000 a
            // month gives running totals of 100000, 200000, 300000 and then 400000 in April (index
            // 3), so vMes[3..11] are cleared and children count only for January to March.
            decimal period = default;
            // Records the index of the month just added, which marks where clearing starts once
            // the limit is passed.
            int countMes = 0;
            for (int j = 0; j < 12; j++)
            {
                period += vMesIncomeString[j];
                countMes = j;
                // The comparison is strict, so a running total of exactly 350000 keeps the month.
                // Negative months lower the running total and can push the cutoff later. Only vMes
                // is cleared here, and the fixed amounts already added stay. Child amounts need
                // vMes, so the quarters lose the cut months' child amounts as well.
                if (period > 350000)
                {
                    // Clears the flags from the crossing month through December. The break then
                    // ends the summing, since every later flag is already false.
                    for (int o = countMes; o < 12; o++)
                    {
                        vMes[o] = false;
                    }
                    break;
                }
            }
            // Each child is handled independently, and amounts add up across children. Two
            // eligible children in the same month add two sets of amounts to the totals and to
            // that month's quarter.
            for (int j = 0; j < sd.ChildInfoList.Count; j++)
            {
                for (int index = 0; index < 12; index++)
                {
                    // Only months still flagged after the cutoff are considered. Since vMesKv is
                    // set only where vMes was, every quarter posting in this loop has a matching
                    // yearly amount.
                    if (vMes[index])
                    {
                        // One case per month. Every case applies the same logic using that month's
                        // own flags on the child: the IsXxx0 period flag, the IsXxx2 parent flag
                        // and the IsXxx disability flag.
                        switch (index)
                        {
                            // January. A child whose ChildPeriod is not Year counts only when
                            // IsJan0 is true, while a Year child counts in every month with
                            // income. The break leaves only the switch, so the loop goes on to the
                            // next month.
                            case 0:
                                if (sd.ChildInfoList[j].ChildPeriod != ChildPeriod.Year && !sd.ChildInfoList[j].IsJan0)
                                    break;
                                // Regular-parent test: ParentType Simple always passes, and Dif2
                                // passes only when IsJan2 is false for this month. Any other
                                // ParentType, or Dif2 with IsJan2 true, takes the else branch with
                                // doubled amounts.
                                if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsJan2))
                                {
                                    // FirstOrSecond gets 1400, and every other ChildNum value gets
                                    // 3000.
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenok += 1400;
                                        // The same amount also goes to the month's quarter, but
                                        // only when business status flagged the month.
                                        if (vMesKv[index])
                                            FormKv(index, 1400);
                                    }
                                    else
                                    {
                                        SumStVychRebenok += 3000;
                                        if (vMesKv[index])
                                            FormKv(index, 3000);
                                    }
                                }
                                else
                                {
                                    // Doubled base rates: 2800 for FirstOrSecond, 6000 for any
                                    // other ChildNum, both into SumStVychRebenokOdinRoditel.
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenokOdinRoditel += 2800;
                                        if (vMesKv[index])
                                            FormKv(index, 2800);
                                    }
                                    else
                                    {
                                        SumStVychRebenokOdinRoditel += 6000;
                                        if (vMesKv[index])
                                            FormKv(index, 6000);
                                    }
                                }
                                // The disability amount is added on top of the base child amount,
                                // not instead of it. It applies to ChildType Invalid in every
                                // counted month, or to ChildType Dif only in months whose IsJan
                                // flag is true. Example: a Simple parent, a FirstOrSecond child,
                                // ChildType Invalid and IsOpek false give 1400 + 12000 = 13400 for
                                // January.
                                if (sd.ChildInfoList[j].ChildType == ChildType.Invalid || (sd.ChildInfoList[j].ChildType == ChildType.Dif && sd.ChildInfoList[j].IsJan))
                                {
                                    // Repeats the base amount's parent test, so within one month
                                    // the base and disability amounts always come from the same
                                    // parent branch.
                                    if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsJan2))
                                    {
                                        // IsOpek halves the disability amount: 6000 instead of
                                        // 12000 in this branch, and 12000 instead of 24000 in the
                                        // other.
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalid += 6000;
                                            if (vMesKv[index])
                                                FormKv(index, 6000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                    }
                                    else
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (vMesKv[index])
                                                FormKv(index, 24000);
                                        }
                                    }
                                }
                                break;
                            // February, using IsFeb0, IsFeb2 and IsFeb. Example: a Dif2 child with
                            // IsFeb2 true, a ChildNum other than FirstOrSecond and ChildType
                            // neither Invalid nor Dif adds 6000 to SumStVychRebenokOdinRoditel for
                            // February and no disability amount.
                            case 1:
                                if (sd.ChildInfoList[j].ChildPeriod != ChildPeriod.Year && !sd.ChildInfoList[j].IsFeb0)
                                    break;
                                if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsFeb2))
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenok += 1400;
                                        if (vMesKv[index])
                                            FormKv(index, 1400);
                                    }
                                    else
                                    {
                                        SumStVychRebenok += 3000;
                                        if (vMesKv[index])
                                            FormKv(index, 3000);
                                    }
                                }
                                else
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenokOdinRoditel += 2800;
                                        if (vMesKv[index])
                                            FormKv(index, 2800);
                                    }
                                    else
                                    {
                                        SumStVychRebenokOdinRoditel += 6000;
                                        if (vMesKv[index])
                                            FormKv(index, 6000);
                                    }
                                }
                                if (sd.ChildInfoList[j].ChildType == ChildType.Invalid || (sd.ChildInfoList[j].ChildType == ChildType.Dif && sd.ChildInfoList[j].IsFeb))
                                {
                                    if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsFeb2))
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalid += 6000;
                                            if (vMesKv[index])
                                                FormKv(index, 6000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                    }
                                    else
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (vMesKv[index])
                                                FormKv(index, 24000);
                                        }
                                    }
                                }
                                break;
                            // March, using IsMar0, IsMar2 and IsMar; it is the last month whose
                            // amounts can reach SumST_kv1. Example: a child with ChildPeriod other
                            // than Year and IsMar0 false adds nothing for March, even when March
                            // has income.
                            case 2:
                                if (sd.ChildInfoList[j].ChildPeriod != ChildPeriod.Year && !sd.ChildInfoList[j].IsMar0)
                                    break;
                                if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsMar2))
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenok += 1400;
                                        if (vMesKv[index])
                                            FormKv(index, 1400);
                                    }
                                    else
                                    {
                                        SumStVychRebenok += 3000;
                                        if (vMesKv[index])
                                            FormKv(index, 3000);
                                    }
                                }
                                else
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenokOdinRoditel += 2800;
                                        if (vMesKv[index])
                                            FormKv(index, 2800);
                                    }
                                    else
                                    {
                                        SumStVychRebenokOdinRoditel += 6000;
                                        if (vMesKv[index])
                                            FormKv(index, 6000);
                                    }
                                }
                                if (sd.ChildInfoList[j].ChildType == ChildType.Invalid || (sd.ChildInfoList[j].ChildType == ChildType.Dif && sd.ChildInfoList[j].IsMar))
                                {
                                    if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsMar2))
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalid += 6000;
                                            if (vMesKv[index])
                                                FormKv(index, 6000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                    }
                                    else
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (vMesKv[index])
                                                FormKv(index, 24000);
                                        }
                                    }
                                }
                                break;
                            // April, using IsApr0, IsApr2 and IsApr; it is the first month feeding
                            // SumST_kv2. In the 100000-a-month cutoff example, this case is never
                            // reached, because vMes[3] was cleared.
                            case 3:
                                if (sd.ChildInfoList[j].ChildPeriod != ChildPeriod.Year && !sd.ChildInfoList[j].IsApr0)
                                    break;
                                if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsApr2))
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenok += 1400;
                                        if (vMesKv[index])
                                            FormKv(index, 1400);
                                    }
                                    else
                                    {
                                        SumStVychRebenok += 3000;
                                        if (vMesKv[index])
                                            FormKv(index, 3000);
                                    }
                                }
                                else
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenokOdinRoditel += 2800;
                                        if (vMesKv[index])
                                            FormKv(index, 2800);
                                    }
                                    else
                                    {
                                        SumStVychRebenokOdinRoditel += 6000;
                                        if (vMesKv[index])
                                            FormKv(index, 6000);
                                    }
                                }
                                if (sd.ChildInfoList[j].ChildType == ChildType.Invalid || (sd.ChildInfoList[j].ChildType == ChildType.Dif && sd.ChildInfoList[j].IsApr))
                                {
                                    if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsApr2))
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalid += 6000;
                                            if (vMesKv[index])
                                                FormKv(index, 6000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                    }
                                    else
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (vMesKv[index])
                                                FormKv(index, 24000);
                                        }
                                    }
                                }
                                break;
                            // May, using IsMay0, IsMay2 and IsMay. Example: a ChildType Dif child
                            // with IsMay false, a Simple parent and FirstOrSecond gets only the
                            // 1400 base amount for May.
                            case 4:
                                if (sd.ChildInfoList[j].ChildPeriod != ChildPeriod.Year && !sd.ChildInfoList[j].IsMay0)
                                    break;
                                if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsMay2))
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenok += 1400;
                                        if (vMesKv[index])
                                            FormKv(index, 1400);
                                    }
                                    else
                                    {
                                        SumStVychRebenok += 3000;
                                        if (vMesKv[index])
                                            FormKv(index, 3000);
                                    }
                                }
                                else
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenokOdinRoditel += 2800;
                                        if (vMesKv[index])
                                            FormKv(index, 2800);
                                    }
                                    else
                                    {
                                        SumStVychRebenokOdinRoditel += 6000;
                                        if (vMesKv[index])
                                            FormKv(index, 6000);
                                    }
                                }
                                if (sd.ChildInfoList[j].ChildType == ChildType.Invalid || (sd.ChildInfoList[j].ChildType == ChildType.Dif && sd.ChildInfoList[j].IsMay))
                                {
                                    if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsMay2))
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalid += 6000;
                                            if (vMesKv[index])
                                                FormKv(index, 6000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                    }
                                    else
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (vMesKv[index])
                                                FormKv(index, 24000);
                                        }
                                    }
                                }
                                break;
                            // June, using IsJun0, IsJun2 and IsJun; it is the last month feeding
                            // SumST_kv2. Example: a Dif2 parent with IsJun2 true, an Invalid child
                            // and IsOpek true add 2800 or 6000 base plus 12000 disability into the
                            // other-parent totals.
                            case 5:
                                if (sd.ChildInfoList[j].ChildPeriod != ChildPeriod.Year && !sd.ChildInfoList[j].IsJun0)
                                    break;
                                if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsJun2))
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenok += 1400;
                                        if (vMesKv[index])
                                            FormKv(index, 1400);
                                    }
                                    else
                                    {
                                        SumStVychRebenok += 3000;
                                        if (vMesKv[index])
                                            FormKv(index, 3000);
                                    }
                                }
                                else
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenokOdinRoditel += 2800;
                                        if (vMesKv[index])
                                            FormKv(index, 2800);
                                    }
                                    else
                                    {
                                        SumStVychRebenokOdinRoditel += 6000;
                                        if (vMesKv[index])
                                            FormKv(index, 6000);
                                    }
                                }
                                if (sd.ChildInfoList[j].ChildType == ChildType.Invalid || (sd.ChildInfoList[j].ChildType == ChildType.Dif && sd.ChildInfoList[j].IsJun))
                                {
                                    if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsJun2))
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalid += 6000;
                                            if (vMesKv[index])
                                                FormKv(index, 6000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                    }
                                    else
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (vMesKv[index])
                                                FormKv(index, 24000);
                                        }
                                    }
                                }
                                break;
                            // July, using IsJul0, IsJul2 and IsJul; it is the first month feeding
                            // SumST_kv3. Example: two Year children, both FirstOrSecond with a
                            // Simple parent and not disabled, add 2800 to SumStVychRebenok for
                            // July.
                            case 6:
                                if (sd.ChildInfoList[j].ChildPeriod != ChildPeriod.Year && !sd.ChildInfoList[j].IsJul0)
                                    break;
                                if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsJul2))
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenok += 1400;
                                        if (vMesKv[index])
                                            FormKv(index, 1400);
                                    }
                                    else
                                    {
                                        SumStVychRebenok += 3000;
                                        if (vMesKv[index])
                                            FormKv(index, 3000);
                                    }
                                }
                                else
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenokOdinRoditel += 2800;
                                        if (vMesKv[index])
                                            FormKv(index, 2800);
                                    }
                                    else
                                    {
                                        SumStVychRebenokOdinRoditel += 6000;
                                        if (vMesKv[index])
                                            FormKv(index, 6000);
                                    }
                                }
                                if (sd.ChildInfoList[j].ChildType == ChildType.Invalid || (sd.ChildInfoList[j].ChildType == ChildType.Dif && sd.ChildInfoList[j].IsJul))
                                {
                                    if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsJul2))
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalid += 6000;
                                            if (vMesKv[index])
                                                FormKv(index, 6000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                    }
                                    else
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (vMesKv[index])
                                                FormKv(index, 24000);
                                        }
                                    }
                                }
                                break;
                            // August, using IsAug0, IsAug2 and IsAug. Example: a non-Year child
                            // with IsAug0 true, ChildNum other than FirstOrSecond, a Simple parent
                            // and Invalid with IsOpek true adds 3000 base plus 6000 disability.
                            case 7:
                                if (sd.ChildInfoList[j].ChildPeriod != ChildPeriod.Year && !sd.ChildInfoList[j].IsAug0)
                                    break;
                                if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsAug2))
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenok += 1400;
                                        if (vMesKv[index])
                                            FormKv(index, 1400);
                                    }
                                    else
                                    {
                                        SumStVychRebenok += 3000;
                                        if (vMesKv[index])
                                            FormKv(index, 3000);
                                    }
                                }
                                else
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenokOdinRoditel += 2800;
                                        if (vMesKv[index])
                                            FormKv(index, 2800);
                                    }
                                    else
                                    {
                                        SumStVychRebenokOdinRoditel += 6000;
                                        if (vMesKv[index])
                                            FormKv(index, 6000);
                                    }
                                }
                                if (sd.ChildInfoList[j].ChildType == ChildType.Invalid || (sd.ChildInfoList[j].ChildType == ChildType.Dif && sd.ChildInfoList[j].IsAug))
                                {
                                    if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsAug2))
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalid += 6000;
                                            if (vMesKv[index])
                                                FormKv(index, 6000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                    }
                                    else
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (vMesKv[index])
                                                FormKv(index, 24000);
                                        }
                                    }
                                }
                                break;
                            // September, using IsSep0, IsSep2 and IsSep; it is the last month
                            // feeding SumST_kv3. If September is counted only through primary-work
                            // income, its child amounts reach the yearly totals but not SumST_kv3.
                            case 8:
                                if (sd.ChildInfoList[j].ChildPeriod != ChildPeriod.Year && !sd.ChildInfoList[j].IsSep0)
                                    break;
                                if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsSep2))
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenok += 1400;
                                        if (vMesKv[index])
                                            FormKv(index, 1400);
                                    }
                                    else
                                    {
                                        SumStVychRebenok += 3000;
                                        if (vMesKv[index])
                                            FormKv(index, 3000);
                                    }
                                }
                                else
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenokOdinRoditel += 2800;
                                        if (vMesKv[index])
                                            FormKv(index, 2800);
                                    }
                                    else
                                    {
                                        SumStVychRebenokOdinRoditel += 6000;
                                        if (vMesKv[index])
                                            FormKv(index, 6000);
                                    }
                                }
                                if (sd.ChildInfoList[j].ChildType == ChildType.Invalid || (sd.ChildInfoList[j].ChildType == ChildType.Dif && sd.ChildInfoList[j].IsSep))
                                {
                                    if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsSep2))
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalid += 6000;
                                            if (vMesKv[index])
                                                FormKv(index, 6000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                    }
                                    else
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (vMesKv[index])
                                                FormKv(index, 24000);
                                        }
                                    }
                                }
                                break;
                            // October, using IsOct0, IsOct2 and IsOct; it is the first month
                            // feeding SumST_kv4. Example: a Dif2 parent with IsOct2 false, a
                            // FirstOrSecond child and Dif with IsOct true, not IsOpek, add 1400
                            // plus 12000.
                            case 9:
                                if (sd.ChildInfoList[j].ChildPeriod != ChildPeriod.Year && !sd.ChildInfoList[j].IsOct0)
                                    break;
                                if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsOct2))
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenok += 1400;
                                        if (vMesKv[index])
                                            FormKv(index, 1400);
                                    }
                                    else
                                    {
                                        SumStVychRebenok += 3000;
                                        if (vMesKv[index])
                                            FormKv(index, 3000);
                                    }
                                }
                                else
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenokOdinRoditel += 2800;
                                        if (vMesKv[index])
                                            FormKv(index, 2800);
                                    }
                                    else
                                    {
                                        SumStVychRebenokOdinRoditel += 6000;
                                        if (vMesKv[index])
                                            FormKv(index, 6000);
                                    }
                                }
                                if (sd.ChildInfoList[j].ChildType == ChildType.Invalid || (sd.ChildInfoList[j].ChildType == ChildType.Dif && sd.ChildInfoList[j].IsOct))
                                {
                                    if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsOct2))
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalid += 6000;
                                            if (vMesKv[index])
                                                FormKv(index, 6000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                    }
                                    else
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (vMesKv[index])
                                                FormKv(index, 24000);
                                        }
                                    }
                                }
                                break;
                            // November, using IsNov0, IsNov2 and IsNov. Example: a Dif2 parent
                            // with IsNov2 true, FirstOrSecond, Invalid and IsOpek false add 2800
                            // to SumStVychRebenokOdinRoditel and 24000 to
                            // SumStVychRebenokInvalidOdinRoditel.
                            case 10:
                                if (sd.ChildInfoList[j].ChildPeriod != ChildPeriod.Year && !sd.ChildInfoList[j].IsNov0)
                                    break;
                                if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsNov2))
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenok += 1400;
                                        if (vMesKv[index])
                                            FormKv(index, 1400);
                                    }
                                    else
                                    {
                                        SumStVychRebenok += 3000;
                                        if (vMesKv[index])
                                            FormKv(index, 3000);
                                    }
                                }
                                else
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenokOdinRoditel += 2800;
                                        if (vMesKv[index])
                                            FormKv(index, 2800);
                                    }
                                    else
                                    {
                                        SumStVychRebenokOdinRoditel += 6000;
                                        if (vMesKv[index])
                                            FormKv(index, 6000);
                                    }
                                }
                                if (sd.ChildInfoList[j].ChildType == ChildType.Invalid || (sd.ChildInfoList[j].ChildType == ChildType.Dif && sd.ChildInfoList[j].IsNov))
                                {
                                    if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsNov2))
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalid += 6000;
                                            if (vMesKv[index])
                                                FormKv(index, 6000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                    }
                                    else
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (vMesKv[index])
                                                FormKv(index, 24000);
                                        }
                                    }
                                }
                                break;
                            // December, using IsDec0, IsDec2 and IsDec; it is the last month
                            // feeding SumST_kv4. A running total that passed 350000 in any earlier
                            // month has already cleared vMes[11], so this case then adds nothing.
                            case 11:
                                if (sd.ChildInfoList[j].ChildPeriod != ChildPeriod.Year && !sd.ChildInfoList[j].IsDec0)
                                    break;
                                if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsDec2))
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenok += 1400;
                                        if (vMesKv[index])
                                            FormKv(index, 1400);
                                    }
                                    else
                                    {
                                        SumStVychRebenok += 3000;
                                        if (vMesKv[index])
                                            FormKv(index, 3000);
                                    }
                                }
                                else
                                {
                                    if (sd.ChildInfoList[j].ChildNum == ChildNum.FirstOrSecond)
                                    {
                                        SumStVychRebenokOdinRoditel += 2800;
                                        if (vMesKv[index])
                                            FormKv(index, 2800);
                                    }
                                    else
                                    {
                                        SumStVychRebenokOdinRoditel += 6000;
                                        if (vMesKv[index])
                                            FormKv(index, 6000);
                                    }
                                }
                                if (sd.ChildInfoList[j].ChildType == ChildType.Invalid || (sd.ChildInfoList[j].ChildType == ChildType.Dif && sd.ChildInfoList[j].IsDec))
                                {
                                    if (sd.ChildInfoList[j].ParentType == ParentType.Simple || (sd.ChildInfoList[j].ParentType == ParentType.Dif2 && !sd.ChildInfoList[j].IsDec2))
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalid += 6000;
                                            if (vMesKv[index])
                                                FormKv(index, 6000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                    }
                                    else
                                    {
                                        if (sd.ChildInfoList[j].IsOpek)
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 12000;
                                            if (vMesKv[index])
                                                FormKv(index, 12000);
                                        }
                                        else
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (vMesKv[index])
                                                FormKv(index, 24000);
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            // Yearly net income summed over all 12 months from every counted source, ignoring the
            // cutoff that limited child amounts.
            for (int j = 0; j < 12; j++)
            {
                SumStWithLim += vMesIncomeString[j];
            }
            // A negative yearly total is floored to zero, so the cap that follows can never make
            // the result negative.
            SumStWithLim = Math.Max(decimal.Zero, SumStWithLim);
            // Caps the sum of the six deduction totals at that income; the quarter totals are left
            // uncapped. Example: 3500 fixed plus 4200 child deductions (7700) against an income of
            // 5000 give SumStWithLim = 5000, and against 9000 they give 7700.
            SumStWithLim = Math.Min(SumStandVych2_1 + SumStandVych2_2 + SumStVychRebenok + SumStVychRebenokOdinRoditel + SumStVychRebenokInvalid + SumStVychRebenokInvalidOdinRoditel, SumStWithLim);
        }
        /// <summary>
        /// Zeroes every output total and clears IsRecount. FormSvodSum calls it first because every
        /// total is accumulated with +=. The month arrays are local and freshly created on each
        /// call, so they need no reset here.
        /// </summary>
        private void Reset()
        {
            IsRecount = false;
            SumStandVych2_1 = decimal.Zero;
            SumStandVych2_2 = decimal.Zero;
            SumStVychRebenok = decimal.Zero;
            SumStVychRebenokOdinRoditel = decimal.Zero;
            SumStVychRebenokInvalid = decimal.Zero;
            SumStVychRebenokInvalidOdinRoditel = decimal.Zero;
            SumStWithLim = decimal.Zero;
            SumST_kv1 = decimal.Zero;
            SumST_kv2 = decimal.Zero;
            SumST_kv3 = decimal.Zero;
            SumST_kv4 = decimal.Zero;
        }
    }
}

/*
 * Aggregates deduction totals and splits withheld tax from income records into the public
 * properties of SvodSumPril4. MakeList clears every total and then reads the records in a fixed
 * order: each source's Income13, Income15 and IncomeOther lists, and finally the currency incomes.
 * The pair of income code and subtract code on each record decides which totals it feeds. While
 * reading the Income13 and Income15 lists, MakeList also notes whether codes 1010 and 3031
 * appeared, and uses this to divide that source's CorpIncomeTaxSum and CorpIncomeTaxSum15 between
 * N0_to_1 and N0_to_9. Caps and the derived totals S20, S110, S120, ToR2_10 and To_rasch_base_in_7
 * are applied only after every record has been read.
 */
using System;
using System.Collections.ObjectModel;
using InputClasses;

namespace LogicClasses;

/// <summary>
/// Totals annex 4 deductions from entered income records and splits company-withheld tax between
/// the N0_to_1 and N0_to_9 buckets. Every sum is rebuilt by MakeList.
/// </summary>
public class SvodSumPril4
{
    /// <summary>
    /// Receives a source's tax amount in two cases: the whole amount when only code 1010 income was
    /// seen, or the rounded pro-rata share when both 1010 and 3031 were seen and the 1010 sum is
    /// positive.
    /// </summary>
    public decimal N0_to_1 { get; set; }
    /// <summary>
    /// Receives the rest of a source's tax amount. This is the remainder after the pro-rata share,
    /// or the whole amount when only 3031 was seen or the 1010 sum was not positive.
    /// </summary>
    public decimal N0_to_9 { get; set; }
    public decimal S10 { get; set; }
    /// <summary>
    /// Set only at the end of MakeList. It is the combined total of N20_to_10 and N20_to_17, capped
    /// at 4000.
    /// </summary>
    public decimal S20 { get; set; }
    /// <summary>
    /// During the loops this collects 2721 deductions, and in IncomeOther also 2720 deductions.
    /// After the caps it holds only what is left of the 4000 limit once N20_to_17 is taken.
    /// </summary>
    public decimal N20_to_10 { get; set; }
    /// <summary>
    /// Collects 2720 deductions from Income13, Income15 and currency records. After the caps it
    /// keeps priority within the 4000 limit.
    /// </summary>
    public decimal N20_to_17 { get; set; }
    /// <summary>
    /// Collects 4800/620 deductions from IncomeOther and currency records only. It is one of the
    /// parts that make up S110.
    /// </summary>
    public decimal N110_to_25 { get; set; }
    public decimal S30 { get; set; }
    public decimal S40 { get; set; }
    public decimal S50 { get; set; }
    public decimal S60 { get; set; }
    public decimal S70 { get; set; }
    public decimal S80 { get; set; }
    public decimal S90 { get; set; }
    public decimal S100 { get; set; }
    /// <summary>
    /// While the loops run, S110 always grows by the same amount as one of N110_to_2, N110_to_10,
    /// N110_to_19 or N110_to_25. N110_to_14 and N110_to_15 are added at the end, so the final S110
    /// equals the sum of all six N110 totals.
    /// </summary>
    public decimal S110 { get; set; }
    public decimal N110_to_2 { get; set; }
    public decimal N110_to_10 { get; set; }
    /// <summary>
    /// N110_to_14 and N110_to_15 are filled only from Income13 records with codes 6014/914 and
    /// 6015/915.
    /// </summary>
    public decimal N110_to_14 { get; set; }
    public decimal N110_to_15 { get; set; }
    public decimal N110_to_19 { get; set; }

    /// <summary>
    /// Set last in MakeList, as ToR2_10 plus N20_to_17 plus N110_to_14.
    /// </summary>
    public decimal To_rasch_base_in_7 { get; set; }
    /// <summary>
    /// Built from the capped values of S10, N20_to_10, S30, S40, S50, S70, S90 and S100, plus the
    /// uncapped N110_to_10. S60, S80 and the other N110 parts are not included.
    /// </summary>
    public decimal ToR2_10 { get; set; }

    /// <summary>
    /// The grand total of S10 through S110, taken after the caps and after S110 has absorbed
    /// N110_to_14 and N110_to_15.
    /// </summary>
    public decimal S120 { get; set; }

    /// <summary>
    /// Clears the totals MakeList rebuilds.
    /// </summary>
    private void Reset()
    {
        N0_to_1 = 0; N0_to_9 = 0;
        S10 = 0; S20 = 0; N20_to_10 = 0; N20_to_17 = 0; S30 = 0;
        S40 = 0; S50 = 0; S60 = 0; S70 = 0; S80 = 0; S90 = 0;
        S100 = 0; S110 = 0; N110_to_2 = 0; N110_to_10 = 0; N110_to_14 = 0;
        N110_to_15 = 0; N110_to_19 = 0; N110_to_25 = 0; To_rasch_base_in_7 = 0;
        S120 = 0; ToR2_10 = 0;
    }

    /// <summary>
    /// Most coded records add Math.Min(SubtractSum, IncomeSum), so a deduction never counts for
    /// more than the income it is entered against. For example, income 3000 with a deduction of
    /// 4000 adds 3000. Codes 2790, 2799, 2650, 2651 and 2620 are different: they add the whole
    /// income amount.
    /// </summary>
    public void MakeList(ObservableCollection<SourseInfo> RFSourses, ObservableCollection<CurrencyIncome> curIncomes)
    {
        // These flags and sums cover one list of one source at a time. They are cleared after the
        // Income13 split and again after the Income15 split, so each list and each source starts
        // with no leftover state.
        bool isP = false, isCap = false;
        decimal sumP = 0, sumCap = 0, sumDiv;
        Reset();

        foreach (SourseInfo s in RFSourses)
        {
            // Income13 is the only list in which codes 6014 and 6015 are counted.
            foreach (Income13 t in s.Income13List)
            {
                switch (t.IncomeCod)
                {
                    case "2762":
                        if (t.SubtractCod == "508") S10 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2720":
                        if (t.SubtractCod == "501") N20_to_17 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2721":
                        if (t.SubtractCod == "501") N20_to_10 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2730":
                        if (t.SubtractCod == "502") S30 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2760":
                        if (t.SubtractCod == "503") S40 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2770":
                        if (t.SubtractCod == "504") S50 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2761":
                        if (t.SubtractCod == "506") S70 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "3011":
                        if (t.SubtractCod == "511") S80 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2763":
                        if (t.SubtractCod == "512") S90 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "1211":
                        if (t.SubtractCod == "510") S100 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "1010":
                        // Code 1010 rows only mark that the code is present and add their income
                        // to sumP. They add nothing to any deduction total.
                        isP = true;
                        sumP += t.IncomeSum;
                        break;
                    case "3031":
                        isCap = true;
                        // Adds the net amount, which can be negative when the deduction exceeds
                        // the income. A negative total is clamped to zero only when the tax is
                        // split.
                        sumCap += (t.IncomeSum - t.SubtractSum);
                        break;
                    case "2790":
                    case "2650":
                    case "2651":
                    case "2799":
                        // These codes add the full IncomeSum whatever the subtract code is.
                        S110 += t.IncomeSum;
                        N110_to_10 += t.IncomeSum;
                        break;
                    case "3010":
                        if (t.SubtractCod == "280")
                        {
                            S110 += Math.Min(t.SubtractSum, t.IncomeSum);
                            N110_to_2 += Math.Min(t.SubtractSum, t.IncomeSum);
                        }

                        break;
                    case "4800":
                        // continue here skips to the next record in the foreach, so a 4800 row
                        // with any subtract code other than 620 adds nothing.
                        if (t.SubtractCod != "620") continue;
                        S110 += Math.Min(t.SubtractSum, t.IncomeSum);
                        N110_to_10 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "6014":
                        if (t.SubtractCod == "914") N110_to_14 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "6015":
                        if (t.SubtractCod == "915") N110_to_15 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                }
            }
            // Splits this source's tax amount according to which of codes 1010 and 3031 appeared.
            // When neither appeared, the amount goes to neither N0 total.
            if (isP && isCap)
            {
                if (sumP > 0)
                {
                    // Without this clamp, a negative sumCap would make the denominator smaller
                    // than sumP. For example, sumP 100 and sumCap -50 would give twice the tax to
                    // N0_to_1. After clamping, sumDiv equals the whole tax.
                    if (sumCap < 0) sumCap = 0;
                    // Example: a tax of 101 with sumP 200 and sumCap 200 gives 50.5, which rounds
                    // away from zero to 51. N0_to_9 then gets 50. Because N0_to_9 takes tax minus
                    // sumDiv, the two shares always add up to the full tax.
                    sumDiv = Math.Round(s.CorpIncomeTaxSum*sumP/(sumP + sumCap), MidpointRounding.AwayFromZero);
                    N0_to_1 += sumDiv;
                    N0_to_9 += s.CorpIncomeTaxSum - sumDiv;
                }
                else
                {
                    // A 1010 sum that is zero or negative sends the whole amount to N0_to_9. Since
                    // sumP is positive and sumCap is non-negative whenever the division runs, the
                    // denominator can never be zero.
                    N0_to_9 += s.CorpIncomeTaxSum;
                }
            }
            else if (isP)
            {
                N0_to_1 += s.CorpIncomeTaxSum;
            }
            else if (isCap)
            {
                N0_to_9 += s.CorpIncomeTaxSum;
            }
            isP = false; isCap = false;
            sumP = 0; sumCap = 0; sumDiv=0;

            // Uses the same routing as Income13, except that codes 6014 and 6015 are not counted.
            // The split below divides CorpIncomeTaxSum15 instead.
            foreach (Income15 t in s.Income15List)
            {
                switch (t.IncomeCod)
                {
                    case "2762":
                        if (t.SubtractCod == "508") S10 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2720":
                        if (t.SubtractCod == "501") N20_to_17 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2721":
                        if (t.SubtractCod == "501") N20_to_10 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2730":
                        if (t.SubtractCod == "502") S30 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2760":
                        if (t.SubtractCod == "503") S40 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2770":
                        if (t.SubtractCod == "504") S50 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2761":
                        if (t.SubtractCod == "506") S70 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "3011":
                        if (t.SubtractCod == "511") S80 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2763":
                        if (t.SubtractCod == "512") S90 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "1211":
                        if (t.SubtractCod == "510") S100 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "1010":
                        isP = true;
                        sumP += t.IncomeSum;
                        break;
                    case "3031":
                        isCap = true;
                        sumCap += (t.IncomeSum - t.SubtractSum);
                        break;
                    case "2790":
                    case "2650":
                    case "2651":
                    case "2799":
                        S110 += t.IncomeSum;
                        N110_to_10 += t.IncomeSum;
                        break;
                    case "3010":
                        if (t.SubtractCod == "280")
                        {
                            S110 += Math.Min(t.SubtractSum, t.IncomeSum);
                            N110_to_2 += Math.Min(t.SubtractSum, t.IncomeSum);
                        }

                        break;
                    case "4800":
                        if (t.SubtractCod != "620") continue;
                        S110 += Math.Min(t.SubtractSum, t.IncomeSum);
                        N110_to_10 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                }
            }

            if (isP && isCap)
            {
                if (sumP > 0)
                {
                    if (sumCap < 0) sumCap = 0;
                    sumDiv = Math.Round(s.CorpIncomeTaxSum15 * sumP / (sumP + sumCap), MidpointRounding.AwayFromZero);
                    N0_to_1 += sumDiv;
                    N0_to_9 += s.CorpIncomeTaxSum15 - sumDiv;
                }
                else
                {
                    N0_to_9 += s.CorpIncomeTaxSum15;
                }
            }
            else if (isP)
            {
                N0_to_1 += s.CorpIncomeTaxSum15;
            }
            else if (isCap)
            {
                N0_to_9 += s.CorpIncomeTaxSum15;
            }
            // Clears the state so the next source's Income13 list starts fresh. IncomeOther
            // records never set these flags.
            isP = false; isCap = false;
            sumP = 0; sumCap = 0; sumDiv=0;

            // IncomeOther records take part in no tax split. Here 2720 and 2721 both go to
            // N20_to_10, 2740/505 feeds S60, 4800/620 goes to N110_to_25 instead of N110_to_10,
            // and 2620 adds its full income to S110 and N110_to_19.
            foreach (IncomeOther t in s.IncomeOtherList)
            {
                switch (t.IncomeCod)
                {
                    case "2762":
                        if (t.SubtractCod == "508") S10 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2720":
                    case "2721":
                        if (t.SubtractCod == "501") N20_to_10 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2730":
                        if (t.SubtractCod == "502") S30 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2760":
                        if (t.SubtractCod == "503") S40 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2770":
                        if (t.SubtractCod == "504") S50 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2740":
                        if (t.SubtractCod == "505") S60 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2761":
                        if (t.SubtractCod == "506") S70 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "3011":
                        if (t.SubtractCod == "511") S80 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2763":
                        if (t.SubtractCod == "512") S90 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "1211":
                        if (t.SubtractCod == "510") S100 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2790":
                    case "2799":
                    case "2650":
                    case "2651":
                        S110 += t.IncomeSum;
                        N110_to_10 += t.IncomeSum;
                        break;
                    case "3010":
                        if (t.SubtractCod == "280")
                        {
                            S110 += Math.Min(t.SubtractSum, t.IncomeSum);
                            N110_to_2 += Math.Min(t.SubtractSum, t.IncomeSum);
                        }

                        break;
                    case "4800":
                        if (t.SubtractCod != "620") continue;
                        S110 += Math.Min(t.SubtractSum, t.IncomeSum);
                        N110_to_25 += Math.Min(t.SubtractSum, t.IncomeSum);
                        break;
                    case "2620":
                        S110 += t.IncomeSum;
                        N110_to_19 += t.IncomeSum;
                        break;
                }
            }
        }
        
        // Currency records are compared against IncomeRoubleSum instead of IncomeSum, and they
        // take part in no tax split.
        foreach (CurrencyIncome c in curIncomes)
        {
            switch (c.IncomeCod)
            {
                case "2762":
                    if (c.SubtractCod == "508") S10 += Math.Min(c.SubtractSum, c.IncomeRoubleSum);
                    break;
                case "2720":
                    if (c.SubtractCod == "501") N20_to_17 += Math.Min(c.SubtractSum, c.IncomeRoubleSum);
                    break;
                case "2721":
                    if (c.SubtractCod == "501") N20_to_10 += Math.Min(c.SubtractSum, c.IncomeRoubleSum);
                    break;
                case "2730":
                    if (c.SubtractCod == "502") S30 += Math.Min(c.SubtractSum, c.IncomeRoubleSum);
                    break;
                case "2760":
                    if (c.SubtractCod == "503") S40 += Math.Min(c.SubtractSum, c.IncomeRoubleSum);
                    break;
                case "2770":
                    if (c.SubtractCod == "504") S50 += Math.Min(c.SubtractSum, c.IncomeRoubleSum);
                    break;
                case "2740":
                    if (c.SubtractCod == "505") S60 += Math.Min(c.SubtractSum, c.IncomeRoubleSum);
                    break;
                case "2761":
                    if (c.SubtractCod == "506") S70 += Math.Min(c.SubtractSum, c.IncomeRoubleSum);
                    break;
                case "3011":
                    if (c.SubtractCod == "511") S80 += Math.Min(c.SubtractSum, c.IncomeRoubleSum);
                    break;
                case "2763":
                    if (c.SubtractCod == "512") S90 += Math.Min(c.SubtractSum, c.IncomeRoubleSum);
                    break;
                case "1211":
                    if (c.SubtractCod == "510") S100 += Math.Min(c.SubtractSum, c.IncomeRoubleSum);
                    break;
                case "2790":
                case "2799":
                case "2650":
                case "2651":
                    // Unlike the other lists, currency records with these codes count only when
                    // they carry a subtract code other than "0" or an empty string. continue then
                    // moves on to the next currency record.
                    if (c.SubtractCod == "0" || c.SubtractCod == "") continue;
                    S110 += c.IncomeRoubleSum;
                    N110_to_10 += c.IncomeRoubleSum;
                    break;
                case "3010":
                    if (c.SubtractCod == "280") 
                    {
                        S110 += Math.Min(c.SubtractSum, c.IncomeRoubleSum);
                        N110_to_2 += Math.Min(c.SubtractSum, c.IncomeRoubleSum);
                    }

                    break;
                case "4800":
                    if (c.SubtractCod != "620") continue;
                    S110 += Math.Min(c.SubtractSum, c.IncomeRoubleSum);
                    N110_to_25 += Math.Min(c.SubtractSum, c.IncomeRoubleSum);
                    break;
            }
        }

        // Example: N20_to_17 = 3000 and N20_to_10 = 2000 give S20 = 4000, N20_to_17 = 3000 and
        // N20_to_10 = min(2000, 1000) = 1000. For non-negative sums the two parts therefore add up
        // to S20.
        S20 = Math.Min(4000, N20_to_10 + N20_to_17);
        N20_to_17 = Math.Min(4000, N20_to_17);
        N20_to_10 = Math.Min(N20_to_10, (4000 - N20_to_17));
        // Fixed caps apply to the summed totals: 4000 each for S30 to S90, and 12000 for S100. S10
        // and the N110 totals are not capped. The caps must come after all loops because they
        // limit the totals, not single records.
        if (S30 > 4000) S30 = 4000;
        if (S40 > 4000) S40 = 4000;
        if (S50 > 4000) S50 = 4000;
        if (S60 > 4000) S60 = 4000;
        if (S70 > 4000) S70 = 4000;
        if (S80 > 4000) S80 = 4000;
        if (S90 > 4000) S90 = 4000;
        if (S100 > 12000) S100 = 12000;
        // N110_to_14 and N110_to_15 are kept apart during the loops and are only folded into S110
        // here.
        S110 = S110 + N110_to_14 + N110_to_15;
        S120 = S10 + S20 + S30 + S40 + S50 + S60 + S70 + S80 + S90 + S100 + S110;

        // Must run after the caps so that ToR2_10 uses the limited values.
        ToR2_10 = S10 + N20_to_10 + S30 + S40 + S50 + S70 + S90 + S100 + N110_to_10;

        To_rasch_base_in_7 = ToR2_10 + N20_to_17 + N110_to_14;
    }

    /// <summary>
    /// Assigns fixed values to S10 through S110 and zeroes both N0 totals without reading any
    /// input. All other totals keep whatever values they already had.
    /// </summary>
    public void FakeList()
    {
        S100 = 1; S110 = 2; S10 = 3; S20 = 4; S30 = 5; S90 = 6;
        S40 = 7; S50 = 8; S60 = 9; S70 = 10; S80 = 11; N0_to_1 = 0;
        N0_to_9 = 0;
    }
}

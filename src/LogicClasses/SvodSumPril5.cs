/*
 * Fills the SvodSumPril5 totals from social and investment deduction data, the per-source
 * deduction lists and figures held in a SvodSum. MakeList clears everything first, then routes Uni
 * entries by TypePension and sums standard deduction codes into S10 through S60, with codes 320 to
 * 332 going into local sums. When svodSumE.IsRecount is set it takes recount figures from
 * svodSumE, and when isSimple is set it computes charity, education and other social totals. The
 * S181 to S200 chain depends on all of these and is computed last. The charity base reads
 * sv.svodSumPril4.S120, so that total must already be built when MakeList runs.
 */
using System;
using System.Collections.ObjectModel;
using InputClasses;

namespace LogicClasses;

public class SvodSumPril5
{
    /// <summary>
    /// Collects the SimplifiedReturnSum of every simplified Uni entry of types 1–4, 11 and 12, plus
    /// sd.SimplifiedReturnSum.
    /// </summary>
    public decimal S_Vozv = 0;
    public decimal S10 { get; set; }
    public decimal S20 { get; set; }
    public decimal S30 { get; set; }
    public decimal S40 { get; set; }
    public decimal S50 { get; set; }
    public decimal S60 { get; set; }
    public decimal S70 { get; set; }
    public decimal S80 { get; set; }
    public decimal S90 { get; set; }
    public decimal S90_25 { get; set; }
    public decimal S90_30 { get; set; }
    public decimal S100 { get; set; }
    public decimal S105 { get; set; }
    public decimal S110 { get; set; }
    public decimal S120 { get; set; }
    public decimal S130 { get; set; }
    public decimal S135 { get; set; }
    public decimal S140 { get; set; }
    public decimal S141 { get; set; }
    public decimal S150 { get; set; }
    public decimal S160 { get; set; }
    public decimal S161 { get; set; }
    public decimal S170 { get; set; }
    public decimal S171 { get; set; }
    public decimal S180 { get; set; }
    public decimal S181 { get; set; }
    public decimal S182 { get; set; }
    public decimal S190 { get; set; }
    public decimal S200 { get; set; }
    public decimal S210 { get; set; }
    public decimal S220 { get; set; }
    public decimal S230 { get; set; }
    public decimal S240 { get; set; }
    public decimal S250 { get; set; }
    public decimal S260 { get; set; }
    /// <summary>
    /// SumST_IP and SumST_FL are filled only on recount, as a split of svodSumE.SumStWithLim.
    /// Otherwise they stay zero.
    /// </summary>
    public decimal SumST_IP { get; set; }
    public decimal SumST_FL { get; set; }
    /// <summary>
    /// Sets each listed property to the number in its name without reading any input. The
    /// properties it does not list keep their values.
    /// </summary>
    public void FakeList()
    {
        S10 = 10;
        S20 = 20;
        S30 = 30;
        S40 = 40;
        S50 = 50;
        S60 = 60;
        S70 = 70;
        S80 = 80;
        S90 = 90;
        S100 = 100;
        S105 = 105;
        S110 = 110;
        S120 = 120;
        S130 = 130;
        S135 = 135;
        S140 = 140;
        S141 = 141;
        S150 = 150;
        S160 = 160;
        S170 = 170;
        S171 = 171;
        S180 = 180;
        S181 = 181;
        S190 = 190;
        S200 = 200;
        S210 = 210;
        S220 = 220;
        S230 = 230;
    }

    /// <summary>
    /// Clears every total and, only when svodSumE.IsRecount is set, fills the standard deduction
    /// figures. No deduction lists or social data are read.
    /// </summary>
    public void MakeList_For_NY(SvodSum sv)
    {
        Reset();
        if (sv.svodSumE.IsRecount)
        {
            S10 = sv.svodSumE.SumStandVych2_1;
            S20 = sv.svodSumE.SumStandVych2_2;
            S30 = sv.svodSumE.SumStVychRebenok;
            S40 = sv.svodSumE.SumStVychRebenokOdinRoditel;
            S50 = sv.svodSumE.SumStVychRebenokInvalid;
            S60 = sv.svodSumE.SumStVychRebenokInvalidOdinRoditel;
            S70 = 0;
            // S70 is zero on this path, so S80 is simply the sum of S10 through S60, and S200
            // repeats it.
            S80 = S10 + S20 + S30 + S40 + S50 + S60;
            SumST_IP = sv.svodSumE.SumST_kv1 + sv.svodSumE.SumST_kv2 + sv.svodSumE.SumST_kv3 + sv.svodSumE.SumST_kv4;
            S200 = S80;
        }

    }

    public void MakeList(SocialDeduct sd, ObservableCollection<SourseInfo> si, InvestmentDeduct iv, SvodSum sv, bool isSimple)
    {
        decimal sum320 = 0, sum321 = 0, sum323 = 0, sum324 = 0;
        decimal sum325 = 0, sum326 = 0, sum328 = 0, sum329 = 0, sum330 = 0, sum331 = 0, sum332 = 0;
        Reset();
        foreach (Uni v in sv.svodSumPril5_Dop.UniList)
        {
            // Any TypePension other than 1–4, 11 or 12 is ignored. Non-simplified entries of types
            // 1–3 add nothing.
            switch (v.TypePension)
            {
                case 1:
                case 2:
                case 3:
                    // Types 1–3 add DeductSum rather than Sum. Their S182 amount is added to
                    // sd.SimplifiedDeductSum later on.
                    if (v.IsSimplified) { S182 += v.DeductSum; S_Vozv += v.SimplifiedReturnSum; }
                    break;
                case 4:
                    if (v.IsSimplified)
                    {
                        S260 += v.Sum;
                        S_Vozv += v.SimplifiedReturnSum;
                    }
                    else S240 += v.Sum;

                    break;
                case 11:
                    if (v.IsSimplified)
                    {
                        S230 += v.Sum;
                        S_Vozv += v.SimplifiedReturnSum;
                    }
                    else S210 += v.Sum;
                    break;
                case 12:
                    if (v.IsSimplified)
                    {
                        S260 += v.Sum;
                        S_Vozv += v.SimplifiedReturnSum;
                    }
                    else S250 += v.Sum;
                    break;
            }
        }
        // S220 is set before the isSimple branch because that branch adds it to the charity base.
        S220 = iv.P2Return;
        foreach (SourseInfo v in si)
        {
            foreach(Deduct v1 in v.SSCDeductList)
            {
                switch (v1.SubtractCod)
                {
                    case "105":
                        S10 += v1.SubtractSum; break;
                    case "104":
                        S20 += v1.SubtractSum; break;
                    // Each pattern list groups several subtract codes into one total. Codes
                    // 320–332 go into local sums that are limited further down.
                    case "126" or "127" or "128" or "130" or "131" or "132":
                        S30 += v1.SubtractSum; break;
                    case "135" or "145" or "134" or "144" or "136" or "146" or "137" or "147" or "138" or "142" or "139" or "143":
                        S40 += v1.SubtractSum; break;
                    case "129" or "133":
                        S50 += v1.SubtractSum; break;
                    case "148" or "140" or "141" or "149":
                        S60 += v1.SubtractSum; break;
                    case "320":
                        sum320 += v1.SubtractSum; break;
                    case "321":
                        sum321 += v1.SubtractSum; break;
                    case "323":
                        sum323 += v1.SubtractSum; break;
                    case "324":
                        sum324 += v1.SubtractSum; break;
                    case "325":
                        sum325 += v1.SubtractSum; break;
                    case "326":
                        sum326 += v1.SubtractSum; break;
                    case "328":
                        sum328 += v1.SubtractSum; break;
                    case "329":
                        sum329 += v1.SubtractSum; break;
                    case "330":
                        sum330 += v1.SubtractSum; break;
                    case "331":
                        sum331 += v1.SubtractSum; break;
                    case "332":
                        sum332 += v1.SubtractSum; break;
                }
            }
        }
        // Caps S10 at 36000 and S20 at 6000 before S70 is built from them.
        S10 = S10 > 36000 ? 36000 : S10;
        S20 = S20 > 6000 ? 6000 : S20;
        // S70 is built from the capped deduction list totals before the recount branch overwrites
        // S10 through S60, so it keeps the list values and not the recount values.
        S70 = S10 + S20 + S30 + S40 + S50 + S60;

        if (sv.svodSumE.IsRecount)
        {
            S10 = sv.svodSumE.SumStandVych2_1;
            S20 = sv.svodSumE.SumStandVych2_2;
            S30 = sv.svodSumE.SumStVychRebenok;
            S40 = sv.svodSumE.SumStVychRebenokOdinRoditel;
            S50 = sv.svodSumE.SumStVychRebenokInvalid;
            S60 = sv.svodSumE.SumStVychRebenokInvalidOdinRoditel;
            // Example: SumStWithLim 10000, S70 3000 and SumST_IP 4000 give S80 = 7000 and SumST_FL
            // = 10000 - 4000 - 3000 = 3000. Both S80 and SumST_FL are floored at zero.
            if (S70 > sv.svodSumE.SumStWithLim) S70 = sv.svodSumE.SumStWithLim;
            S80 = sv.svodSumE.SumStWithLim - S70;
            if (S80 < 0) S80 = 0;
            SumST_IP = sv.svodSumE.SumST_kv1 + sv.svodSumE.SumST_kv2 + sv.svodSumE.SumST_kv3 + sv.svodSumE.SumST_kv4;
            if (SumST_IP > sv.svodSumE.SumStWithLim) SumST_IP = sv.svodSumE.SumStWithLim;

            SumST_FL = sv.svodSumE.SumStWithLim - SumST_IP;
            SumST_FL = SumST_FL - S70;
            if (SumST_FL < 0) SumST_FL = 0;
        }
        else
        {
            // These are already zero after Reset. They are restated here for the path without a
            // recount.
            SumST_IP = 0; SumST_FL = 0;
            S80 = 0;
        }

        if (isSimple)
        {
            // The charity base combines income totals from annexes 1 to 3 and S220, minus the
            // annex 4 deduction total S120.
            decimal sum = sv.svodSumPril1.Sum_For_Blag + sv.svodSumPril2.Sum_For_Blag + sv.svodSumPril3.SumDohItogo + S220 - sv.svodSumPril4.S120;
            // The base times 25 is rounded toward zero to a whole number, then divided by 100. For
            // example, a base of 1001.3 gives 25032.5, then 25032, then 250.32.
            S90_25 = Math.Min(sd.CharitySum, (Math.Round(sum*25, MidpointRounding.ToZero)) / 100);
            S90_30 = Math.Min(sd.Charity30Sum, (Math.Round(sum*30, MidpointRounding.ToZero)) / 100);
            // The two charity parts together may not exceed the 30% limit. Example: with a base of
            // 10000, CharitySum 2800 and Charity30Sum 1000, S90_25 = 2500 and S90_30 = 1000, but
            // S90 = min(3500, 3000) = 3000.
            S90 = Math.Min(S90_25 + S90_30, (Math.Round(sum*30, MidpointRounding.ToZero)) / 100);
            decimal sumvich;

            foreach (ChildEducationInfo v in sd.ChildEducation)
            {
                // Each child has a combined limit of 110000. The domestic amount is taken first,
                // and the foreign amount fills what is left. Example: RFSum 80000 and ForeignSum
                // 50000 add 80000 to S100 and 30000 to S105.
                sumvich = Math.Min(v.RFSum, 110000);
                S100 = S100 + sumvich;
                sumvich = Math.Min(v.ForeignSum, 110000 - sumvich);
                S105 = S105 + sumvich;
            }

            S110 = sd.ExpensiveMedicalSum;

            S120 = S90 + S100 + S110 + S105;

            S130 = sd.SelfEducationSum;
            S135 = sd.SelfEducationForeignSum;
            S140 = sd.MedicalSum;
            S141 = sd.MedicamentSum;
            S150 = sd.SimplePensionSum;
            S160 = sv.svodSumPril5_Dop.N80;
            S161 = sv.svodSumPril5_Dop.N70;
            S170 = sd.QualificationSum;
            S171 = sd.PhysicalAndWellnessSum;
            // The nine social amounts together are capped at 150000.
            S180 = Math.Min(150000, S130 + S135 + S140 + S141 + S150 + S160 + S161 + S170 + S171);
        }
        // Each coded sum is limited by its matching total and, for most codes, by 150000. When
        // isSimple is false, S100 through S180 stay zero, so codes tied to those totals contribute
        // nothing for non-negative amounts.
        sum320 = Math.Min(150000, Math.Min(S130 + S135, sum320));
        sum321 = Math.Min(S100, sum321);
        sum323 = Math.Min(150000, Math.Min(S141, sum323));
        sum324 = Math.Min(150000, Math.Min(S140, sum324));
        sum325 = Math.Min(150000, Math.Min(S150, sum325));
        sum326 = Math.Min(S110, sum326);
        sum330 = Math.Min(150000, Math.Min(sv.svodSumPril5_Dop.N330, sum330));
        sum331 = Math.Min(150000, Math.Min(sv.svodSumPril5_Dop.N331, sum331));
        sum332 = Math.Min(150000, Math.Min(sv.svodSumPril5_Dop.N332, sum332));
        sum328 = Math.Min(150000, Math.Min(sv.svodSumPril5_Dop.N70, sum328));
        sum329 = Math.Min(150000, Math.Min(S171, sum329));

        S181 = sum320 + sum321 + sum323 + sum324 + sum325 + sum326 + sum328 + sum329 + sum330 + sum331 + sum332;
        S182 = S182 + sd.SimplifiedDeductSum;
        S_Vozv = S_Vozv + sd.SimplifiedReturnSum;
        // S181 may not exceed S120 plus S180.
        if (S181 > S120 + S180) S181 = S120 + S180;
        // S200 adds the recount remainder S80, which is zero without a recount, to the result
        // S190.
        S190 = S120 + S180 - S181 - S182;
        S200 = S190 + S80;
    }


    /// <summary>
    /// Clears every total, including the field S_Vozv, so each MakeList call starts from zero
    /// instead of adding to the last result.
    /// </summary>
    private void Reset()
    {
        S10 = 0; S20 = 0; S30 = 0; S40 = 0; S50 = 0; S60 = 0;
        S70 = 0; S80 = 0; S90 = 0; S90_25 = 0; S90_30 = 0; S100 = 0; S105 = 0; S110 = 0; S120 = 0; S130 = 0;
        S135 = 0; S141= 0; S140 = 0; S150 = 0; S160 = 0; S161= 0; S170 = 0; S180 = 0; S171 = 0;
        S181 = 0; S182 = 0; S190 = 0; S200 = 0; S210 = 0; S220 = 0; S230 = 0; S240 = 0; 
        S250 = 0; S260 = 0; S_Vozv = 0; SumST_IP = 0; SumST_FL = 0;
    }
}

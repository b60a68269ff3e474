/*
 * Builds a set of summary sections from one input declaration and keeps the running pools those
 * sections share. MakeSvodSum resets the scalar pools, then fills the sections in a fixed order in
 * which later steps take earlier results as arguments. Many sections receive this object itself,
 * so they can read its other sections and its pools. The pools of undistributed amounts are
 * computed once from Pril5, Pril7 and the declaration, and the Make_ methods hand out parts of
 * them, subtracting each granted amount from what remains. FakeSum is a separate entry that calls
 * FakeList on a subset of the sections.
 */
namespace LogicClasses
{
    /// <summary>
    /// Section objects are created once in the constructor and reused by every MakeSvodSum call;
    /// Reset touches only the scalar properties, not the section objects.
    /// </summary>
    public class SvodSum
    {
        #region Свойства
        public SvodSumR1 svodSumR1;
        public SvodSumR1_P2 svodSumR1_P2;
        /// <summary>
        /// The twenty-five R2 fields are separate instances of one type, each filled in MakeSvodSum
        /// by its numbered FormSvodSumR2_First_N call and later its FormSvodSumR2_Second_N call;
        /// numbers 15, 16 and 20 are filled only for NeRez declarations.
        /// </summary>
        public SvodSumR2 svodSumR2_1;
        public SvodSumR2 svodSumR2_2;
        public SvodSumR2 svodSumR2_3;
        public SvodSumR2 svodSumR2_4;
        public SvodSumR2 svodSumR2_5;
        public SvodSumR2 svodSumR2_6;
        public SvodSumR2 svodSumR2_7;
        public SvodSumR2 svodSumR2_8;
        public SvodSumR2 svodSumR2_9;
        public SvodSumR2 svodSumR2_10;
        public SvodSumR2 svodSumR2_11;
        public SvodSumR2 svodSumR2_12;
        public SvodSumR2 svodSumR2_13;
        public SvodSumR2 svodSumR2_14;
        public SvodSumR2 svodSumR2_15;
        public SvodSumR2 svodSumR2_16;
        public SvodSumR2 svodSumR2_17;
        public SvodSumR2 svodSumR2_18;
        public SvodSumR2 svodSumR2_19;
        public SvodSumR2 svodSumR2_20;
        public SvodSumR2 svodSumR2_21;
        public SvodSumR2 svodSumR2_22;
        public SvodSumR2 svodSumR2_23;
        public SvodSumR2 svodSumR2_24;
        public SvodSumR2 svodSumR2_25;
        public SvodSumR1_Bank bank;


        public SvodSumPril1 svodSumPril1;
        public SvodSumPril1_Dop svodSumPril1_Dop;
        public SvodSumPril2 svodSumPril2;
        /// <summary>
        /// Same type as svodSumGPH_In below, but this one is filled from the source list by
        /// FormSvodSum, while the _In instance is filled from the currency income list by
        /// FormSvodSum_In.
        /// </summary>
        public SvodSumGPH svodSumGPH;
        public SvodSumGPH svodSumGPH_In;
        public SvodSumPril3 svodSumPril3;
        public SvodSumPril3_Dop svodSumPril3_Dop;
        public SvodSumPril4 svodSumPril4;
        public SvodSumE svodSumE;
        public SvodSumPril5 svodSumPril5;
        public SvodSumPril5_Dop svodSumPril5_Dop;
        public SvodSumPril6 svodSumPril6;
        public SvodSumPril7 svodSumPril7;
        public SvodSumPril8 svodSumPril8;
        public SvodSumI svodSumI;
        /// <summary>
        /// svodSumJ and svodSumJiis share one type; J is filled by FormSvodSum with svodSumI.Ub_6,
        /// and Jiis by FormSvodSumIIS with svodSumI.Ub_6is.
        /// </summary>
        public SvodSumJ svodSumJ;
        public SvodSumJ svodSumJiis;// IIS !
        #endregion
        /// <summary>
        /// Set to 5000000 by Reset and not changed anywhere else in this class.
        /// </summary>
        public decimal Base_13_ost { get; set; }

        /// <summary>
        /// Cleared to 0 by Reset; this class does not change it otherwise.
        /// </summary>
        public decimal SumFor13InPril2 { get; set; }
        /// <summary>
        /// Reset sets this to "00" before every build.
        /// </summary>
        public string BreakVid { get; set; }
        // Остаток сумм вычетов, не разнесенных по строкам Приложения 5
        public decimal Decl_Vych_ost { get; set; }
        /// <summary>
        /// Pool drawn down by Make_AgentV, computed in MakeSvodSum from Pril5.S181, Pril5.S70,
        /// Pril7.S120 and Pril7.S130.
        /// </summary>
        public decimal Agent_Vych_ost { get; set; }
        // Остаток сумм вычетов, не разнесенных по строкам Приложения 7
        public decimal Upr_Vych_ost { get; set; }
        /// <summary>
        /// Pool drawn down by Make_UprVozvr, computed from Pril5.S_Vozv plus the two simplified
        /// return sums of the construction deduct.
        /// </summary>
        public decimal Upr_Vozvr_ost { get; set; }


        /// <summary>
        /// Creating every section here means no section field is null before the first MakeSvodSum
        /// or FakeSum call.
        /// </summary>
        public SvodSum()
        {
            svodSumR1 = new SvodSumR1();
            svodSumR1_P2 = new SvodSumR1_P2();
            svodSumR2_1 = new SvodSumR2();
            svodSumR2_2 = new SvodSumR2();
            svodSumR2_3 = new SvodSumR2();
            svodSumR2_4 = new SvodSumR2();
            svodSumR2_5 = new SvodSumR2();
            svodSumR2_6 = new SvodSumR2();
            svodSumR2_7 = new SvodSumR2();
            svodSumR2_8 = new SvodSumR2();
            svodSumR2_9 = new SvodSumR2();
            svodSumR2_10 = new SvodSumR2();
            svodSumR2_11 = new SvodSumR2();
            svodSumR2_12 = new SvodSumR2();
            svodSumR2_13 = new SvodSumR2();
            svodSumR2_14 = new SvodSumR2();
            svodSumR2_15 = new SvodSumR2();
            svodSumR2_16 = new SvodSumR2();
            svodSumR2_17 = new SvodSumR2();
            svodSumR2_18 = new SvodSumR2();
            svodSumR2_19 = new SvodSumR2();
            svodSumR2_20 = new SvodSumR2();
            svodSumR2_21 = new SvodSumR2();
            svodSumR2_22 = new SvodSumR2();
            svodSumR2_23 = new SvodSumR2();
            svodSumR2_24 = new SvodSumR2();
            svodSumR2_25 = new SvodSumR2();

            svodSumPril1 = new SvodSumPril1();

            svodSumPril1_Dop = new SvodSumPril1_Dop();

            svodSumPril2 = new SvodSumPril2();
            svodSumPril3 = new SvodSumPril3();
            svodSumPril3_Dop = new SvodSumPril3_Dop();

            svodSumGPH = new SvodSumGPH();
            svodSumGPH_In = new SvodSumGPH();

            svodSumPril4 = new SvodSumPril4();
            svodSumE = new SvodSumE();
            svodSumPril5 = new SvodSumPril5();
            svodSumPril5_Dop = new SvodSumPril5_Dop();
            svodSumPril6 = new SvodSumPril6();
            svodSumPril7 = new SvodSumPril7();
            svodSumI = new SvodSumI();

            svodSumJ = new SvodSumJ();
            svodSumJiis = new SvodSumJ();

            svodSumPril8 = new SvodSumPril8();
            bank = new SvodSumR1_Bank();
        }
        public void FakeSum()
        {
            svodSumR1.FakeList();
            svodSumR1_P2.FakeList();
            bank.FakeList();
            // R2_10 is the only R2 section FakeSum touches, and the only FakeList call here that
            // takes an argument.
            svodSumR2_10.FakeList(10);
            svodSumPril1.FakeList();
            svodSumPril1_Dop.FakeList();
            svodSumPril2.FakeList();
            svodSumPril3.FakeList();
            svodSumPril3_Dop.FakeList();
            svodSumGPH.FakeList();
            svodSumGPH_In.FakeList();
            svodSumPril4.FakeList();

            svodSumPril5.FakeList();
            svodSumPril5_Dop.FakeList();
            svodSumPril6.FakeList();
            svodSumPril7.FakeList();
            svodSumPril8.FakeList();

        }

        /// <summary>
        /// Two branches: a NextYear declaration gets only the business, standard deduct, Pril5,
        /// R2_7, Pril3_Dop, R1_P2 and bank steps, and every other type runs the full sequence,
        /// whose order matters because later calls consume fields of sections built earlier.
        /// </summary>
        public void MakeSvodSum(InputClasses.DeclarationClass decl)
        {
            // Must run first so pool values left from a previous call do not leak into this build.
            Reset();
            
            if (decl.DeclType != InputClasses.TypeDeclEnum.NextYear)
            {
                // The second argument is true only for Simple declarations.
                svodSumPril1.MakeList(decl.SourseInfoList, decl.DeclType == InputClasses.TypeDeclEnum.Simple);
                svodSumPril1_Dop.FormSvodSum(decl.SourseInfoList);

                svodSumPril3.MakeList(decl.Business);

                svodSumPril4.MakeList(decl.SourseInfoList, decl.CurrencyIncomeList);
                svodSumGPH.FormSvodSum(decl.SourseInfoList);
                svodSumGPH_In.FormSvodSum_In(decl.CurrencyIncomeList);

                svodSumPril6.MakeList(decl.SourseInfoList, decl.CurrencyIncomeList);
                // svodSumI has to be built before J and Jiis, which take its Ub_6 and Ub_6is, and
                // Pril8 comes after all three because it receives them.
                svodSumI.FormSvodSum(decl.SourseInfoList, decl.InvestmentDeduct, decl.PastYearSecurities);
                svodSumJ.FormSvodSum(decl.SourseInfoList, decl.CurrencyIncomeList, svodSumI.Ub_6, decl.InvestmentDeduct, decl.PastYearSecurities);
                svodSumJiis.FormSvodSumIIS(decl.SourseInfoList, decl.CurrencyIncomeList, svodSumI.Ub_6is, decl.InvestmentDeduct);
                svodSumPril8.MakeList(svodSumI, svodSumJ, svodSumJiis);
                //----------------------------------
                svodSumPril2.MakeList_Step1(decl.CurrencyIncomeList);
                svodSumE.FormSvodSum(decl.SourseInfoList, decl.Business, decl.StandartDeduct, decl.IsStandartDeducts);
                // Pril5_Dop and Pril7 are filled only for Simple declarations, while Pril5 below
                // receives the Simple flag instead of being skipped.
                if (decl.DeclType == InputClasses.TypeDeclEnum.Simple)
                {
                    svodSumPril5_Dop.MakeList(decl.InvestmentDeduct,
                        decl.SocialDeduct, decl.LongTermDeduct);
                }
                svodSumPril5.MakeList(decl.SocialDeduct, decl.SourseInfoList,
                    decl.InvestmentDeduct, this,
                    decl.DeclType == InputClasses.TypeDeclEnum.Simple);
                if (decl.DeclType == InputClasses.TypeDeclEnum.Simple)
                {
                    svodSumPril7.MakeList(decl.ConstructionDeduct, decl.SourseInfoList, this);
                }
                // The pools are summed only after Pril5 and Pril7 are built, because they read
                // those sections' S fields.
                Decl_Vych_ost = svodSumPril5.S190 + svodSumPril5.S210 + svodSumPril5.S240 + svodSumPril5.S250 + svodSumPril7.S150 + svodSumPril7.S160;
                Agent_Vych_ost = svodSumPril5.S181 + svodSumPril5.S70 + svodSumPril7.S120 + svodSumPril7.S130;
                Upr_Vych_ost = svodSumPril5.S230 + svodSumPril7.S121 + svodSumPril7.S131 + svodSumPril5.S260 + svodSumPril5.S182;
                Upr_Vozvr_ost = svodSumPril5.S_Vozv + decl.ConstructionDeduct.SimplifiedReturnSum + decl.ConstructionDeduct.SimplifiedCreditReturnSum;
                // First pass over R2 sections; each call gets this object, so a section can read
                // sections filled earlier in the pass and draw on the pools.
                svodSumR2_5.FormSvodSumR2_First_5(this);
                svodSumR2_6.FormSvodSumR2_First_6(this);
                svodSumR2_7.FormSvodSumR2_First_7(this, decl.DeclType);
                // Needs R2_7.N4, so it must follow the first pass of R2_7.
                svodSumPril3_Dop.FormSvodSum(svodSumPril3, decl.DeclType, svodSumE, svodSumR2_7.N4);
                // SumST_FL is added only now, so R2_5 to R2_7 and Pril3_Dop see the declared pool
                // without it, while R2_8 onward see it included.
                Decl_Vych_ost = Decl_Vych_ost + svodSumPril5.SumST_FL;
                svodSumR2_8.FormSvodSumR2_First_8(this);

                svodSumR2_9.FormSvodSumR2_First_9(this);
                // Sections 16 and 15 are filled only for NeRez declarations, and before 14.
                if (decl.DeclType == InputClasses.TypeDeclEnum.NeRez)
                {
                    svodSumR2_16.FormSvodSumR2_First_16(this);
                    svodSumR2_15.FormSvodSumR2_First_15(this);
                }
                // From here the first pass runs 14 down to 10, then 18, 17, then 4 down to 1, then
                // 19 up to 25.
                svodSumR2_14.FormSvodSumR2_First_14(this);
                svodSumR2_13.FormSvodSumR2_First_13(this);
                svodSumR2_12.FormSvodSumR2_First_12(this);
                svodSumR2_11.FormSvodSumR2_First_11(this);
                svodSumR2_10.FormSvodSumR2_First_10(this);
                svodSumR2_18.FormSvodSumR2_First_18(this);
                svodSumR2_17.FormSvodSumR2_First_17(this);
                svodSumR2_4.FormSvodSumR2_First_4(this);
                svodSumR2_3.FormSvodSumR2_First_3(this);
                svodSumR2_2.FormSvodSumR2_First_2(this);
                svodSumR2_1.FormSvodSumR2_First_1(this);
                svodSumR2_19.FormSvodSumR2_First_19(this);
                if (decl.DeclType == InputClasses.TypeDeclEnum.NeRez)
                    svodSumR2_20.FormSvodSumR2_First_20(this);
                svodSumR2_21.FormSvodSumR2_First_21(this);
                svodSumR2_22.FormSvodSumR2_First_22(this);
                svodSumR2_23.FormSvodSumR2_First_23(this);
                svodSumR2_24.FormSvodSumR2_First_24(this);
                svodSumR2_25.FormSvodSumR2_First_25(this);
                // Pril2 is finished in two steps: Step1 ran before the R2 passes, and Step2 runs
                // after every first-pass R2 call because it receives this object.
                svodSumPril2.MakeList_Step2(this);

                //-------------------------------------------------
                svodSumR2_5.FormSvodSumR2_Second_5(this);
                svodSumR2_6.FormSvodSumR2_Second_6(this);
                // Unlike its neighbours, R2_7's second pass takes only the business data, not this
                // object.
                svodSumR2_7.FormSvodSumR2_Second_7(decl.Business);
                svodSumR2_8.FormSvodSumR2_Second_8(this);
                svodSumR2_9.FormSvodSumR2_Second_9(this);
                if (decl.DeclType == InputClasses.TypeDeclEnum.NeRez)
                {
                    // Sections 16 and 10 are the only second-pass calls given the fixed payment
                    // sum.
                    svodSumR2_16.FormSvodSumR2_Second_16(this, decl.FixedPaymentSum);
                    svodSumR2_15.FormSvodSumR2_Second_15(this);
                }
                svodSumR2_14.FormSvodSumR2_Second_14(this);
                svodSumR2_13.FormSvodSumR2_Second_13(this);
                svodSumR2_12.FormSvodSumR2_Second_12(this);
                svodSumR2_11.FormSvodSumR2_Second_11(this);
                svodSumR2_10.FormSvodSumR2_Second_10(this, decl.FixedPaymentSum);
                svodSumR2_18.FormSvodSumR2_Second_18(this);
                svodSumR2_17.FormSvodSumR2_Second_17(this);
                svodSumR2_4.FormSvodSumR2_Second_4(this);
                svodSumR2_3.FormSvodSumR2_Second_3(this);
                svodSumR2_2.FormSvodSumR2_Second_2(this);
                svodSumR2_1.FormSvodSumR2_Second_1(this);
                svodSumR2_19.FormSvodSumR2_Second_19(this);

                if (decl.DeclType == InputClasses.TypeDeclEnum.NeRez)
                    svodSumR2_20.FormSvodSumR2_Second_20(this);
                svodSumR2_21.FormSvodSumR2_Second_21(this);
                svodSumR2_22.FormSvodSumR2_Second_22(this);
                svodSumR2_23.FormSvodSumR2_Second_23(this);
                svodSumR2_24.FormSvodSumR2_Second_24(this);
                // R2_25's second pass also receives a flag that is true only for Simple
                // declarations.
                svodSumR2_25.FormSvodSumR2_Second_25(this, decl.DeclType == InputClasses.TypeDeclEnum.Simple);
                //-----------------------------------------------------
                svodSumR1_P2.MakeList(decl, svodSumPril3_Dop);
                // svodSumR1 is built after both R2 passes, and bank after it because bank receives
                // svodSumR1.
                svodSumR1.MakeList(decl, this);
                bank.MakeList(decl, svodSumR1);

            }
            else
            {
                // Декларация пустая, но надо что-то заполнить
                svodSumPril3.MakeList(decl.Business);

                // In the NextYear branch the standard deduct section gets null in place of the
                // source list.
                svodSumE.FormSvodSum(null, decl.Business, decl.StandartDeduct, decl.IsStandartDeducts);

                // The deduction pools are not computed in this branch and keep their Reset zeros,
                // so any Make_ call during it returns 0.
                svodSumPril5.MakeList_For_NY(this);
                svodSumR2_7.FormSvodSumR2_First_7(this, decl.DeclType);
                svodSumR2_7.FormSvodSumR2_Second_7(decl.Business);
                svodSumPril3_Dop.FormSvodSum(svodSumPril3, decl.DeclType, svodSumE, svodSumR2_7.N4);
                // svodSumR1 is passed to bank here without being rebuilt in this call.
                svodSumR1_P2.MakeList(decl, svodSumPril3_Dop);
                bank.MakeList(decl, svodSumR1);
            }
        }
        /// <summary>
        /// Restores the scalar starting values used by one build; section objects keep their
        /// contents until their own build methods run again.
        /// </summary>
        private void Reset()
        {
            BreakVid = "00";
            SumFor13InPril2 = 0;
            Base_13_ost = 5000000m;
            Decl_Vych_ost = 0;
            Agent_Vych_ost = 0;
            Upr_Vych_ost = 0;
            Upr_Vozvr_ost = 0;
        }
        /// <summary>
        /// Grants min(sum, pool) from the agent pool and subtracts it; for example pool 100 and sum
        /// 30 returns 30 and leaves 70, then sum 150 returns 70 and leaves 0, and a zero pool or
        /// non-positive sum returns 0 without change.
        /// </summary>
        public decimal Make_AgentV(decimal sum)
        {
            decimal res = 0;
            if (Agent_Vych_ost == 0) return res;
            if (sum <= 0) return res;
            if (Agent_Vych_ost >= sum)
            {
                Agent_Vych_ost = Agent_Vych_ost - sum;
                return (sum);
            }
            else
            {
                res = Agent_Vych_ost;
                Agent_Vych_ost = 0;
                return res;
            }
        }
        /// <summary>
        /// Same scheme as Make_AgentV over the declared pool: pool 50 and sum 80 returns 50 and
        /// empties the pool.
        /// </summary>
        public decimal Make_DeclV(decimal sum)
        {
            decimal res = 0;
            if (Decl_Vych_ost == 0) return res;
            if (sum <= 0) return res;
            if (Decl_Vych_ost >= sum)
            {
                Decl_Vych_ost = Decl_Vych_ost - sum;
                return sum;
            }
            else
            {
                res = Decl_Vych_ost;
                Decl_Vych_ost = 0;
                return res;
            }
        }
        /// <summary>
        /// Caps the request by lim before drawing from the pool, so the result is min(sum, lim,
        /// pool); for example pool 500, sum 300, lim 200 returns 200 and leaves 300, and a zero
        /// pool, a non-positive lim or a non-positive sum returns 0.
        /// </summary>
        public decimal Make_UprV(decimal sum, decimal lim)
        {
            decimal s1 = sum;
            if (Upr_Vych_ost == 0) return 0;
            if (lim <= 0) return 0;
            if (s1 <= 0) return 0;
            // Equal sum and lim take this branch too, which changes nothing since s1 already
            // equals lim.
            if (s1 >= lim) s1 = lim;
            if (Upr_Vych_ost >= s1)
            {
                Upr_Vych_ost = Upr_Vych_ost - s1;
                return s1;
            }
            else
            {
                s1 = Upr_Vych_ost;
                Upr_Vych_ost = 0;
                return s1;
            }
        }
        /// <summary>
        /// Same rule as Make_UprV applied to the return pool: pool 120, sum 300, lim 200 caps the
        /// request to 200, then returns the 120 left and empties the pool.
        /// </summary>
        public decimal Make_UprVozvr(decimal sum, decimal lim)
        {
            decimal s1 = sum;
            if (Upr_Vozvr_ost == 0) return 0;
            if (lim <= 0) return 0;
            if (s1 <= 0) return 0;
            if (s1 >= lim) s1 = lim;
            if (Upr_Vozvr_ost >= s1)
            {
                Upr_Vozvr_ost = Upr_Vozvr_ost - s1;
                return s1;
            }
            // Reached only when the pool is smaller than the capped request, so the whole
            // remainder is handed out.
            s1 = Upr_Vozvr_ost;
            Upr_Vozvr_ost = 0;
            return s1;
        }

    }
}

using System;
using InputClasses;
using System.Collections.ObjectModel;

namespace LogicClasses
{
    /// <summary>
    /// Класс-свод для таблицы "Расходы на новое строительство или приобретение жилья(до налогового периода 2008)" (Приложение 7)
    /// </summary>
    public class SvodSumPril7
    {
        #region props
        public decimal S100; //Остаток вычета, перенесённый с предыдущих лет (по расходам на новое строительство или приобретение жилья) (год получения вычета - 2008 и позже)
        public decimal S110; //Остаток вычета, перенесённый с предыдущих лет (по суммам процентов по целевым займам (кредитам) на новое строительство или приобретения жилья) (год получения вычета - 2008 и позже)
        public decimal S120; //Имущественный налоговый вычет, установленный пунктом 1 статьи 220 Кодекса – на новое строительство или приобретение жилья
        public decimal S121; //Имущественный налоговый вычет, установленный п.7 статьи 220 Кодекса – на новое строительство или приобретение жилья
        public decimal S130; //Имущественный налоговый вычет, установленный пунктом 1 статьи 220 Кодекса – по суммам процентов по целевым займам (кредитам) на новое строительство или приобретения жилья
        public decimal S131; //Имущественный налоговый вычет, установленный п.7 статьи 220 Кодекса – по суммам процентов по целевым займам (кредитам) на новое строительство или приобретения жилья
        /// <summary>
        /// Общая сумма доходов для вычета фактических расходов (абз. 1 стр. 020 прил.1, абз. 1 стр. 001 прил.2, Итого стр. 020 Прил.3, Итого стр. 170 Прил.5)    
        /// </summary>
        public decimal S140;
        /// <summary>
        /// Скорректированная сумма доходов для вычета фактических расходов (абз. 3 стр. 001 Прил.2, Итого стр. 020 Прил. 3, Итого стр. 170 Прил. 5)    
        /// </summary>
        public decimal S140_Corrected;
        public decimal S150; //Максимально возможная сумма в вычета по расходам на новое строительство или приобретение жилья
        public decimal S160; //Максимально возможная сумма вычета по суммам процентов по целевым займам 
        /// <summary>
        /// Остаток вычета, перенесённый на следующие налоговые периоды (по расходам на новое строительство или приобретение жилья)
        /// </summary>
        public decimal S170;
        /// <summary>
        /// Остаток вычета, перенесённый на следующие налоговые периоды (по суммам процентов по целевым займам (кредитам))
        /// </summary>
        public decimal S180;
        #endregion
        public SvodSumPril7(){}
        public void FakeList()
        {
            S100 = 1;
            S110 = 2;
            S120 = 3;
            S121 = 4;
            S130 = 5;
            S131 = 6;
            S140 = 7;
            S150 = 8;
            S160 = 9;
            S170 = 10;
            S180 = 11;
        }
        public void MakeList(ConstructionDeduct cd, ObservableCollection<SourseInfo> RFSourses, SvodSum sv)
        {
            // With no objects, the method returns after Reset, so every line is zero.
            Reset();
            if (cd.ConstructionObjectsQuantity <= 0) return;

            // The cap multiplier is in millions. It defaults to 2 and drops to 1 only when the
            // relevant date is before 2008.
            int cap = 2;
            decimal shareRate = 1;
            decimal fullPriceSum = 0;
            decimal fullCreditSum = 0;

            S100 = cd.LastYearsSum;
            S110 = cd.LastYearsCreditSum;

            #region sostav_do_2008
            // When there are three or more objects, cap and share stay at 2 and 1 and no date is
            // checked.
            if (cd.ConstructionObjectsQuantity > 1)
            {
                if (cd.ConstructionObjectsQuantity > 2) //>= 3-х объектов
                {
                    cap = 2;
                    shareRate = 1;
                }
                else if (cd.ConstructionObjectsList[0].PriceSum > 0 && cd.ConstructionObjectsList[1].PriceSum > 0)
                    //2 объекта с ценой
                {
                    shareRate = 1;
                }
                else //2 объекта, но один имеющаяся недвижимоcть (без цены)
                {
                    // Picks the object that has no price, meaning the property already owned. Its
                    // date and share decide the cap and the share rate.
                    int owned = (cd.ConstructionObjectsList[0].PriceSum > 0 ? 0 : 1);
                    if (cd.ConstructionObjectsList[owned].IsInvestment)
                    {
                        if (cd.ConstructionObjectsList[owned].ActDate.Year < 2008) cap = 1;
                        if (cd.ConstructionObjectsList[owned].ActDate.Year < 2014) //до 2014 доля расчитывается
                        {
                            // A zero denominator is replaced by 1 so the division never throws.
                            // The share then equals the numerator itself.
                            int localzn = (cd.ConstructionObjectsList[owned].ShareDenominator == 0) ? 1 : cd.ConstructionObjectsList[owned].ShareDenominator;
                            shareRate = (decimal)cd.ConstructionObjectsList[owned].ShareNumerator / (decimal)localzn;
                            // Marks the object so the share is printed. This changes the caller's
                            // object as a side effect.
                            cd.ConstructionObjectsList[owned].IsPrintDolya = true;
                        }
                    }
                    else
                    {
                        if (cd.ConstructionObjectsList[owned].RegRightDate.Year < 2008) cap = 1;
                        if (cd.ConstructionObjectsList[owned].RegRightDate.Year < 2014) //до 2014 доля расчитывается
                        {
                            int localzn = (cd.ConstructionObjectsList[owned].ShareDenominator == 0) ? 1 : cd.ConstructionObjectsList[owned].ShareDenominator;
                            shareRate = (decimal)cd.ConstructionObjectsList[owned].ShareNumerator / (decimal)localzn;
                            cd.ConstructionObjectsList[owned].IsPrintDolya = true;
                        }
                    }
                }
            }
            else //один объект
            {
                if (cd.ConstructionObjectsList[0].IsInvestment)
                {
                    if (cd.ConstructionObjectsList[0].ActDate.Year < 2008) cap = 1;
                    if (cd.ConstructionObjectsList[0].ActDate.Year < 2014) //до 2014 доля расчитывается
                    {
                        int localzn = (cd.ConstructionObjectsList[0].ShareDenominator == 0) ? 1 : cd.ConstructionObjectsList[0].ShareDenominator;
                        shareRate = (decimal)cd.ConstructionObjectsList[0].ShareNumerator / (decimal)localzn;
                        cd.ConstructionObjectsList[0].IsPrintDolya = true;
                    }
                }
                else
                {
                    if (cd.ConstructionObjectsList[0].RegRightDate.Year < 2008) cap = 1;
                    if (cd.ConstructionObjectsList[0].RegRightDate.Year < 2014) //до 2014 доля расчитывается
                    {
                        int localzn = (cd.ConstructionObjectsList[0].ShareDenominator == 0) ? 1 : cd.ConstructionObjectsList[0].ShareDenominator;
                        shareRate = (decimal)cd.ConstructionObjectsList[0].ShareNumerator / (decimal)localzn;
                        cd.ConstructionObjectsList[0].IsPrintDolya = true;
                    }
                }
            }

            //Итог цен за все объекты
            foreach (var item in cd.ConstructionObjectsList)
            {
                fullPriceSum += item.PriceSum;
                fullCreditSum += item.CreditSum;
            }
            //Ограничение в виде 2млн(до 2008) с учетом доли
            if (fullPriceSum > cap * 1_000_000 * shareRate)
                fullPriceSum = cap * 1_000_000 * shareRate;
            fullPriceSum = Math.Round(fullPriceSum, 2, MidpointRounding.AwayFromZero);
            #endregion

            #region sostav_posle_2008
            var leftLimit = fullPriceSum;
            //Перевод с учётом ограничений общей цены за все объекты на каждый объект для печати
            for (int k = 0; k < cd.ConstructionObjectsQuantity; k++)
            {
                // Splits the capped total across objects in list order for printing. For example,
                // a limit of 2,000,000 over prices of 1,500,000 and 800,000 gives 1,500,000 and
                // 500,000.
                cd.ConstructionObjectsList[k].PrintPriceSum = Math.Min(leftLimit, cd.ConstructionObjectsList[k].PriceSum);
                leftLimit = Math.Max(0, leftLimit - cd.ConstructionObjectsList[k].PriceSum);
            }
            //Округление fullPriceSum
            fullPriceSum = Math.Round(fullPriceSum, 2, MidpointRounding.AwayFromZero);
            #endregion

            #region Извлечение НВ
            foreach (var rf in RFSourses)
            {
                foreach (var item in rf.SSCDeductList)
                {
                    switch (item.SubtractCod)
                    {
                        case "311": //новое строительство (приобретение жилья)
                            S120 += item.SubtractSum;
                            break;
                        case "312": //новое строительство (приобретение жилья) по процентам
                            S130 += item.SubtractSum;
                            break;
                    }
                }
            }
            S121 = cd.SimplifiedDeductSum;
            S131 = cd.SimplifiedCreditDeductSum;

            // The base starts from income totals in the other summaries, so those summaries must
            // already be built, including svodSumPril6.N160.
            S140 = sv.svodSumPril1.Sum_For_Vych + sv.svodSumPril2.Sum_For_Vych +
            sv.svodSumPril3.SumDohItogo + sv.svodSumPril5.S220;
            // Every deduction already claimed elsewhere, plus this sheet's S120/S130/S121/S131, is
            // subtracted. That is why the deduction sources above must be summed before this step.
            S140 -= sv.svodSumPril3.SumRashItogo + sv.svodSumGPH.N150 + sv.svodSumGPH_In.N150 + sv.svodSumPril4.To_rasch_base_in_7 + sv.svodSumPril6.N160 +
                sv.svodSumPril5.S70 + sv.svodSumPril5.S181 + sv.svodSumPril5.S182 + sv.svodSumPril5.S200 + sv.svodSumPril5.S210 + sv.svodSumPril5.S230 + sv.svodSumPril5.S240 + sv.svodSumPril5.S250 + sv.svodSumPril5.S260 + S120 + S130 + S121 + S131;
            S140 = S140 < 0 ? 0 : S140;

            // Differs from S140 only in using Real_Sum_For_Vych from Pril2, and is then limited so
            // it never exceeds S140.
            S140_Corrected = sv.svodSumPril1.Sum_For_Vych + sv.svodSumPril2.Real_Sum_For_Vych +
            sv.svodSumPril3.SumDohItogo + sv.svodSumPril5.S220;
            S140_Corrected -= sv.svodSumPril3.SumRashItogo + sv.svodSumGPH.N150 + sv.svodSumGPH_In.N150 + sv.svodSumPril4.To_rasch_base_in_7 + sv.svodSumPril6.N160 +
                sv.svodSumPril5.S70 + sv.svodSumPril5.S181 + sv.svodSumPril5.S182 + sv.svodSumPril5.S200 + sv.svodSumPril5.S210 + sv.svodSumPril5.S230 + sv.svodSumPril5.S240 + sv.svodSumPril5.S250 + sv.svodSumPril5.S260 + S120 + S130 + S121 + S131;
            S140_Corrected = S140_Corrected < 0 ? 0 : S140_Corrected;
            S140_Corrected = S140_Corrected > S140 ? S140 : S140_Corrected;

            // The remaining home-purchase deduction after earlier-year and current claims, clamped
            // at zero.
            S150 = fullPriceSum - S100 - S120 - S121;
            S150 = S150 < 0 ? 0 : S150;
            S160 = fullCreditSum - S110 - S130 - S131;
            S160 = S160 < 0 ? 0 : S160;
            // The purchase deduction takes priority over the income base. Interest gets only what
            // is left. For example, a base of 300,000 with S150 of 250,000 and S160 of 100,000
            // leaves S160 at 50,000.
            S150 = S150 > S140_Corrected ? S140_Corrected : S150;
            if (S150 + S160 > S140_Corrected)
                S160 = S140_Corrected - S150;


            // The carry-forward is what stays unused after this year's S150. It is clamped at zero
            // like S150, and S180 is handled the same way for credit.
            S170 = fullPriceSum - S100 - S120 - S121 - S150;
            S170 = S170 < 0 ? 0 : S170;
            S180 = fullCreditSum - S110 - S130 - S131 - S160;
            S180 = S180 < 0 ? 0 : S180;
            #endregion
        }
        private void Reset()
        {
            S100 = 0;
            S110 = 0;
            S120 = 0;
            S121 = 0;
            S130 = 0;
            S131 = 0;
            S140 = 0;
            S140_Corrected = 0;
            S150 = 0;
            S160 = 0;
            S170 = 0;
            S180 = 0;
        }
    }
}

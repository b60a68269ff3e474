/*
 * Builds the summary totals for the declaration sheets from the program's income input.
 * SvodSumPril2 takes currency incomes in two passes. MakeList_Step1 turns each income into a
 * bmPril2Rec and totals the rouble amounts per income kind. MakeList_Step2 then uses a SvodSum to
 * settle the pending rates, computes the tax calculated in Russia and the creditable tax for each
 * record, and totals the credit per kind. SvodSumPril3 totals business income and expenses per
 * quarter. SvodSumPril3_Dop turns those quarterly totals into cumulative figures and the tax on
 * them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LogicClasses
{
    /// <summary>
    /// Holds the per-income records and their totals by S31_VidDoh. MakeList_Step1 must run before
    /// MakeList_Step2, because Step2 reads the records and the Order and Proc values that Step1
    /// stores.
    /// </summary>
    public class SvodSumPril2
    {
        /// <summary>
        /// Rouble income totals keyed by S31_VidDoh: Sum_V1 collects kind "01", Sum_V10 collects
        /// kind "10", and so on. They are filled only by MakeList_Step1.
        /// </summary>
        public decimal Sum_V1 { get; set; }
        public decimal Sum_V2 { get; set; }
        public decimal Sum_V3 { get; set; }
        public decimal Sum_V4 { get; set; }
        public decimal Sum_V5 { get; set; }
        public decimal Sum_V6 { get; set; }
        public decimal Sum_V8 { get; set; }
        public decimal Sum_V9 { get; set; }
        public decimal Sum_V10 { get; set; }
        public decimal Sum_V11 { get; set; }
        public decimal Sum_V12 { get; set; }
        public decimal Sum_V13 { get; set; }
        public decimal Sum_V17 { get; set; }
        public decimal Sum_V18 { get; set; }
        public decimal Sum_V19 { get; set; }
        public decimal Sum_V21 { get; set; }
        public decimal Sum_V22 { get; set; }
        public decimal Sum_V24 { get; set; }
        public decimal Sum_V25 { get; set; }

        //выисление рассчетной суммы
        public decimal Isch_V25 { get; set; }
        //Вычет из 3НДФЛ 
        public decimal Osv_V10 { get; set; }
        //Вычет из 3НДФЛ
        public decimal Osv_V1 { get; set; }
        //сумма облагаемых(зачислить в погашение) по видам дохода
        public decimal Zach_V1 { get; set; }
        public decimal Zach_V2 { get; set; }
        public decimal Zach_V3 { get; set; }
        public decimal Zach_V4 { get; set; }
        public decimal Zach_V5 { get; set; }
        public decimal Zach_V6 { get; set; }
        public decimal Zach_V8 { get; set; }
        public decimal Zach_V9 { get; set; }
        public decimal Zach_V10 { get; set; }
        public decimal Zach_V11 { get; set; }
        public decimal Zach_V12 { get; set; }
        public decimal Zach_V13 { get; set; }
        public decimal Zach_V17 { get; set; }
        public decimal Zach_V18 { get; set; }
        public decimal Zach_V19 { get; set; }
        public decimal Zach_V21 { get; set; }
        public decimal Zach_V22 { get; set; }
        public decimal Zach_V24 { get; set; }
        public decimal Zach_V25 { get; set; }

        /// <summary>
        /// Totals of N_to_7, kept only for kinds 08 to 13, 17 and 18 and filled by MakeList_Step1.
        /// Only the 08, 10 to 13, 17 and 18 totals feed Real_Sum_For_Vych.
        /// </summary>
        public decimal To_7_V8 { get; set; }
        public decimal To_7_V9 { get; set; }
        public decimal To_7_V10 { get; set; }
        public decimal To_7_V11 { get; set; }
        public decimal To_7_V12 { get; set; }
        public decimal To_7_V13 { get; set; }
        public decimal To_7_V17 { get; set; }
        public decimal To_7_V18 { get; set; }


        //нужно для сравнения со вторым разделом
        public decimal Sum_For_Vych { get; set; }
        /// <summary>
        /// Set at the end of MakeList_Step1 as the sum of all nineteen Sum_V totals.
        /// </summary>
        public decimal Sum_For_Blag { get; set; }
        //для вывода, расчет 13% с облагаемых сумм по видам дохода V8,V10,V11,V12,V13,V17,V18
        public decimal Real_Sum_For_Vych { get; set; }


        /// <summary>
        /// Records appended by MakeList_Step1 and FakeList. Nothing in this class clears the list,
        /// so it keeps growing with each call.
        /// </summary>
        public List<bmPril2Rec> SpisDoh { get; set; }

        public SvodSumPril2()
        {
            SpisDoh = new List<bmPril2Rec>();
            Reset();
        }

        /// <summary>
        /// Converts each currency income into a record, stores it in SpisDoh, and then adds the
        /// records into the per-kind totals. Reset runs only in the constructor, so calling this
        /// twice on one instance adds the same income again and doubles both the list and the
        /// totals.
        /// </summary>
        public void MakeList_Step1(ObservableCollection<InputClasses.CurrencyIncome> curIncomes)
        {
            // Used only to gross up the paid tax when N_to_7 is computed below.
            decimal st = 0.13M;
            

            foreach (InputClasses.CurrencyIncome ci in curIncomes) //все расчеты по курсам внутри выполнили
            {
                bmPril2Rec item = new bmPril2Rec();
                //С10_ОКСМ
                item.S10_OKSM = ci.CountryCode1;
                //С11_ОКСМ
                item.S11_OKSM = ci.CountryCode2;
                //С20_НаимИстВыпл
                item.S20_NaimIstVypl = ci.SourseName;
                //С30_КодВал
                item.S30_KodCur = ci.CurrencyCode;
                //С31_КодДоход
                item.KodDoh = ci.IncomeCod;
                // S31_VidDoh has to be assigned before the next call, because
                // SetOrderAndProcToItem reads it to pick Order and Proc.
                item.S31_VidDoh =Common_Func.KodToVid(ci.IncomeCod);
                // Gives kinds that Order ranks the placeholder rate 777, which MakeList_Step2
                // resolves later, and gives several unranked kinds a fixed rate straight away.
                SetOrderAndProcToItem(ref item);
                //С32_НомерРКИК
                item.S32_KIKNum = ci.KIKNum.Replace(" ", "-");
                //Д40_ДатаПолуч
                item.D40_DatePoluch = ci.IncomeGetDate;
                //С41_Ставка
                if (item.S31_VidDoh == "25")
                {
                    item.Proc = ci.TaxRate * 0.01M;
                    item.S41_Stavka = ci.TaxRate.ToString();
                }
                //N50_Курс1
                if (ci.CurrencyUnits != 0)
                {
                    item.N50_Kurs1 = ci.CurrencyExchange / ci.CurrencyUnits;
                }
                //N60_СуммаДохВал
                item.N60_SumDohCur = ci.IncomeSum;
                //N70_СуммаДохРубл
                item.N70_SumDohRubl = ci.IncomeRoubleSum;
                //N80_ДохОсвоб
                //S90_ВидОсвоб, S90_ШифрОсвоб  1-92, 2-115, 3-232
                switch (ci.IncomeCod)
                {
                    case "1001":
                        item.N80_DohOsvob = ci.IncomeRoubleSum;
                        item.S90_VidOsvob = "1";
                        break;
                    case "1002":
                        item.N80_DohOsvob = ci.IncomeRoubleSum;
                        item.S90_VidOsvob = "2";
                        break;
                    case "1014":
                        item.N80_DohOsvob = ci.IncomeRoubleSum;
                        item.S90_VidOsvob = "3";
                        break;
                    case "1004":
                        item.N80_DohOsvob = ci.IncomeRoubleSum;
                        item.S90_VidOsvob = "4";
                        break;
                }
                //N100_ТипКИК
                item.N100_KIKIncomeType = ci.KIKIncomeType;
                // Each of the three handled enum values maps to an output code. Any other value
                // leaves S100_KIKIncomeType unchanged.
                switch (item.N100_KIKIncomeType)
                {
                    case InputClasses.KIKIncomeTypeEnum.NotUse:
                        item.S100_KIKIncomeType = String.Empty;
                        break;
                    case InputClasses.KIKIncomeTypeEnum.FinReport:
                        item.S100_KIKIncomeType = "1";
                        break;
                    case InputClasses.KIKIncomeTypeEnum.RFOrgRules:
                        item.S100_KIKIncomeType = "2";
                        break;
                }
                //Д110_ДатаУплНал
                item.D110_DateUplNal = ci.HoldDate;
                //N120_Курс2
                if (ci.CurrencyUnitsHoldDate != 0)
                {
                    item.N120_Kurs2 = ci.CurrencyExchangeHoldDate / ci.CurrencyUnitsHoldDate;
                }
                //N130_СуммНалВал
                item.N130_SumNalCur = ci.TaxCurrencySum;
                //N140_СуммНалРубл
                item.N140_SumNalRubl = ci.TaxRoubleSum;

                //специальный для расчета исчисленного налога в РФ
                item.SumVych = Math.Min(ci.SubtractSum, ci.IncomeRoubleSum);
                item.KodVych = ci.SubtractCod;
                //N150_СуммНалИсчислКИКРФ
                item.N150_SumNalIschislKIKRF = ci.TaxKIKHoldRF;
                //по 455082
                //Сумма В для расчета Блага
                if (Math.Round(item.N140_SumNalRubl)==0)
                {
                    //Если исчисленный налог 0
                    item.N_to_7 = item.N70_SumDohRubl;
                }
                else
                {
                    // Grosses the paid tax up at 13% to kopecks and subtracts the result from the
                    // income, with a floor of 0. For example, N70 = 10000 and N140 = 650 give 650
                    // * 100 / 0.13 = 500000, which divided by 100 is 5000, so N_to_7 is 5000.
                    item.N_to_7 = Math.Max(0, item.N70_SumDohRubl - Math.Round(item.N140_SumNalRubl * 100 / st, MidpointRounding.AwayFromZero) / 100);
                }

                SpisDoh.Add(item);
            }

            //суммируем по видам доходов
            foreach (bmPril2Rec item in SpisDoh)
            {
                switch (item.S31_VidDoh)
                {
                    case "01":
                        Sum_V1 += item.N70_SumDohRubl;
                        Osv_V1 += item.N80_DohOsvob;
                        break;
                    case "02":
                        Sum_V2 += item.N70_SumDohRubl;
                        break;
                    case "03":
                        Sum_V3 += item.N70_SumDohRubl;
                        break;
                    case "04":
                        Sum_V4 += item.N70_SumDohRubl;
                        break;
                    case "05":
                        Sum_V5 += item.N70_SumDohRubl;
                        break;
                    case "06":
                        Sum_V6 += item.N70_SumDohRubl;
                        break;
                    case "19":
                        Sum_V19 += item.N70_SumDohRubl;
                        break;
                    case "21":
                        Sum_V21 += item.N70_SumDohRubl;
                        break;
                    case "22":
                        Sum_V22 += item.N70_SumDohRubl;
                        break;
                    case "24":
                        Sum_V24 += item.N70_SumDohRubl;
                        break;
                    case "25":
                        Sum_V25 += item.N70_SumDohRubl;
                        break;
                    case "08":
                        Sum_V8 += item.N70_SumDohRubl;
                        To_7_V8 += item.N_to_7;
                        break;
                    case "09":
                        Sum_V9 += item.N70_SumDohRubl;
                        To_7_V9 += item.N_to_7;
                        break;
                    case "10":
                        Sum_V10 += item.N70_SumDohRubl;
                        Osv_V10 += item.N80_DohOsvob;
                        To_7_V10 += item.N_to_7;
                        break;
                    case "11":
                        Sum_V11 += item.N70_SumDohRubl;
                        To_7_V11 += item.N_to_7;
                        break;
                    case "12":
                        Sum_V12 += item.N70_SumDohRubl;
                        To_7_V12 += item.N_to_7;
                        break;
                    case "13":
                        Sum_V13 += item.N70_SumDohRubl;
                        To_7_V13 += item.N_to_7;
                        break;
                    case "17":
                        Sum_V17 += item.N70_SumDohRubl;
                        To_7_V17 += item.N_to_7;
                        break;
                    case "18":
                        Sum_V18 += item.N70_SumDohRubl;
                        To_7_V18 += item.N_to_7;
                        break;
                }
            }

            //13%
            Real_Sum_For_Vych = To_7_V8 + To_7_V10 + To_7_V11 + To_7_V12 + To_7_V13 + To_7_V17 + To_7_V18;
            Sum_For_Vych = Sum_V8 + Sum_V10 + Sum_V11 + Sum_V12 + Sum_V13 + Sum_V17 + Sum_V18;

            Sum_For_Blag = Sum_V1 + Sum_V2 + Sum_V3 + Sum_V4 + Sum_V5 + Sum_V6 + Sum_V8 + Sum_V9 + Sum_V10 + Sum_V11 + Sum_V12
                + Sum_V13 + Sum_V17 + Sum_V18 + Sum_V19 + Sum_V21 + Sum_V22 + Sum_V24 + Sum_V25;
        }

        /// <summary>
        /// Resolves each placeholder rate of 777 against the break kind and the 13% budget taken
        /// from sv. It then computes the calculated tax and the creditable tax for every record and
        /// adds the credit into the Zach totals. A rate is rewritten only while it still equals
        /// 777, so a second call keeps the rates from the first call and adds the credits again.
        /// </summary>
        public void MakeList_Step2(SvodSum sv)
        {
            // An Order value of 100 comes from kind "00" and means there is no break. Any unknown
            // BreakVid gives 99.
            int Break = Order(sv.BreakVid);
            decimal Sum_For_Calc = sv.SumFor13InPril2;        
            // OrderBy is stable and runs from the lowest Order up. Records that share the break's
            // Order therefore spend Sum_For_Calc in the order they were added to SpisDoh.
            foreach (bmPril2Rec item in SpisDoh.OrderBy(r => r.Order))
            {
                if (Break == 100) //нет разрыва
                {
                    if (item.Proc == 777) // 13 нет 15
                        item.Proc = 0.13M;
                }
                else if (Break > item.Order) // 13%
                {
                    if (item.Proc == 777)
                        item.Proc = 0.13M;
                }
                else if (Break < item.Order)  //есть вид до разрыва
                {
                    if (item.Proc == 777)
                        item.Proc = 0.15M;
                }
                else if (Break == item.Order)
                {
                    // The record at the break uses the remaining 13% budget. For example, with a
                    // taxable base cur of 1000 and a budget of 400, the rate becomes (600 * 0.15 +
                    // 400 * 0.13) / 1000 = 0.142 and the budget drops to 0. Later records at the
                    // same Order then get 15%.
                    if (item.Proc == 777)
                    {
                        decimal cur = Math.Max(0, item.N70_SumDohRubl - item.N80_DohOsvob - item.SumVych);
                        if (cur <= Sum_For_Calc)
                        {
                            Sum_For_Calc -= cur;
                            item.Proc = 0.13M;
                        }
                        else if (Sum_For_Calc == 0)
                        {
                            item.Proc = 0.15M;
                        }
                        else
                        {
                            item.Proc = ((cur - Sum_For_Calc) * 0.15M + Sum_For_Calc * 0.13M) / cur;
                            Sum_For_Calc = 0;
                        }

                    }

                }
                //N160_СуммНалИсчислРФ
                //с учетом скидки
                item.N160_SumNalIschislRF = Math.Round(Math.Max(0, item.N70_SumDohRubl - item.N80_DohOsvob - item.SumVych) * item.Proc, MidpointRounding.AwayFromZero);

                //по 446 решению
                if (item.KodDoh == "1003")
                {
                    // For this income code the calculated tax is overwritten with a fixed amount,
                    // whatever the computed value was.
                    item.N160_SumNalIschislRF = 5000000;
                }

                //N170_СуммНалПодлЗачету
                item.N170_SumNalPodlZach = Math.Round(Math.Min(item.N140_SumNalRubl + item.N150_SumNalIschislKIKRF,
                    item.N160_SumNalIschislRF), MidpointRounding.AwayFromZero);

                //сумма зачет
                switch (item.S31_VidDoh)
                {
                    case "01":
                        Zach_V1 += item.N170_SumNalPodlZach;
                        break;
                    case "02":
                        Zach_V2 += item.N170_SumNalPodlZach;
                        break;
                    case "03":
                        Zach_V3 += item.N170_SumNalPodlZach;
                        break;
                    case "04":
                        Zach_V4 += item.N170_SumNalPodlZach;
                        break;
                    case "05":
                        Zach_V5 += item.N170_SumNalPodlZach;
                        break;
                    case "06":
                        Zach_V6 += item.N170_SumNalPodlZach;
                        break;
                    case "08":
                        Zach_V8 += item.N170_SumNalPodlZach;
                        break;
                    case "09":
                        Zach_V9 += item.N170_SumNalPodlZach;
                        break;
                    case "10":
                        Zach_V10 += item.N170_SumNalPodlZach;
                        break;
                    case "11":
                        Zach_V11 += item.N170_SumNalPodlZach;
                        break;
                    case "12":
                        Zach_V12 += item.N170_SumNalPodlZach;
                        break;
                    case "13":
                        Zach_V13 += item.N170_SumNalPodlZach;
                        break;
                    case "17":
                        Zach_V17 += item.N170_SumNalPodlZach;
                        break;
                    case "18":
                        Zach_V18 += item.N170_SumNalPodlZach;
                        break;
                    case "19":
                        Zach_V19 += item.N170_SumNalPodlZach;
                        break;
                    case "21":
                        Zach_V21 += item.N170_SumNalPodlZach;
                        break;
                    case "22":
                        Zach_V22 += item.N170_SumNalPodlZach;
                        break;
                    case "24":
                        Zach_V24 += item.N170_SumNalPodlZach;
                        break;
                    case "25":
                        Zach_V25 += item.N170_SumNalPodlZach;
                        // Only kind 25 also totals its calculated tax, in addition to its credit.
                        Isch_V25 += item.N160_SumNalIschislRF;
                        break;
                }
            }

        }

        /// <summary>
        /// Sets every decimal total of the class to zero. SpisDoh is left untouched, and the only
        /// caller is the constructor.
        /// </summary>
        private void Reset()
        {
            //s31
            Sum_V1 = 0;
            Sum_V2 = 0;
            Sum_For_Blag = 0;
            Sum_For_Vych = 0;
            Real_Sum_For_Vych = 0;

            Sum_V10 = 0;
            Sum_V11 = 0;
            Sum_V12 = 0;
            Sum_V13 = 0;
            Sum_V17 = 0;
            Sum_V18 = 0;

            Sum_V19 = 0;
            Sum_V21 = 0;
            Sum_V22 = 0;
            Sum_V24 = 0;
            Sum_V25 = 0;
            Sum_V3 = 0;
            Sum_V4 = 0;
            Sum_V5 = 0;
            Sum_V6 = 0;
            Sum_V8 = 0;
            Sum_V9 = 0;

            Isch_V25 = 0;
            Osv_V1 = 0;
            Osv_V10 = 0;

            Zach_V1 = 0;
            Zach_V2 = 0;
            Zach_V3 = 0;
            Zach_V4 = 0;
            Zach_V5 = 0;
            Zach_V6 = 0;
            Zach_V8 = 0;
            Zach_V9 = 0;

            Zach_V10 = 0;
            Zach_V11 = 0;
            Zach_V12 = 0;
            Zach_V13 = 0;
            Zach_V17 = 0;
            Zach_V18 = 0;

            Zach_V19 = 0;
            Zach_V21 = 0;
            Zach_V22 = 0;
            Zach_V24 = 0;
            Zach_V25 = 0;

            To_7_V10 = 0;
            To_7_V11 = 0;
            To_7_V12 = 0;
            To_7_V13 = 0;
            To_7_V17 = 0;
            To_7_V18 = 0;

            To_7_V8 = 0;
            To_7_V9 = 0;
        }

        /// <summary>
        /// Appends one record filled with fixed sample values. It leaves every total unchanged and
        /// does not set Order or Proc.
        /// </summary>
        public void FakeList()
        {
            bmPril2Rec item = new bmPril2Rec();
            //С10_ОКСМ
            item.S10_OKSM = "111";
            //С11_ОКСМ
            item.S11_OKSM = "222";
            //С20_НаимИстВыпл
            item.S20_NaimIstVypl = "НаимИстДох";
            //С30_КодВал
            item.S30_KodCur = "333";
            //С31_КодДоход
            item.S31_VidDoh = "11";
            //С32_НомерРКИК
            item.S32_KIKNum = "АА-34443";
            //Д40_ДатаПолуч
            item.D40_DatePoluch = DateTime.Now;
            //bmPril2Rec.S41_Ставка
            item.S41_Stavka = "99";
            //N50_Курс1
            item.N50_Kurs1 = 11.1111M;
            //N60_СуммаДохВал
            item.N60_SumDohCur = 111.44M;
            //N70_СуммаДохРубл
            item.N70_SumDohRubl = 111.55M;
            //N80_ДохОсвоб
            item.N80_DohOsvob = 111.66M;
            //N100_ТипКИК
            item.S100_KIKIncomeType = "1";
            //Д110_ДатаУплНал
            item.D110_DateUplNal = DateTime.Now;
            //N120_Курс2
            item.N120_Kurs2 = 11.12222M;
            //N130_СуммНалВал
            item.N130_SumNalCur = 111.77M;
            //N140_СуммНалРубл
            item.N140_SumNalRubl = 111.88M;
            //N150_СуммНалИсчислКИКРФ
            item.N150_SumNalIschislKIKRF = 1234;
            //N160_СуммНалИсчислРФ
            item.N160_SumNalIschislRF = 3211;
            //N170_СуммНалПодлЗачету
            item.N170_SumNalPodlZach = 111;

            SpisDoh.Add(item);
        }

        /// <summary>
        /// Ranks income kinds for MakeList_Step2. A lower rank comes earlier in the sorted pass and
        /// falls below a higher break. "00" gives 100, which Step2 reads as having no break. Any
        /// other unlisted value, including null, gives 99, which SetOrderAndProcToItem reads as a
        /// fixed-rate kind.
        /// </summary>
        private int Order(string val)
        {
            switch (val)
            {
                case "01":
                    return 17;
                case "02":
                    return 16;
                case "03":
                    return 15;
                case "04":
                    return 14;
                case "05":
                    return 1;
                case "06":
                    return 2;
                case "07":
                    return 3;
                case "08":
                    return 5;
                case "09":
                    return 6;
                case "10":
                    return 13;
                case "11":
                    return 12;
                case "12":
                    return 11;
                case "13":
                    return 10;
                case "14":
                    return 9;
                case "15":
                    return 8;
                case "16":
                    return 7;
                case "00":
                    return 100;
                default:
                    return 99;

            }
        }

        /// <summary>
        /// Ranked kinds get the 777 placeholder for Step2. Kinds ranked 99 get a fixed rate from
        /// the switch, and any such kind missing from the switch (25, for example) keeps its
        /// current Proc. The record is changed in place through ref.
        /// </summary>
        private void SetOrderAndProcToItem(ref bmPril2Rec item)
        {
            item.Order = Order(item.S31_VidDoh);
            if (item.Order != 99)
            {
                item.Proc = 777;
            }
            else
            {
                switch (item.S31_VidDoh)
                {
                    case "17":
                    case "18":
                        item.Proc = 0.13M;
                        break;
                    case "21":
                        item.Proc = 0.15M;
                        break;
                    case "19":
                        item.Proc = 0.35M;
                        break;
                    case "22":
                        item.Proc = 0.05M;
                        break;
                    case "24":
                        item.Proc = 0.3M;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Quarterly and annual totals of business income and expenses, plus the advance payments
    /// actually made.
    /// </summary>
    public class SvodSumPril3
    {
        public decimal SumDohItogo { get; set; }
        public decimal SumRashItogo { get; set; }
        public decimal SumFakUlpAvans { get; set; }

        public decimal SumDoh1kv { get; set; }
        public decimal SumRash1kv { get; set; }

        public decimal SumDoh2kv { get; set; }
        public decimal SumRash2kv { get; set; }

        public decimal SumDoh3kv { get; set; }
        public decimal SumRash3kv { get; set; }

        public decimal SumDoh4kv { get; set; }
        public decimal SumRash4kv { get; set; }

        public SvodSumPril3() 
        {
            Reset();
        }

        /// <summary>
        /// Clears the totals first, so repeated calls do not add up. It then sums each business
        /// income entry into the annual totals and the quarterly totals.
        /// </summary>
        public void MakeList(InputClasses.Business bus)
        {
            Reset();
            foreach (InputClasses.BusinessIncome item in bus.BusinessIncomeList)
            {
                SumRashItogo += item.ExpenseSum;
                SumDohItogo += item.IncomeSum;

                SumDoh1kv += item.IncomeSumKv1;
                SumDoh2kv += item.IncomeSumKv2;
                SumDoh3kv += item.IncomeSumKv3;
                SumDoh4kv += item.IncomeSumKv4;

                SumRash1kv += item.ExpenseSumKv1;
                SumRash2kv += item.ExpenseSumKv2;
                SumRash3kv += item.ExpenseSumKv3;
                SumRash4kv += item.ExpenseSumKv4;
            }
            // This value is not cleared by Reset, but it is overwritten on every call.
            SumFakUlpAvans = bus.ActualPayments;

            // Only the annual expense total is capped at income. For example, income of 100
            // against expenses of 150 gives 100. The quarterly expense totals are not capped.
            if (SumRashItogo > SumDohItogo)
            {
                SumRashItogo = SumDohItogo;
            }
        }

        /// <summary>
        /// Zeroes the income and expense totals but leaves SumFakUlpAvans unchanged.
        /// </summary>
        private void Reset()
        {
            SumDohItogo = 0;
            SumRashItogo = 0;
            SumDoh1kv = 0;
            SumDoh2kv = 0;
            SumDoh3kv = 0;
            SumDoh4kv = 0;
            SumRash1kv = 0;
            SumRash2kv = 0;
            SumRash3kv = 0;
            SumRash4kv = 0;
        }

        /// <summary>
        /// Sets fixed sample totals and leaves SumFakUlpAvans unchanged.
        /// </summary>
        public void FakeList()
        {
            SumDohItogo = 50;
            SumRashItogo = 10;
            SumDoh1kv = 10;
            SumDoh2kv = 20;
            SumDoh3kv = 30;
            SumDoh4kv = 40;
            SumRash1kv = 1;
            SumRash2kv = 2;
            SumRash3kv = 3;
            SumRash4kv = 4;
        }
    }

    /// <summary>
    /// Cumulative figures by quarter. N1x is income, N2x is expenses, N3x is the SvodSumE amounts,
    /// N4x is the base and N5x is the tax. The second digit counts the quarters included.
    /// </summary>
    public class SvodSumPril3_Dop
    {
        public decimal N11 { get; set; }
        public decimal N12 { get; set; }
        public decimal N13 { get; set; }
        public decimal N14 { get; set; }

        public decimal N21 { get; set; }
        public decimal N22 { get; set; }
        public decimal N23 { get; set; }
        public decimal N24 { get; set; }

        public decimal N31 { get; set; }
        public decimal N32 { get; set; }
        public decimal N33 { get; set; }
        public decimal N34 { get; set; }

        public decimal N41 { get; set; }
        public decimal N42 { get; set; }
        public decimal N43 { get; set; }
        public decimal N44 { get; set; }

        public decimal N51 { get; set; }
        public decimal N52 { get; set; }
        public decimal N53 { get; set; }
        public decimal N54 { get; set; }

        public SvodSumPril3_Dop()
        {
            Reset();
        }

        /// <summary>
        /// Clears all figures first. It then accumulates income, expenses and SvodSumE values
        /// quarter by quarter, floors each base at zero, and applies the tax rule chosen by type.
        /// Types other than the three handled leave every N5x at zero.
        /// </summary>
        public void FormSvodSum(SvodSumPril3 sv, InputClasses.TypeDeclEnum type, SvodSumE st, decimal Vych)
        {
            Reset();
            // Math.Round with no mode rounds to even and to whole units, so 2.5 becomes 2. The tax
            // lines below instead round away from zero.
            N11 = Math.Round(sv.SumDoh1kv);
            N12 = Math.Round(sv.SumDoh1kv + sv.SumDoh2kv);
            N13 = Math.Round(sv.SumDoh1kv + sv.SumDoh2kv + sv.SumDoh3kv);
            // The full-year figures N14 and N24 are left unrounded, unlike the three partial-year
            // ones.
            N14 = sv.SumDoh1kv + sv.SumDoh2kv + sv.SumDoh3kv + sv.SumDoh4kv;

            N21 = Math.Round(sv.SumRash1kv);
            N22 = Math.Round(sv.SumRash1kv + sv.SumRash2kv);
            N23 = Math.Round(sv.SumRash1kv + sv.SumRash2kv + sv.SumRash3kv);
            N24 = sv.SumRash1kv + sv.SumRash2kv + sv.SumRash3kv + sv.SumRash4kv;

            // The fourth column does not use st. N34 comes from Vych instead.
            N31 = Math.Round(st.SumST_kv1);
            N32 = Math.Round(st.SumST_kv1 + st.SumST_kv2);
            N33 = Math.Round(st.SumST_kv1 + st.SumST_kv2 + st.SumST_kv3);
            // Whatever part of Vych the annual expenses do not cover. For example, Vych 1000 and
            // N24 400 give 600. The result is never negative.
            N34 = Vych - N24 > 0 ? Vych - N24 : 0;

            // Each base is income minus expenses minus the third row, floored at 0. For example,
            // 1000 - 300 - 200 gives 500.
            N41 = N11 - N21 - N31 > 0 ? N11 - N21 - N31 : 0;
            N42 = N12 - N22 - N32 > 0 ? N12 - N22 - N32 : 0;
            N43 = N13 - N23 - N33 > 0 ? N13 - N23 - N33 : 0;
            N44 = N14 - N24 - N34 > 0 ? N14 - N24 - N34 : 0;

            if (type == InputClasses.TypeDeclEnum.NeRez)
            {
                N51 = Math.Round(N41 * 0.3M,MidpointRounding.AwayFromZero);
                N52 = Math.Round(N42 * 0.3M, MidpointRounding.AwayFromZero);
                N53 = Math.Round(N43 * 0.3M, MidpointRounding.AwayFromZero);
                N54 = Math.Round(N44 * 0.3M, MidpointRounding.AwayFromZero);
            }
            else if (type == InputClasses.TypeDeclEnum.Simple)
            {
                // 650000 is exactly 13% of 5000000, so at the 5000000 boundary both branches give
                // 650000.
                if (N41 > 5000000)
                {
                    // Above 5000000 the rate is 13% up to the threshold (650000) and 15% on the
                    // excess. Example: 6000000 gives 650000 + 150000 = 800000.
                    N51 = 650000 + Math.Round((N41 - 5000000) * 0.15M, MidpointRounding.AwayFromZero);
                }
                else
                {
                    N51 = Math.Round(N41 * 0.13M, MidpointRounding.AwayFromZero);
                }
                if (N42 > 5000000)
                {
                    N52 = 650000 + Math.Round((N42 - 5000000) * 0.15M, MidpointRounding.AwayFromZero);
                }
                else
                {
                    N52 = Math.Round(N42 * 0.13M, MidpointRounding.AwayFromZero);
                }
                if (N43 > 5000000)
                {
                    N53 = 650000 + Math.Round((N43 - 5000000) * 0.15M, MidpointRounding.AwayFromZero);
                }
                else
                {
                    N53 = Math.Round(N43 * 0.13M, MidpointRounding.AwayFromZero);
                }
                if (N44 > 5000000)
                {
                    N54 = 650000 + Math.Round((N44 - 5000000) * 0.15M, MidpointRounding.AwayFromZero);
                }
                else
                {
                    N54 = Math.Round(N44 * 0.13M, MidpointRounding.AwayFromZero);
                }
            }
                else if (type == InputClasses.TypeDeclEnum.NextYear)
                {
                    // Uses the banded scale in TakeNal for each cumulative base.
                    N51 = TakeNal(N41);
                    N52 = TakeNal(N42);
                    N53 = TakeNal(N43);
                    N54 = TakeNal(N44);
                }

            }

        /// <summary>
        /// Applies the bands in turn: 13% up to 2400000, 15% up to 5000000, 18% up to 20000000, 20%
        /// up to 50000000 and 22% above that, with the total rounded away from zero. For example,
        /// 6000000 gives 312000 + 390000 + 180000 = 882000. Only the first band has no zero floor,
        /// so a negative value gives a negative result.
        /// </summary>
        internal static decimal TakeNal(decimal val)
        {
            return Math.Round((Math.Min(val, 2400000)) * 0.13M +
                Math.Max(0, Math.Min(val - 2400000, 2600000)) * 0.15M +
                Math.Max(0, Math.Min(val - 5000000, 15000000)) * 0.18M +
                Math.Max(0, Math.Min(val - 20000000, 30000000)) * 0.2M +
                Math.Max(0, ((val - 50000000)) * 0.22M)
                , MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Zeroes all twenty figures. Both the constructor and FormSvodSum call it.
        /// </summary>
        private void Reset()
        {
            N11 = 0;
            N12 = 0;
            N13 = 0;
            N14 = 0;

            N21 = 0;
            N22 = 0;
            N23 = 0;
            N24 = 0;

            N31 = 0;
            N32 = 0;
            N33 = 0;
            N34 = 0;

            N41 = 0;
            N42 = 0;
            N43 = 0;
            N44 = 0;

            N51 = 0;
            N52 = 0;
            N53 = 0;
            N54 = 0;
        }

        /// <summary>
        /// Sets sample values for the first three quarters only. The fourth-quarter figures N14,
        /// N24, N34, N44 and N54 keep their previous values.
        /// </summary>
        public void FakeList()
        {
            N11 = 1;
            N12 = 2;
            N13 = 3;

            N21 = 5;
            N22 = 6;
            N23 = 7;

            N31 = 9;
            N32 = 10;
            N33 = 11;

            N41 = 13;
            N42 = 14;
            N43 = 15;

            N51 = 17;
            N52 = 18;
            N53 = 19;
        }
    }
}

/*
 * Builds the totals of one summary table from a person's income records. MakeList clears every
 * line, walks the 13% and 15% income lists of each source and then the currency incomes, and adds
 * each deduction to the line chosen by its income code and deduction code. Two of these code pairs
 * draw on one shared limit, which is used up in the order the records are met. Once all records
 * are summed, four lines are capped, two capped parts are folded into their lines, and the grand
 * total is split into two rate columns. FakeList fills in fixed sample values instead.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using LogicClasses;
using InputClasses;
using System.Collections.ObjectModel;

namespace LogicClasses
{
    /// <summary>
    /// Класс-свод для таблицы "Обобщенные суммы и основные вычеты" (Приложение 6)
    /// </summary>
    public class SvodSumPril6
    {
        #region Props
        public decimal N010 { get; set; } //строка 010
        public decimal N020 { get; set; } //строка 020
        public decimal N030 { get; set; } //строка 030
        public decimal N040 { get; set; } //строка 040
        public decimal N050 { get; set; } //строка 050
        public decimal N060 { get; set; } //строка 060
        public decimal N070 { get; set; } //строка 070
        public decimal N080 { get; set; } //строка 080
        public decimal N090 { get; set; } //строка 090
        public decimal N100 { get; set; } //строка 100
        public decimal N110 { get; set; } //строка 110
        public decimal N115 { get; set; } //строка 115
        /// <summary>
        /// N115_10 and N115_18 split N115 by income code. Code 4940 with deduction 916 feeds N115
        /// and N115_10, and code 4930 with deduction 913 feeds N115 and N115_18, so after MakeList
        /// N115 equals their sum.
        /// </summary>
        public decimal N115_10 { get; set; } //строка 115 (только 10%)
        public decimal N115_18 { get; set; } //строка 115 (только 18%)
        public decimal N120 { get; set; } //строка 120
        public decimal Norm120 { get; set; }  //строка 120, но без той суммы, что вычитается на стр.4 Свода
        public decimal N130 { get; set; } //строка 130
        public decimal Norm130 { get; set; }  //строка 130, но без той суммы, что вычитается на стр.4 Свода
        public decimal N140 { get; set; } //строка 140
        public decimal N150 { get; set; } //строка 150
        public decimal N155 { get; set; } //строка 155
        public decimal N160 { get; set; } //строка 160
        /// <summary>
        /// Filled only at the end of MakeList from the other lines. N160_to_18 is whatever part of
        /// N160 is not in N160_to_10.
        /// </summary>
        public decimal N160_to_10 { get; set; } //столбец 3 (10%)
        public decimal N160_to_18 { get; set; } //столбец 4 (18%)
        #endregion
        /// <summary>
        /// Zeroes every line, including the helper parts Norm120 and Norm130 and the split columns,
        /// so MakeList can add into them with += from a clean start. Without it, a second call
        /// would double every total.
        /// </summary>
        private void Reset()
        {
            N010 = 0;
            N020 = 0;
            N030 = 0;
            N040 = 0;
            N050 = 0;
            N060 = 0;
            N070 = 0;
            N080 = 0;
            N090 = 0;
            N100 = 0;
            N110 = 0;
            N115 = 0;
            N115_10 = 0;
            N115_18 = 0;
            N120 = 0;
            N130 = 0;
            Norm120 = 0;
            Norm130 = 0;
            N140 = 0;
            N150 = 0;
            N155 = 0;
            N160 = 0;
            N160_to_10 = 0;
            N160_to_18 = 0;
        }
        /// <summary>
        /// Sets fixed sample numbers on the main lines without calling Reset, so N115_10, N115_18,
        /// Norm120, Norm130, N160_to_10 and N160_to_18 keep whatever they held before. N160 is set
        /// directly here and is not the sum of the other lines.
        /// </summary>
        public void FakeList()
        {
            N010 = 1;
            N020 = 2;
            N030 = 3;
            N040 = 4;
            N050 = 5;
            N060 = 6;
            N070 = 7;
            N080 = 8;
            N090 = 9;
            N100 = 10;
            N110 = 11;
            N115 = 115;
            N120 = 12;
            N130 = 13;
            N140 = 14;
            N150 = 15;
            N155 = 155;
            N160 = 160;
        }
        /// <summary>
        /// Recomputes all lines from scratch. Records whose income code or deduction code matches
        /// no case are skipped, and repeated records simply add up. Records from the sources are
        /// measured by IncomeSum, while currency records are measured by IncomeRoubleSum.
        /// </summary>
        public void MakeList(ObservableCollection<SourseInfo> RFSourses, ObservableCollection<CurrencyIncome> curIncomes)
        {
            Reset();

            // One limit shared by deduction 901 on code 1510 and deduction 904 on code 1511,
            // across every source and then the currency incomes, so whichever record comes first
            // uses it first. Example: a 901 record with income 700,000 adds 700,000 to N010 and
            // leaves 300,000. A later 904 record with income 500,000 and deduction 400,000 then
            // adds min(300,000, 400,000) = 300,000 to N030 and leaves 0, so any further such
            // records add nothing.
            decimal restCanBeCalculated = 1_000_000m;

            foreach (var item in RFSourses)
            {
                //БЛОК 1 ПРО СТАВКУ 13%
                foreach (var dohod in item.Income13List)
                {
                    switch (dohod.IncomeCod)
                    {
                        case "1510": //Доходы от продажи ценных бумаг и операций с ними
                            if (dohod.SubtractCod == "903")
                            {
                                // Deduction 903 is counted only up to the income it offsets:
                                // income 50,000 with deduction 80,000 adds 50,000.
                                N020 += Math.Min(dohod.SubtractSum, dohod.IncomeSum);
                            }
                            if (dohod.SubtractCod == "901")
                            {
                                // For 901 the amount deducted is the income itself, not
                                // SubtractSum, limited by what is left of the shared limit.
                                // Math.Max keeps the remainder from going negative when one income
                                // exceeds it.
                                N010 += Math.Min(restCanBeCalculated, dohod.IncomeSum);
                                restCanBeCalculated = Math.Max(0, restCanBeCalculated - dohod.IncomeSum);
                            }
                            break;
                        case "1511": //Доходы от долей в УК
                            if (dohod.SubtractCod == "903")
                            {
                                N040 += Math.Min(dohod.SubtractSum, dohod.IncomeSum);
                            }
                            //Налоговый вычет, предусмотренный подпунктом 3 пункта 1 статьи 220
                            if (dohod.SubtractCod == "904")
                            {
                                // For 904 the amount is the smallest of the remaining limit, the
                                // income and the claimed deduction. The limit is then reduced by
                                // the same min(income, deduction), floored at zero.
                                N030 += Math.Min(restCanBeCalculated, Math.Min(dohod.IncomeSum, dohod.SubtractSum));
                                restCanBeCalculated = Math.Max(0m, restCanBeCalculated - Math.Min(dohod.IncomeSum, dohod.SubtractSum));
                            }
                            break;
                        case "1512": //Доходы от реализации, погашения или выкупа ЦБ
                            if (dohod.SubtractCod == "903")
                            {
                                N060 += Math.Min(dohod.SubtractSum, dohod.IncomeSum);
                            }
                            if (dohod.SubtractCod == "902")
                            {
                                // Deduction 902 goes to N050, which is capped as a total only
                                // after all records are summed.
                                N050 += Math.Min(dohod.SubtractSum, dohod.IncomeSum);
                            }
                            break;
                        case "1520": //с дивидендов, полученных участниками российских ООО и ЗАО
                        case "1521": //с дивидендов за отчётный период
                            // Unlike the currency loop below, the 13% block adds SubtractSum as
                            // given for this code and the codes that follow, without limiting it
                            // by the income.
                            if (dohod.SubtractCod == "906")
                            {
                                N070 += dohod.SubtractSum;
                            }
                            if (dohod.SubtractCod == "903")
                            {
                                N080 += dohod.SubtractSum;
                            }
                            break;

                        case "4900": //выигрыши, полученные на основе лотерей
                            if (dohod.SubtractCod == "908")
                            {
                                N090 += dohod.SubtractSum;
                            }
                            break;
                        case "4910": //Призы от организации
                            if (dohod.SubtractCod == "910")
                            {
                                N100 += dohod.SubtractSum;
                            }
                            break;
                        case "4920": //Доходы в виде процентов по вкладу в банках
                            if (dohod.SubtractCod == "912")
                            {
                                N110 += dohod.SubtractSum;
                            }
                            break;
                        case "4930": //Доходы в виде процентов по ГЦБ(по вычету Сбербанка)
                            if (dohod.SubtractCod == "913")
                            {
                                N115 += dohod.SubtractSum;
                                N115_18 += dohod.SubtractSum;
                            }
                            break;
                        case "4940": //по вычету Сбербанка
                            if (dohod.SubtractCod == "916")
                            {
                                N115 += dohod.SubtractSum;
                                N115_10 += dohod.SubtractSum;
                            }
                            break;

                        case "1540": //штраф за пропуск срока
                        case "1542": //штраф за пропуск срока в виде неустойки (пени)
                            // Deductions 315 and 316 go to N120 in full. Deductions 905 and 907
                            // are gathered in Norm120, which is capped separately at the end and
                            // then added into N120.
                            if (dohod.SubtractCod == "315" || dohod.SubtractCod == "316")
                            {
                                N120 += dohod.SubtractSum;
                            }
                            if (dohod.SubtractCod == "905" || dohod.SubtractCod == "907")
                            {
                                Norm120 += dohod.SubtractSum;
                            }
                            break;
                        case "1560": //сверх лимита на обучение
                            if (dohod.SubtractCod == "317")
                            {
                                N130 += dohod.SubtractSum;
                            }
                            if (dohod.SubtractCod == "909")
                            {
                                // Same pattern as for N120: 317 goes straight to N130, while 909
                                // is gathered in Norm130 to be capped and then added.
                                Norm130 += dohod.SubtractSum;
                            }
                            break;
                        case "1570": // ремонт, реставрация и реабилитация объектов недвижимости признанных историческими и культурными памятниками
                            if (dohod.SubtractCod == "318")
                            {
                                N140 += dohod.SubtractSum;
                            }
                            break;
                        case "1550":
                            if (dohod.SubtractCod == "314")
                            {
                                N150 += dohod.SubtractSum;
                            }
                            break;
                        case "1580":
                            if (dohod.SubtractCod == "319")
                            {
                                N155 += dohod.SubtractSum;
                            }
                            break;
                    }
                }

                //БЛОК 2 ПРО СТАВКУ 15%
                foreach (var dohod in item.Income15List)
                {
                    // The 15% list is matched against a smaller set of codes. Any other code on
                    // this list, including the securities and dividend codes, is ignored, and none
                    // of these records touches the shared limit.
                    switch (dohod.IncomeCod)
                    {
                        case "4920": //Доходы в виде процентов по вкладу в банках
                            if (dohod.SubtractCod == "912")
                            {
                                N110 += dohod.SubtractSum;
                            }
                            break;
                        case "4940":
                            if (dohod.SubtractCod == "916")
                            {
                                N115 += dohod.SubtractSum;
                                N115_10 += dohod.SubtractSum;
                            }
                            break;

                        case "1540": //штраф за пропуск срока
                        case "1542": //штраф за пропуск срока в виде неустойки (пени)
                            if (dohod.SubtractCod == "315" || dohod.SubtractCod == "316")
                            {
                                N120 += dohod.SubtractSum;
                            }
                            if (dohod.SubtractCod == "905" || dohod.SubtractCod == "907")
                            {
                                Norm120 += dohod.SubtractSum;
                            }
                            break;
                        case "1550":
                            if (dohod.SubtractCod == "314")
                            {
                                N150 += dohod.SubtractSum;
                            }
                            break;
                    }
                }
            }
            // Currency incomes are processed after all sources, so they only get what remains of
            // the shared limit. Every deduction here is limited by the rouble value of the income.
            foreach (var dohod in curIncomes)
            {
                switch (dohod.IncomeCod)
                {
                    case "1510": //Доходы от продажи ценных бумаг и операций с ними
                        if (dohod.SubtractCod == "903") //Убыток
                        {
                            N020 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        if (dohod.SubtractCod == "901")
                        {
                            // Example: with 200,000 left and a currency income of 350,000 roubles,
                            // N010 grows by 200,000 and the limit drops to 0.
                            N010 += Math.Min(restCanBeCalculated, dohod.IncomeRoubleSum);
                            restCanBeCalculated = Math.Max(0, restCanBeCalculated - dohod.IncomeRoubleSum);
                        }
                        break;
                    case "1511": //Доходы от долей в УК
                        if (dohod.SubtractCod == "903")
                        {
                            N040 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        //Налоговый вычет, предусмотренный подпунктом 3 пункта 1 статьи 220
                        if (dohod.SubtractCod == "904")
                        {
                            N030 += Math.Min(restCanBeCalculated, Math.Min(dohod.IncomeRoubleSum, dohod.SubtractSum));
                            restCanBeCalculated = Math.Max(0m, restCanBeCalculated - Math.Min(dohod.IncomeRoubleSum, dohod.SubtractSum));
                        }
                        break;
                    case "1512": //Доходы от реализации, погашения или выкупа ЦБ
                        if (dohod.SubtractCod == "903")
                        {
                            N060 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        if (dohod.SubtractCod == "902")
                        {
                            N050 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        break;
                    case "1520": //с дивидендов, полученных участниками российских ООО и ЗАО
                    case "1521": //с дивидендов за отчётный период
                        if (dohod.SubtractCod == "906")
                        {
                            N070 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        if (dohod.SubtractCod == "903")
                        {
                            N080 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        break;

                    case "4900": //выигрыши, полученные на основе лотерей
                        if (dohod.SubtractCod == "908")
                        {
                            N090 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        break;
                    case "4910": //Призы от организации
                        if (dohod.SubtractCod == "910")
                        {
                            N100 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        break;
                    case "4920": //Доходы в виде процентов по вкладу в банках
                        if (dohod.SubtractCod == "912")
                        {
                            N110 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        break;
                    case "4930": //Доходы в виде процентов по ГЦБ(по вычету Сбербанка)
                        if (dohod.SubtractCod == "913")
                        {
                            N115 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                            N115_18 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        break;
                    case "4940": //по вычету Сбербанка
                        if (dohod.SubtractCod == "916")
                        {
                            N115 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                            N115_10 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        break;

                    case "1540": //штраф за пропуск срока
                    case "1542": //штраф за пропуск срока в виде неустойки (пени)
                        if (dohod.SubtractCod == "315" || dohod.SubtractCod == "316")
                        {
                            N120 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        if (dohod.SubtractCod == "905" || dohod.SubtractCod == "907")
                        {
                            Norm120 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        break;
                    case "1560": //сверх лимита на обучение
                        if (dohod.SubtractCod == "317")
                        {
                            N130 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        if (dohod.SubtractCod == "909")
                        {
                            Norm130 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        break;
                    case "1570": // ремонт, реставрация и реабилитация объектов недвижимости признанных историческими и культурными памятниками
                        if (dohod.SubtractCod == "318")
                        {
                            N140 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        break;
                    case "1550":
                        if (dohod.SubtractCod == "314")
                        {
                            N150 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        break;
                    case "1580":
                        if (dohod.SubtractCod == "319")
                        {
                            N155 += Math.Min(dohod.SubtractSum, dohod.IncomeRoubleSum);
                        }
                        break;
                }
            }
            // The caps apply to the totals gathered from all sources and currency incomes, not to
            // each record. Two records of 200,000 each give N050 = 400,000, which becomes 250,000
            // here.
            N050 = N050 > 250_000 ? 250_000 : N050;
            N070 = N070 > 250_000 ? 250_000 : N070;
            Norm120 = Norm120 > 250_000 ? 250_000 : Norm120;
            Norm130 = Norm130 > 250_000 ? 250_000 : Norm130;

            // Norm120 and Norm130 are capped before being folded in, so N120 and N130 end up as
            // their uncapped parts plus at most 250,000 each. The Norm fields still hold their
            // capped parts afterwards.
            N120 += Norm120;
            N130 += Norm130;

            // Runs after the folding above, so N120 and N130 include their capped parts. N115 is
            // counted once, since N115_10 and N115_18 are only its parts.
            N160 = N010 + N020 + N030 + N040 + N050 + N060 + N070 + N080 + N090 + N100 + N110 + N115 + N120 + N130 + N140 + N150 + N155;
            // Example: N090 = 1,000, N110 = 2,000, N120 = 3,000, N150 = 0 and N115_10 = 500 give
            // N160_to_10 = 6,500. With N160 = 20,000, N160_to_18 = 13,500.
            N160_to_10 = N090 + N110 + N120 + N150 + N115_10;
            N160_to_18 = N160 - N160_to_10;
        }
    }
}

/*
 * Holds the rows and totals for an extra sheet of the summary. Uni is one row describing a
 * contract or account, and SvodSumPril5_Dop.MakeList rebuilds its row list and totals from pension
 * payments, individual investment accounts and long-term agreements, in that order. Only pension
 * payments share a limit and feed the N totals. The other rows are added with their own sums and
 * leave the totals untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using LogicClasses;
using InputClasses;
using Newtonsoft.Json;

namespace LogicClasses
{
    /// <summary>
    /// class for EditingWindow Uni Page(Annex 5, sheet 3) (Свод для доп.Листа)
    /// </summary>
    public class Uni
    {
        /// <summary>
        /// Gives every field a defined value, so a row built with an initializer that leaves out a
        /// field keeps empty strings, zero sums, type 0 and not simplified.
        /// </summary>
        public Uni()
        {
            TypePension = 0;
            Name = string.Empty;
            INN = string.Empty;
            KPP = string.Empty;
            ContractNumber = string.Empty;
            ContractDate = new DateTime(2024, 01, 01);
            AccountOpenDate = new DateTime(2024, 01, 01);
            IsSimplified = false;
            Sum = decimal.Zero;
            DeductSum = decimal.Zero;
            SimplifiedReturnSum = decimal.Zero;
        }
        /*1, 2, 3 — по договору НПО, ДПС, ДСЖ; 0 — в пользу себя
        11 – по индивидуальному инвестиционному счету
        12 – излишек на индивид. инвест. счете
        4 - по долгосрочным договорам страхования жизни*/
        public int TypePension { get; set; }
        public string Name { get; set; }
        public string INN { get; set; }
        public string KPP { get; set; }
        public string ContractNumber { get; set; }
        public DateTime ContractDate { get; set; }
        public DateTime AccountOpenDate { get; set; }
        //types 1-4
        public bool IsSimplified { get; set; }
        public decimal Sum { get; set; }
        public decimal DeductSum { get; set; }
        public decimal SimplifiedReturnSum { get; set; }
    }


    /// <summary>
    /// class for Svod's part (Annex 5, sheet 3)
    /// </summary>
    public class SvodSumPril5_Dop
    {
        #region Props
        public List<Uni> UniList { get; set; }
        public decimal N60 { get; set; }
        public decimal N70 { get; set; }
        public decimal N80 { get; set; }
        public decimal N330 { get; set; }
        public decimal N331 { get; set; }
        public decimal N332 { get; set; }
        #endregion
        public SvodSumPril5_Dop()
        {
            UniList = new List<Uni>();
        }

        public void MakeList(InvestmentDeduct inv, SocialDeduct soc, LongTermDeduct lt)
        {
            Reset();

            if(soc.PensionPaymentsQuantity > 0)
            {
                // One limit shared by all pension rows in list order, whatever their type.
                // Example: with 150,000 left, an NPO payment of 100,000 gets DeductSum 100,000 and
                // leaves 50,000. A DPS payment of 80,000 then gets 50,000 and leaves 0, and every
                // later pension row gets DeductSum 0.
                decimal restCanBeCalculated = 150_000;
                foreach(var item in soc.PensionPaymentsList)
                {
                    // DeductSum is capped before the type is checked, so even a row whose type no
                    // case below handles gets a capped DeductSum. Such a row keeps TypePension 0,
                    // adds to no total and does not reduce the limit.
                    var uni = new Uni
                    {
                        KPP = item.KPP,
                        Name = item.Name,
                        ContractDate = item.ContractDate,
                        Sum = item.PaymentsSum,

                        ContractNumber = item.ContractNumber,
                        INN = item.INN,
                        DeductSum = Math.Min(item.PaymentsSum, restCanBeCalculated),
                        IsSimplified = item.IsSimplified,
                        SimplifiedReturnSum = item.SimplifiedReturnSum,
                    };
                    switch (item.TypePension)
                    {
                        // Each of the three agreement types adds to N60 and to its own line, so
                        // N60 = N330 + N331 + N332 once the loop ends.
                        case TypePensionEnum.NPO_agreement:
                            uni.TypePension = 1;
                            N60 += uni.DeductSum;
                            N330 += uni.DeductSum;

                            restCanBeCalculated = Math.Max(0, restCanBeCalculated - uni.DeductSum);
                            break;
                        case TypePensionEnum.DPS_agreement:
                            uni.TypePension = 2;
                            N60 += uni.DeductSum;
                            N331 += uni.DeductSum;

                            restCanBeCalculated = Math.Max(0, restCanBeCalculated - uni.DeductSum);
                            break;
                        case TypePensionEnum.DSZh_agreement:
                            uni.TypePension = 3;
                            N60 += uni.DeductSum;
                            N332 += uni.DeductSum;

                            restCanBeCalculated = Math.Max(0, restCanBeCalculated - uni.DeductSum);
                            break;
                        // This type shares the same limit but goes to N70 instead of N60.
                        case TypePensionEnum.SVNP_additional:
                            uni.TypePension = 0;
                            N70 += uni.DeductSum;

                            restCanBeCalculated = Math.Max(0, restCanBeCalculated - uni.DeductSum);
                            break;
                    }
                    UniList.Add(uni);
                }
                // N80 is a copy of N60 and so leaves out N70.
                N80 = N60;
            }

            // Investment account rows are typed 11 and keep DeductSum 0 from the constructor, so
            // they add nothing to the totals.
            if (inv.IndividualInvestmentAccountQuantity > 0)
            {
                foreach (var item in inv.IndividualInvestmentAccountsList)
                {
                    var uni = new Uni
                    {
                        KPP = item.KPP,
                        Name = item.Name,
                        ContractDate = item.ContractDate,
                        AccountOpenDate = item.AccountOpenDate,
                        TypePension = 11,
                        Sum = item.InvestmentSum,

                        ContractNumber = item.ContractNumber,
                        INN = item.INN,
                        IsSimplified = item.IsSimplified,
                        SimplifiedReturnSum = item.SimplifiedReturnSum,
                    };
                    UniList.Add(uni);
                }
            }

            // This block is gated by the account count of lt but reads its
            // NewIndividualInvestmentAccountsList. Its rows are typed 12 and, like type 11, carry
            // no DeductSum.
            if (lt.IndividualInvestmentAccountQuantity > 0)
            {
                foreach (var item in lt.NewIndividualInvestmentAccountsList)
                {
                    var uni = new Uni
                    {
                        KPP = item.KPP,
                        Name = item.Name,
                        ContractDate = item.ContractDate,
                        AccountOpenDate = item.AccountOpenDate,
                        TypePension = 12,
                        Sum = item.InvestmentSum,

                        ContractNumber = item.ContractNumber,
                        INN = item.INN,
                        IsSimplified = item.IsSimplified,
                        SimplifiedReturnSum = item.SimplifiedReturnSum,
                    };
                    UniList.Add(uni);
                }
            }

            if(lt.LongTermAgreementsQuantity > 0)
            {
                foreach (var item in lt.LongTermAgreementsList)
                {
                    // Long-term agreement rows take the whole InvestmentSum as DeductSum, with no
                    // limit, and stay out of the totals.
                    var uni = new Uni
                    {
                        KPP = item.KPP,
                        Name = item.Name,
                        ContractDate = item.ContractDate,
                        TypePension = 4,
                        Sum = item.InvestmentSum,
                        DeductSum = item.InvestmentSum,

                        ContractNumber = item.ContractNumber,
                        INN = item.INN,
                        IsSimplified = item.IsSimplified,
                        SimplifiedReturnSum = item.SimplifiedReturnSum,
                    };
                    UniList.Add(uni);
                }
            }
        }
        /// <summary>
        /// Appends two sample rows without calling Reset, so they are added to any rows already
        /// present. The first row keeps TypePension 0 and DeductSum 0, and both rows use the
        /// current time for their dates. The totals are set to fixed values that are not derived
        /// from the rows.
        /// </summary>
        public void FakeList()
        {
            var uni = new Uni
            {
                KPP = "111111111",
                Name = "ИИС",
                ContractDate = DateTime.Now,
                AccountOpenDate= DateTime.Now,
                Sum = 1000,

                ContractNumber = "item.ContractNumber",
                INN = "1234567894",
                IsSimplified = false
            };
            UniList.Add(uni);

            uni = new Uni
            {
                KPP = "111111111",
                Name = "Strah",
                ContractDate = DateTime.Now,
                TypePension = 1,
                Sum = 1000,

                ContractNumber = "item.ContractNumber",
                INN = "1234567894",
                DeductSum = 500
            };
            UniList.Add(uni);

            N330 = 10;
            N331 = 20;
            N332 = 30;
            N60 = 40;
            N70 = 50;
            N80 = 60;
        }
        /// <summary>
        /// Clears the row list and zeroes every total, so MakeList rebuilds the list rather than
        /// appending to it.
        /// </summary>
        private void Reset()
        {
            UniList.Clear();
            N330 = 0;
            N331 = 0;
            N332 = 0;
            N60 = 0;
            N70 = 0;
            N80 = 0;
        }
    }
}

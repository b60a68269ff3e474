using System.Collections.Generic;

namespace InputClasses
{
    /// <summary>
    /// Вычеты на долгосрочные сбережения: взносы на ИИС нового типа и по договорам
    /// долгосрочных сбережений
    /// </summary>
    public class LongTermDeduct
    {
        public List<IndividualInvestmentAccount> NewIndividualInvestmentAccountsList { get; set; }
        public List<LongTermAgreement> LongTermAgreementsList { get; set; }

        public int IndividualInvestmentAccountQuantity
        {
            get => NewIndividualInvestmentAccountsList.Count;
        }

        public int LongTermAgreementsQuantity
        {
            get => LongTermAgreementsList.Count;
        }

        public LongTermDeduct()
        {
            NewIndividualInvestmentAccountsList = [];
            LongTermAgreementsList = [];
        }
    }
}

using System.Collections.Generic;

namespace InputClasses
{
    /// <summary>
    /// Инвестиционные вычеты (ст. 219.1 НК РФ)
    /// </summary>
    public class InvestmentDeduct
    {
        public decimal P1SecuritiesSum { get; set; } // п.1 - по ценным бумагам
        public decimal P1InvestmentPartnershipsSum { get; set; } // п.1 - по инвестиционным товариществам
        public decimal P2Return { get; set; } // п.2 - взносы на ИИС
        public bool IsP3 { get; set; } // п.3 - доход по операциям на ИИС
        public List<IndividualInvestmentAccount> IndividualInvestmentAccountsList { get; set; }

        public int IndividualInvestmentAccountQuantity
        {
            get => IndividualInvestmentAccountsList.Count;
        }

        public InvestmentDeduct()
        {
            P1SecuritiesSum = 0;
            P1InvestmentPartnershipsSum = 0;
            P2Return = 0;
            IsP3 = false;
            IndividualInvestmentAccountsList = [];
        }
    }
}

using System;

namespace InputClasses
{
    /// <summary>
    /// Индивидуальный инвестиционный счет
    /// </summary>
    public class IndividualInvestmentAccount
    {
        public string Name { get; set; } // наименование брокера (управляющего)
        public string INN { get; set; }
        public string KPP { get; set; }
        public string ContractNumber { get; set; } // номер договора
        public DateTime ContractDate { get; set; } // дата договора
        public DateTime AccountOpenDate { get; set; } // дата открытия счета
        public decimal InvestmentSum { get; set; } // сумма внесенных средств
        public bool IsSimplified { get; set; } // вычет получен в упрощенном порядке
        public decimal SimplifiedReturnSum { get; set; } // сумма возврата в упрощенном порядке

        public IndividualInvestmentAccount()
        {
            Name = string.Empty;
            INN = string.Empty;
            KPP = string.Empty;
            ContractNumber = string.Empty;
            ContractDate = new DateTime(2024, 1, 1);
            AccountOpenDate = new DateTime(2024, 1, 1);
            InvestmentSum = 0;
            IsSimplified = false;
            SimplifiedReturnSum = 0;
        }
    }
}

using System;

namespace InputClasses
{
    /// <summary>
    /// Договор долгосрочных сбережений
    /// </summary>
    public class LongTermAgreement
    {
        public string Name { get; set; } // наименование НПФ
        public string INN { get; set; }
        public string KPP { get; set; }
        public string ContractNumber { get; set; } // номер договора
        public DateTime ContractDate { get; set; } // дата договора
        public decimal InvestmentSum { get; set; } // сумма взносов
        public bool IsSimplified { get; set; } // вычет получен в упрощенном порядке
        public decimal SimplifiedReturnSum { get; set; } // сумма возврата в упрощенном порядке

        public LongTermAgreement()
        {
            Name = string.Empty;
            INN = string.Empty;
            KPP = string.Empty;
            ContractNumber = string.Empty;
            ContractDate = new DateTime(2024, 1, 1);
            InvestmentSum = 0;
            IsSimplified = false;
            SimplifiedReturnSum = 0;
        }
    }
}

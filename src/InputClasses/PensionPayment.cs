using System;

namespace InputClasses
{
    public class PensionPayment
    {
        public TypePensionEnum TypePension { get; set; }
        public string Name { get; set; } //  Наименование НПО
        public string INN { get; set; } //  ИНН   НПО
        public string KPP { get; set; } //  КПП   НПО
        public string ContractNumber { get; set; } // Номер договора
        public DateTime ContractDate { get; set; } // Дата заключения договора
        /// <summary>
        /// сумма платежей
        /// </summary>
        public decimal PaymentsSum { get; set; }
        public bool IsSimplified { get; set; } // отметка об упрощенном виде декларации
        public decimal SimplifiedReturnSum { get; set; } // сумма к возврату по упрощенке

        /// <summary>
        /// New payments default to NPO_agreement with zero sums. ContractDate starts at a fixed
        /// value, so every new object has the same date until one is entered.
        /// </summary>
        public PensionPayment()
        {
            TypePension = TypePensionEnum.NPO_agreement;
            Name = string.Empty;
            INN = string.Empty;
            KPP = string.Empty;
            ContractNumber = string.Empty;
            ContractDate = new DateTime(2024, 1, 1);
            PaymentsSum = 0;
            SimplifiedReturnSum = 0;
        }
    }
}

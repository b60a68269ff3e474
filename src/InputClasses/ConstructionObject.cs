using System;

namespace InputClasses
{    
    public class ConstructionObject
    {
        /// <summary>
        /// An unset DateTime field stays at default(DateTime) until a value is entered.
        /// </summary>
        public bool IsInvestment { get; set; }
        public TypeBuyObjectEnum ObjectName { get; set; } // тип объекта недвижимости, который приобрели
        public TypeHousePurchaseEnum HousePurchase { get; set; }
        public RelationToOwnerTypeEnum RelationToOwner { get; set; }
        public string ObjectNumber { get; set; } // Кадастровый номер объекта, который приобрели
        public string ObjectPlace { get; set; } // Местоположение
        public DateTime RegRightDate { get; set; } // дата регистрации права собственности
        public DateTime ActDate { get; set; } // дата акта приёма-передачи
        public int ShareNumerator { get; set; } // числитель доли
        public int ShareDenominator { get; set; } // знаминатель доли
        public decimal PriceSum { get; set; } // сумма расходов
        public decimal CreditSum { get; set; } // сумма фактических расходов в виде выплаты по кредиту
        /// <summary>
        /// [NonSerialized] can mark only fields, which is why these two members are fields and not
        /// properties.
        /// </summary>
        [NonSerialized]
        public decimal PrintPriceSum;
        [NonSerialized]
        public bool IsPrintDolya;
        public ConstructionObject()
        {
            IsInvestment = false;
            ObjectName = TypeBuyObjectEnum.None;
            HousePurchase = TypeHousePurchaseEnum.None;
            RelationToOwner = RelationToOwnerTypeEnum.None;
            ObjectNumber = string.Empty;
            ObjectPlace = string.Empty;
            // The default share of 1/1 means the whole object.
            ShareNumerator = 1;
            ShareDenominator = 1;
            PriceSum = 0;
            CreditSum = 0;
            PrintPriceSum = 0;
            IsPrintDolya = false;
        }
    }
}

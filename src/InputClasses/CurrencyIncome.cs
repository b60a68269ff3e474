using System;

namespace InputClasses
{
    /// <summary>
    /// Доход, полученный от источника за пределами РФ (в иностранной валюте)
    /// </summary>
    public class CurrencyIncome
    {
        public string SourseName { get; set; } // наименование источника выплаты
        public string CountryCode1 { get; set; } // код страны источника выплаты (ОКСМ)
        public string CountryCode2 { get; set; } // код страны зачисления (ОКСМ)
        public string IncomeCod { get; set; } // код дохода
        public DateTime IncomeGetDate { get; set; } // дата получения дохода
        public DateTime HoldDate { get; set; } // дата уплаты налога
        public string CurrencyCode { get; set; } // цифровой код валюты
        public decimal CurrencyExchange { get; set; } // курс валюты на дату получения дохода
        public decimal CurrencyUnits { get; set; } // количество единиц валюты для курса на дату дохода
        public decimal CurrencyExchangeHoldDate { get; set; } // курс валюты на дату уплаты налога
        public decimal CurrencyUnitsHoldDate { get; set; } // количество единиц валюты для курса на дату уплаты
        public decimal IncomeSum { get; set; } // сумма дохода в валюте
        public decimal IncomeRoubleSum { get; set; } // сумма дохода в рублях
        public ushort TaxRate { get; set; } // ставка налога, % (для дохода с кодом 4800)
        public string SubtractCod { get; set; } // код вычета
        public decimal SubtractSum { get; set; } // сумма вычета в рублях
        public decimal TaxCurrencySum { get; set; } // налог, уплаченный за рубежом, в валюте
        public decimal TaxRoubleSum { get; set; } // налог, уплаченный за рубежом, в рублях
        public string KIKNum { get; set; } // номер КИК
        public decimal TaxKIKHoldRF { get; set; } // налог, исчисленный с прибыли КИК в РФ
        public KIKIncomeTypeEnum KIKIncomeType { get; set; } // порядок определения прибыли КИК

        public CurrencyIncome()
        {
            SourseName = string.Empty;
            CountryCode1 = string.Empty;
            CountryCode2 = string.Empty;
            IncomeCod = string.Empty;
            IncomeGetDate = new DateTime(2024, 1, 1);
            HoldDate = new DateTime(2024, 1, 1);
            CurrencyCode = string.Empty;
            CurrencyExchange = 0;
            CurrencyUnits = 1;
            CurrencyExchangeHoldDate = 0;
            CurrencyUnitsHoldDate = 1;
            IncomeSum = 0;
            IncomeRoubleSum = 0;
            TaxRate = 0;
            SubtractCod = string.Empty;
            SubtractSum = 0;
            TaxCurrencySum = 0;
            TaxRoubleSum = 0;
            KIKNum = string.Empty;
            TaxKIKHoldRF = 0;
            KIKIncomeType = KIKIncomeTypeEnum.NotUse;
        }
    }
}

namespace InputClasses
{
    /// <summary>
    /// Доход, облагаемый по иным ставкам (для нерезидента - 30%)
    /// </summary>
    public class IncomeOther
    {
        public byte Month { get; set; } // месяц получения дохода, 0 - не указывается
        public string IncomeCod { get; set; } // код дохода
        public decimal IncomeSum { get; set; } // сумма дохода
        public string SubtractCod { get; set; } // код вычета
        public decimal SubtractSum { get; set; } // сумма вычета
        public decimal HoldSum { get; set; } // сумма удержанного налога
        public ushort TaxRate { get; set; } // ставка налога, %
        public decimal AgreementPrice { get; set; } // цена по договору (продажа недвижимости)
        public string CadastralNumber { get; set; } // кадастровый номер объекта
        public decimal CadastralPrice { get; set; } // кадастровая стоимость объекта

        public IncomeOther()
        {
            Month = 0;
            IncomeCod = string.Empty;
            IncomeSum = 0;
            SubtractCod = string.Empty;
            SubtractSum = 0;
            HoldSum = 0;
            TaxRate = 0;
            AgreementPrice = 0;
            CadastralNumber = string.Empty;
            CadastralPrice = 0;
        }
    }
}

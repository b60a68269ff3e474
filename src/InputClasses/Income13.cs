namespace InputClasses
{
    /// <summary>
    /// Доход, облагаемый по ставке 13% (при превышении 5 млн. руб. - 15%)
    /// </summary>
    public class Income13
    {
        public byte Month { get; set; } // месяц получения дохода, 1..12
        public string IncomeCod { get; set; } // код дохода
        public decimal IncomeSum { get; set; } // сумма дохода
        public string SubtractCod { get; set; } // код вычета
        public decimal SubtractSum { get; set; } // сумма вычета
        public decimal AgreementPrice { get; set; } // цена по договору (продажа недвижимости)
        public string CadastralNumber { get; set; } // кадастровый номер объекта
        public decimal CadastralPrice { get; set; } // кадастровая стоимость объекта

        public Income13()
        {
            Month = 1;
            IncomeCod = string.Empty;
            IncomeSum = 0;
            SubtractCod = string.Empty;
            SubtractSum = 0;
            AgreementPrice = 0;
            CadastralNumber = string.Empty;
            CadastralPrice = 0;
        }
    }
}

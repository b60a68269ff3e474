namespace InputClasses
{
    /// <summary>
    /// Доход, облагаемый по ставке 15% (дивиденды и т.п.)
    /// </summary>
    public class Income15
    {
        public byte Month { get; set; } // месяц получения дохода, 1..12
        public string IncomeCod { get; set; } // код дохода
        public decimal IncomeSum { get; set; } // сумма дохода
        public string SubtractCod { get; set; } // код вычета
        public decimal SubtractSum { get; set; } // сумма вычета

        public Income15()
        {
            Month = 1;
            IncomeCod = string.Empty;
            IncomeSum = 0;
            SubtractCod = string.Empty;
            SubtractSum = 0;
        }
    }
}

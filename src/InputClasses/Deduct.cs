namespace InputClasses
{
    /// <summary>
    /// Вычет, предоставленный налоговым агентом (из справки о доходах)
    /// </summary>
    public class Deduct
    {
        public string SubtractCod { get; set; } // код вычета
        public decimal SubtractSum { get; set; } // сумма вычета

        public Deduct()
        {
            SubtractCod = string.Empty;
            SubtractSum = 0;
        }
    }
}

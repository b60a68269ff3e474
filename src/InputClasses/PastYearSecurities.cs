namespace InputClasses
{
    /// <summary>
    /// Убытки прошлых лет по операциям с ценными бумагами, ФИСС и инвестиционным товариществам
    /// </summary>
    public class PastYearSecurities
    {
        public decimal SecuritiesSum { get; set; } // по ценным бумагам
        public decimal FissSum { get; set; } // по финансовым инструментам срочных сделок
        public decimal InvestmentPartnershipSum { get; set; } // по инвестиционным товариществам

        public PastYearSecurities()
        {
            SecuritiesSum = 0;
            FissSum = 0;
            InvestmentPartnershipSum = 0;
        }
    }
}

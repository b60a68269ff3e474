using System.Collections.ObjectModel;

namespace InputClasses
{
    public class Business
    {
        /// <summary>
        /// MakeList subtracts PatentPaymentSum and TradeTaxSum from the fourth-quarter increase.
        /// </summary>
        public decimal PatentPaymentSum { get; set; }
        public decimal TradeTaxSum { get; set; }
        public decimal AdjustedIncomeSum { get; set; }
        public decimal AdjustedTaxSum { get; set; }
        public decimal ActualPayments { get; set; }
        //true - если есть лица - обособлненные подразделения (ОП)
        //false - если только головная организация
        public bool IsDifferentOKTMO { get; set; }
        //ОКТМО информация привязаны к типу выплаты
        //1 - зарплата; 2 - ГПХ; 3 - арендная плата
        public string OKTMO1 { get; set; } // Для выплат зарплаты
        public string OKTMO2 { get; set; } // Для выплат по ГПХ
        public string OKTMO3 { get; set; } // Для выплат по аренде

        public bool IsKFH { get; set; }   // Истина - если по приказу 34n (КФХ)
        public ushort YearKFHBegin { get; set; } //Год с которого начал вести КФХ
        public ObservableCollection<BusinessIncome> BusinessIncomeList { get; set; }

        /// <summary>
        /// This appends an empty entry and returns its index, which is Count − 1 right after Add.
        /// BusinessIncomeList must not be null.
        /// </summary>
        public int AddBusiness()
        {
            BusinessIncomeList.Add(new BusinessIncome());

            return BusinessQuantity - 1;
        }

        public int BusinessQuantity
        {
            get => BusinessIncomeList.Count;
        }

        public Business()
        {
            PatentPaymentSum = 0;
            TradeTaxSum = 0;
            AdjustedIncomeSum = 0;
            AdjustedTaxSum = 0;
            ActualPayments = 0;

            IsDifferentOKTMO = false;
            OKTMO1 = string.Empty;
            OKTMO2 = string.Empty;
            OKTMO3 = string.Empty;

            IsKFH = false;
            BusinessIncomeList = new ObservableCollection<BusinessIncome>();
            YearKFHBegin = 2010;
        }
    }
}

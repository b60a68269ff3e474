using System.Collections.ObjectModel;


namespace InputClasses
{
    /// <summary>
    /// This is the root of a declaration. The constructor creates every nested object, but they are
    /// public fields, so callers can still replace them.
    /// </summary>
    public class DeclarationClass
    {
        public string InspectionNumber { get; set; }
        public ushort NumberDeclVersion { get; set; }

        public PersonInfo PersonInfo; // информация о плательщике
        public Business Business; // информация о бизнесе
        public ConstructionDeduct ConstructionDeduct; // список вычетов на постройку/покупку жилья
        public SocialDeduct SocialDeduct; // список социальных вычетов
        public StandartDeduct StandartDeduct; // список Стандартных вычетов
        public PastYearSecurities PastYearSecurities; // информация о проданных ценных бумагах
        public InvestmentDeduct InvestmentDeduct; // Информация об инвестиционных вычетах
        public LongTermDeduct LongTermDeduct;
        public PersKindEnum PersonKind { get; set; }
        /// <summary>
        /// DeclType defaults to Simple, which selects the Simple branch of SvodSumR1_P2.MakeList.
        /// </summary>
        public TypeDeclEnum DeclType { get; set; } // Тип декларации
        public ContentTypeEnum ContentSet { get; set; }
        public DeclGrantingTypeEnum DeclGrantingType { get; set; } // Тип того, кто подает декларацию
        public string RepresentativeName { get; set; } // имя представителя
        public string RepresentativeSurName { get; set; } // фамилия представителя
        public string RepresentativePatronymic { get; set; } // отчество представителя
        public string RepresentativeDoc { get; set; } // информация о документе представителя
        public ObservableCollection<SourseInfo> SourseInfoList { get; set; } // список информации о источниках дохода
        public ObservableCollection<CurrencyIncome> CurrencyIncomeList { get; set; } // список доходов в валюте
        public bool IsFixKIKUsage { get; set; }
        public bool IsSocialDeducts { get; set; } // отметка о том, есть ли в декларации Социальные вычеты
        public bool IsInvestmentDeducts { get; set; } // отметка о том, есть ли в декларации Инвестиционные вычеты
        public bool IsLongTermDeducts { get; set; }
        public bool IsPastYearSecurities { get; set; } // отметка о том, есть ли в декларации Доходы от реализации ценных бумаг или производных финансовых инструментов
        public bool IsConstructionDeducts { get; set; }  // отметка о том, есть ли в декларации Вычет по расходам на строительств или приобритение жилья 
        public bool IsStandartDeducts { get; set; } // отметка о том, есть ли в декларации Стандартные вычеты
        public decimal FixedPaymentSum { get; set; }
        public string BIK { get; set; }
        public TypeBankAccount AccountType { get; set; }
        public string AccountNumber { get; set; }
        /// <summary>
        /// ReturnSum starts at zero, and BIK, AccountType and AccountNumber start empty or none.
        /// </summary>
        public decimal ReturnSum { get; set; } // сумма к возврату

        /// <summary>
        /// This returns the index of the new entry, which is Count − 1 right after Add.
        /// </summary>
        public int AddCurrency()
        {
            CurrencyIncomeList.Add(new CurrencyIncome());

            return CurrencyQuantity - 1;
        }

        /// <summary>
        /// Like AddCurrency, this returns the index of the appended entry.
        /// </summary>
        public int AddSourseInfo()
        {
            SourseInfoList.Add(new SourseInfo());

            return SourseInfoQuantity - 1;
        }

        public int SourseInfoQuantity
        {
            get => SourseInfoList.Count;
        }

        public int CurrencyQuantity
        {
            get => CurrencyIncomeList.Count;
        }

        /// <summary>
        /// Конструктор, обеспечивающий создание объекта и заполнение полей по-умолчанию
        /// </summary>
        public DeclarationClass()
        {
            InspectionNumber = string.Empty;
            NumberDeclVersion = 0;      

            PersonKind = PersKindEnum.FLProch;
            DeclType = TypeDeclEnum.Simple;
            ContentSet = ContentTypeEnum.Start_Simple;
            DeclGrantingType = DeclGrantingTypeEnum.Personal;

            RepresentativeName = string.Empty;
            RepresentativeSurName = string.Empty;
            RepresentativePatronymic = string.Empty;
            RepresentativeDoc = string.Empty;

            IsFixKIKUsage = false;
            FixedPaymentSum = 0;

            BIK = string.Empty;
            AccountType = TypeBankAccount.none;
            AccountNumber = string.Empty;
            ReturnSum = 0;

            PersonInfo = new PersonInfo();

            PersonKind = PersKindEnum.FLProch;
            DeclGrantingType = DeclGrantingTypeEnum.Personal;

            // Both lists start empty, so the Quantity properties return 0 before the first Add.
            SourseInfoList = new ObservableCollection<SourseInfo>();
            CurrencyIncomeList = new ObservableCollection<CurrencyIncome>();

            Business = new Business();
            StandartDeduct = new StandartDeduct();
            SocialDeduct = new SocialDeduct();
            ConstructionDeduct = new ConstructionDeduct();
            PastYearSecurities = new PastYearSecurities();
            InvestmentDeduct = new InvestmentDeduct();
            LongTermDeduct = new LongTermDeduct();
        }

        /// <summary>
        /// Метод заполняет декларацию значениями для тестирования, чаще всего является
        /// неадекватным.
        /// </summary>
        public void Fake()
        {
            InspectionNumber = "7777";
            NumberDeclVersion = 0;

            PersonKind = PersKindEnum.FLProch;
            DeclType = TypeDeclEnum.Simple;
            ContentSet = ContentTypeEnum.Start_Simple;
            // TrustFace goes together with the representative fields below, so both are filled as
            // a pair.
            DeclGrantingType = DeclGrantingTypeEnum.TrustFace;

            RepresentativeName = "Версия";
            RepresentativeSurName = "Для";
            RepresentativePatronymic = "Тестирования";
            RepresentativeDoc = "Доверенность";

            IsFixKIKUsage = false;
            FixedPaymentSum = 0;

            PersonInfo.Fake();
        }
    }
}

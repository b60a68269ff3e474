using Avalonia.Controls;
using Declaration2024.ViewModels;
using Declaration2024.Views;
using MsBox.Avalonia;
using System.Threading.Tasks;

namespace Declaration2024.Services
{
    /// <summary>
    /// Сервис, позволяющий получать главное окно и модель представления главного окна приложения до 
    /// их инициализации.
    /// </summary>
    public class WindowsService : IWindowService
    {
        /// <summary>
        /// Each field stays null until its setter runs, so a getter called before registration
        /// returns null.
        /// </summary>
        private MainWindow _mainWindow;
        private MainWindowViewModel _mainWindowViewModel;
        private IncomeOutTab _incomeOutTab;
        private IncomeTab _incomeTab;
        private IncomeTabViewModel _incomeTabViewModel;
        private ConditionTabView _conditionTabView;
        private ConditionTabViewModel _conditionTabViewModel;
        private IncomeOutTabViewModel _incomeOutTabViewModel;
        private PersonInfoTab _personInfoTab;
        private PersonInfoTabViewModel _personInfoTabViewModel;
        private SocialDeductionsTabView _socialDeductionsTabView;
        private SocialDeductionsTabViewModel _socialDeductionsTabViewModel;
        private StandartDeductionsTabView _standartDeductionsTabView;
        private StandartDeductionsTabViewModel _standartDeductionsTabViewModel;
        private InvestDeductionsTabView _investDeductionsTabView;
        private InvestDeductionsTabViewModel _investDeductionsTabViewModel;
        private LongTermDeductionsTabView _longTermDeductionsTabView;
        private LongTermDeductionsTabViewModel _longTermDeductionsTabViewModel;
        private CBDeductionsTabView _cBDeductionsTabView;
        private CBDeductionsTabViewModel _cBDeductionsTabViewModel;
        private BankTabView _bankTabView;
        private BankTabViewModel _bankTabViewModel;
        private XmlTab _xmlTab;
        private ConstructionDeductionsTabView _constructionDeductionsTabView;
        private ConstructionDeductionsTabViewModel _constructionDeductionsTabViewModel;
        private BusinessTabView _businessTabView;
        private BusinessTabViewModel _businessTabViewModel;

        /// <summary>
        /// Метод установки свойства для объекта <see cref="MainWindow"/>
        /// </summary>
        /// <param name="mainWindow">интерфейс представления <see cref="MainWindow"/> окна</param>
        public void SetMainWindow(MainWindow mainWindow)
        {
            _mainWindow = mainWindow;
        }

        /// <summary>
        /// Метод получения объекта <see cref="MainWindow"/>
        /// </summary>
        /// <returns>интерфейс представления <see cref="MainWindow"/> окна</returns>
        public MainWindow GetMainWindow()
        {
            return _mainWindow;
        }

        /// <summary>
        /// Метод установки свойства для объекта<see cref="MainWindowViewModel"/>
        /// </summary>
        /// <param name="mainWindowViewModel">интерфейс модели представления <see cref="MainWindowViewModel"/> окна</param>
        public void SetMainWindowViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
        }

        /// <summary>
        /// Метод получения объекта <see cref="MainWindowViewModel"/>
        /// </summary>
        /// <returns>интерфейс модели представления <see cref="MainWindowViewModel"/> окна</returns>
        public MainWindowViewModel GetMainWindowViewModel()
        {
            return _mainWindowViewModel;
        }

        /// <summary>
        /// Метод, выводящий окно-сообщения с вопросом при запуске процесса получения xml-файла
        /// </summary>
        public async Task<bool> ShowMessageBox()
        {
            // Runs with no owner window and is centred on the screen, not on the main window.
            var box = MessageBoxManager.GetMessageBoxStandard(
                            "Предупреждение",
                            "Не все поля заполнены! Продолжить?",
                            MsBox.Avalonia.Enums.ButtonEnum.YesNo,
                            MsBox.Avalonia.Enums.Icon.None,
                            WindowStartupLocation.CenterScreen);
            var result = await box.ShowAsync();

            // Only an explicit "No" gives false; any other result, including closing the box,
            // counts as consent.
            if (result.ToString() == "No") return false;

            return true;
        }

        /// <summary>
        /// Метод получения объекта <see cref="BusinessTabViewModel"/>
        /// </summary>
        /// <returns>интерфейс модели представления <see cref="BusinessTabViewModel"/> вкладки "Доходы"</returns>
        public BusinessTabViewModel GetBusinessTabViewModel()
        {
            return _businessTabViewModel;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="BusinessTabViewModel"/>
        /// </summary>
        /// <param name="businessTabViewModel">интерфейс модели представления <see cref="BusinessTabViewModel"/> вкладки "Индивидуальные предприниматели"</param>
        public void SetBusinessTabViewModel(BusinessTabViewModel businessTabViewModel)
        {
            _businessTabViewModel = businessTabViewModel;
        }

        /// <summary>
        /// Returns null until SetBusinessTabView has been called.
        /// </summary>
        public BusinessTabView GetBusinessTabView()
        {
            return _businessTabView;
        }

        public void SetBusinessTabView(BusinessTabView businessTabView)
        {
            _businessTabView = businessTabView;
        }

        /// <summary>
        /// Метод, возвращающий объект <see cref="IncomeOutTab"/>
        /// </summary>
        /// <returns>экземпляр <see cref="IncomeOutTab"/> вкладки "Доходы"</returns>
        public IncomeOutTab GetIncomeOutTab()
        {
            return _incomeOutTab;
        }

        /// <summary>
        /// Сеттер для объекта <see cref="IncomeOutTab"/>
        /// </summary>
        /// <param name="incomeOutTab">интерфейс представления <see cref="IncomeOutTab"/> вкладки "Доходы"</param>
        public void SetIncomeOutTab(IncomeOutTab incomeOutTab)
        {
            _incomeOutTab = incomeOutTab;
        }

        /// <summary>
        /// Метод, возвращающий объект <see cref="IncomeOutTabViewModel"/>
        /// </summary>
        /// <returns>экземпляр <see cref="IncomeOutTabViewModel"/> вкладки "Доходы"</returns>
        public IncomeOutTabViewModel GetIncomeOutTabViewModel()
        {
            // Returns null until SetIncomeOutTabViewModel has been called.
            return _incomeOutTabViewModel;
        }

        /// <summary>
        /// Сеттер для объекта <see cref="ConditionTabView"/>
        /// </summary>
        /// <param name="conditionTabView">интерфейс представления <see cref="ConditionTabView"/></param>
        public void SetConditionTabView(ConditionTabView conditionTabView)
        {
            _conditionTabView = conditionTabView;
        }

        /// <summary>
        /// Метод, возвращающий объект <see cref="ConditionTabView"/>
        /// </summary>
        /// <returns>экземпляр <see cref="ConditionTabView"/></returns>
        public ConditionTabView GetConditionTabView()
        {
            return _conditionTabView;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="ConditionTabViewModel"/>
        /// </summary>
        /// <param name="conditionTabViewModel">интерфейс модели представления <see cref="ConditionTabViewModel"/></param>
        public void SetConditionTabViewModel(ConditionTabViewModel conditionTabViewModel)
        {
            _conditionTabViewModel = conditionTabViewModel;
        }

        /// <summary>
        /// Метод возвращения объекта <see cref="ConditionTabViewModel"/>
        /// </summary>
        /// <returns>интерфейс модели представления <see cref="ConditionTabViewModel"/></returns>
        public ConditionTabViewModel GetConditionTabViewModel()
        {
            return _conditionTabViewModel;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="IncomeOutTabViewModel"/>
        /// </summary>
        /// <param name="incomeOutTabViewModel">интерфейс модели представления <see cref="IncomeOutTabViewModel"/> вкладки "Доходы"</param>
        public void SetIncomeOutTabViewModel(IncomeOutTabViewModel incomeOutTabViewModel)
        {
            _incomeOutTabViewModel = incomeOutTabViewModel;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="PersonInfoTab"/>
        /// </summary>
        /// <param name="personInfoTab">интерфейс представления <see cref="PersonInfoTab"/> вкладки "Сведения о физ. лице"</param>
        public void SetPersonInfoTab(PersonInfoTab personInfoTab)
        {
            _personInfoTab = personInfoTab;
        }

        /// <summary>
        /// Returns null until SetPersonInfoTab has been called.
        /// </summary>
        public PersonInfoTab GetPersonInfoTab()
        {
            return _personInfoTab;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="PersonInfoTabViewModel"/>
        /// </summary>
        /// <param name="personInfoTabViewModel">интерфейс модели представления <see cref="PersonInfoTabViewModel"/> вкладки "Сведения о физ. лице"></param>
        public void SetPersonInfoTabViewModel(PersonInfoTabViewModel personInfoTabViewModel)
        {
            _personInfoTabViewModel = personInfoTabViewModel;
        }

        /// <summary>
        /// Метод получение свойства для объекта <see cref="PersonInfoTabViewModel"/>
        /// </summary>
        /// <returns>интерфейс модели представления <see cref="PersonInfoTabViewModel"/></returns>
        public PersonInfoTabViewModel GetPersonInfoTabViewModel()
        {
            return _personInfoTabViewModel;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="SocialDeductionsTabView"/>
        /// </summary>
        /// <param name="socialDeductionsTabView">интерфейс представления <see cref="SocialDeductionsTabView"/></param>
        public void SetSocialDeductionsTabView(SocialDeductionsTabView socialDeductionsTabView)
        {
            _socialDeductionsTabView = socialDeductionsTabView;
        }


        /// <summary>
        /// Метод получения свойства для объекта <see cref="SocialDeductionsTabView"/>
        /// </summary>
        /// <returns>интерфейс представления <see cref="SocialDeductionsTabView"/></returns>
        public SocialDeductionsTabView GetSocialDeductionsTabView()
        {
            return _socialDeductionsTabView;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="SocialDeductionsTabViewModel"/>
        /// </summary>
        /// <param name="socialDeductionsTabViewModel">интерфейс модели представления <see cref="SocialDeductionsTabViewModel"/></param>
        public void SetSocialDeductionsTabViewModel(SocialDeductionsTabViewModel socialDeductionsTabViewModel)
        {
            _socialDeductionsTabViewModel = socialDeductionsTabViewModel;
        }

        /// <summary>
        /// Метод получения свойства для объекта <see cref="SocialDeductionsTabViewModel"/>
        /// </summary>
        /// <returns>интерфейс модели представления <see cref="SocialDeductionsTabViewModel"/></returns>
        public SocialDeductionsTabViewModel GetSocialDeductionsTabViewModel()
        {
            return _socialDeductionsTabViewModel;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="StandartDeductionsTabView"/>
        /// </summary>
        /// <param name="standartDeductionsTabView">интерфейс представления <see cref="StandartDeductionsTabView"/></param>
        public void SetStandartDeductionsTabView(StandartDeductionsTabView standartDeductionsTabView)
        {
            _standartDeductionsTabView = standartDeductionsTabView;
        }

        /// <summary>
        /// Метод получения свойства для объекта <see cref="StandartDeductionsTabView"/>
        /// </summary>
        /// <returns>интерфейс представления <see cref="StandartDeductionsTabView"/></returns>
        public StandartDeductionsTabView GetStandartDeductionsTabView()
        {
            return _standartDeductionsTabView;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="StandartDeductionsTabViewModel"/>
        /// </summary>
        /// <param name="standartDeductionsTabViewModel">интерфейс модели представления <see cref="StandartDeductionsTabViewModel"/></param>
        public void SetStandartDeductionsTabViewModel(StandartDeductionsTabViewModel standartDeductionsTabViewModel)
        {
            _standartDeductionsTabViewModel = standartDeductionsTabViewModel;
        }

        /// <summary>
        /// Метод получения свойства для объекта <see cref="StandartDeductionsTabViewModel"/>
        /// </summary>
        /// <returns>интерфейс модели представления <see cref="StandartDeductionsTabViewModel"/></returns>
        public StandartDeductionsTabViewModel GetStandartDeductionsTabViewModel()
        {
            return _standartDeductionsTabViewModel;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="InvestDeductionsTabView"/>
        /// </summary>
        /// <param name="investDeductionsTabView">интерфейс представления <see cref="InvestDeductionsTabView"/></param>
        public void SetInvestDeductionsTabView(InvestDeductionsTabView investDeductionsTabView)
        {
            _investDeductionsTabView = investDeductionsTabView;
        }

        /// <summary>
        /// Метод получения свойства для объекта <see cref="InvestDeductionsTabView"/>
        /// </summary>
        /// <returns>интерфейс представления <see cref="InvestDeductionsTabView"/></returns>
        public InvestDeductionsTabView GetInvestDeductionsTabView()
        {
            return _investDeductionsTabView;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="InvestDeductionsTabViewModel"/>
        /// </summary>
        /// <param name="investDeductionsTabViewModel">интерфейс модели представления <see cref="InvestDeductionsTabViewModel"/></param>
        public void SetInvestDeductionsTabViewModel(InvestDeductionsTabViewModel investDeductionsTabViewModel)
        {
            _investDeductionsTabViewModel = investDeductionsTabViewModel;
        }

        /// <summary>
        /// Метод получения свойства для объекта <see cref="InvestDeductionsTabViewModel"/>
        /// </summary>
        /// <returns>интерфейс модели представления <see cref="InvestDeductionsTabViewModel"/></returns>
        public InvestDeductionsTabViewModel GetInvestDeductionsTabViewModel()
        {
            return _investDeductionsTabViewModel;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="LongTermDeductionsTabView"/>
        /// </summary>
        /// <param name="longTermDeductionsTabView">интерфейс представления <see cref="LongTermDeductionsTabView"/></param>
        public void SetLongTermDeductionsTabView(LongTermDeductionsTabView longTermDeductionsTabView)
        {
            _longTermDeductionsTabView = longTermDeductionsTabView;
        }

        /// <summary>
        /// Метод получения свойства для объекта <see cref="LongTermDeductionsTabView"/>
        /// </summary>
        /// <returns>интерфейс представления <see cref="LongTermDeductionsTabView"/></returns>
        public LongTermDeductionsTabView GetLongTermDeductionsTabView()
        {
            return _longTermDeductionsTabView;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="LongTermDeductionsTabViewModel"/>
        /// </summary>
        /// <param name="longTermDeductionsTabViewModel">интерфейс модели представления <see cref="LongTermDeductionsTabViewModel"/></param>
        public void SetLongTermDeductionsTabViewModel(LongTermDeductionsTabViewModel longTermDeductionsTabViewModel)
        {
            _longTermDeductionsTabViewModel = longTermDeductionsTabViewModel;
        }

        /// <summary>
        /// Метод получения свойства для объекта <see cref="LongTermDeductionsTabViewModel"/>
        /// </summary>
        /// <returns>интерфейс модели представления <see cref="LongTermDeductionsTabViewModel"/></returns>
        public LongTermDeductionsTabViewModel GetLongTermDeductionsTabViewModel()
        {
            return _longTermDeductionsTabViewModel;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="CBDeductionsTabView"/>
        /// </summary>
        /// <param name="cBDeductionsTabView">интерфейс представления <see cref="CBDeductionsTabView"/></param>
        public void SetCBDeductionsTabView(CBDeductionsTabView cBDeductionsTabView)
        {
            _cBDeductionsTabView = cBDeductionsTabView;
        }

        /// <summary>
        /// Метод получения свойства для объекта <see cref="CBDeductionsTabView"/>
        /// </summary>
        /// <returns>интерфейс представления <see cref="CBDeductionsTabView"/></returns>
        public CBDeductionsTabView GetCBDeductionsTabView()
        {
            return _cBDeductionsTabView;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="CBDeductionsTabViewModel"/>
        /// </summary>
        /// <param name="cBDeductionsTabViewModel">интерфейс модели представления <see cref="CBDeductionsTabViewModel"/></param>
        public void SetCBDeductionsTabViewModel(CBDeductionsTabViewModel cBDeductionsTabViewModel)
        {
            _cBDeductionsTabViewModel = cBDeductionsTabViewModel;
        }

        /// <summary>
        /// Метод получения свойства для объекта <see cref="CBDeductionsTabViewModel"/>
        /// </summary>
        /// <returns>интерфейс модели представления <see cref="CBDeductionsTabViewModel"/></returns>
        public CBDeductionsTabViewModel GetCBDeductionsTabViewModel()
        {
            return _cBDeductionsTabViewModel;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="XmlTab"/>
        /// </summary>
        /// <param name="xmlTab">интерфейс представления <see cref="XmlTab"/></param>
        public void SetXmlTab(XmlTab xmlTab)
        {
            _xmlTab = xmlTab;
        }

        /// <summary>
        /// Метод получения свойства для объекта <see cref="XmlTab"/>
        /// </summary>
        /// <returns>интерфейс представления <see cref="XmlTab"/></returns>
        public XmlTab GetXmlTab()
        {
            return _xmlTab;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="BankTabView"/>
        /// </summary>
        /// <param name="bankTabView">интерфейс представления <see cref="BankTabView"/> вкладки "Банковские реквизиты"/></param>
        public void SetBankTabView(BankTabView bankTabView)
        {
            _bankTabView = bankTabView;
        }

        /// <summary>
        /// Метод получения свойства для объекта <see cref="BankTabView"/>
        /// </summary>
        /// <returns>интерфейс представления <see cref="BankTabView"/> вкладки "Банковские реквизиты"</returns>
        public BankTabView GetBankTabView()
        {
            return _bankTabView;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="BankTabViewModel"/>
        /// </summary>
        /// <param name="bankTabViewModel">интерфейс представления <see cref="BankTabViewModel"/> вкладки "Банковские реквизиты"</param>
        public void SetBankTabViewModel(BankTabViewModel bankTabViewModel)
        {
            _bankTabViewModel = bankTabViewModel;
        }

        /// <summary>
        /// Метод получения свойства для объекта <see cref="BankTabViewModel"/>
        /// </summary>
        /// <returns>интерфейс представления <see cref="BankTabViewModel"/> вкладки "Банковские реквизиты"</returns>
        public BankTabViewModel GetBankTabViewModel()
        {
            return _bankTabViewModel;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="IncomeTabViewModel"/>
        /// </summary>
        /// <param name="incomeTabViewModel">интерфейс представления <see cref="IncomeTabViewModel"/> вкладки "Доходы"</param>
        public void SetIncomeTabViewModel(IncomeTabViewModel incomeTabViewModel)
        {
            _incomeTabViewModel = incomeTabViewModel;
        }

        /// <summary>
        /// Метод получения свойства для объекта <see cref="IncomeTabViewModel"/>
        /// </summary>
        /// <returns>интерфейс представления <see cref="IncomeTabViewModel"/> вкладки "Доходы"</returns>
        public IncomeTabViewModel GetIncomeTabViewModel()
        {
            return _incomeTabViewModel;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="IncomeTab"/>
        /// </summary>
        /// <param name="incomeTab">интерфейс представления <see cref="IncomeTab"/> вкладки "Доходы"</param>
        public void SetIncomeTab(IncomeTab incomeTab)
        {
            _incomeTab = incomeTab;
        }

        /// <summary>
        /// Метод получения свойства для объекта <see cref="IncomeTab"/>
        /// </summary>
        /// <returns>интерфейс представления <see cref="IncomeTab"/> вкладки "Доходы"</returns>
        public IncomeTab GetIncomeTab()
        {
            return _incomeTab;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="ConstructionDeductionsTabView"/>
        /// </summary>
        /// <param name="constructionDeductionsTabView">интерфейс представления <see cref="ConstructionDeductionsTabView"/></param>
        public void SetConstructionDeductionsTabView(ConstructionDeductionsTabView constructionDeductionsTabView)
        {
            _constructionDeductionsTabView = constructionDeductionsTabView;
        }

        /// <summary>
        /// Метод получения свойства для объекта <see cref="ConstructionDeductionsTabView"/>
        /// </summary>
        /// <returns>интерфейс представления <see cref="ConstructionDeductionsTabView"/></returns>
        public ConstructionDeductionsTabView GetConstructionDeductionsTabView()
        {
            return _constructionDeductionsTabView;
        }

        /// <summary>
        /// Метод установки свойства для объекта <see cref="ConstructionDeductionsTabViewModel"/>
        /// </summary>
        /// <param name="constructionDeductionsTabViewModel">интерфейс модели представления <see cref="ConstructionDeductionsTabViewModel"/></param>
        public void SetConstructionDeductionsTabViewModel(ConstructionDeductionsTabViewModel constructionDeductionsTabViewModel)
        {
            _constructionDeductionsTabViewModel = constructionDeductionsTabViewModel;
        }

        /// <summary>
        /// Метод получения свойства для объекта <see cref="ConstructionDeductionsTabViewModel"/>
        /// </summary>
        /// <returns>интерфейс модели представления <see cref="ConstructionDeductionsTabViewModel"/></returns>
        public ConstructionDeductionsTabViewModel GetConstructionDeductionsTabViewModel()
        {
            return _constructionDeductionsTabViewModel;
        }
    }
}

using Avalonia.Controls;
using Avalonia.Media;
using Declaration2024.Services;
using Declaration2024.Views;
using InputClasses;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Declaration2024.ViewModels
{
    /// <summary>
    /// View model for the tab of incomes abroad; it edits DeclarationClass.CurrencyIncomeList, one
    /// selected income at a time. CurrencyIncomes is the display list shown as PaySources.
    /// </summary>
    public class IncomeOutTabViewModel : ReactiveObject
    {
        /// <summary>
        /// Code and cap of the chosen deduction; IncomeOutTab's key filter reads them.
        /// </summary>
        public static string _codeDeduct = string.Empty;
        public static decimal _maxSum;

        private readonly IService _service;
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly MainWindow _mainWindow;
        private readonly IWindowService _windowService;
        private DeclarationClass _declaration;
        private bool _enableControls, _isIncomeEnabled, _isAutoRate, _isRateEnabled, _isForeignEnabled, _isTaxRateVisible;
        private bool _isDeductionCodeEnabled, _isDeductionSumEnabled, _isKikEnabled, _isTaxKikEnabled, _isKikProfitEnabled;
        private bool _isProfitByReport, _isProfitByRussianRules;
        private int _selectedIndex;
        private DateTime? _incomeDate, _holdDate;
        private string _currencyCode = string.Empty, _currencyName = string.Empty, _incomeCode = string.Empty;
        private string _deductionCode = string.Empty, _kikNumber = string.Empty;
        private decimal? _incomeUnits, _holdUnits, _incomeRate, _holdRate, _incomeSumForeign, _incomeSumRub;
        private decimal? _taxRate, _deductionSum, _taxForeign, _taxRub, _taxKik;
        private IBrush _incomeSumBackground = Brushes.White, _kikNumberBackground = Brushes.White;

        public IncomeOutTabViewModel(IService service, MainWindowViewModel mainWindowViewModel, MainWindow mainWindow, IWindowService windowService)
        {
            _service = service;
            _mainWindowViewModel = mainWindowViewModel;
            _mainWindow = mainWindow;
            _windowService = windowService;
            _declaration = _service.GetCurrentDeclarationClass();
        }

        public ObservableCollection<string> CurrencyIncomes { get; } = new();
        public ObservableCollection<string> PaySources => CurrencyIncomes;

        public ICommand? AddSourceCommand { get; }
        public ICommand? DeleteSourceCommand { get; }
        public ICommand? EditSourceCommand { get; }
        public ICommand? CopySourceCommand { get; }
        public ICommand? CopyIncomeDateCommand { get; }
        public ICommand? SelectCurrencyCommand { get; }
        public ICommand? SelectIncomeCodeCommand { get; }
        public ICommand? SelectDeductionCommand { get; }

        /// <summary>
        /// Index of the selected income in CurrencyIncomes and in the declaration's list.
        /// </summary>
        public int SelectedIndex { get => SelectedSourceIndex; set => SelectedSourceIndex = value; }
        public int SelectedSourceIndex { get => _selectedIndex; set => this.RaiseAndSetIfChanged(ref _selectedIndex, value); }

        public bool EnableControls { get => _enableControls; set => this.RaiseAndSetIfChanged(ref _enableControls, value); }
        public bool IsIncomeEnabled { get => _isIncomeEnabled; set => this.RaiseAndSetIfChanged(ref _isIncomeEnabled, value); }
        public bool IsAutoRate { get => _isAutoRate; set => this.RaiseAndSetIfChanged(ref _isAutoRate, value); }
        public bool IsRateEnabled { get => _isRateEnabled; set => this.RaiseAndSetIfChanged(ref _isRateEnabled, value); }
        public bool IsForeignEnabled { get => _isForeignEnabled; set => this.RaiseAndSetIfChanged(ref _isForeignEnabled, value); }
        public bool IsTaxRateVisible { get => _isTaxRateVisible; set => this.RaiseAndSetIfChanged(ref _isTaxRateVisible, value); }
        public bool IsDeductionCodeEnabled { get => _isDeductionCodeEnabled; set => this.RaiseAndSetIfChanged(ref _isDeductionCodeEnabled, value); }
        public bool IsDeductionSumEnabled { get => _isDeductionSumEnabled; set => this.RaiseAndSetIfChanged(ref _isDeductionSumEnabled, value); }
        public bool IsKikEnabled { get => _isKikEnabled; set => this.RaiseAndSetIfChanged(ref _isKikEnabled, value); }
        public bool IsTaxKikEnabled { get => _isTaxKikEnabled; set => this.RaiseAndSetIfChanged(ref _isTaxKikEnabled, value); }
        public bool IsKikProfitEnabled { get => _isKikProfitEnabled; set => this.RaiseAndSetIfChanged(ref _isKikProfitEnabled, value); }
        public bool IsProfitByReport { get => _isProfitByReport; set => this.RaiseAndSetIfChanged(ref _isProfitByReport, value); }
        public bool IsProfitByRussianRules { get => _isProfitByRussianRules; set => this.RaiseAndSetIfChanged(ref _isProfitByRussianRules, value); }

        public DateTime? IncomeDate { get => _incomeDate; set => this.RaiseAndSetIfChanged(ref _incomeDate, value); }
        public DateTime? HoldDate { get => _holdDate; set => this.RaiseAndSetIfChanged(ref _holdDate, value); }
        public string CurrencyCode { get => _currencyCode; set => this.RaiseAndSetIfChanged(ref _currencyCode, value); }
        public string CurrencyName { get => _currencyName; set => this.RaiseAndSetIfChanged(ref _currencyName, value); }
        public decimal? IncomeUnits { get => _incomeUnits; set => this.RaiseAndSetIfChanged(ref _incomeUnits, value); }
        public decimal? HoldUnits { get => _holdUnits; set => this.RaiseAndSetIfChanged(ref _holdUnits, value); }
        public decimal? IncomeRate { get => _incomeRate; set => this.RaiseAndSetIfChanged(ref _incomeRate, value); }
        public decimal? HoldRate { get => _holdRate; set => this.RaiseAndSetIfChanged(ref _holdRate, value); }
        public string IncomeCode { get => _incomeCode; set => this.RaiseAndSetIfChanged(ref _incomeCode, value); }
        public decimal? IncomeSumForeign { get => _incomeSumForeign; set => this.RaiseAndSetIfChanged(ref _incomeSumForeign, value); }
        public decimal? IncomeSumRub { get => _incomeSumRub; set => this.RaiseAndSetIfChanged(ref _incomeSumRub, value); }
        public decimal? TaxRate { get => _taxRate; set => this.RaiseAndSetIfChanged(ref _taxRate, value); }
        public string DeductionCode { get => _deductionCode; set => this.RaiseAndSetIfChanged(ref _deductionCode, value); }
        public decimal? DeductionSum { get => _deductionSum; set => this.RaiseAndSetIfChanged(ref _deductionSum, value); }
        public decimal? TaxForeign { get => _taxForeign; set => this.RaiseAndSetIfChanged(ref _taxForeign, value); }
        public decimal? TaxRub { get => _taxRub; set => this.RaiseAndSetIfChanged(ref _taxRub, value); }
        public string KikNumber { get => _kikNumber; set => this.RaiseAndSetIfChanged(ref _kikNumber, value); }
        public decimal? TaxKik { get => _taxKik; set => this.RaiseAndSetIfChanged(ref _taxKik, value); }
        public IBrush IncomeSumBackground { get => _incomeSumBackground; set => this.RaiseAndSetIfChanged(ref _incomeSumBackground, value); }
        public IBrush KikNumberBackground { get => _kikNumberBackground; set => this.RaiseAndSetIfChanged(ref _kikNumberBackground, value); }

        /// <summary>
        /// Writes the income being edited into income; empty fields are stored as 0 (units as 1).
        /// </summary>
        public void SaveIncome(CurrencyIncome income)
        {
            income.IncomeGetDate = IncomeDate ?? income.IncomeGetDate;
            income.HoldDate = HoldDate ?? income.HoldDate;
            income.CurrencyCode = CurrencyCode;
            income.CurrencyUnits = IncomeUnits ?? 1;
            income.CurrencyUnitsHoldDate = HoldUnits ?? 1;
            income.CurrencyExchange = IncomeRate ?? 0;
            income.CurrencyExchangeHoldDate = HoldRate ?? 0;
            income.IncomeCod = IncomeCode;
            income.IncomeSum = IncomeSumForeign ?? 0;
            income.IncomeRoubleSum = IncomeSumRub ?? 0;
            income.TaxRate = (ushort)(TaxRate ?? 0);
            income.SubtractCod = DeductionCode;
            income.SubtractSum = DeductionSum ?? 0;
            income.TaxCurrencySum = TaxForeign ?? 0;
            income.TaxRoubleSum = TaxRub ?? 0;
            income.KIKNum = KikNumber;
            income.TaxKIKHoldRF = TaxKik ?? 0;
            income.KIKIncomeType = IsProfitByReport ? KIKIncomeTypeEnum.FinReport
                : IsProfitByRussianRules ? KIKIncomeTypeEnum.RFOrgRules : KIKIncomeTypeEnum.NotUse;
        }

        public void LoadToView(DeclarationClass declaration)
        {
            CurrencyIncomes.Clear();
            SelectedIndex = 0;
            _declaration = declaration;
        }

        /// <summary>
        /// Returns the first error on the tab, or an empty string when there is none.
        /// </summary>
        public string Validate()
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns true when an error keeps the user on this tab; any exception counts as false.
        /// </summary>
        public async Task<bool> ValidateAndHandle(object? sender, SelectionChangedEventArgs e)
        {
            try
            {
                string result = Validate();
                if (string.IsNullOrWhiteSpace(result))
                    return false;
                var dialog = new ValidateDialogWindow { ValidationMessage = result };
                await dialog.ShowDialog(_mainWindow);
                if (dialog.IsSkipped)
                    return false;
                _mainWindow.FindControl<TabItem>("TabItem_IncomeOut")!.IsSelected = true;
                e.Handled = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

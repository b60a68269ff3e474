using Avalonia.Controls;
using Avalonia.Media;
using Declaration2024.input_classes;
using Declaration2024.Services;
using Declaration2024.ViewModels.DialogViewModels;
using Declaration2024.Views;
using Declaration2024.Views.Dialogs;
using InputClasses;
using LogicClasses;
using Newtonsoft.Json;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Declaration2024.ViewModels
{
    /// <summary>
    /// View model for the tab of incomes abroad; it edits DeclarationClass.CurrencyIncomeList, one
    /// selected income at a time. CurrencyIncomes is the display list shown as PaySources,
    /// index-aligned with the declaration's list. The fields below the list hold the selected
    /// income until SaveIncome writes them back; the source's name and countries, edited in their
    /// own dialog, and the income code are written at once, since the list line shows them.
    /// </summary>
    public class IncomeOutTabViewModel : ReactiveObject
    {
        public static readonly string CurrencyPath = AppDomain.CurrentDomain.BaseDirectory + "xml/" + "Currencies.xml";
        public static readonly string RatesPath = AppDomain.CurrentDomain.BaseDirectory + "xml/" + "CurrencyRates2024.xml";
        public const string IncomesResource = "Declaration2024.Res.Incomes.xml";

        private static readonly CultureInfo Ru = CultureInfo.GetCultureInfo("ru-RU");
        private static readonly IBrush ErrorBrush = new SolidColorBrush(Color.Parse("#ffcbc8"), 1.0);
        // Profit of a controlled foreign company: taxed, freed from tax, or taxed at a fixed sum.
        private static readonly string[] KikCodes = { "1000", "1001", "1002", "1003", "1004" };

        /// <summary>
        /// Code and cap of the chosen deduction; IncomeOutTab's key filter reads them.
        /// </summary>
        public static string _codeDeduct = string.Empty;
        public static decimal _maxSum;

        private readonly MainWindow _mainWindow;
        private DeclarationClass _declaration;
        // Set while the editor is filled or the display list changes, so that neither the
        // selection nor the rates react.
        private bool _inLoad;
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
            _mainWindow = mainWindow;
            _declaration = service.GetCurrentDeclarationClass();
            AddSourceCommand = ReactiveCommand.CreateFromTask(AddSource);
            DeleteSourceCommand = ReactiveCommand.Create(DeleteSource);
            EditSourceCommand = ReactiveCommand.CreateFromTask(EditSource);
            CopySourceCommand = ReactiveCommand.Create(CopySource);
            CopyIncomeDateCommand = ReactiveCommand.Create(() => { HoldDate = IncomeDate; });
            SelectCurrencyCommand = ReactiveCommand.CreateFromTask(SelectCurrency);
            SelectIncomeCodeCommand = ReactiveCommand.CreateFromTask(SelectIncomeCode);
            SelectDeductionCommand = ReactiveCommand.CreateFromTask(SelectDeduction);
        }

        public ObservableCollection<string> CurrencyIncomes { get; } = new();
        public ObservableCollection<string> PaySources => CurrencyIncomes;

        public ICommand AddSourceCommand { get; }
        public ICommand DeleteSourceCommand { get; }
        public ICommand EditSourceCommand { get; }
        public ICommand CopySourceCommand { get; }
        public ICommand CopyIncomeDateCommand { get; }
        public ICommand SelectCurrencyCommand { get; }
        public ICommand SelectIncomeCodeCommand { get; }
        public ICommand SelectDeductionCommand { get; }

        /// <summary>
        /// Index of the selected income in CurrencyIncomes and in the declaration's list.
        /// </summary>
        public int SelectedIndex { get => SelectedSourceIndex; set => SelectedSourceIndex = value; }

        /// <summary>
        /// Choosing another income first writes the one being edited back, then shows the chosen
        /// one. The list's -1 (no selection) is ignored.
        /// </summary>
        public int SelectedSourceIndex
        {
            get => _selectedIndex;
            set
            {
                if (_inLoad || value < 0 || value == _selectedIndex)
                    return;
                if (Current is { } income)
                    SaveIncome(income);
                this.RaiseAndSetIfChanged(ref _selectedIndex, value);
                ShowIncome();
            }
        }

        public bool EnableControls { get => _enableControls; set => this.RaiseAndSetIfChanged(ref _enableControls, value); }
        public bool IsIncomeEnabled { get => _isIncomeEnabled; set => this.RaiseAndSetIfChanged(ref _isIncomeEnabled, value); }
        /// <summary>
        /// The rates shown were found in the rates file for the dates.
        /// </summary>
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

        /// <summary>
        /// A new date looks up the currency's rate on it.
        /// </summary>
        public DateTime? IncomeDate
        {
            get => _incomeDate;
            set { this.RaiseAndSetIfChanged(ref _incomeDate, value); if (!_inLoad) LoadRate(true); }
        }

        public DateTime? HoldDate
        {
            get => _holdDate;
            set { this.RaiseAndSetIfChanged(ref _holdDate, value); if (!_inLoad) LoadRate(false); }
        }

        public string CurrencyCode { get => _currencyCode; set => this.RaiseAndSetIfChanged(ref _currencyCode, value); }
        public string CurrencyName { get => _currencyName; set => this.RaiseAndSetIfChanged(ref _currencyName, value); }

        /// <summary>
        /// The rouble sums follow the sums in currency, the rates and the units they are quoted for.
        /// </summary>
        public decimal? IncomeUnits
        {
            get => _incomeUnits;
            set { this.RaiseAndSetIfChanged(ref _incomeUnits, value); IncomeSumRub = Rub(IncomeSumForeign, IncomeRate, value); }
        }

        public decimal? HoldUnits
        {
            get => _holdUnits;
            set { this.RaiseAndSetIfChanged(ref _holdUnits, value); TaxRub = Rub(TaxForeign, HoldRate, value); }
        }

        public decimal? IncomeRate
        {
            get => _incomeRate;
            set { this.RaiseAndSetIfChanged(ref _incomeRate, value); IncomeSumRub = Rub(IncomeSumForeign, value, IncomeUnits); }
        }

        public decimal? HoldRate
        {
            get => _holdRate;
            set { this.RaiseAndSetIfChanged(ref _holdRate, value); TaxRub = Rub(TaxForeign, value, HoldUnits); }
        }

        public string IncomeCode { get => _incomeCode; set => this.RaiseAndSetIfChanged(ref _incomeCode, value); }

        public decimal? IncomeSumForeign
        {
            get => _incomeSumForeign;
            set
            {
                this.RaiseAndSetIfChanged(ref _incomeSumForeign, value);
                IncomeSumRub = Rub(value, IncomeRate, IncomeUnits);
                IncomeSumBackground = Brushes.White;
            }
        }

        public decimal? IncomeSumRub { get => _incomeSumRub; set => this.RaiseAndSetIfChanged(ref _incomeSumRub, value); }
        public decimal? TaxRate { get => _taxRate; set => this.RaiseAndSetIfChanged(ref _taxRate, value); }
        public string DeductionCode { get => _deductionCode; set => this.RaiseAndSetIfChanged(ref _deductionCode, value); }
        public decimal? DeductionSum { get => _deductionSum; set => this.RaiseAndSetIfChanged(ref _deductionSum, value); }

        /// <summary>
        /// The foreign tax is converted at the rate on the date it was paid.
        /// </summary>
        public decimal? TaxForeign
        {
            get => _taxForeign;
            set { this.RaiseAndSetIfChanged(ref _taxForeign, value); TaxRub = Rub(value, HoldRate, HoldUnits); }
        }

        public decimal? TaxRub { get => _taxRub; set => this.RaiseAndSetIfChanged(ref _taxRub, value); }

        public string KikNumber
        {
            get => _kikNumber;
            set { this.RaiseAndSetIfChanged(ref _kikNumber, value); KikNumberBackground = Brushes.White; }
        }

        public decimal? TaxKik { get => _taxKik; set => this.RaiseAndSetIfChanged(ref _taxKik, value); }
        public IBrush IncomeSumBackground { get => _incomeSumBackground; set => this.RaiseAndSetIfChanged(ref _incomeSumBackground, value); }
        public IBrush KikNumberBackground { get => _kikNumberBackground; set => this.RaiseAndSetIfChanged(ref _kikNumberBackground, value); }

        private CurrencyIncome? Current =>
            _selectedIndex >= 0 && _selectedIndex < _declaration.CurrencyIncomeList.Count
                ? _declaration.CurrencyIncomeList[_selectedIndex] : null;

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

        /// <summary>
        /// Shows the declaration's foreign incomes, the first one in the editor.
        /// </summary>
        public void LoadToView(DeclarationClass declaration)
        {
            _declaration = declaration;
            ChangeList(() =>
            {
                CurrencyIncomes.Clear();
                foreach (var income in declaration.CurrencyIncomeList)
                    CurrencyIncomes.Add(Line(income));
            }, 0);
            ShowIncome();
        }

        /// <summary>
        /// Returns the first error on the tab, or null when there is none; index is the income it
        /// concerns. Each income needs what appendix 2 writes of it: source, countries, code,
        /// currency, a sum (save where the code allows none) and the rates that convert it.
        /// </summary>
        public string? Validate(out int index)
        {
            var list = _declaration.CurrencyIncomeList;
            for (index = 0; index < list.Count; index++)
            {
                var c = list[index];
                string message =
                    string.IsNullOrWhiteSpace(c.SourseName) ? "Не указано наименование источника выплаты"
                    : c.CountryCode1.Length == 0 ? "Не указана страна источника выплаты"
                    : c.CountryCode2.Length == 0 ? "Не указана страна зачисления дохода"
                    : c.IncomeCod.Length == 0 ? "Не выбран код дохода"
                    : c.CurrencyCode.Length == 0 ? "Не выбрана валюта"
                    : c.IncomeSum <= 0 && !IncomeCodesViewModel.CheckCanBeZero(c.IncomeCod) ? "Не указана сумма дохода"
                    : c.CurrencyExchange <= 0 ? "Не указан курс валюты на дату получения дохода"
                    : c.TaxCurrencySum > 0 && c.CurrencyExchangeHoldDate <= 0 ? "Не указан курс валюты на дату уплаты налога"
                    : KikCodes.Contains(c.IncomeCod) && c.KIKNum.Length != 8 ? "Номер КИК должен состоять из двух букв и пяти цифр"
                    : string.Empty;
                if (message.Length > 0)
                    return $"{message} (доход № {index + 1})";
            }
            index = _selectedIndex;
            return null;
        }

        /// <summary>
        /// Returns true when an error keeps the user on this tab; any exception counts as false.
        /// The income being edited is written back first, so the check sees what is on screen; on
        /// an error the tab and the income at fault are selected and the field is marked.
        /// </summary>
        public async Task<bool> ValidateAndHandle(object? sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (Current is { } income)
                    SaveIncome(income);
                string? result = Validate(out int index);
                if (string.IsNullOrWhiteSpace(result))
                    return false;
                var dialog = new ValidateDialogWindow { ValidationMessage = result };
                await dialog.ShowDialog(_mainWindow);
                if (dialog.IsSkipped)
                    return false;
                _mainWindow.FindControl<TabItem>("TabItem_IncomeOut")!.IsSelected = true;
                SelectedSourceIndex = index;
                if (result.StartsWith("Не указана сумма"))
                    IncomeSumBackground = ErrorBrush;
                else if (result.StartsWith("Номер КИК"))
                    KikNumberBackground = ErrorBrush;
                if (e != null)
                    e.Handled = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Adds an income and asks for its source at once.
        /// </summary>
        private async Task AddSource()
        {
            if (Current is { } income)
                SaveIncome(income);
            int index = _declaration.AddCurrency();
            ChangeList(() => CurrencyIncomes.Add(Line(_declaration.CurrencyIncomeList[index])), index);
            ShowIncome();
            await EditSource();
        }

        /// <summary>
        /// Removes the selected income; the one before it, or the first, is shown next.
        /// </summary>
        private void DeleteSource()
        {
            int index = _selectedIndex;
            if (Current == null)
                return;
            _declaration.CurrencyIncomeList.RemoveAt(index);
            ChangeList(() => CurrencyIncomes.RemoveAt(index), Math.Max(0, index - 1));
            ShowIncome();
        }

        /// <summary>
        /// The source's name and the countries of the source and of crediting, in their dialog.
        /// </summary>
        private async Task EditSource()
        {
            if (Current is not { } income)
                return;
            var dialog = new IncomeSourceDialogWindow();
            var source = new IncomeSourceViewModel(dialog, income.SourseName, income.CountryCode1, income.CountryCode2);
            dialog.DataContext = source;
            if (!await dialog.ShowDialog<bool>(_mainWindow))
                return;
            income.SourseName = source.SourseName.Trim();
            income.CountryCode1 = source.CountryCode1;
            income.CountryCode2 = source.CountryCode2;
            RefreshLine();
        }

        /// <summary>
        /// Appends a copy of the selected income, as it is being edited, and selects it.
        /// </summary>
        private void CopySource()
        {
            if (Current is not { } income)
                return;
            SaveIncome(income);
            var copy = JsonConvert.DeserializeObject<CurrencyIncome>(JsonConvert.SerializeObject(income))!;
            _declaration.CurrencyIncomeList.Add(copy);
            ChangeList(() => CurrencyIncomes.Add(Line(copy)), CurrencyIncomes.Count);
            ShowIncome();
        }

        /// <summary>
        /// A new currency takes its rates on both dates from the rates file; a currency the file
        /// lacks leaves them to be entered.
        /// </summary>
        private async Task SelectCurrency()
        {
            var dialog = new CurrencyDialogWindow();
            dialog.DataContext = new CurrencyViewModel(new XmlDataLoader(), CurrencyPath, dialog);
            var result = await dialog.ShowDialog<string?>(_mainWindow);
            if (result == null)
                return;
            var parts = result.Split(' ', 2);
            CurrencyCode = parts[0];
            CurrencyName = parts.Length > 1 ? parts[1] : string.Empty;
            IncomeUnits = HoldUnits = 1;
            IncomeRate = HoldRate = null;
            IsAutoRate = false;
            LoadRate(true);
            LoadRate(false);
            UpdateEnabled();
        }

        /// <summary>
        /// The codes of incomes from foreign sources. A new code drops the deduction, which
        /// belongs to the code, and the fields the code no longer takes.
        /// </summary>
        private async Task SelectIncomeCode()
        {
            if (Current is not { } income)
                return;
            var window = new IncomeCodesWindow();
            window.DataContext = new IncomeCodesViewModel(new XmlDataLoader(), IncomesResource, window, 1);
            var result = await window.ShowDialog<IncomeXML?>(_mainWindow);
            if (result == null || result.Code.Length == 0)
                return;
            IncomeCode = income.IncomeCod = result.Code;
            DeductionCode = string.Empty;
            DeductionSum = null;
            IsDeductionSumEnabled = false;
            _codeDeduct = string.Empty;
            _maxSum = 0;
            if (Common_Func.KodToVid(IncomeCode) != "25")
                TaxRate = null;
            if (!KikCodes.Contains(IncomeCode))
            {
                KikNumber = string.Empty;
                TaxKik = null;
                IsProfitByReport = IsProfitByRussianRules = false;
            }
            UpdateEnabled();
            RefreshLine();
        }

        /// <summary>
        /// The deductions of the income code, from Res/V{code}.xml. An equivalent deduction equals
        /// the income in roubles, capped at its MaxSum.
        /// </summary>
        private async Task SelectDeduction()
        {
            var window = new DeductionDialogWindow();
            window.DataContext = new DeductionViewModel(new XmlDataLoader(), "Declaration2024.Res.V" + IncomeCode + ".xml", window);
            var result = await window.ShowDialog<DeductionXML?>(_mainWindow);
            if (result == null)
                return;
            DeductionCode = _codeDeduct = result.Code;
            _maxSum = result.MaxSum;
            IsDeductionSumEnabled = result.Enabled && result.Visible;
            DeductionSum = result.Equivalent && _maxSum > 0 && IncomeSumRub > 0 ? Math.Min(IncomeSumRub.Value, _maxSum) : null;
        }

        /// <summary>
        /// Takes the currency's units and rate on the income date or on the tax payment date from
        /// the rates file; a date without its own rate gets the latest earlier one. When the file
        /// has none, the fields keep what was entered.
        /// </summary>
        private void LoadRate(bool onIncomeDate)
        {
            DateTime? date = onIncomeDate ? IncomeDate : HoldDate;
            if (CurrencyCode.Length == 0 || date == null)
                return;
            // "Quantity Rate", with the rate's own date after them when it is an earlier one.
            var parts = new XmlDataLoader().LoadRateAndQuantityIncomeFromXML(RatesPath, date.Value, CurrencyCode)
                .Split(' ', StringSplitOptions.RemoveEmptyEntries);
            IsAutoRate = parts.Length >= 2;
            if (!IsAutoRate)
                return;
            decimal units = decimal.Parse(parts[0], Ru), rate = decimal.Parse(parts[1], Ru);
            if (onIncomeDate)
                (IncomeUnits, IncomeRate) = (units, rate);
            else
                (HoldUnits, HoldRate) = (units, rate);
        }

        /// <summary>
        /// Fills the editor from the selected income, or empties it when there is none.
        /// </summary>
        private void ShowIncome()
        {
            var c = Current ?? new CurrencyIncome();
            _inLoad = true;
            IncomeDate = c.IncomeGetDate;
            HoldDate = c.HoldDate;
            CurrencyCode = c.CurrencyCode;
            CurrencyName = c.CurrencyCode.Length == 0 ? string.Empty
                : new XmlDataLoader().LoadCurrencyCodesFromXML(CurrencyPath).FirstOrDefault(x => x.StartsWith(c.CurrencyCode + " "))?.Split(' ', 2)[1] ?? string.Empty;
            IncomeUnits = c.CurrencyUnits;
            HoldUnits = c.CurrencyUnitsHoldDate;
            IncomeRate = Null(c.CurrencyExchange);
            HoldRate = Null(c.CurrencyExchangeHoldDate);
            IncomeCode = c.IncomeCod;
            IncomeSumForeign = Null(c.IncomeSum);
            TaxRate = Null(c.TaxRate);
            DeductionCode = c.SubtractCod;
            DeductionSum = Null(c.SubtractSum);
            TaxForeign = Null(c.TaxCurrencySum);
            KikNumber = c.KIKNum;
            TaxKik = Null(c.TaxKIKHoldRF);
            IsProfitByReport = c.KIKIncomeType == KIKIncomeTypeEnum.FinReport;
            IsProfitByRussianRules = c.KIKIncomeType == KIKIncomeTypeEnum.RFOrgRules;
            IsAutoRate = false;
            _inLoad = false;
            // A saved deduction sets the key filter's code and cap again.
            var deduct = c.SubtractCod.Length > 0 && IncomeConst.HasDeductCodes.Contains(c.IncomeCod)
                ? XmlDataLoader.GetOneDeduct($"Declaration2024.Res.V{c.IncomeCod}.xml", c.SubtractCod) : null;
            _codeDeduct = deduct?.Code ?? string.Empty;
            _maxSum = deduct?.MaxSum ?? 0;
            IsDeductionSumEnabled = deduct != null && deduct.Enabled && deduct.Visible;
            IncomeSumBackground = KikNumberBackground = Brushes.White;
            UpdateEnabled();
        }

        /// <summary>
        /// What can be entered follows the selection, the currency and the income code.
        /// </summary>
        private void UpdateEnabled()
        {
            IsIncomeEnabled = Current != null;
            IsForeignEnabled = IsRateEnabled = IsIncomeEnabled && CurrencyCode.Length > 0;
            IsDeductionCodeEnabled = IsIncomeEnabled && IncomeConst.HasDeductCodes.Contains(IncomeCode);
            IsTaxRateVisible = IsIncomeEnabled && Common_Func.KodToVid(IncomeCode) == "25";
            IsKikEnabled = IsTaxKikEnabled = IsKikProfitEnabled = IsIncomeEnabled && KikCodes.Contains(IncomeCode);
        }

        private void RefreshLine()
        {
            int index = _selectedIndex;
            ChangeList(() => CurrencyIncomes[index] = Line(_declaration.CurrencyIncomeList[index]), index);
        }

        /// <summary>
        /// Changes the display list and selects index, with no save or load. The list may clear
        /// its selection on the change, and a binding passes on only a changed value, so the index
        /// is announced as -1 first.
        /// </summary>
        private void ChangeList(Action change, int index)
        {
            _inLoad = true;
            change();
            _selectedIndex = -1;
            this.RaisePropertyChanged(nameof(SelectedSourceIndex));
            _selectedIndex = index;
            this.RaisePropertyChanged(nameof(SelectedSourceIndex));
            _inLoad = false;
        }

        private static string Line(CurrencyIncome c) =>
            (string.IsNullOrWhiteSpace(c.SourseName) ? "Новый источник выплаты" : c.SourseName)
            + (c.IncomeCod.Length == 0 ? string.Empty : "   код дохода " + c.IncomeCod);

        private static decimal? Rub(decimal? sum, decimal? rate, decimal? units) =>
            sum == null || rate == null || units is null or 0 ? null : Math.Round(sum.Value * rate.Value / units.Value, 2, MidpointRounding.AwayFromZero);

        private static decimal? Null(decimal value) => value == 0 ? null : value;
    }
}

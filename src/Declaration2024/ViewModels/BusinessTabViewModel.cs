using Avalonia.Controls;
using Avalonia.Media;
using Declaration2024.Services;
using InputClasses;
using MathFunc;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Declaration2024.ViewModels
{
    /// <summary>
    /// One quarter or month of an activity: income, expenses and, for a month, whether the activity
    /// was carried on. The tab is told through changed when a sum is edited.
    /// </summary>
    public class BusinessPeriod : ReactiveObject
    {
        private decimal? _income;
        private decimal? _expense;
        private bool _isActive;

        private readonly Action<BusinessPeriod> _changed;

        public BusinessPeriod(string name, Action<BusinessPeriod> changed)
        {
            Name = name;
            _changed = changed;
        }

        public string Name { get; }

        public decimal? Income
        {
            get => _income;
            set
            {
                if (_income == value)
                    return;
                this.RaiseAndSetIfChanged(ref _income, value);
                _changed(this);
            }
        }

        public decimal? Expense
        {
            get => _expense;
            set
            {
                if (_expense == value)
                    return;
                this.RaiseAndSetIfChanged(ref _expense, value);
                _changed(this);
            }
        }

        public bool IsActive
        {
            get => _isActive;
            set => this.RaiseAndSetIfChanged(ref _isActive, value);
        }
    }

    /// <summary>
    /// View model for the business tab; it edits DeclarationClass.Business. BusinessIncomes is the
    /// display list of activities, index-aligned with Business.BusinessIncomeList; the activity at
    /// BusinessIncomeSelectedIndex is held in the editor fields until SaveBusinessIncome writes it
    /// back. The business-wide fields write through at once.
    /// </summary>
    public class BusinessTabViewModel : ReactiveObject
    {
        /// <summary>
        /// Names of ActivityTypeEnum in the order of its values 1-9; the list index is value − 1.
        /// </summary>
        public static readonly string[] ActivityTypeNames =
        {
            "Предпринимательская деятельность",
            "Нотариальная деятельность",
            "Адвокатская деятельность",
            "Деятельность арбитражного управляющего",
            "Деятельность главы крестьянского (фермерского) хозяйства",
            "Деятельность оценщика",
            "Деятельность патентного поверенного",
            "Деятельность медиатора",
            "Иная частная практика"
        };

        private static readonly string[] MonthNames =
        {
            "Январь", "Февраль", "Март", "Апрель", "Май", "Июнь",
            "Июль", "Август", "Сентябрь", "Октябрь", "Ноябрь", "Декабрь"
        };

        private static readonly IBrush ErrorBrush = new SolidColorBrush(Color.Parse("#ffcbc8"), 1);

        private readonly IService _service;
        private readonly IWindowService _windowService;
        private DeclarationClass _declaration;
        private int _businessIncomeSelectedIndex;
        // While set, selection changes neither save nor load the editor.
        private bool _inLoad;
        private bool _isIncomeEnabled;
        private int _activityTypeIndex;
        private bool _isNorm = true;
        private bool _isStandart;
        private decimal? _incomeSum, _expenseSum, _materialExpenses, _labourPayments, _amortization, _miscellaneousCost;
        private decimal? _patentPaymentSum, _tradeTaxSum, _adjustedIncomeSum, _adjustedTaxSum, _actualPayments;
        private bool _isDifferentOKTMO, _isKFH;
        private string _oktmo1 = string.Empty, _oktmo2 = string.Empty, _oktmo3 = string.Empty;
        private decimal? _yearKFHBegin = 2010;
        private IBrush _colorIncome = Brushes.White, _colorExpenses = Brushes.White;
        private IBrush _colorOKTMO1 = Brushes.White, _colorOKTMO2 = Brushes.White, _colorOKTMO3 = Brushes.White;

        public BusinessTabViewModel(IService service, IWindowService windowService)
        {
            _service = service;
            _windowService = windowService;
            _declaration = _service.GetCurrentDeclarationClass();
            Quarters = new(new[] { "I квартал", "II квартал", "III квартал", "IV квартал" }.Select(n => new BusinessPeriod(n, PeriodChanged)));
            Months = new(MonthNames.Select(n => new BusinessPeriod(n, PeriodChanged)));
            AddBusinessCommand = ReactiveCommand.Create(AddBusiness);
            DeleteBusinessCommand = ReactiveCommand.Create(DeleteBusiness);
            EditBusinessCommand = ReactiveCommand.Create(EditBusiness);
        }

        public ObservableCollection<string> BusinessIncomes { get; } = new();
        public ObservableCollection<BusinessPeriod> Quarters { get; }
        public ObservableCollection<BusinessPeriod> Months { get; }
        public string[] ActivityTypes => ActivityTypeNames;

        public ICommand AddBusinessCommand { get; }
        public ICommand DeleteBusinessCommand { get; }
        public ICommand EditBusinessCommand { get; }

        /// <summary>
        /// A selection of -1 is treated as 0. Choosing another activity first writes the one being
        /// edited back into the declaration, then shows the chosen one.
        /// </summary>
        public int BusinessIncomeSelectedIndex
        {
            get => _businessIncomeSelectedIndex;
            set
            {
                int val = value == -1 ? 0 : value;
                if (!_inLoad && val != _businessIncomeSelectedIndex && _businessIncomeSelectedIndex < BusinessIncomes.Count)
                    SaveBusinessIncome(_businessIncomeSelectedIndex);
                this.RaiseAndSetIfChanged(ref _businessIncomeSelectedIndex, val);
                if (!_inLoad)
                    ShowBusinessIncome(val);
            }
        }

        /// <summary>
        /// The editor is enabled while the list holds an activity.
        /// </summary>
        public bool IsIncomeEnabled
        {
            get => _isIncomeEnabled;
            set => this.RaiseAndSetIfChanged(ref _isIncomeEnabled, value);
        }

        /// <summary>
        /// Index into ActivityTypes; the activity's line in the list follows it.
        /// </summary>
        public int ActivityTypeIndex
        {
            get => _activityTypeIndex;
            set
            {
                this.RaiseAndSetIfChanged(ref _activityTypeIndex, value);
                int index = _businessIncomeSelectedIndex;
                if (!_inLoad && value >= 0 && index < BusinessIncomes.Count)
                    ChangeList(() => BusinessIncomes[index] = ActivityTypeNames[value], index);
            }
        }

        /// <summary>
        /// Expenses by norm: each quarter's and month's expense is 20% of its income, and there is no
        /// breakdown, which the XML leaves out for such an activity.
        /// </summary>
        public bool IsNorm
        {
            get => _isNorm;
            set
            {
                this.RaiseAndSetIfChanged(ref _isNorm, value);
                this.RaisePropertyChanged(nameof(IsActual));
                if (value)
                {
                    MaterialExpenses = LabourPayments = Amortization = MiscellaneousCost = null;
                    foreach (var period in Quarters.Concat(Months))
                        PeriodChanged(period);
                }
            }
        }

        public bool IsActual
        {
            get => !_isNorm;
            set => IsNorm = !value;
        }

        /// <summary>
        /// The months' income, expenses and activity status count for the standard deductions only
        /// when this is set (SvodSumE).
        /// </summary>
        public bool IsStandart
        {
            get => _isStandart;
            set => this.RaiseAndSetIfChanged(ref _isStandart, value);
        }

        /// <summary>
        /// The year's income and expenses are the sums of the quarters, so that the totals of the
        /// business sheet agree with the quarterly advance calculation.
        /// </summary>
        public decimal? IncomeSum
        {
            get => _incomeSum;
            private set => this.RaiseAndSetIfChanged(ref _incomeSum, value);
        }

        public decimal? ExpenseSum
        {
            get => _expenseSum;
            private set => this.RaiseAndSetIfChanged(ref _expenseSum, value);
        }

        public decimal? MaterialExpenses
        {
            get => _materialExpenses;
            set { this.RaiseAndSetIfChanged(ref _materialExpenses, value); ColorExpenses = Brushes.White; }
        }

        public decimal? LabourPayments
        {
            get => _labourPayments;
            set { this.RaiseAndSetIfChanged(ref _labourPayments, value); ColorExpenses = Brushes.White; }
        }

        public decimal? Amortization
        {
            get => _amortization;
            set { this.RaiseAndSetIfChanged(ref _amortization, value); ColorExpenses = Brushes.White; }
        }

        public decimal? MiscellaneousCost
        {
            get => _miscellaneousCost;
            set { this.RaiseAndSetIfChanged(ref _miscellaneousCost, value); ColorExpenses = Brushes.White; }
        }

        public decimal? PatentPaymentSum
        {
            get => _patentPaymentSum;
            set { this.RaiseAndSetIfChanged(ref _patentPaymentSum, value); _declaration.Business.PatentPaymentSum = value.GetValueOrDefault(); }
        }

        public decimal? TradeTaxSum
        {
            get => _tradeTaxSum;
            set { this.RaiseAndSetIfChanged(ref _tradeTaxSum, value); _declaration.Business.TradeTaxSum = value.GetValueOrDefault(); }
        }

        public decimal? AdjustedIncomeSum
        {
            get => _adjustedIncomeSum;
            set { this.RaiseAndSetIfChanged(ref _adjustedIncomeSum, value); _declaration.Business.AdjustedIncomeSum = value.GetValueOrDefault(); }
        }

        public decimal? AdjustedTaxSum
        {
            get => _adjustedTaxSum;
            set { this.RaiseAndSetIfChanged(ref _adjustedTaxSum, value); _declaration.Business.AdjustedTaxSum = value.GetValueOrDefault(); }
        }

        public decimal? ActualPayments
        {
            get => _actualPayments;
            set { this.RaiseAndSetIfChanged(ref _actualPayments, value); _declaration.Business.ActualPayments = value.GetValueOrDefault(); }
        }

        /// <summary>
        /// Section 1 writes OKTMO1-3 for the advances of the first quarter, the half-year and nine
        /// months (SvodSumR1_P2, ExportXML); without them, and always for the year, it takes the
        /// OKTMO of the conditions tab.
        /// </summary>
        public bool IsDifferentOKTMO
        {
            get => _isDifferentOKTMO;
            set { this.RaiseAndSetIfChanged(ref _isDifferentOKTMO, value); _declaration.Business.IsDifferentOKTMO = value; }
        }

        public string OKTMO1
        {
            get => _oktmo1;
            set { this.RaiseAndSetIfChanged(ref _oktmo1, value); _declaration.Business.OKTMO1 = value; ColorOKTMO1 = Brushes.White; }
        }

        public string OKTMO2
        {
            get => _oktmo2;
            set { this.RaiseAndSetIfChanged(ref _oktmo2, value); _declaration.Business.OKTMO2 = value; ColorOKTMO2 = Brushes.White; }
        }

        public string OKTMO3
        {
            get => _oktmo3;
            set { this.RaiseAndSetIfChanged(ref _oktmo3, value); _declaration.Business.OKTMO3 = value; ColorOKTMO3 = Brushes.White; }
        }

        public bool IsKFH
        {
            get => _isKFH;
            set { this.RaiseAndSetIfChanged(ref _isKFH, value); _declaration.Business.IsKFH = value; }
        }

        public decimal? YearKFHBegin
        {
            get => _yearKFHBegin;
            set { this.RaiseAndSetIfChanged(ref _yearKFHBegin, value); _declaration.Business.YearKFHBegin = (ushort)value.GetValueOrDefault(); }
        }

        public IBrush ColorIncome { get => _colorIncome; set => this.RaiseAndSetIfChanged(ref _colorIncome, value); }
        public IBrush ColorExpenses { get => _colorExpenses; set => this.RaiseAndSetIfChanged(ref _colorExpenses, value); }
        public IBrush ColorOKTMO1 { get => _colorOKTMO1; set => this.RaiseAndSetIfChanged(ref _colorOKTMO1, value); }
        public IBrush ColorOKTMO2 { get => _colorOKTMO2; set => this.RaiseAndSetIfChanged(ref _colorOKTMO2, value); }
        public IBrush ColorOKTMO3 { get => _colorOKTMO3; set => this.RaiseAndSetIfChanged(ref _colorOKTMO3, value); }

        /// <summary>
        /// Writes the activity being edited into the declaration's entry at index.
        /// </summary>
        public void SaveBusinessIncome(int index)
        {
            var item = _declaration.Business.BusinessIncomeList[index];
            if (ActivityTypeIndex >= 0)
                item.ActivityType = (ActivityTypeEnum)(ActivityTypeIndex + 1);
            item.IsNorm = IsNorm;
            item.IsStandart = IsStandart;
            item.IncomeSum = IncomeSum.GetValueOrDefault();
            item.ExpenseSum = ExpenseSum.GetValueOrDefault();
            item.MaterialExpenses = MaterialExpenses.GetValueOrDefault();
            item.LabourPayments = LabourPayments.GetValueOrDefault();
            item.Amortization = Amortization.GetValueOrDefault();
            item.MiscellaneousCost = MiscellaneousCost.GetValueOrDefault();
            item.IncomeSumKv1 = Quarters[0].Income.GetValueOrDefault();
            item.IncomeSumKv2 = Quarters[1].Income.GetValueOrDefault();
            item.IncomeSumKv3 = Quarters[2].Income.GetValueOrDefault();
            item.IncomeSumKv4 = Quarters[3].Income.GetValueOrDefault();
            item.ExpenseSumKv1 = Quarters[0].Expense.GetValueOrDefault();
            item.ExpenseSumKv2 = Quarters[1].Expense.GetValueOrDefault();
            item.ExpenseSumKv3 = Quarters[2].Expense.GetValueOrDefault();
            item.ExpenseSumKv4 = Quarters[3].Expense.GetValueOrDefault();
            for (int i = 0; i < 12; i++)
            {
                item.IncomeByMonth[i] = Months[i].Income.GetValueOrDefault();
                item.ExpenseByMonth[i] = Months[i].Expense.GetValueOrDefault();
                item.StatusByMonth[i] = Months[i].IsActive;
            }
        }

        /// <summary>
        /// Removes every activity, shown and held in the declaration.
        /// </summary>
        public void ClearIncomes()
        {
            _declaration.Business.BusinessIncomeList.Clear();
            ChangeList(BusinessIncomes.Clear, 0);
            ShowBusinessIncome(0);
        }

        /// <summary>
        /// Resets the business-wide fields, through their properties, to the values a new Business
        /// starts with.
        /// </summary>
        public void ClearOther()
        {
            var business = new Business();
            PatentPaymentSum = TradeTaxSum = AdjustedIncomeSum = AdjustedTaxSum = ActualPayments = null;
            IsDifferentOKTMO = business.IsDifferentOKTMO;
            OKTMO1 = OKTMO2 = OKTMO3 = string.Empty;
            IsKFH = business.IsKFH;
            YearKFHBegin = business.YearKFHBegin;
        }

        /// <summary>
        /// Shows the declaration's business: its list, the first activity in the editor and the
        /// business-wide fields. A stored 0 is shown as an empty field.
        /// </summary>
        public void LoadToView(DeclarationClass declaration)
        {
            _declaration = declaration;
            var business = declaration.Business;
            ChangeList(() =>
            {
                BusinessIncomes.Clear();
                foreach (var item in business.BusinessIncomeList)
                    BusinessIncomes.Add(Line(item));
            }, 0);
            ShowBusinessIncome(0);
            PatentPaymentSum = Null(business.PatentPaymentSum);
            TradeTaxSum = Null(business.TradeTaxSum);
            AdjustedIncomeSum = Null(business.AdjustedIncomeSum);
            AdjustedTaxSum = Null(business.AdjustedTaxSum);
            ActualPayments = Null(business.ActualPayments);
            IsDifferentOKTMO = business.IsDifferentOKTMO;
            OKTMO1 = business.OKTMO1;
            OKTMO2 = business.OKTMO2;
            OKTMO3 = business.OKTMO3;
            IsKFH = business.IsKFH;
            YearKFHBegin = business.YearKFHBegin;
        }

        /// <summary>
        /// Returns the first error on the tab, or null when there is none; index is the activity it
        /// concerns. Each activity needs income, since the business sheet, the advance calculation
        /// and section 1 are all built from it.
        /// </summary>
        private string? Validate(out int index)
        {
            var business = _declaration.Business;
            for (index = 0; index < business.BusinessQuantity; index++)
            {
                var item = business.BusinessIncomeList[index];
                string name = Line(item);
                if (item.IncomeSum <= 0)
                    return "Не указаны доходы по виду деятельности «" + name + "»";
                if (!item.IsNorm && item.MaterialExpenses + item.LabourPayments + item.Amortization + item.MiscellaneousCost != item.ExpenseSum)
                    return "Сумма материальных расходов, амортизации, выплат работникам и прочих расходов по виду деятельности «" + name + "» должна быть равна сумме расходов";
            }
            index = _businessIncomeSelectedIndex;
            if (business.BusinessQuantity == 0 || !business.IsDifferentOKTMO)
                return null;
            if (BasicChecks.CheckOKTMO(business.OKTMO1) != 0)
                return "ОКТМО за I квартал должен состоять из 8 или 11 цифр";
            if (BasicChecks.CheckOKTMO(business.OKTMO2) != 0)
                return "ОКТМО за полугодие должен состоять из 8 или 11 цифр";
            if (BasicChecks.CheckOKTMO(business.OKTMO3) != 0)
                return "ОКТМО за 9 месяцев должен состоять из 8 или 11 цифр";
            return null;
        }

        /// <summary>
        /// Returns true when an error keeps the user on this tab; any exception counts as false.
        /// The activity being edited is written back first, so the check sees what is on screen.
        /// </summary>
        public async Task<bool> ValidateAndHandle(object? sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (BusinessIncomes.Count > 0)
                    SaveBusinessIncome(BusinessIncomeSelectedIndex);
                string? result = Validate(out int index);
                if (string.IsNullOrWhiteSpace(result))
                    return false;
                var mainWindow = _windowService.GetMainWindow();
                var dialog = new ValidateDialogWindow { ValidationMessage = result };
                await dialog.ShowDialog(mainWindow);
                if (dialog.IsSkipped)
                    return false;
                mainWindow.GetControl<TabItem>("TabItem_Enterprices").IsSelected = true;
                BusinessIncomeSelectedIndex = index;
                // Message text is matched by its words, as ValidateAndHandle does on the other tabs.
                if (result.StartsWith("Не указаны доходы"))
                    ColorIncome = ErrorBrush;
                else if (result.StartsWith("Сумма материальных"))
                    ColorExpenses = ErrorBrush;
                else if (result.Contains("квартал"))
                    ColorOKTMO1 = ErrorBrush;
                else if (result.Contains("полугодие"))
                    ColorOKTMO2 = ErrorBrush;
                else
                    ColorOKTMO3 = ErrorBrush;
                if (e != null)
                    e.Handled = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void AddBusiness()
        {
            if (BusinessIncomes.Count > 0)
                SaveBusinessIncome(BusinessIncomeSelectedIndex);
            int index = _declaration.Business.AddBusiness();
            ChangeList(() => BusinessIncomes.Add(Line(_declaration.Business.BusinessIncomeList[index])), index);
            ShowBusinessIncome(index);
        }

        /// <summary>
        /// Removes the selected activity; the one before it, or the first, is shown next.
        /// </summary>
        private void DeleteBusiness()
        {
            int index = BusinessIncomeSelectedIndex;
            if (index >= BusinessIncomes.Count)
                return;
            _declaration.Business.BusinessIncomeList.RemoveAt(index);
            ChangeList(() => BusinessIncomes.RemoveAt(index), Math.Max(0, index - 1));
            ShowBusinessIncome(BusinessIncomeSelectedIndex);
        }

        /// <summary>
        /// Takes the user to the editor of the selected activity, starting at its kind.
        /// </summary>
        private void EditBusiness()
        {
            if (BusinessIncomes.Count == 0)
                return;
            var combo = _windowService.GetBusinessTabView().FindControl<ComboBox>("CB_ActivityType");
            combo?.BringIntoView();
            combo?.Focus();
        }

        /// <summary>
        /// Fills the editor from the declaration's entry at index, or empties it when there is none.
        /// </summary>
        private void ShowBusinessIncome(int index)
        {
            var list = _declaration.Business.BusinessIncomeList;
            var item = index < list.Count ? list[index] : new BusinessIncome();
            IsIncomeEnabled = index < list.Count;
            _inLoad = true;
            ActivityTypeIndex = (int)item.ActivityType - 1;
            _inLoad = false;
            _isNorm = item.IsNorm;
            this.RaisePropertyChanged(nameof(IsNorm));
            this.RaisePropertyChanged(nameof(IsActual));
            IsStandart = item.IsStandart;
            MaterialExpenses = Null(item.MaterialExpenses);
            LabourPayments = Null(item.LabourPayments);
            Amortization = Null(item.Amortization);
            MiscellaneousCost = Null(item.MiscellaneousCost);
            decimal[] income = { item.IncomeSumKv1, item.IncomeSumKv2, item.IncomeSumKv3, item.IncomeSumKv4 };
            decimal[] expense = { item.ExpenseSumKv1, item.ExpenseSumKv2, item.ExpenseSumKv3, item.ExpenseSumKv4 };
            for (int i = 0; i < 4; i++)
            {
                Quarters[i].Income = Null(income[i]);
                Quarters[i].Expense = Null(expense[i]);
            }
            for (int i = 0; i < 12; i++)
            {
                Months[i].Income = Null(item.IncomeByMonth[i]);
                Months[i].Expense = Null(item.ExpenseByMonth[i]);
                Months[i].IsActive = item.StatusByMonth[i];
            }
            ColorIncome = Brushes.White;
            ColorExpenses = Brushes.White;
        }

        /// <summary>
        /// Under the norm a period's expense follows its income; the year's totals follow the
        /// quarters.
        /// </summary>
        private void PeriodChanged(BusinessPeriod period)
        {
            if (IsNorm)
                period.Expense = period.Income == null ? null : Math.Round(period.Income.Value * 0.2M, 2, MidpointRounding.AwayFromZero);
            IncomeSum = Null(Quarters.Sum(q => q.Income.GetValueOrDefault()));
            ExpenseSum = Null(Quarters.Sum(q => q.Expense.GetValueOrDefault()));
            ColorIncome = Brushes.White;
            ColorExpenses = Brushes.White;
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
            _businessIncomeSelectedIndex = -1;
            this.RaisePropertyChanged(nameof(BusinessIncomeSelectedIndex));
            _businessIncomeSelectedIndex = index;
            this.RaisePropertyChanged(nameof(BusinessIncomeSelectedIndex));
            _inLoad = false;
        }

        private static string Line(BusinessIncome item) =>
            item.ActivityType >= ActivityTypeEnum.Predp && item.ActivityType <= ActivityTypeEnum.Other
                ? ActivityTypeNames[(int)item.ActivityType - 1] : "Вид деятельности не выбран";

        private static decimal? Null(decimal value) => value == 0 ? null : value;
    }
}

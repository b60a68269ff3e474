using Avalonia.Controls;
using Avalonia.Media;
using Declaration2024.Services;
using Declaration2024.ViewModels.DialogViewModels;
using Declaration2024.Views.Dialogs;
using InputClasses;
using MathFunc;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Declaration2024.ViewModels
{
    /// <summary>
    /// View model for the tab of incomes from Russian sources; it edits
    /// DeclarationClass.SourseInfoList. SourseInfoList here is the display list of payers, kept
    /// index-aligned with the declaration's list; the payer fields below belong to the selected
    /// payer and write through to it.
    /// </summary>
    public class IncomeTabViewModel : ReactiveObject
    {
        private static readonly CultureInfo Ru = CultureInfo.GetCultureInfo("ru-RU");
        private static readonly IBrush ErrorBrush = new SolidColorBrush(Color.Parse("#ffcbc8"), 1.0);

        private readonly IService _service;
        private readonly IWindowService _windowService;
        private DeclarationClass _declaration;
        private int _sourseInfoSelectedIndex = -1;
        private bool _isDeductTabVisible = true;
        private string _tabItem1SubCaptionText = "Доходы, облагаемые по ставке 13% (из справки 2-НДФЛ, либо от источников, не являющихся налоговыми агентами)";
        private string _tabItem3Text = "?";
        private string _tabItem3SubCaptionText = "Доходы, облагаемые по ставкам, отличным от 13% и 15% (из справки 2-НДФЛ)";
        // Set while the payer fields are filled from the declaration or the display list is
        // refreshed, so that the setters neither write back nor change the selection.
        private bool _inLoad;
        private string _sourseName = string.Empty, _inn = string.Empty, _kpp = string.Empty, _oktmo = string.Empty;
        private bool _isPrimaryWork, _isIT;
        private decimal? _corpIncomeTaxSum, _corpIncomeTaxSum15, _fixedPaymentSum;
        private int _income13Index = -1, _income15Index = -1, _incomeOtherIndex = -1, _deductIndex = -1;
        private IBrush _colorName = Brushes.White, _colorINN = Brushes.White, _colorKPP = Brushes.White, _colorOKTMO = Brushes.White;
        // The field that the last failed Validate pointed at, and its payer.
        private string _errorField = string.Empty;
        private int _errorIndex = -1;

        public IncomeTabViewModel(IService service, IWindowService windowService)
        {
            _service = service;
            _windowService = windowService;
            _declaration = _service.GetCurrentDeclarationClass();
            AddSourseCommand = ReactiveCommand.Create(AddSourse);
            DeleteSourseCommand = ReactiveCommand.Create(DeleteSourse);
            EditSourseCommand = ReactiveCommand.Create(EditSourse);
            AddIncomeCommand = ReactiveCommand.CreateFromTask<string>(AddIncome);
            EditIncomeCommand = ReactiveCommand.CreateFromTask<string>(EditIncome);
            DeleteIncomeCommand = ReactiveCommand.Create<string>(DeleteIncome);
        }

        public ObservableCollection<string> SourseInfoList { get; } = new();
        public ObservableCollection<string> Income13Items { get; } = new();
        public ObservableCollection<string> Income15Items { get; } = new();
        public ObservableCollection<string> IncomeOtherItems { get; } = new();
        public ObservableCollection<string> DeductItems { get; } = new();

        public ICommand AddSourseCommand { get; }
        public ICommand DeleteSourseCommand { get; }
        public ICommand EditSourseCommand { get; }
        /// <summary>
        /// The parameter names the list: "13", "15", "0" for the other rates (30% for a
        /// non-resident), "1" for the deductions from the employer's certificate.
        /// </summary>
        public ICommand AddIncomeCommand { get; }
        public ICommand EditIncomeCommand { get; }
        public ICommand DeleteIncomeCommand { get; }

        /// <summary>
        /// Index of the selected payer; -1 when there is none. Changing it writes the payer left
        /// back and shows the one chosen.
        /// </summary>
        public int SourseInfoSelectedIndex
        {
            get => _sourseInfoSelectedIndex;
            set
            {
                if (_inLoad || value == _sourseInfoSelectedIndex)
                    return;
                SaveSourseInfo(_sourseInfoSelectedIndex);
                this.RaiseAndSetIfChanged(ref _sourseInfoSelectedIndex, value);
                ShowSourse();
            }
        }

        /// <summary>
        /// The sub-tab of deductions from the employer's certificate; hidden for a non-resident.
        /// </summary>
        public bool IsDeductTabVisible
        {
            get => _isDeductTabVisible;
            set => this.RaiseAndSetIfChanged(ref _isDeductTabVisible, value);
        }

        public string TabItem1SubCaptionText
        {
            get => _tabItem1SubCaptionText;
            set => this.RaiseAndSetIfChanged(ref _tabItem1SubCaptionText, value);
        }

        /// <summary>
        /// Header of the third rate sub-tab: "?" for other rates, "30" for a non-resident.
        /// </summary>
        public string TabItem3Text
        {
            get => _tabItem3Text;
            set => this.RaiseAndSetIfChanged(ref _tabItem3Text, value);
        }

        public string TabItem3SubCaptionText
        {
            get => _tabItem3SubCaptionText;
            set => this.RaiseAndSetIfChanged(ref _tabItem3SubCaptionText, value);
        }

        /// <summary>
        /// The payer fields can be edited only while a payer is selected.
        /// </summary>
        public bool IsSourseEnabled => Current != null;

        public string SourseName
        {
            get => _sourseName;
            set
            {
                this.RaiseAndSetIfChanged(ref _sourseName, value);
                ColorName = Brushes.White;
                if (Write(s => s.Name = value)) RefreshSourse(_sourseInfoSelectedIndex);
            }
        }

        public string INN
        {
            get => _inn;
            set
            {
                this.RaiseAndSetIfChanged(ref _inn, value);
                ColorINN = Brushes.White;
                if (Write(s => s.INN = value)) RefreshSourse(_sourseInfoSelectedIndex);
            }
        }

        public string KPP
        {
            get => _kpp;
            set
            {
                this.RaiseAndSetIfChanged(ref _kpp, value);
                ColorKPP = Brushes.White;
                Write(s => s.KPP = value);
            }
        }

        public string OKTMO
        {
            get => _oktmo;
            set
            {
                this.RaiseAndSetIfChanged(ref _oktmo, value);
                ColorOKTMO = Brushes.White;
                Write(s => s.OKTMO = value);
            }
        }

        /// <summary>
        /// The main employer: its wages count for the standard deductions.
        /// </summary>
        public bool IsPrimaryWork
        {
            get => _isPrimaryWork;
            set
            {
                this.RaiseAndSetIfChanged(ref _isPrimaryWork, value);
                Write(s => s.IsPrimaryWork = value);
            }
        }

        /// <summary>
        /// Tax the payer withheld from its 13% incomes.
        /// </summary>
        public decimal? CorpIncomeTaxSum
        {
            get => _corpIncomeTaxSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _corpIncomeTaxSum, value);
                Write(s => s.CorpIncomeTaxSum = value.GetValueOrDefault());
            }
        }

        /// <summary>
        /// Tax the payer withheld from its 15% incomes.
        /// </summary>
        public decimal? CorpIncomeTaxSum15
        {
            get => _corpIncomeTaxSum15;
            set
            {
                this.RaiseAndSetIfChanged(ref _corpIncomeTaxSum15, value);
                Write(s => s.CorpIncomeTaxSum15 = value.GetValueOrDefault());
            }
        }

        /// <summary>
        /// The payer is a Russian IT company paying a non-resident; the income code pickers then
        /// list its codes. It is not kept in the declaration, which has no place for it.
        /// </summary>
        public bool IsIT
        {
            get => _isIT;
            set => this.RaiseAndSetIfChanged(ref _isIT, value);
        }

        /// <summary>
        /// Fixed advance payments (patent); a stored 0 is shown as an empty field.
        /// </summary>
        public decimal? FixedPaymentSum
        {
            get => _fixedPaymentSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _fixedPaymentSum, value);
                if (!_inLoad) _declaration.FixedPaymentSum = value.GetValueOrDefault();
            }
        }

        public int Income13Index { get => _income13Index; set => this.RaiseAndSetIfChanged(ref _income13Index, value); }
        public int Income15Index { get => _income15Index; set => this.RaiseAndSetIfChanged(ref _income15Index, value); }
        public int IncomeOtherIndex { get => _incomeOtherIndex; set => this.RaiseAndSetIfChanged(ref _incomeOtherIndex, value); }
        public int DeductIndex { get => _deductIndex; set => this.RaiseAndSetIfChanged(ref _deductIndex, value); }

        public IBrush ColorName { get => _colorName; set => this.RaiseAndSetIfChanged(ref _colorName, value); }
        public IBrush ColorINN { get => _colorINN; set => this.RaiseAndSetIfChanged(ref _colorINN, value); }
        public IBrush ColorKPP { get => _colorKPP; set => this.RaiseAndSetIfChanged(ref _colorKPP, value); }
        public IBrush ColorOKTMO { get => _colorOKTMO; set => this.RaiseAndSetIfChanged(ref _colorOKTMO, value); }

        private SourseInfo? Current =>
            _sourseInfoSelectedIndex >= 0 && _sourseInfoSelectedIndex < _declaration.SourseInfoList.Count
                ? _declaration.SourseInfoList[_sourseInfoSelectedIndex] : null;

        private bool Write(Action<SourseInfo> write)
        {
            if (_inLoad || Current is not { } s)
                return false;
            write(s);
            return true;
        }

        /// <summary>
        /// Writes the payer being edited back into the declaration's entry at index and refreshes
        /// its line in the list; an index out of range does nothing.
        /// </summary>
        public void SaveSourseInfo(int index)
        {
            if (index < 0 || index >= _declaration.SourseInfoList.Count || index != _sourseInfoSelectedIndex)
                return;
            var s = _declaration.SourseInfoList[index];
            s.Name = SourseName;
            s.INN = INN;
            s.KPP = KPP;
            s.OKTMO = OKTMO;
            s.IsPrimaryWork = IsPrimaryWork;
            s.CorpIncomeTaxSum = CorpIncomeTaxSum.GetValueOrDefault();
            s.CorpIncomeTaxSum15 = CorpIncomeTaxSum15.GetValueOrDefault();
            RefreshSourse(index);
        }

        public void LoadToView(DeclarationClass declaration)
        {
            ClearPage(false);
            _declaration = declaration;
            _inLoad = true;
            FixedPaymentSum = declaration.FixedPaymentSum == 0 ? null : declaration.FixedPaymentSum;
            foreach (var s in declaration.SourseInfoList)
                SourseInfoList.Add(SourseText(s));
            _inLoad = false;
            if (SourseInfoList.Count > 0)
                SourseInfoSelectedIndex = 0;
        }

        /// <summary>
        /// Clears the payers shown; with clearDeclaration also the payers and fixed payments held
        /// in the declaration.
        /// </summary>
        public void ClearPage(bool clearDeclaration)
        {
            _inLoad = true;
            SourseInfoList.Clear();
            FixedPaymentSum = null;
            IsIT = false;
            _inLoad = false;
            PassSelection(-1);
            ShowSourse();
            if (clearDeclaration)
            {
                _declaration.SourseInfoList.Clear();
                _declaration.FixedPaymentSum = 0;
            }
        }

        /// <summary>
        /// Text shown before preview, print and export; empty when there is nothing to warn of.
        /// </summary>
        public string ShowWarning()
        {
            var lines = new List<string>();
            foreach (var s in _declaration.SourseInfoList)
            {
                if (s.Income13List.Count + s.Income15List.Count + s.IncomeOtherList.Count + s.SSCDeductList.Count == 0)
                    lines.Add($"По источнику выплаты «{s.Name}» не указаны доходы");
                if (s.Income13List.Count > 0 && s.CorpIncomeTaxSum == 0)
                    lines.Add($"По источнику выплаты «{s.Name}» не указана сумма налога, удержанная по ставке 13%");
                if (s.Income15List.Count > 0 && s.CorpIncomeTaxSum15 == 0)
                    lines.Add($"По источнику выплаты «{s.Name}» не указана сумма налога, удержанная по ставке 15%");
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Returns the first error on the tab, or an empty string when there is none; the payer
        /// and field at fault are kept for ValidateAndHandle. Every payer needs a name, a valid
        /// INN, a KPP when it is an organisation (10-digit INN) and an OKTMO code.
        /// </summary>
        public string Validate()
        {
            for (int i = 0; i < _declaration.SourseInfoList.Count; i++)
            {
                var s = _declaration.SourseInfoList[i];
                string message = string.Empty;
                if (string.IsNullOrWhiteSpace(s.Name))
                    (message, _errorField) = ("Не указано наименование источника выплаты", nameof(ColorName));
                else
                {
                    message = BasicChecks.CheckINN(s.INN, CheckInnTypeEnum.Both) switch
                    {
                        0 => string.Empty,
                        1 => "Не указан ИНН источника выплаты",
                        5 => "ИНН источника выплаты введен неверно",
                        _ => "ИНН источника выплаты должен состоять из 10 или 12 цифр",
                    };
                    _errorField = nameof(ColorINN);
                    if (message.Length == 0 && s.INN.Trim().Length == 10 && BasicChecks.CheckKPP(s.KPP) != 0)
                        (message, _errorField) = ("КПП источника выплаты - организации должен состоять из 9 знаков", nameof(ColorKPP));
                    if (message.Length == 0 && BasicChecks.CheckOKTMO(s.OKTMO) != 0)
                        (message, _errorField) = ("Код ОКТМО источника выплаты должен состоять из 8 или 11 цифр", nameof(ColorOKTMO));
                }
                if (message.Length > 0)
                {
                    _errorIndex = i;
                    return $"{message} (источник № {i + 1})";
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns true when an error keeps the user on this tab; any exception counts as false.
        /// On an error it selects the tab and the payer at fault and marks the field.
        /// </summary>
        public async Task<bool> ValidateAndHandle(object? sender, SelectionChangedEventArgs e)
        {
            try
            {
                string result = Validate();
                if (string.IsNullOrWhiteSpace(result))
                    return false;
                var mainWindow = _windowService.GetMainWindow();
                var dialog = new ValidateDialogWindow { ValidationMessage = result };
                await dialog.ShowDialog(mainWindow);
                if (dialog.IsSkipped)
                    return false;
                mainWindow.FindControl<TabItem>("TabItem_Income")!.IsSelected = true;
                SourseInfoSelectedIndex = _errorIndex;
                switch (_errorField)
                {
                    case nameof(ColorName): ColorName = ErrorBrush; break;
                    case nameof(ColorINN): ColorINN = ErrorBrush; break;
                    case nameof(ColorKPP): ColorKPP = ErrorBrush; break;
                    case nameof(ColorOKTMO): ColorOKTMO = ErrorBrush; break;
                }
                e.Handled = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void AddSourse()
        {
            int index = _declaration.AddSourseInfo();
            _inLoad = true;
            SourseInfoList.Add(SourseText(_declaration.SourseInfoList[index]));
            _inLoad = false;
            SourseInfoSelectedIndex = index;
            EditSourse();
        }

        /// <summary>
        /// Removes the selected payer with its incomes; the one before it becomes selected.
        /// </summary>
        private void DeleteSourse()
        {
            int index = _sourseInfoSelectedIndex;
            if (Current == null)
                return;
            _declaration.SourseInfoList.RemoveAt(index);
            _inLoad = true;
            SourseInfoList.RemoveAt(index);
            _inLoad = false;
            PassSelection(Math.Min(Math.Max(index - 1, 0), SourseInfoList.Count - 1));
            ShowSourse();
        }

        /// <summary>
        /// Puts the cursor in the payer's name; the payer fields below the list are its editor.
        /// </summary>
        private void EditSourse()
        {
            if (Current != null)
                _windowService.GetIncomeTab().FindControl<TextBox>("TB_SourseName")?.Focus();
        }

        private async Task AddIncome(string list)
        {
            if (Current is not { } s)
                return;
            var type = _declaration.DeclType;
            int mode = list == "0" && type == TypeDeclEnum.NeRez ? 30 : int.Parse(list);
            var window = new FlexIncomeDialogWindow();
            window.DataContext = new FlexIncomeDialogWindowViewModel(window, mode, type, IsIT && type == TypeDeclEnum.NeRez);
            switch (await window.ShowDialog<object?>(_windowService.GetMainWindow()))
            {
                case Income13 income: s.Income13List.Add(income); break;
                case Income15 income: s.Income15List.Add(income); break;
                case IncomeOther income: s.IncomeOtherList.Add(income); break;
                case Deduct deduct: s.SSCDeductList.Add(deduct); break;
                default: return;
            }
            ShowIncomes(s);
            SelectLast(list);
        }

        private async Task EditIncome(string list)
        {
            int index = IndexOf(list);
            if (Current is not { } s || index < 0 || index >= Items(list).Count)
                return;
            var type = _declaration.DeclType;
            bool isIT = IsIT && type == TypeDeclEnum.NeRez;
            var window = new FlexIncomeDialogWindow();
            window.DataContext = list switch
            {
                "13" => new FlexIncomeDialogWindowViewModel(window, s.Income13List[index], isIT),
                "15" => new FlexIncomeDialogWindowViewModel(window, s.Income15List[index], isIT),
                "0" => new FlexIncomeDialogWindowViewModel(window, type, s.IncomeOtherList[index], type != TypeDeclEnum.NeRez, isIT),
                _ => new FlexIncomeDialogWindowViewModel(window, s.SSCDeductList[index]),
            };
            switch (await window.ShowDialog<object?>(_windowService.GetMainWindow()))
            {
                case Income13 income: s.Income13List[index] = income; break;
                case Income15 income: s.Income15List[index] = income; break;
                case IncomeOther income: s.IncomeOtherList[index] = income; break;
                case Deduct deduct: s.SSCDeductList[index] = deduct; break;
                default: return;
            }
            ShowIncomes(s);
            SetIndex(list, index);
        }

        private void DeleteIncome(string list)
        {
            int index = IndexOf(list);
            if (Current is not { } s || index < 0 || index >= Items(list).Count)
                return;
            switch (list)
            {
                case "13": s.Income13List.RemoveAt(index); break;
                case "15": s.Income15List.RemoveAt(index); break;
                case "0": s.IncomeOtherList.RemoveAt(index); break;
                default: s.SSCDeductList.RemoveAt(index); break;
            }
            ShowIncomes(s);
            SetIndex(list, Math.Min(index, Items(list).Count - 1));
        }

        private ObservableCollection<string> Items(string list) => list switch
        {
            "13" => Income13Items,
            "15" => Income15Items,
            "0" => IncomeOtherItems,
            _ => DeductItems,
        };

        private int IndexOf(string list) => list switch
        {
            "13" => Income13Index,
            "15" => Income15Index,
            "0" => IncomeOtherIndex,
            _ => DeductIndex,
        };

        private void SetIndex(string list, int index)
        {
            switch (list)
            {
                case "13": Income13Index = index; break;
                case "15": Income15Index = index; break;
                case "0": IncomeOtherIndex = index; break;
                default: DeductIndex = index; break;
            }
        }

        private void SelectLast(string list) => SetIndex(list, Items(list).Count - 1);

        /// <summary>
        /// Fills the payer fields and the income lists from the selected payer, or empties them.
        /// </summary>
        private void ShowSourse()
        {
            var s = Current ?? new SourseInfo();
            _inLoad = true;
            SourseName = s.Name;
            INN = s.INN;
            KPP = s.KPP;
            OKTMO = s.OKTMO;
            IsPrimaryWork = s.IsPrimaryWork;
            CorpIncomeTaxSum = s.CorpIncomeTaxSum == 0 ? null : s.CorpIncomeTaxSum;
            CorpIncomeTaxSum15 = s.CorpIncomeTaxSum15 == 0 ? null : s.CorpIncomeTaxSum15;
            _inLoad = false;
            ShowIncomes(s);
            this.RaisePropertyChanged(nameof(IsSourseEnabled));
        }

        private void ShowIncomes(SourseInfo s)
        {
            Fill(Income13Items, s.Income13List.Select(t => IncomeText($"{t.Month:00}   ", t.IncomeCod, t.IncomeSum, t.SubtractCod, t.SubtractSum)));
            Fill(Income15Items, s.Income15List.Select(t => IncomeText($"{t.Month:00}   ", t.IncomeCod, t.IncomeSum, t.SubtractCod, t.SubtractSum)));
            Fill(IncomeOtherItems, s.IncomeOtherList.Select(t => IncomeText(string.Empty, t.IncomeCod, t.IncomeSum, t.SubtractCod, t.SubtractSum)
                + (t.TaxRate > 0 ? $"   ставка {t.TaxRate}%" : string.Empty)
                + (t.HoldSum > 0 ? string.Format(Ru, "   удержано {0:N2}", t.HoldSum) : string.Empty)));
            Fill(DeductItems, s.SSCDeductList.Select(t => string.Format(Ru, "{0}   {1:N2}", t.SubtractCod, t.SubtractSum)));
        }

        private static void Fill(ObservableCollection<string> items, IEnumerable<string> lines)
        {
            items.Clear();
            foreach (var line in lines)
                items.Add(line);
        }

        private static string IncomeText(string month, string code, decimal sum, string deductCode, decimal deductSum) =>
            string.Format(Ru, "{0}{1}   {2:N2}", month, code, sum)
            + (string.IsNullOrEmpty(deductCode) ? string.Empty : string.Format(Ru, "   вычет {0}: {1:N2}", deductCode, deductSum));

        private static string SourseText(SourseInfo s) =>
            (string.IsNullOrWhiteSpace(s.Name) ? "Новый источник выплаты" : s.Name)
            + (string.IsNullOrWhiteSpace(s.INN) ? string.Empty : $" (ИНН {s.INN})");

        /// <summary>
        /// Rewrites the payer's line in the list. Replacing the selected line drops the list's
        /// selection, so the selection is handed back.
        /// </summary>
        private void RefreshSourse(int index)
        {
            string text = SourseText(_declaration.SourseInfoList[index]);
            if (index >= SourseInfoList.Count || SourseInfoList[index] == text)
                return;
            _inLoad = true;
            SourseInfoList[index] = text;
            _inLoad = false;
            PassSelection(_sourseInfoSelectedIndex);
        }

        /// <summary>
        /// Sets the selected payer without writing back or showing it, and hands it to the list;
        /// the binding passes a value on only once it has seen it change, hence the -1 first.
        /// </summary>
        private void PassSelection(int index)
        {
            _inLoad = true;
            _sourseInfoSelectedIndex = -1;
            this.RaisePropertyChanged(nameof(SourseInfoSelectedIndex));
            _sourseInfoSelectedIndex = index;
            this.RaisePropertyChanged(nameof(SourseInfoSelectedIndex));
            _inLoad = false;
        }
    }
}

/*
 * Backs a dialog that creates or edits one declaration entry: an income of kind 13, 15, 0 or 30
 * with an optional deduction, or a standalone deduction of kind 1. Each constructor fills the
 * bindable properties, either from a stored item or from a chosen kind, and sets which inputs show
 * or are enabled. Property setters keep the sums in step. For property sales, the agreement and
 * cadastral prices derive the income. The income in turn drives the deduction when it is tied as
 * free or to a percentage rate. The pickers open child dialogs to choose codes, and AddItem
 * validates the entry, builds an object of the matching type and returns it through the window's
 * Close.
 */
using Avalonia.Controls;
using Declaration2024.input_classes;
using Declaration2024.Views.Dialogs;
using InputClasses;
using ReactiveUI;
using System;
using System.Linq;
using System.Reactive;
using System.Windows.Input;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// Holds the state of one dialog window. Its kind is fixed in _selectedIncome at construction
    /// and selects the income filter, the validation path and the type AddItem returns.
    /// </summary>
    public class FlexIncomeDialogWindowViewModel : ReactiveObject
    {
        private byte? _month;
        private string _incomeCode;
        private decimal? _incomeSum;
        private string _deductionCode;
        private decimal? _deductionSum;
        /// <summary>
        /// The dialog this model drives. It owns every child dialog, Find looks controls up in it,
        /// and it is closed with the result.
        /// </summary>
        private readonly Window _window;
        private bool _isIncomeSumEnabled;
        private bool _isVisibleControls;
        private bool _isAfter2016;
        private decimal? _agreementPrice;
        private string _cadastralNumber;
        private decimal? _cadastralPrice;
        private bool _enableDeduction;
        private bool _isDeductionButtonEnabled;
        private bool _monthEnable;
        /// <summary>
        /// True while the deduction code is 599. While it is true, the IncomeSum setter copies
        /// every new income into DeductionSum.
        /// </summary>
        private bool _free;
        /// <summary>
        /// Entry kind: 13 and 15 build Income13 and Income15, 0 and 30 build IncomeOther, and 1
        /// builds Deduct. Any other value makes AddItem close the window with null.
        /// </summary>
        private int _selectedIncome;
        private bool _isIT;
        private decimal? _holdSum;
        private bool _isOther;
        private bool _isTaxRate;
        private ushort? _taxRate;
        /// <summary>
        /// Percentage rate of the chosen deduction, or null. While it is set, the IncomeSum setter
        /// recomputes DeductionSum from it.
        /// </summary>
        private decimal? _authStav;
        /// <summary>
        /// Starts true, so the income inputs show unless a constructor hides them for kind 1.
        /// </summary>
        private bool _isIncomeVisible = true;
        private bool _isStandartIncome;
        TypeDeclEnum _typeDeclEnum;

        /// <summary>
        /// Opens an empty entry of the given kind. Kind 1 is deduction-only: the income inputs hide
        /// and the deduction button picks from the standalone list. Every other kind picks
        /// deductions that belong to the chosen income code.
        /// </summary>
        public FlexIncomeDialogWindowViewModel(Window window, int selectedIncome, TypeDeclEnum typeDeclEnum, bool isIT)
        {
            _window = window;
            // Kind 1 gets the 2-NDFL deduction title and all other kinds get the income title.
            _window.Title = selectedIncome == 1 ? "Сведения о стандартном, социальном или имущественном вычете из справки 2-НДФЛ" : "Сведения о доходе";
            _selectedIncome = selectedIncome;
            OkCommand = ReactiveCommand.Create(AddItem);
            CancelCommand = ReactiveCommand.Create(Close);
            SelectIncomeCommand = ReactiveCommand.Create(SelectIncome);
            IsOther = selectedIncome == 0;
            IsStandartIncome = selectedIncome != 0;
            IsIncomeVisible = selectedIncome != 1;
            _typeDeclEnum = typeDeclEnum;
            // Kind 1 overrides the flags set just above, since IsStandartIncome was made true for
            // every kind except 0.
            if (IsIncomeVisible == false)
            {
                SelectDeductionCommand = ReactiveCommand.Create(SelectSubtract);
                IsDeductionButtonEnabled = true;
                IsStandartIncome = false;
                IsOther = false;
            }
            else
            {
                SelectDeductionCommand = ReactiveCommand.Create(SelectDeduction);
            }

            _isIT = isIT;
        }
        /// <summary>
        /// Loads a stored Income13 for editing. The prices are assigned before IncomeSum, so the
        /// stored sum replaces the one their setters derive.
        /// </summary>
        public FlexIncomeDialogWindowViewModel(Window window, Income13 income13, bool isIT)
        {
            _window = window;

            AgreementPrice = income13.AgreementPrice;
            CadastralNumber = income13.CadastralNumber;
            CadastralPrice = income13.CadastralPrice;

            Month = income13.Month;
            IncomeCode = income13.IncomeCod;
            IncomeSum = income13.IncomeSum;
            DeductionCode = income13.SubtractCod;
            // _free is set only after IncomeSum has been assigned, so that assignment does not
            // overwrite the deduction. The stored DeductionSum is then set explicitly.
            _free = DeductionCode == "599";
            DeductionSum = income13.SubtractSum;

            OkCommand = ReactiveCommand.Create(AddItem);
            CancelCommand = ReactiveCommand.Create(Close);
            SelectIncomeCommand = ReactiveCommand.Create(SelectIncome);
            SelectDeductionCommand = ReactiveCommand.Create(SelectDeduction);

            _selectedIncome = 13;
            // The sale inputs show only for the property-sale codes 1510, 1511 and 1512.
            IsVisibleControls = _selectedIncome == 13 && (income13.IncomeCod == "1510" || income13.IncomeCod == "1511" || income13.IncomeCod == "1512");
            if (IsVisibleControls)
            {
                // Turning IsAfter2016 on clears IncomeSum, so the stored sum is saved first and
                // put back afterwards.
                var income = income13.IncomeSum;
                IsAfter2016 = true;
                IsIncomeSumEnabled = false;
                IncomeSum = income;
            }
            else
            {
                IsIncomeSumEnabled = !string.IsNullOrEmpty(IncomeCode);
            }

            // A null month compares false, so the month input stays disabled for it as well as for
            // 0.
            MonthEnable = income13.Month > 0;
            IsStandartIncome = true;
            // The deduction button is enabled only for income codes listed in
            // IncomeConst.HasDeductCodes.
            IsDeductionButtonEnabled = IncomeCode != string.Empty && IncomeConst.HasDeductCodes.Contains(IncomeCode);
            if (DeductionCode != string.Empty)
            {
                // Looks up the stored deduction in the resource named after the income code. This
                // restores the shared MaxSum and CodeDeduct and decides whether the deduction can
                // be edited.
                var deduction = XmlDataLoader.GetOneDeduct($"Declaration2024.Res.V{IncomeCode}.xml", DeductionCode);
                CodeDeduct = deduction.Code;
                MaxSum = deduction.MaxSum;
                EnableDeduction = deduction.Enabled && deduction.Visible;
                AuthStav = null;

                // The rate is restored only for a positive income with a parseable rate. Setting
                // AuthStav does not recompute anything, so the stored deduction is kept until the
                // income next changes.
                if (!string.IsNullOrWhiteSpace(deduction.Stav))
                {
                    if (IncomeSum != null)
                    {
                        if ((IncomeSum > 0) && decimal.TryParse(deduction.Stav, out var stavka))
                        {
                            AuthStav = stavka;
                        }
                    }
                }
            }

            _isIT = isIT;
        }
        /// <summary>
        /// Loads a stored Income15 the same way as Income13, but without the property-sale inputs.
        /// </summary>
        public FlexIncomeDialogWindowViewModel(Window window, Income15 income, bool isIT)
        {
            _window = window;

            Month = income.Month;
            IncomeCode = income.IncomeCod;
            IncomeSum = income.IncomeSum;
            DeductionCode = income.SubtractCod;
            _free = DeductionCode == "599";
            DeductionSum = income.SubtractSum;

            OkCommand = ReactiveCommand.Create(AddItem);
            CancelCommand = ReactiveCommand.Create(Close);
            SelectIncomeCommand = ReactiveCommand.Create(SelectIncome);
            SelectDeductionCommand = ReactiveCommand.Create(SelectDeduction);

            _selectedIncome = 15;
            IsVisibleControls = false;
            MonthEnable = income.Month > 0;
            IsIncomeSumEnabled = !string.IsNullOrEmpty(IncomeCode);
            // For a stored code, this value is replaced by the resource lookup below. For an empty
            // code it stays false.
            EnableDeduction = !string.IsNullOrEmpty(DeductionCode) && !_free;
            IsStandartIncome = true;
            IsDeductionButtonEnabled = IncomeCode != string.Empty && IncomeConst.HasDeductCodes.Contains(IncomeCode);

            if (DeductionCode != string.Empty)
            {
                var deduction = XmlDataLoader.GetOneDeduct($"Declaration2024.Res.V{IncomeCode}.xml", DeductionCode);
                CodeDeduct = deduction.Code;
                MaxSum = deduction.MaxSum;
                EnableDeduction = deduction.Enabled && deduction.Visible;
                AuthStav = null;

                if (!string.IsNullOrWhiteSpace(deduction.Stav))
                {
                    if (IncomeSum != null)
                    {
                        if ((IncomeSum > 0) && decimal.TryParse(deduction.Stav, out var stavka))
                        {
                            AuthStav = stavka;
                        }
                    }
                }
            }

            _isIT = isIT;
        }
        /// <summary>
        /// Loads a stored IncomeOther. The tax rate input shows only for code 4800.
        /// </summary>
        public FlexIncomeDialogWindowViewModel(Window window, TypeDeclEnum typeDeclEnum, IncomeOther income, bool isRes, bool isIT)
        {
            _window = window;

            HoldSum = income.HoldSum;
            IncomeCode = income.IncomeCod;
            AgreementPrice = income.AgreementPrice;
            CadastralNumber = income.CadastralNumber;
            CadastralPrice = income.CadastralPrice;
            // Assigned after the prices, so the stored income replaces the one their setters
            // derive.
            IncomeSum = income.IncomeSum;
            DeductionCode = income.SubtractCod;
            _free = DeductionCode == "599";
            DeductionSum = income.SubtractSum;
            TaxRate = income.TaxRate;

            OkCommand = ReactiveCommand.Create(AddItem);
            CancelCommand = ReactiveCommand.Create(Close);
            SelectIncomeCommand = ReactiveCommand.Create(SelectIncome);
            SelectDeductionCommand = ReactiveCommand.Create(SelectDeduction);

            // isRes selects kind 0 and otherwise kind 30. It also sets IsOther further down, and
            // the kind later chooses the income filter.
            _selectedIncome = isRes ? 0 : 30;
            IsVisibleControls = false;
            MonthEnable = income.Month > 0;
            IsIncomeSumEnabled = !string.IsNullOrEmpty(IncomeCode);
            EnableDeduction = !string.IsNullOrEmpty(DeductionCode) && !_free;
            IsDeductionButtonEnabled = IncomeCode != string.Empty && IncomeConst.HasDeductCodes.Contains(IncomeCode);
            // Overrides the false set above, so the sale inputs show for the property-sale codes.
            IsVisibleControls = IncomeCode == "1510" || IncomeCode == "1511" || IncomeCode == "1512";
            if (IsVisibleControls)
            {
                // Saved and restored around IsAfter2016, whose setter clears IncomeSum.
                var loadedSum = IncomeSum;
                IsAfter2016 = true;
                IsIncomeSumEnabled = false;
                IncomeSum = loadedSum;
            }
            else
            {
                IsIncomeSumEnabled = !string.IsNullOrEmpty(IncomeCode);
            }

            IsOther = isRes;
            _typeDeclEnum = typeDeclEnum;
            IsTaxRate = income.IncomeCod == "4800";
            // Other incomes never use the standard-income layout, whatever isRes is.
            IsStandartIncome = false;
            if (DeductionCode != string.Empty)
            {
                var deduction = XmlDataLoader.GetOneDeduct($"Declaration2024.Res.V{IncomeCode}.xml", DeductionCode);
                CodeDeduct = deduction.Code;
                MaxSum = deduction.MaxSum;
                EnableDeduction = deduction.Enabled && deduction.Visible;
                AuthStav = null;
                if (!string.IsNullOrWhiteSpace(deduction.Stav))
                {
                    if (IncomeSum != null)
                    {
                        if ((IncomeSum > 0) && decimal.TryParse(deduction.Stav, out var stavka))
                        {
                            AuthStav = stavka;
                        }
                    }
                }
            }
            _isIT = isIT;
        }
        /// <summary>
        /// Loads a stored standalone deduction of kind 1. Only its code and sum are edited, the
        /// code comes from the standalone list, and no income picker command is created.
        /// </summary>
        public FlexIncomeDialogWindowViewModel(Window window, Deduct deduct)
        {
            _window = window;
            _window.Title = "Сведения о стандартном, социальном или имущественном вычете из справки 2-НДФЛ";

            OkCommand = ReactiveCommand.Create(AddItem);
            CancelCommand = ReactiveCommand.Create(Close);
            SelectDeductionCommand = ReactiveCommand.Create(SelectSubtract);

            _selectedIncome = 1;
            IsVisibleControls = false;
            IsDeductionButtonEnabled = true;
            DeductionCode = deduct.SubtractCod;
            DeductionSum = deduct.SubtractSum;
            IsOther = false;
            IsStandartIncome = false;
            IsIncomeVisible = false;
            EnableDeduction = !string.IsNullOrEmpty(DeductionCode);

            // When a code is stored, restores the shared MaxSum and CodeDeduct from the standalone
            // list.
            if (DeductionCode != string.Empty)
            {
                (CodeDeduct, MaxSum) = XmlDataLoader.GetMaxSumAndCode("Declaration2024.Res.DeductionsNA.xml", DeductionCode);
            }
        }
        //----------------------------------------Properties
        public bool IsIncomeVisible
        {
            get => _isIncomeVisible;
            set => this.RaiseAndSetIfChanged(ref _isIncomeVisible, value);
        }
        public bool IsStandartIncome
        {
            get => _isStandartIncome;
            set => this.RaiseAndSetIfChanged(ref _isStandartIncome, value);
        }
        public bool IsOther
        {
            get => _isOther;
            set => this.RaiseAndSetIfChanged(ref _isOther, value);
        }
        public decimal? HoldSum
        {
            get => _holdSum;
            set => this.RaiseAndSetIfChanged(ref _holdSum, value);
        }
        public decimal? AuthStav
        {
            get => _authStav;
            set => this.RaiseAndSetIfChanged(ref _authStav, value);
        }
        public bool MonthEnable
        {
            get => _monthEnable;
            set => this.RaiseAndSetIfChanged(ref _monthEnable, value);
        }
        public bool IsDeductionButtonEnabled
        {
            get => _isDeductionButtonEnabled;
            set => this.RaiseAndSetIfChanged(ref _isDeductionButtonEnabled, value);
        }
        /// <summary>
        /// Switches property-sale mode. When on, the income is derived from the prices and stays
        /// cleared until they are entered. When off, manual entry returns and the prices are
        /// cleared.
        /// </summary>
        public bool IsAfter2016
        {
            get => _isAfter2016;
            set
            {
                this.RaiseAndSetIfChanged(ref _isAfter2016, value);
                if (value)
                {
                    IsIncomeSumEnabled = false;
                    IncomeSum = default;
                }
                else
                {
                    IsIncomeSumEnabled = true;
                    // This order leaves IncomeSum null. Clearing the agreement price first makes
                    // the income 70% of the cadastral price, if one is set. Clearing the cadastral
                    // price then makes the comparison false, so the income takes the null
                    // agreement price.
                    AgreementPrice = null;
                    CadastralNumber = string.Empty;
                    CadastralPrice = null;
                }
            }
        }
        /// <summary>
        /// The income is the larger of the agreement price and 70% of the cadastral price, rounded
        /// to cents away from zero. Example: agreement 1,000,000 with cadastral 2,000,000 gives
        /// 1,400,000, while agreement 1,500,000 gives 1,500,000.
        /// </summary>
        public decimal? AgreementPrice
        {
            get => _agreementPrice;
            set
            {
                this.RaiseAndSetIfChanged(ref _agreementPrice, value);
                var percentCadastral = CadastralPrice * 0.7M;

                // Without a cadastral price the agreement price is used as it is. A null or equal
                // value falls to the rounded 70% branch, because the comparison is false.
                if (value > percentCadastral || percentCadastral is null)
                {
                    IncomeSum = value;
                }
                else
                {
                    IncomeSum = Math.Round((decimal)percentCadastral, 2, MidpointRounding.AwayFromZero);
                }
            }
        }
        public string CadastralNumber
        {
            get => _cadastralNumber;
            set => this.RaiseAndSetIfChanged(ref _cadastralNumber, value);
        }
        /// <summary>
        /// Applies the agreement rule from the other side. If no agreement price is set, the
        /// comparison is false and IncomeSum takes that null. Example: 1,234,567.89 times 0.7 is
        /// 864,197.523, which becomes 864,197.52 when it is above the agreement price.
        /// </summary>
        public decimal? CadastralPrice
        {
            get => _cadastralPrice;
            set
            {
                this.RaiseAndSetIfChanged(ref _cadastralPrice, value);
                var percentCadastral = value * 0.7M;
                if (percentCadastral > AgreementPrice)
                {
                    IncomeSum = Math.Round((decimal)percentCadastral, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    IncomeSum = AgreementPrice;
                }
            }
        }
        public byte? Month
        {
            get => _month;
            set => this.RaiseAndSetIfChanged(ref _month, value);
        }
        public string IncomeCode
        {
            get => _incomeCode;
            set => this.RaiseAndSetIfChanged(ref _incomeCode, value);
        }
        /// <summary>
        /// Every change updates the tied deduction. With code 599 the deduction copies the income,
        /// and with a rate it takes that percentage. Both ties can apply at once, and the rate
        /// result is written last. Example: income 10,000 at rate 20 gives 2,000.00.
        /// </summary>
        public decimal? IncomeSum
        {
            get => _incomeSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _incomeSum, value);

                if (_free)
                {
                    DeductionSum = value;
                }

                if (AuthStav != null)
                {
                    // A cleared or zero income clears the rate-based deduction rather than storing
                    // zero.
                    if (value == null || value == 0)
                    {
                        DeductionSum = null;
                    }
                    else
                    {
                        DeductionSum = Math.Round((decimal)(value * AuthStav * 0.01M), 2, MidpointRounding.AwayFromZero);
                    }
                }
            }
        }
        public string DeductionCode
        {
            get => _deductionCode;
            set => this.RaiseAndSetIfChanged(ref _deductionCode, value);
        }
        public bool EnableDeduction
        {
            get => _enableDeduction;
            set => this.RaiseAndSetIfChanged(ref _enableDeduction, value);
        }
        public decimal? DeductionSum
        {
            get => _deductionSum;
            set => this.RaiseAndSetIfChanged(ref _deductionSum, value);
        }
        public bool IsIncomeSumEnabled
        {
            get => _isIncomeSumEnabled;
            set => this.RaiseAndSetIfChanged(ref _isIncomeSumEnabled, value);
        }
        public bool IsVisibleControls
        {
            get => _isVisibleControls;
            set => this.RaiseAndSetIfChanged(ref _isVisibleControls, value);
        }
        public bool IsTaxRate
        {
            get => _isTaxRate;
            set => this.RaiseAndSetIfChanged(ref _isTaxRate, value);
        }
        public ushort? TaxRate
        {
            get => _taxRate;
            set => this.RaiseAndSetIfChanged(ref _taxRate, value);
        }
        /// <summary>
        /// These fields are static, so all instances share them. Each constructor or picker that
        /// loads a deduction overwrites them, so they hold the limit and code of the last deduction
        /// loaded, which need not be this dialog's.
        /// </summary>
        public static decimal? MaxSum;
        public static string CodeDeduct;
        //----------------------------------------Icommands
        public ICommand SelectIncomeCommand { get; }
        /// <summary>
        /// Bound to a different picker per kind: the standalone list for kind 1 and the income's
        /// own list otherwise.
        /// </summary>
        public ICommand SelectDeductionCommand { get; }
        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }
        //----------------------------------------Command Realization
        private async void SelectIncome()
        {
            string filter = string.Empty;
            bool filteralcoolgreaterthan0 = true;
            bool copymonthinalldeclaration3 = false;

            // The kind picks the filter passed to the income list. Kinds 13, 15 and 30 filter by
            // that value, and every other kind passes an empty filter. Kind 30 also sets
            // copymonthinalldeclaration3.
            switch (_selectedIncome)
            {
                case 13:
                    {
                        filter = "13";
                        break;
                    }
                case 15:
                    {
                        filter = "15";
                        break;
                    }
                case 0:
                    {
                        filter = string.Empty;
                        break;
                    }
                case 30:
                    {
                        filter = "30";
                        copymonthinalldeclaration3 = true;
                        break;
                    }
            }

            // The code list is owned by this dialog. Awaiting it resumes here after it closes with
            // the chosen IncomeXML or null.
            var xmlDataLoader = new XmlDataLoader();
            IncomeCodesWindow incomeCodesWindow = new();
            incomeCodesWindow.DataContext = new IncomeCodesViewModel(
                xmlDataLoader, IncomeOutTabViewModel.IncomesResource,
                incomeCodesWindow,
                filter, filteralcoolgreaterthan0,
                copymonthinalldeclaration3, _typeDeclEnum, _isIT);
            var result = await incomeCodesWindow.ShowDialog<IncomeXML?>(_window);

            // Cancelling the picker leaves everything unchanged. A new code resets the deduction,
            // its rate and the free tie, because deduction codes depend on the income code.
            if (result != null)
            {
                IncomeCode = result.Code;
                DeductionCode = string.Empty;
                DeductionSum = null;
                AuthStav = null;
                _free = false;
                EnableDeduction = false;
                IsDeductionButtonEnabled = IncomeCode != string.Empty && IncomeConst.HasDeductCodes.Contains(IncomeCode);
                // Any picked code enables the month, whatever the kind.
                MonthEnable = true;
                IsVisibleControls = result.Code == "1510" || result.Code == "1511" || result.Code == "1512";
                if (IsVisibleControls)
                {
                    // Its setter disables manual income entry and clears IncomeSum until the
                    // prices are entered.
                    IsAfter2016 = true;
                }
                else
                {
                    IsIncomeSumEnabled = true;
                    // Leaving a property sale turns its mode off, which clears the prices.
                    if (IsAfter2016) IsAfter2016 = false;
                }

                // Code 4800 shows the rate input only under the 30 or empty filter, so kinds 13
                // and 15 never show it.
                IsTaxRate = (filter == "30" || filter == "") && result.Code == "4800";
                // A free income gets code 599, so its deduction equals the income already entered
                // and follows it through the IncomeSum setter.
                if (result.Free)
                {
                    DeductionCode = "599";
                    _free = true;
                    DeductionSum = IncomeSum;
                }
            }
        }
        /// <summary>
        /// Lets the user pick a deduction from the list belonging to the current income code and
        /// applies its limit or rate. Because the method is async void, the catch here is the only
        /// place its exceptions are handled.
        /// </summary>
        private async void SelectDeduction()
        {
            // step records how far the steps got. The error dialog reports it to show which step
            // threw.
            string step = "0";
            try
            {
                // The resource name follows the income code; for example, code 1510 reads
                // Declaration2024.Res.V1510.xml.
                string resource = "Declaration2024.Res.V" + IncomeCode + ".xml";
                step = "1";
                var xmlDataLoader = new XmlDataLoader();
                step = "2";
                DeductionDialogWindow deductionWindow = new();
                step = "3";
                deductionWindow.DataContext = new DeductionViewModel(
                    xmlDataLoader, resource, deductionWindow);
                step = "4";

                DeductionXML? result = await deductionWindow.ShowDialog<DeductionXML?>(_window);
                step = "5";

                if (result is not null)
                {
                    DeductionCode = result.Code;

                    step = "6";
                    step = "7";
                    // The previous sum is dropped, so nothing of the old deduction survives if the
                    // new one has neither a limit nor a rate.
                    DeductionSum = null;

                    step = "8";
                    step = "9";
                    CodeDeduct = result.Code;
                    step = "10";
                    MaxSum = result.MaxSum;

                    // The old rate is cleared as well, so later income edits stop recomputing the
                    // deduction unless the new one has its own rate.
                    AuthStav = null;
                    EnableDeduction = result.Enabled && result.Visible;
                    // An equivalent deduction equals the income capped at MaxSum; for example,
                    // income 300,000 with a limit of 250,000 gives 250,000. A null income compares
                    // false, so no sum is set.
                    if (result.Equivalent && MaxSum != null && MaxSum != 0 && IncomeSum > 0)
                    {
                        DeductionSum = IncomeSum > MaxSum ? MaxSum : IncomeSum;
                    }
                    else if (!string.IsNullOrWhiteSpace(result.Stav))
                    {
                        // The rate is kept in AuthStav so the IncomeSum setter recomputes the
                        // deduction on later edits; for example, income 50,000 at rate 20 gives
                        // 10,000.00.
                        if (IncomeSum > 0 && decimal.TryParse(result.Stav, out var stavka))
                        {
                            DeductionSum = Math.Round((decimal)(IncomeSum * stavka * 0.01M), 2, MidpointRounding.AwayFromZero);
                            AuthStav = stavka;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await new ValidateDialogWindow
                {
                    ValidationMessage = $"При выполнении строки {step} произошла ошибка: {ex.Message}"
                }.ShowDialog(_window);
            }
        }
        /// <summary>
        /// Follows the same flow over the standalone deduction list for kind 1. The sum is left for
        /// the user to type, and the deduction input is always enabled.
        /// </summary>
        private async void SelectSubtract()
        {
            string step = "0";
            try
            {
                string resource = "Declaration2024.Res.DeductionsNA.xml";
                step = "1";
                var xmlDataLoader = new XmlDataLoader();
                step = "2";
                DeductionDialogWindow deductionWindow = new();
                step = "3";
                deductionWindow.DataContext = new DeductionViewModel(
                    xmlDataLoader, resource, deductionWindow);
                step = "4";

                DeductionXML? result = await deductionWindow.ShowDialog<DeductionXML?>(_window);
                step = "5";
                if (result != null)
                {
                    step = "6";
                    DeductionCode = result.Code;
                    step = "7";
                    DeductionSum = null;

                    step = "8";
                    EnableDeduction = true;
                    step = "9";
                    MaxSum = result.MaxSum;
                    CodeDeduct = result.Code;
                }
            }
            catch (Exception ex)
            {
                await new ValidateDialogWindow
                {
                    ValidationMessage = $"При выполнении строки {step} произошла ошибка: {ex.Message}"
                }.ShowDialog(_window);
            }
        }
        /// <summary>
        /// Validates the entry for its kind and closes the window with a new object of the matching
        /// type. The first failing check shows its message through ValidateIncome and returns,
        /// which leaves the dialog open.
        /// </summary>
        private void AddItem()
        {
            object? item = null;

            // Month 0 is stored as 1 before validation.
            if (Month == 0)
            {
                Month = 1;
            }

            if (_selectedIncome != 1)
            {
                if (string.IsNullOrWhiteSpace(IncomeCode))
                {
                    ValidateIncome("Не выбран код дохода", 0);
                    return;
                }

                // Codes whose income may be zero skip both the empty-sum check and the check that
                // the deduction does not exceed the income.
                bool checkCanBeZero = IncomeCodesViewModel.CheckCanBeZero(IncomeCode);

                // For property sales the three price inputs are checked instead of the income sum,
                // since the sum is derived from them.
                if (IsVisibleControls)
                {
                    if (AgreementPrice == 0 || AgreementPrice is null)
                    {
                        ValidateIncome("Не указана цена объекта по договору продажи", 4);
                        return;
                    }
                    else if (string.IsNullOrWhiteSpace(CadastralNumber))
                    {
                        ValidateIncome("Не указан кадастровый номер", 5);
                        return;
                    }
                    else if (CadastralPrice == 0 || CadastralPrice is null)
                    {
                        ValidateIncome("Не указана кадастровая стоимость", 6);
                        return;
                    }
                }
                else if (!checkCanBeZero && (IncomeSum == 0 || IncomeSum == null))
                {
                    ValidateIncome("Не введена сумма дохода", 1);
                    return;
                }

                // A missing deduction is an error only for income codes that have deduction codes.
                if (string.IsNullOrWhiteSpace(DeductionCode) && IncomeCode != string.Empty && IncomeConst.HasDeductCodes.Contains(IncomeCode))
                {
                    ValidateIncome("Не выбран код вычета", 7);
                    return;
                }
                else if (!checkCanBeZero && IncomeSum is not null && DeductionSum is not null && IncomeSum < DeductionSum)
                {
                    ValidateIncome("Сумма данного вычета (расхода) не может превышать сумму дохода", 2);
                    return;
                }
            }
            else
            {
                // Kind 1 has no income, so only a deduction code and a non-zero deduction sum are
                // required.
                if (string.IsNullOrWhiteSpace(DeductionCode))
                {
                    ValidateIncome("Не выбран код вычета", 3);
                    return;
                }
                else if (DeductionSum == 0 || DeductionSum == null)
                {
                    ValidateIncome("Не введена сумма вычета", 2);
                    return;
                }
            }

            // Null sums and prices are stored as 0, a null month as 1 and a null rate as 0. A kind
            // outside these cases leaves item null.
            switch (_selectedIncome)
            {
                case 0:
                case 30:
                    item = new IncomeOther
                    {
                        HoldSum = HoldSum ?? 0,
                        IncomeCod = IncomeCode,
                        IncomeSum = IncomeSum ?? 0,
                        SubtractCod = DeductionCode,
                        SubtractSum = DeductionSum ?? 0,
                        AgreementPrice = AgreementPrice ?? 0,
                        CadastralNumber = CadastralNumber,
                        CadastralPrice = CadastralPrice ?? 0,
                        TaxRate = TaxRate ?? default
                    };
                    break;
                case 1:
                    item = new Deduct
                    {
                        SubtractCod = DeductionCode,
                        SubtractSum = DeductionSum ?? 0
                    };
                    break;
                case 13:
                    item = new Income13
                    {
                        Month = Month ?? 1,
                        IncomeCod = IncomeCode,
                        IncomeSum = IncomeSum ?? 0,
                        SubtractCod = DeductionCode,
                        SubtractSum = DeductionSum ?? 0,
                        AgreementPrice = AgreementPrice ?? 0,
                        CadastralNumber = CadastralNumber,
                        CadastralPrice = CadastralPrice ?? 0
                    };
                    break;
                case 15:
                    item = new Income15
                    {
                        Month = Month ?? 1,
                        IncomeCod = IncomeCode,
                        IncomeSum = IncomeSum ?? 0,
                        SubtractCod = DeductionCode,
                        SubtractSum = DeductionSum ?? 0
                    };
                    break;
            }
            // The object becomes the value returned by the opener's ShowDialog.
            _window.Close(item);
        }
        /// <summary>
        /// action names the corrective step after the message. 0 reopens the income picker, 3 and
        /// 7 reopen the deduction pickers, and the others focus the named input. If the user skips,
        /// nothing is done.
        /// </summary>
        private async void ValidateIncome(string message, short action)
        {
            // Because this method is async void, AddItem has already returned by the time the
            // message shows, and the dialog stays open behind it.
            var validateDialog = new ValidateDialogWindow { ValidationMessage = message };
            await validateDialog.ShowDialog(_window);
            if (validateDialog.IsSkipped)
            {
                return;
            }
            switch (action)
            {
                case 0:
                    {
                        // Reopening the picker starts a new, independent async flow.
                        SelectIncome();
                        break;
                    }
                case 1:
                    {
                        // Find looks the control up by name in the window. If no control has that
                        // name, the focus step is skipped.
                        var field = _window.Find<NumericUpDown>("NUD_IncomeSum");
                        field?.Focus();
                        break;
                    }
                case 2:
                    {
                        var field = _window.Find<NumericUpDown>("NUD_DeductionSum");
                        field?.Focus();
                        break;
                    }
                case 3:
                    {
                        SelectSubtract();
                        break;
                    }
                case 4:
                    {
                        var field = _window.Find<NumericUpDown>("NUD_AgreementPrice");
                        field?.Focus();
                        break;
                    }
                case 5:
                    {
                        var field = _window.Find<TextBox>("TB_CadastralNumber");
                        field?.Focus();
                        break;
                    }
                case 6:
                    {
                        var field = _window.Find<NumericUpDown>("NUD_CadastralPrice");
                        field?.Focus();
                        break;
                    }
                case 7:
                    {
                        SelectDeduction();
                        break;
                    }
            }
        }
        /// <summary>
        /// Closes the window without a result, so the opener's ShowDialog receives its default
        /// value.
        /// </summary>
        private void Close()
        {
            _window.Close();
        }
    }
}

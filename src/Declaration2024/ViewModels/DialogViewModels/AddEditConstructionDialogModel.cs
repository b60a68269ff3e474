/*
 * Backs an Avalonia dialog that creates or edits one InputClasses.ConstructionObject, binding each
 * form field to a ReactiveUI property. Both constructors first use param to choose which amount
 * fields are enabled and what date bounds apply. isPens moves the upper bound from the end of 2024
 * to the end of 2027. The constructors then fill the fields from an existing item or with blank
 * defaults. Setters cascade: IsInvest switches the active date and the object-name list in the
 * combo box, and the date setters clamp to the bounds and enable the share fields when the active
 * year is before 2014. The validate command shows the first problem and focuses its control, or
 * builds a new ConstructionObject and closes the window with it as the result.
 */
using Avalonia.Controls;
using DynamicData;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// Combo box selections are held as indexes and cast straight to the InputClasses enums in both
    /// directions, so the order of each item list fixes the stored enum value.
    /// </summary>
    public class AddEditConstructionDialogModel : ReactiveObject
    {
        /// <summary>
        /// The window this model drives; controls are looked up in it by name and closing it
        /// returns the result, so it has to be assigned before any setter that calls FindControl
        /// runs.
        /// </summary>
        private readonly Window _window;
        public ICommand ValidateAndAddCommand { get; }
        public ICommand CloseCommand { get; }
        /// <summary>
        /// Null means the amount box is empty; the loading constructor maps a stored zero to null
        /// and AddItem maps null back to zero.
        /// </summary>
        private decimal? _priceSum;
        private decimal? _creditSum;
        /// <summary>
        /// Index into whichever object-name list is currently shown; 0 is the blank first entry and
        /// counts as not chosen in ValidateFields.
        /// </summary>
        private int _selectedObjectName;
        private int _selectedHousePurchase;
        private int _selectedRelationToOwner;
        /// <summary>
        /// Share fraction; it matters only while EnableDol is true, and switching EnableDol off
        /// resets both parts to 1.
        /// </summary>
        private int? _shareNumerator;
        private int? _shareDenominator;
        private bool _isInvestment;
        private string _objectNumber;
        private string _objectPlace;
        /// <summary>
        /// Whether the share fields are active; the IsInvest and date setters recompute it from the
        /// active date's year.
        /// </summary>
        private bool _enableDol;
        private bool _enableAct = false;
        private bool _enableHouse = false;
        bool _enablePrice = false;
        bool _enableCreditSum = false;
        bool _enableReg = true;
        /// <summary>
        /// Both dates start on 2024-01-01 and are reset to that value when their section is
        /// switched off.
        /// </summary>
        private DateTime _regRightDate = new DateTime(2024, 1, 1);
        private DateTime _actDate = new DateTime(2024, 1, 1);
        /// <summary>
        /// Inclusive bounds the two date setters clamp to. They start at 1990-01-01 and the last
        /// second of 2024, and the constructors replace them only when the named date picker is
        /// found; both pickers share this one pair.
        /// </summary>
        DateTime _maxDate = new DateTime(2024, 12, 31, 23, 59, 59);
        DateTime _minDate = new DateTime(1990, 1, 1);
        /// <summary>
        /// Receives the entries of whichever object-name list the IsInvest setter puts into the
        /// combo box, appended to what it already holds.
        /// </summary>
        public ObservableCollection<string> ComboBoxObjectNameItems3 { get; set; } = new ObservableCollection<string>();
        /// <summary>
        /// Object-name list shown when IsInvest is false; seven entries, indexes 0 to 6.
        /// </summary>
        public ObservableCollection<string> ComboBoxObjectNameItems1 { get; set; } = new ObservableCollection<string>
        {
            "",
            "Жилой дом",
            "Квартира",
            "Комната",
            "Доля в доме, квартире, комнате или земельном участке",
            "Земельный участок под строительство",
            "Земельный участок, на котором расположен приобретенный дом",
        };
        /// <summary>
        /// Object-name list shown when IsInvest is true; five entries, indexes 0 to 4, which is why
        /// the IsInvest setter keeps a saved index only below 5.
        /// </summary>
        public ObservableCollection<string> ComboBoxObjectNameItems2 { get; set; } = new ObservableCollection<string>
        {
            "",
            "Жилой дом",
            "Квартира",
            "Комната",
            "Доля в доме, квартире, комнате",
        };
        /// <summary>
        /// Index 0 is blank; ValidateFields demands a non-zero choice only when SelectedObjectName
        /// is 1 or 7.
        /// </summary>
        public ObservableCollection<string> ComboBoxHousePurchaseItems { get; set; } = new ObservableCollection<string> { "", "Новое строительство жилого дома", "Приобретение жилого дома" };
        /// <summary>
        /// Index 0 is blank and rejected by ValidateFields; the chosen index is cast to
        /// RelationToOwnerTypeEnum when the item is built.
        /// </summary>
        public ObservableCollection<string> ComboBoxRelationToOwnerItems { get; set; } = new ObservableCollection<string>
        {
            "",
            "Собственник объекта",
            "Супруг(а) собственника объекта",
            "Родитель несовершеннолетнего собственника объекта",
            "Объект в общей долевой собственности заявителя и несовершеннолетнего ребенка",
            "Объект в общей долевой собственности супруга(и) заявителя и несовершеннолетнего ребенка"
        };
        public ObservableCollection<string> ComboBoxObjectCodeTypeItems { get; set; } = new ObservableCollection<string> { "", "Кадастровый номер", "Номер отсутствует" };
        /// <summary>
        /// Fills the dialog from an existing entry. The date bounds must be set before the dates
        /// are assigned, because the date setters clamp to _minDate and _maxDate. For example, with
        /// param 1 a stored date in 2010 loads as 2014-01-01.
        /// </summary>
        public AddEditConstructionDialogModel(Window window, InputClasses.ConstructionObject item, bool isPens, int param=0)
        {
            _window = window;
            CalendarDatePicker datePicker=null;
            // param 1 enables both sums with dates from 2014, 2 enables price only, 3 enables
            // price only with dates from 2014, and 4 enables credit only. Any other value enables
            // both sums from 1990. Cases 2 and 4 touch no pickers and keep the field default
            // bounds, so isPens does not widen them there.
            switch (param)
            {
                case 1:
                    EnablePrice = true;
                    EnableCreditSum = true;
                    datePicker = _window.FindControl<CalendarDatePicker>("RegRightDate");
                    if (datePicker != null)
                    {
                        _minDate = new DateTime(2014, 1, 1);
                        datePicker.DisplayDateStart = _minDate;
                        // isPens selects an upper bound at the end of 2027 instead of the end of
                        // 2024; the picker display range and the setter clamp use the same value.
                        if (!isPens) _maxDate = new DateTime(2024, 12, 31, 23, 59, 59); else _maxDate = new DateTime(2027, 12, 31, 23, 59, 59);
                        datePicker.DisplayDateEnd = _maxDate;
                    }
                    // The second picker block writes the same bounds again, so both dates end up
                    // governed by identical _minDate and _maxDate.
                    datePicker = _window.FindControl<CalendarDatePicker>("ActDate");
                    if (datePicker != null)
                    {
                        _minDate = new DateTime(2014, 1, 1);
                        datePicker.DisplayDateStart = _minDate;
                        if (!isPens) _maxDate = new DateTime(2024, 12, 31, 23, 59, 59); else _maxDate = new DateTime(2027, 12, 31, 23, 59, 59);
                        datePicker.DisplayDateEnd = _maxDate;
                    }
                    break;
                case 2:
                    EnablePrice = true;
                    EnableCreditSum = false;
                    break;
                case 3:
                    EnablePrice = true;
                    EnableCreditSum = false;
                    datePicker = _window.FindControl<CalendarDatePicker>("RegRightDate");
                    if (datePicker != null)
                    {
                        _minDate = new DateTime(2014, 1, 1);
                        datePicker.DisplayDateStart = _minDate;
                        if (!isPens) _maxDate = new DateTime(2024, 12, 31, 23, 59, 59); else _maxDate = new DateTime(2027, 12, 31, 23, 59, 59);
                        datePicker.DisplayDateEnd = _maxDate;
                    }
                    datePicker = _window.FindControl<CalendarDatePicker>("ActDate");
                    if (datePicker != null)
                    {
                        _minDate = new DateTime(2014, 1, 1);
                        datePicker.DisplayDateStart = _minDate;
                        if (!isPens) _maxDate = new DateTime(2024, 12, 31, 23, 59, 59); else _maxDate = new DateTime(2027, 12, 31, 23, 59, 59);
                        datePicker.DisplayDateEnd = _maxDate;
                    }
                    break;
                case 4:
                    EnablePrice = false;
                    EnableCreditSum = true;
                    break;
                default:
                    EnablePrice = true;
                    EnableCreditSum = true;
                    datePicker = _window.FindControl<CalendarDatePicker>("RegRightDate");
                    if (datePicker != null)
                    {
                        _minDate = new DateTime(1990, 1, 1);
                        datePicker.DisplayDateStart = _minDate;
                        if (!isPens) _maxDate = new DateTime(2024, 12, 31, 23, 59, 59); else _maxDate = new DateTime(2027, 12, 31, 23, 59, 59);
                        datePicker.DisplayDateEnd = _maxDate;
                    }
                    datePicker = _window.FindControl<CalendarDatePicker>("ActDate");
                    if (datePicker != null)
                    {
                        _minDate = new DateTime(1990, 1, 1);
                        datePicker.DisplayDateStart = _minDate;
                        if (!isPens) _maxDate = new DateTime(2024, 12, 31, 23, 59, 59); else _maxDate = new DateTime(2027, 12, 31, 23, 59, 59);
                        datePicker.DisplayDateEnd = _maxDate;
                    }
                    break;
            }
            // IsInvest is set before the dates because its setter turns EnableAct or EnableReg
            // off, and those setters overwrite the matching date with 2024-01-01; assigning the
            // stored dates afterwards keeps them.
            IsInvest = item.IsInvestment;
            // Setting the name index also sets EnableHouse, which clears SelectedHousePurchase
            // unless the index is 1 or 7; that is why the house purchase is loaded after it.
            SelectedObjectName = (int)item.ObjectName;
            SelectedRelationToOwner = (int)item.RelationToOwner;
            SelectedHousePurchase = (int)item.HousePurchase;
            // Stored dates pass through the clamping setters; with isPens false and param 0, a
            // stored 2026-03-01 loads as the last second of 2024. Each setter also recomputes
            // EnableDol for its mode.
            RegRightDate = item.RegRightDate;
            ActDate = item.ActDate;
            // A stored zero becomes null so the amount box shows empty rather than 0; these fields
            // are written directly, skipping the property setters.
            _priceSum = (item.PriceSum == decimal.Zero) ? null : item.PriceSum;
            _creditSum = (item.CreditSum == decimal.Zero) ? null : item.CreditSum;
            _objectPlace = item.ObjectPlace;
            ObjectNumber = item.ObjectNumber;
            // Shares are loaded last and through the fields, so a 1/1 reset triggered when an
            // earlier date assignment turned EnableDol off cannot overwrite the stored values.
            _shareNumerator = item.ShareNumerator;
            _shareDenominator = item.ShareDenominator;
            ValidateAndAddCommand = ReactiveCommand.Create(ValidateAndAddItem);
            CloseCommand = ReactiveCommand.Create(Close);
        }
        /// <summary>
        /// Builds a blank entry; its switch on param matches the loading constructor's.
        /// </summary>
        public AddEditConstructionDialogModel(Window window, bool isPens, int param = 0)
        {
            _window = window;
            CalendarDatePicker datePicker = null;
            switch (param)
            {
                case 1:
                    EnablePrice = true;
                    EnableCreditSum = true;
                    datePicker = _window.FindControl<CalendarDatePicker>("RegRightDate");
                    if (datePicker != null)
                    {
                        _minDate = new DateTime(2014, 1, 1);
                        datePicker.DisplayDateStart = _minDate;
                        if (!isPens) _maxDate = new DateTime(2024, 12, 31, 23, 59, 59); else _maxDate = new DateTime(2027, 12, 31, 23, 59, 59);
                        datePicker.DisplayDateEnd = _maxDate;
                    }
                    datePicker = _window.FindControl<CalendarDatePicker>("ActDate");
                    if (datePicker != null)
                    {
                        _minDate = new DateTime(2014, 1, 1);
                        datePicker.DisplayDateStart = _minDate;
                        if (!isPens) _maxDate = new DateTime(2024, 12, 31, 23, 59, 59); else _maxDate = new DateTime(2027, 12, 31, 23, 59, 59);
                        datePicker.DisplayDateEnd = _maxDate;
                    }
                    break;
                case 2:
                    EnablePrice = true;
                    EnableCreditSum = false;
                    break;
                case 3:
                    EnablePrice = true;
                    EnableCreditSum = false;
                    datePicker = _window.FindControl<CalendarDatePicker>("RegRightDate");
                    if (datePicker != null)
                    {
                        _minDate = new DateTime(2014, 1, 1);
                        datePicker.DisplayDateStart = _minDate;
                        if (!isPens) _maxDate = new DateTime(2024, 12, 31, 23, 59, 59); else _maxDate = new DateTime(2027, 12, 31, 23, 59, 59);
                        datePicker.DisplayDateEnd = _maxDate;
                    }
                    datePicker = _window.FindControl<CalendarDatePicker>("ActDate");
                    if (datePicker != null)
                    {
                        _minDate = new DateTime(2014, 1, 1);
                        datePicker.DisplayDateStart = _minDate;
                        if (!isPens) _maxDate = new DateTime(2024, 12, 31, 23, 59, 59); else _maxDate = new DateTime(2027, 12, 31, 23, 59, 59);
                        datePicker.DisplayDateEnd = _maxDate;
                    }
                    break;
                case 4:
                    EnablePrice = false;
                    EnableCreditSum = true;
                    break;
                default:
                    EnablePrice = true;
                    EnableCreditSum = true;
                    datePicker = _window.FindControl<CalendarDatePicker>("RegRightDate");
                    if (datePicker != null)
                    {
                        _minDate = new DateTime(1990, 1, 1);
                        datePicker.DisplayDateStart = _minDate;
                        if (!isPens) _maxDate = new DateTime(2024, 12, 31, 23, 59, 59); else _maxDate = new DateTime(2027, 12, 31, 23, 59, 59);
                        datePicker.DisplayDateEnd = _maxDate;
                    }
                    datePicker = _window.FindControl<CalendarDatePicker>("ActDate");
                    if (datePicker != null)
                    {
                        _minDate = new DateTime(1990, 1, 1);
                        datePicker.DisplayDateStart = _minDate;
                        if (!isPens) _maxDate = new DateTime(2024, 12, 31, 23, 59, 59); else _maxDate = new DateTime(2027, 12, 31, 23, 59, 59);
                        datePicker.DisplayDateEnd = _maxDate;
                    }
                    break;
            }
            // The full IsInvest setter runs even though _isInvestment is already false, since its
            // side effects sit outside the change check. ActDate is reset and the registration
            // date becomes active. EnableDol is computed from 2024-01-01, so it is false. The
            // combo box gets the full object-name list.
            IsInvest = false;
            // Explicit 1/1 default, the same value EnableDol applies when it is switched off.
            ShareNumerator = 1;
            ShareDenominator = 1;
            // Starts empty, so ValidateFields reports a missing number until one is typed.
            ObjectNumber=string.Empty;
            ObjectPlace = string.Empty;
            ValidateAndAddCommand = ReactiveCommand.Create(ValidateAndAddItem);
            CloseCommand = ReactiveCommand.Create(Close);
        }
        /// <summary>
        /// Enables the share fields. Every false assignment, changed or not, resets the share to
        /// 1/1, so a disabled share never keeps an old fraction.
        /// </summary>
        public bool EnableDol
        {
            get => _enableDol;
            set
            {
                this.RaiseAndSetIfChanged(ref _enableDol, value);
                if (!value)
                {
                    ShareDenominator = 1;
                    ShareNumerator = 1;
                }
            }            
        }
        public bool EnablePrice
        {
            get => _enablePrice;
            set => this.RaiseAndSetIfChanged(ref _enablePrice, value);
        }
        public bool EnableCreditSum
        {
            get => _enableCreditSum;
            set => this.RaiseAndSetIfChanged(ref _enableCreditSum, value);
        }
        /// <summary>
        /// Enables the act date; every false assignment puts ActDate back to 2024-01-01, which lies
        /// inside every pair of bounds the constructors set.
        /// </summary>
        public bool EnableAct
        {
            get => _enableAct;
            set
            {
                this.RaiseAndSetIfChanged(ref _enableAct, value);
                if (!value)
                {
                    ActDate = new DateTime(2024, 1, 1, 0, 0, 0);
                }
            }
        }
        /// <summary>
        /// Same as EnableAct for the registration date; it starts true because a new entry starts
        /// in non-investment mode.
        /// </summary>
        public bool EnableReg
        {
            get => _enableReg;
            set
            {
                this.RaiseAndSetIfChanged(ref _enableReg, value);
                if (!value)
                {
                    RegRightDate = new DateTime(2024, 1, 1, 0, 0, 0);
                }
            }
        }
        /// <summary>
        /// Switching off clears SelectedHousePurchase to 0 first; that blank passes ValidateFields
        /// because EnableHouse is false exactly when the name index is neither 1 nor 7.
        /// </summary>
        public bool EnableHouse
        {
            get => _enableHouse;
            set {
                if (!value) SelectedHousePurchase = 0;
                this.RaiseAndSetIfChanged(ref _enableHouse, value); 
            }
        }
        /// <summary>
        /// Inverse view of the same _isInvestment flag; setting it stores the negation but runs
        /// none of the IsInvest side effects.
        /// </summary>
        public bool IsKP
        {
            get => !_isInvestment;
            set => this.RaiseAndSetIfChanged(ref _isInvestment, !value);
        }
        /// <summary>
        /// Switches between the two modes: true activates the act date and the short object-name
        /// list, false the registration date and the full list. Everything after the first
        /// statement runs on every assignment, changed or not.
        /// </summary>
        public bool IsInvest
        {
            get => _isInvestment;
            set
            {
                this.RaiseAndSetIfChanged(ref _isInvestment, value);
                EnableAct = value;
                EnableReg = !value;
                // Share fields open when the active date is before 2014. An act date of 2012-05-10
                // gives EnableDol true. A registration date of 2020-01-01 gives false and resets
                // the share to 1/1.
                if (value)
                {
                    EnableDol = ActDate.Year < 2014;
                }
                else
                {
                    EnableDol = RegRightDate.Year < 2014;
                }
                // The index is saved before the combo box's item source is replaced so it can be
                // reapplied afterwards.
                int savedIndex = SelectedObjectName;
                ComboBox objectNameBox = _window.FindControl<ComboBox>("ObjectName");                
                if (value)
                {                    
                    objectNameBox.Clear();
                    objectNameBox.ItemsSource = ComboBoxObjectNameItems2;
                    ComboBoxObjectNameItems3.AddRange(ComboBoxObjectNameItems2);
                    // The short list has indexes 0 to 4, so a saved index of 5 or 6 falls back to
                    // 0, the blank entry, which ValidateFields then rejects.
                    if (savedIndex < 5)
                        objectNameBox.SelectedIndex = savedIndex;
                    else
                        objectNameBox.SelectedIndex = 0;
                }
                else
                {
                    objectNameBox.ItemsSource = ComboBoxObjectNameItems1;
                    ComboBoxObjectNameItems3.AddRange(ComboBoxObjectNameItems1);
                    // The full list holds every index of the investment list, so the saved one fits.
                    objectNameBox.SelectedIndex = savedIndex;
                }                                
            }
        }
        public decimal? PriceSum
        {
            get => _priceSum;
            set => this.RaiseAndSetIfChanged(ref _priceSum, value);
        }
        public decimal? CreditSum
        {
            get => _creditSum;
            set => this.RaiseAndSetIfChanged(ref _creditSum, value);
        }
        /// <summary>
        /// Setting the name index recomputes EnableHouse: indexes 1 and 7 enable the house-purchase
        /// choice, and any other index disables and clears it.
        /// </summary>
        public int SelectedObjectName
        {
            get => _selectedObjectName;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedObjectName, value);
                EnableHouse = (value==1 || value==7);
            }
        }
        public int SelectedHousePurchase
        {
            get => _selectedHousePurchase;
            set => this.RaiseAndSetIfChanged(ref _selectedHousePurchase, value);
        }
        public int SelectedRelationToOwner
        {
            get => _selectedRelationToOwner;
            set => this.RaiseAndSetIfChanged(ref _selectedRelationToOwner, value);
        }
       
        public string ObjectNumber
        {
            get => _objectNumber;
            set => this.RaiseAndSetIfChanged(ref _objectNumber, value);
        }
        public string ObjectPlace
        {
            get => _objectPlace;
            set => this.RaiseAndSetIfChanged(ref _objectPlace, value);
        }
        public DateTime RegRightDate
        {
            get { return _regRightDate; }
            set
            {
                // Clamp to the bounds in force: with _minDate 2014-01-01, a value of 2009-07-15 is
                // stored as 2014-01-01.
                if (value > _maxDate) value = _maxDate;
                if (value < _minDate) value = _minDate;
                this.RaiseAndSetIfChanged(ref _regRightDate, value);
                // This date drives EnableDol only outside investment mode; in investment mode
                // ActDate drives it instead.
                if (IsKP)
                {
                    EnableDol = RegRightDate.Year < 2014;                    
                }
            }
        }
        public DateTime ActDate
        {
            get { return _actDate; }
            set
            {
                if (value > _maxDate) value = _maxDate;
                if (value < _minDate) value = _minDate;
                this.RaiseAndSetIfChanged(ref _actDate, value);
                // Mirror of RegRightDate: in investment mode an act date of 2013-12-31 enables the
                // share, while 2014-01-01 disables it and resets it to 1/1.
                if (IsInvest)
                {
                    EnableDol = ActDate.Year < 2014;
                }
            }
        }
        public int? ShareNumerator
        {
            get => _shareNumerator;
            set => this.RaiseAndSetIfChanged(ref _shareNumerator, value);
        }
        public int? ShareDenominator
        {
            get => _shareDenominator;
            set => this.RaiseAndSetIfChanged(ref _shareDenominator, value);
        }
        /// <summary>
        /// On a validation failure the message is shown in a modal ValidateDialogWindow and the
        /// handler returns without adding, whether or not the user skipped; only a null result from
        /// ValidateFields reaches AddItem.
        /// </summary>
        private async void ValidateAndAddItem()
        {
            string validationMessage = ValidateFields();
            if (validationMessage != null)
            {
                var dialog = new ValidateDialogWindow
                {
                    ValidationMessage = validationMessage
                };
                await dialog.ShowDialog(_window);
                if (dialog.IsSkipped) return;
                // The control to focus is chosen by searching the message for a known phrase, so
                // these phrases must stay in step with the strings ValidateFields returns, and the
                // names must match the window's named controls.
                if (validationMessage.Contains("Введите наименование объекта"))
                {
                    _window.FindControl<Control>("ObjectName")?.Focus();
                }
                else if (validationMessage.Contains("Введите способ приобретения дома"))
                {
                    _window.FindControl<Control>("HousePurchase")?.Focus();
                }
                else if (validationMessage.Contains("Введите признак налогоплательщика"))
                {
                    _window.FindControl<Control>("RelationToOwner")?.Focus();
                }
                else if (validationMessage.Contains("Введите код номера объекта"))
                {
                    _window.FindControl<Control>("SelectedObjectCodeType")?.Focus();
                }
                else if (validationMessage.Contains("Введите номер объекта"))
                {
                    _window.FindControl<Control>("ObjectNumber")?.Focus();
                }
                else if (validationMessage.Contains("Укажите место нахождения объекта"))
                {
                    _window.FindControl<Control>("ObjectPlace")?.Focus();
                }
                else if (validationMessage.Contains("Укажите значение знаменателя в поле Доля"))
                {
                    _window.FindControl<Control>("ShareDenominator")?.Focus();
                }
                else if (validationMessage.Contains("Укажите значение числителя в поле Доля"))
                {
                    _window.FindControl<Control>("ShareNumerator")?.Focus();
                }
                else if (validationMessage.Contains("В поле Доля числитель больше"))
                {
                    _window.FindControl<Control>("ShareNumerator")?.Focus();
                }
                return;
            }
            AddItem();
        }
        /// <summary>
        /// Returns the first failing rule's message, or null when all pass; checks run in form
        /// order, so one problem is reported per attempt.
        /// </summary>
        public string? ValidateFields()
        {
            if (SelectedObjectName == 0)
            {
                return "Введите наименование объекта";
            }
            // House purchase is required only for name indexes 1 and 7, the same indexes that
            // enable it through EnableHouse.
            if (SelectedHousePurchase == 0)
            {
                if (SelectedObjectName == 1 || SelectedObjectName == 7) return "Введите способ приобретения дома";
            }
            if (SelectedRelationToOwner == 0)
            {
                return "Введите признак налогоплательщика";
            }
            // A number made only of whitespace counts as empty; three spaces are rejected.
            if (ObjectNumber.Trim() == String.Empty)
            {
                return "Введите номер объекта";
            }
            // The share checks apply only while EnableDol is on; otherwise the share has been
            // forced to 1/1.
            if (EnableDol)
                if (ShareDenominator == null || ShareDenominator == 0)
                    return "Укажите значение знаменателя в поле Доля";
            if (EnableDol)
                if (ShareNumerator == null || ShareNumerator == 0)
                    return "Укажите значение числителя в поле Доля";
            // Both parts are already known non-null and non-zero here; 3 over 2 is rejected, while
            // 2 over 2 passes.
            if (EnableDol)
                if (ShareDenominator < ShareNumerator)
                    return "В поле Доля числитель больше знаменателя. Это недопустимо";
            return null;
        }        
        /// <summary>
        /// Builds a new ConstructionObject rather than changing the one passed in, and hands it
        /// back through the window's close result.
        /// </summary>
        private void AddItem()
        {
            var newItem = new InputClasses.ConstructionObject
            {
                IsInvestment = IsInvest,
                PriceSum = (PriceSum == null) ? decimal.Zero : PriceSum!.Value,
                CreditSum = (CreditSum == null) ? decimal.Zero : CreditSum!.Value,
                ObjectName = (InputClasses.TypeBuyObjectEnum)(SelectedObjectName),
                HousePurchase = (InputClasses.TypeHousePurchaseEnum)(SelectedHousePurchase),
                RelationToOwner = (InputClasses.RelationToOwnerTypeEnum)(SelectedRelationToOwner),
                ActDate = ActDate.Date,
                RegRightDate = RegRightDate.Date,                
                ObjectNumber = ObjectNumber,
                ObjectPlace = ObjectPlace,
                ShareDenominator = (ShareDenominator == null) ? 0 : ShareDenominator!.Value,
                ShareNumerator = (ShareNumerator == null) ? 0 : ShareNumerator!.Value,                
            };            
            // Closing with the object makes it the dialog's result value.
            _window.Close(newItem);
        }
        /// <summary>
        /// Closes without a result value, so the caller receives no item.
        /// </summary>
        private void Close()
        {
            _window.Close();
        }
    }
}

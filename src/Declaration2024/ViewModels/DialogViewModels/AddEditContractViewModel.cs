/*
 * Backs an Avalonia dialog for entering or editing one contract record. The view binds to the
 * properties. One command closes the window with no result; the other validates and closes it with
 * a new PensionPayment as the dialog result. The four flag properties act as a type selector: each
 * sets ContractType when switched on, and ContractType decides how much ValidateFields checks. The
 * contract date is kept between _minDate and _maxDate in two ways, by the picker's display range
 * set in the constructors and by the ContractDate setter. Validation stops at the first failing
 * field, and ValidateAndAddItem uses words in that message to pick the control to focus.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Interactivity;
using InputClasses;
using ReactiveUI;
using MathFunc;

namespace Declaration2024.ViewModels.DialogViewModels;

public class AddEditContractViewModel : ReactiveObject
{
    /// <summary>
    /// The hosting window, used to look up named controls, to own the validation popup and to be
    /// closed with or without a result.
    /// </summary>
    private readonly Window _window;
    private string _inn;
    private string _kpp;
    private string _name;
    private string _contractNum;
    /// <summary>
    /// Nullable so an edited record can carry no date; the ContractDate getter then reports
    /// _minDate.
    /// </summary>
    private DateTime? _contractDate = new DateTime(2024, 1, 1);
    private TypePensionEnum _contractType;
    private decimal? _sum;
    private bool _isNPO;
    private bool _isDPS;
    private bool _isDSZh;
    private bool _isDV;
    private decimal? _simplifiedReturnSum;
    private bool _isSimplified;

    // Commands
    public ICommand ValidateAndAddCommand { get; }
    public ICommand CloseCommand { get; }

    // Constructors
    public AddEditContractViewModel(Window window, PensionPayment item)
    {
        _window = window;
        // The initializers for _minDate and _maxDate have already run, even though those fields
        // are declared further down. The picker therefore gets the same bounds the ContractDate
        // setter enforces. If no control named ContractDate is found, only the setter limits the
        // date.
        var contractDP = _window.FindControl<CalendarDatePicker>("ContractDate");
        if (contractDP != null)
        {
            contractDP.DisplayDateStart = _minDate;
            contractDP.DisplayDateEnd = _maxDate;
        }

        // Copied straight into the fields, skipping the setters, so no change notifications are
        // raised and the loaded date is not clamped.
        _inn = item.INN;
        _kpp = item.KPP;
        _name = item.Name;
        _contractNum = item.ContractNumber;
        _contractDate = item.ContractDate;
        _contractType = item.TypePension;
        _sum = item.PaymentsSum;
        _isSimplified = item.IsSimplified;
        _simplifiedReturnSum = item.SimplifiedReturnSum;

        // Turns the stored type back into one selected flag, whose setter also rewrites
        // ContractType. Any type not listed falls through to IsNPO, so ContractType becomes
        // NPO_agreement.
        switch (item.TypePension)
        {
            case TypePensionEnum.NPO_agreement:
                IsNPO = true;
                break;
            case TypePensionEnum.DPS_agreement:
                IsDPS = true;
                break;
            case TypePensionEnum.DSZh_agreement:
                IsDSZh = true;
                break;
            case TypePensionEnum.SVNP_additional:
                IsDV = true;
                break;
            default:
                IsNPO = true;
                break;
        }

        ValidateAndAddCommand = ReactiveCommand.Create(ValidateAndAddItem);
        CloseCommand = ReactiveCommand.Create(Close);
    }

    public AddEditContractViewModel(Window window)
    {
        _window = window;
        _inn = string.Empty;
        _kpp = string.Empty;
        _contractNum = string.Empty;
        _name = string.Empty;

        var contractDP = _window.FindControl<CalendarDatePicker>("ContractDate");
        if (contractDP != null)
        {
            contractDP.DisplayDateStart = _minDate;
            contractDP.DisplayDateEnd = _maxDate;
        }

        // Goes through the setters so the date is clamped and notified. IsNPO = true also sets
        // ContractType to NPO_agreement as the starting selection.
        ContractDate = new DateTime(2024, 1, 1);
        IsNPO = true;

        ValidateAndAddCommand = ReactiveCommand.Create(ValidateAndAddItem);
        CloseCommand = ReactiveCommand.Create(Close);
    }

    public decimal? Sum
    {
        get => _sum;
        set => this.RaiseAndSetIfChanged(ref _sum, value);
    }

    public decimal? SimplifiedReturnSum
    {
        get => _simplifiedReturnSum;
        set => this.RaiseAndSetIfChanged(ref _simplifiedReturnSum, value);
    }

    public bool IsSimplified
    {
        get => _isSimplified;
        set
        {
            // Switching the simplified option off clears SimplifiedReturnSum, so AddItem later
            // stores 0 for it.
            this.RaiseAndSetIfChanged(ref _isSimplified, value);
            if (!value)
                SimplifiedReturnSum = null;
        }
    }

    public TypePensionEnum ContractType
    {
        get => _contractType;
        set => this.RaiseAndSetIfChanged(ref _contractType, value);
    }

    public bool IsNPO
    {
        get => _isNPO;
        set
        {
            // Setting a flag to false leaves ContractType unchanged; only switching a flag on
            // rewrites it, so the last flag turned on decides the type.
            this.RaiseAndSetIfChanged(ref _isNPO, value);
            if (value)
                ContractType = TypePensionEnum.NPO_agreement;
        }
    }

    public bool IsDPS
    {
        get => _isDPS;
        set
        {
            this.RaiseAndSetIfChanged(ref _isDPS, value);
            if (value)
                ContractType = TypePensionEnum.DPS_agreement;
        }
    }

    public bool IsDSZh
    {
        get => _isDSZh;
        set
        {
            this.RaiseAndSetIfChanged(ref _isDSZh, value);
            if (value)
                ContractType = TypePensionEnum.DSZh_agreement;
        }
    }

    public bool IsDV
    {
        get => _isDV;
        set
        {
            // Switching IsDV on blanks the name, INN, KPP and contract number and resets the date
            // to the fixed default. ValidateFields does not check these fields for
            // SVNP_additional.
            this.RaiseAndSetIfChanged(ref _isDV, value);
            if (value)
            {
                ContractName = "";
                INN = "";
                KPP = "";
                ContractNum = "";
                ContractDate = new DateTime(2024, 1, 1);
                ContractType = TypePensionEnum.SVNP_additional;
            }
        }
    }

    public string INN
    {
        get => _inn;
        set => this.RaiseAndSetIfChanged(ref _inn, value);
    }

    public string KPP
    {
        get => _kpp;
        set => this.RaiseAndSetIfChanged(ref _kpp, value);
    }

    public string ContractName
    {
        get => _name;
        set => this.RaiseAndSetIfChanged(ref _name, value);
    }

    public string ContractNum
    {
        get => _contractNum;
        set => this.RaiseAndSetIfChanged(ref _contractNum, value);
    }

    private DateTime _maxDate = new DateTime(2024, 12, 31, 23, 59, 59);
    private DateTime _minDate = new DateTime(1990, 1, 1);

    public DateTime ContractDate
    {
        // A null stored date reads as _minDate, so the view never gets a null date.
        get => _contractDate ?? _minDate;
        set
        {
            // Clamps instead of rejecting: a date after _maxDate is stored as _maxDate and one
            // before _minDate as _minDate, with no message to the user.
            if (value > _maxDate)
            {
                value = _maxDate;
            }
            if (value < _minDate)
            {
                value = _minDate;
            }

            this.RaiseAndSetIfChanged(ref _contractDate, value);
        }
    }

    private void AddItem()
    {
        // Null sums become 0 in the saved record.
        var item = new PensionPayment()
        {
            Name = ContractName,
            ContractNumber = ContractNum,
            INN = INN,
            KPP = KPP,
            ContractDate = ContractDate,
            PaymentsSum = Sum ?? 0,
            TypePension = ContractType,
            IsSimplified = IsSimplified,
            SimplifiedReturnSum = SimplifiedReturnSum ?? 0
        };
        // Passing the item to Close makes it the dialog result, so the code awaiting ShowDialog on
        // this window receives it.
        _window.Close(item);
    }

    public string? ValidateFields()
    {        //INN
        // For SVNP_additional all name, INN, KPP and contract-number checks are skipped and only
        // the sum is required.
        if (ContractType != TypePensionEnum.SVNP_additional)
        {
            if (string.IsNullOrWhiteSpace(ContractName))
            {
                return "Введите наименование организации или фонда";
            }
            // Only return codes 1, 3 and 5 produce a message; any other code from CheckINN is
            // treated as passing, and the same holds for codes other than 1 and 2 from CheckKPP.
            var innCheck = MathFunc.BasicChecks.CheckINN(INN, CheckInnTypeEnum.UInn);
            switch (innCheck)
            {
                case 1:
                    return "Введите ИНН";
                case 3:
                    return "Длина ИНН должна быть равна 10";
                case 5:
                    return "ИНН введен неверно";
            }

            //KPP
            var kppCheck = MathFunc.BasicChecks.CheckKPP(KPP);
            switch (kppCheck)
            {
                case 1:
                    return "Введите КПП";
                case 2:
                    return "Длина КПП должна быть равна 9";
            }
            if (string.IsNullOrWhiteSpace(ContractNum))
            {
                return "Введите номер договора";
            }
        }

        // Zero counts as missing, so a zero contribution cannot be saved; a negative amount is not
        // rejected here.
        if (Sum == null || Sum == 0)
        {
            return "Введите сумму взносов";
        }
        return null;
    }

    /// <summary>
    /// async void, so the command completes as soon as the popup is shown rather than when it
    /// closes.
    /// </summary>
    private async void ValidateAndAddItem()
    {
        string? validationMessage = ValidateFields();
        if (validationMessage != null)
        {
            var dialog = new ValidateDialogWindow
            {
                ValidationMessage = validationMessage
            };
            await dialog.ShowDialog(_window);
            // When the popup sets IsSkipped, the method returns without moving focus. Otherwise
            // focus goes to the control whose word appears in the message. Matching is by
            // substring, so the wording in ValidateFields and the order of these branches must
            // stay in step. A message matching none of them leaves focus where it was, and no item
            // is saved on either path.
            if (dialog.IsSkipped == true)
                return;

            // Фокусируем поле, в котором есть ошибка
            if (validationMessage.Contains("или фонда"))
            {
                _window.FindControl<Control>("ContractName")?.Focus();
            }
            else if (validationMessage.Contains("ИНН"))
            {
                _window.FindControl<Control>("INN")?.Focus();
            }
            else if (validationMessage.Contains("КПП"))
            {
                _window.FindControl<Control>("KPP")?.Focus();
            }
            else if (validationMessage.Contains("номер"))
            {
                _window.FindControl<Control>("ContractNum")?.Focus();
            }
            else if (validationMessage.Contains("сумм"))
            {
                _window.FindControl<Control>("Sum")?.Focus();
            }
        }
        else
        {
            AddItem();
        }
    }


    private void Close()
    {
        // Closes with no result, so the awaiting caller gets no record.
        _window.Close();
    }
}

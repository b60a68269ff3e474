/*
 * Backs an Avalonia dialog for entering or editing one IndividualInvestmentAccount. One command
 * closes the window with no result; the other validates and closes it with a new record as the
 * dialog result. ContractDate and IISDate are both held between _minDate and _maxDate, by the
 * picker ranges set in the constructors and by clamping setters. ValidateFields checks the fields
 * in a fixed order and returns the first failure. It also requires a simplified refund to lie
 * between 13% and 15% of Sum. ValidateAndAddItem shows that message and picks the control to focus
 * from words in it.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Interactivity;
using ReactiveUI;
using InputClasses;
using MathFunc;

namespace Declaration2024.ViewModels.DialogViewModels;

public class AddEditIISViewModel : ReactiveObject
{
    private readonly Window _window;
    private string _inn;
    private string _kpp;
    private string _name;
    private string _contractNum;
    private decimal? _sum;
    private decimal? _simplifiedReturnSum;
    private bool _isSimplified;

    // Commands
    public ICommand ValidateAndAddCommand { get; }
    public ICommand CloseCommand { get; }

    private DateTime _maxDate = new DateTime(2024, 12, 31, 23, 59, 59);
    private DateTime _minDate = new DateTime(1990, 1, 1);

    // Constructor
    public AddEditIISViewModel(Window window, IndividualInvestmentAccount item)
    {
        _window = window;
        // Field initializers for the bounds and default dates run before this body, so they are
        // usable here. A picker not found under its name keeps its own range and relies on the
        // property setters alone.
        var contractDP = _window.FindControl<CalendarDatePicker>("ContractDate");
        if (contractDP != null)
        {
            contractDP.DisplayDateStart = _minDate;
            contractDP.DisplayDateEnd = _maxDate;
        }
        var iisDP = _window.FindControl<CalendarDatePicker>("IISDate");
        if (iisDP != null)
        {
            iisDP.DisplayDateStart = _minDate;
            iisDP.DisplayDateEnd = _maxDate;
        }

        // Copied straight into the fields, so no notifications fire and the loaded dates are not
        // clamped.
        _inn = item.INN;
        _kpp = item.KPP;
        _name = item.Name;
        _contractNum = item.ContractNumber;
        _contractDate = item.ContractDate;
        _iisDate = item.AccountOpenDate;
        _sum = item.InvestmentSum;
        _isSimplified = item.IsSimplified;
        _simplifiedReturnSum = item.SimplifiedReturnSum;

        ValidateAndAddCommand = ReactiveCommand.Create(ValidateAndAddItem);
        CloseCommand = ReactiveCommand.Create(Close);
    }

    public AddEditIISViewModel(Window window)
    {
        _inn = string.Empty;
        _kpp = string.Empty;
        _contractNum = string.Empty;
        _name = string.Empty;

        _window = window;
        var contractDP = _window.FindControl<CalendarDatePicker>("ContractDate");
        if (contractDP != null)
        {
            contractDP.DisplayDateStart = _minDate;
            contractDP.DisplayDateEnd = _maxDate;
        }
        var iisDP = _window.FindControl<CalendarDatePicker>("IISDate");
        if (iisDP != null)
        {
            iisDP.DisplayDateStart = _minDate;
            iisDP.DisplayDateEnd = _maxDate;
        }
        // Written straight to the fields, repeating the initializers' default, which already lies
        // inside the bounds.
        _contractDate = new DateTime(2024, 1, 1);
        _iisDate = new DateTime(2024, 1, 1);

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

    public string Name
    {
        get => _name;
        set => this.RaiseAndSetIfChanged(ref _name, value);
    }

    public string ContractNum
    {
        get => _contractNum;
        set => this.RaiseAndSetIfChanged(ref _contractNum, value);
    }

    public bool IsSimplified
    {
        get => _isSimplified;
        set
        {
            // Clearing the simplified flag clears the refund sum, so AddItem stores 0 and
            // ValidateFields skips the refund check.
            this.RaiseAndSetIfChanged(ref _isSimplified, value);
            if (!value)
                SimplifiedReturnSum = null;
        }
    }
    private DateTime _contractDate = new(2024, 1, 1);
    public DateTime ContractDate
    {
        get => _contractDate;
        set
        {
            // Out-of-range dates are replaced by the nearest bound rather than rejected; IISDate
            // below follows the same rule.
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
    private DateTime _iisDate = new(2024, 1, 1);
    public DateTime IISDate
    {
        get => _iisDate;
        set
        {
            if (value > _maxDate)
            {
                value = _maxDate;
            }
            if (value < _minDate)
            {
                value = _minDate;
            }
            this.RaiseAndSetIfChanged(ref _iisDate, value);
        }
    }

    private void AddItem()
    {
        // Null sums become 0 in the record.
        var item = new IndividualInvestmentAccount
        {
            Name = Name,
            ContractNumber = ContractNum,
            INN = INN,
            KPP = KPP,
            ContractDate = ContractDate,
            AccountOpenDate = IISDate,
            InvestmentSum = Sum ?? 0,
            IsSimplified = IsSimplified,
            SimplifiedReturnSum = SimplifiedReturnSum ?? 0
        };
        // The item becomes the result of the ShowDialog call that opened this window.
        _window.Close(item);
    }

    public string? ValidateFields()
    {
        // Unlike the contract dialog, there is no type that skips checks; every field below is
        // validated in this order.
        if (string.IsNullOrWhiteSpace(Name))
        {
            return "Введите наименование участника рынка ценных бумаг";
        }
        // Only codes 1, 3 and 5 from CheckINN and codes 1 and 2 from CheckKPP produce messages;
        // other codes pass.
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

        // Zero counts as missing; a negative amount is not rejected.
        if (Sum == null || Sum == 0)
        {
            return "Введите сумму взносов";
        }
        //IsSimplified
        if (IsSimplified && Sum != default)
        {
            // The refund rule applies only while IsSimplified is on, and a missing refund is
            // reported before the range test.
            if (SimplifiedReturnSum == null)
            {
                return "Не указана сумма средств, возвращенных в упрощенном порядке";
            }
            else
            {
                // Both bounds are rounded to whole units with Math.Round's default
                // midpoint-to-even rule and are inclusive. For Sum 10000 the bounds are 1300 and
                // 1500, so 1400 passes and 1200 fails. For Sum 1050 the raw 136.5 and 157.5 become
                // 136 and 158.
                if (SimplifiedReturnSum < Math.Round(Sum.Value * 0.13M) || SimplifiedReturnSum > Math.Round(Sum.Value * 0.15M))
                {
                    return "Сумма средств, возвращенных в упрощенном порядке обязана находиться в диапазоне от 13% до 15% от предоставленного в упрощенном порядке вычета (суммы внесенных средств)";
                }
            }
        }
        return null;
    }

    /// <summary>
    /// async void, so the command completes before the popup is closed.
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
            // IsSkipped ends the method without moving focus. Otherwise the control to focus is
            // chosen by substring matches on the message. The wording in ValidateFields and the
            // branch order here must therefore stay aligned, and a message matching nothing leaves
            // focus unchanged.
            if (dialog.IsSkipped == true)
                return;

            // Фокусируем поле, в котором есть ошибка
            if (validationMessage.Contains("рынка"))
            {
                _window.FindControl<Control>("Name")?.Focus();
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
            // Both refund messages also contain "сумм", so they are matched first.
            else if (validationMessage.Contains("упрощенном"))
            {
                // The control named Return receives focus for both refund messages.
                _window.FindControl<Control>("Return")?.Focus();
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

/*
 * Backs a dialog for entering or editing one long-term savings agreement. The item constructor
 * first runs the window-only constructor, which sets empty strings, finds the date picker and
 * creates the commands, and then loads the item's values. The OK command runs ValidateFields; on
 * the first failing message it shows a ValidateDialogWindow and then focuses a control chosen from
 * words in that message. On success AddItem closes the window with a newly built agreement, and
 * the close command closes it with no result.
 */
using System;
using System.Windows.Input;
using Avalonia.Controls;
using InputClasses;
using ReactiveUI;
using MathFunc;

namespace Declaration2024.ViewModels.DialogViewModels;

/// <summary>
/// Dialog view model for a long-term savings agreement; it closes with a LongTermAgreement on
/// success, the same way AddEditIISViewModel closes with an account.
/// </summary>
public class AddEditLongTermViewModel : ReactiveObject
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

    /// <summary>
    /// These bounds are used twice: as the date picker's shown range and as the clamp in the
    /// ContractDate setter.
    /// </summary>
    private DateTime _maxDate = new DateTime(2024, 12, 31, 23, 59, 59);
    private DateTime _minDate = new DateTime(1990, 1, 1);

    // Constructors
    public AddEditLongTermViewModel(Window window, LongTermAgreement item) : this(window)
    {
        // Fields are written directly, bypassing the setters, so a loaded ContractDate is not
        // clamped and no change notifications are raised.
        _inn = item.INN;
        _kpp = item.KPP;
        _name = item.Name;
        _contractNum = item.ContractNumber;
        _contractDate = item.ContractDate;
        _sum = item.InvestmentSum;
        _isSimplified = item.IsSimplified;
        _simplifiedReturnSum = item.SimplifiedReturnSum;
    }

    public AddEditLongTermViewModel(Window window)
    {
        _inn = string.Empty;
        _kpp = string.Empty;
        _contractNum = string.Empty;
        _name = string.Empty;

        _window = window;
        // When no control named ContractDate is found, the picker is left without display limits;
        // the setter's clamp still applies.
        var contractDP = _window.FindControl<CalendarDatePicker>("ContractDate");
        if (contractDP != null)
        {
            contractDP.DisplayDateStart = _minDate;
            contractDP.DisplayDateEnd = _maxDate;
        }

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
            this.RaiseAndSetIfChanged(ref _isSimplified, value);
            // Turning the option off clears the return sum, which AddItem then stores as 0.
            if (!value)
                SimplifiedReturnSum = null;
        }
    }

    /// <summary>
    /// New agreements start on 1 January 2024.
    /// </summary>
    private DateTime _contractDate = new(2024, 1, 1);
    public DateTime ContractDate
    {
        get => _contractDate;
        set
        {
            // Out-of-range dates are clamped to the same bounds as the date picker.
            if (value > _maxDate)
            {
                // For example, 1 March 2025 becomes 31 December 2024 23:59:59, and 1 June 1985
                // becomes 1 January 1990.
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
        // A new object is built from the current fields, so an agreement being edited is never
        // changed in place; empty sums are stored as 0.
        var item = new LongTermAgreement
        {
            Name = Name,
            ContractNumber = ContractNum,
            INN = INN,
            KPP = KPP,
            ContractDate = ContractDate,
            InvestmentSum = Sum ?? 0,
            IsSimplified = IsSimplified,
            SimplifiedReturnSum = SimplifiedReturnSum ?? 0
        };
        _window.Close(item);
    }

    /// <summary>
    /// Returns the first failing message, or null when all checks pass; the checks are those of
    /// the IIS dialog, with the fund in place of the securities market participant.
    /// </summary>
    public string? ValidateFields()
    {
        if (string.IsNullOrWhiteSpace(Name))
        {
            return "Введите наименование негосударственного пенсионного фонда";
        }
        // Only codes 1, 3 and 5 produce a message; any other code lets validation go on.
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
        // Only codes 1 and 2 produce a message; any other code passes.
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

        // A zero sum counts as missing, the same as an empty field.
        if (Sum == null || Sum == 0)
        {
            return "Введите сумму взносов";
        }
        //IsSimplified
        if (IsSimplified)
        {
            if (SimplifiedReturnSum == null)
            {
                return "Не указана сумма средств, возвращенных в упрощенном порядке";
            }
            // From 13% to 15% of the contributions, each bound rounded to whole units.
            if (SimplifiedReturnSum < Math.Round(Sum.Value * 0.13M) || SimplifiedReturnSum > Math.Round(Sum.Value * 0.15M))
            {
                // Math.Round on a decimal rounds halves to even: Sum 10000 allows 1300 to 1500,
                // and Sum 50 gives 6.5 and 7.5, which become 6 and 8.
                return "Сумма средств, возвращенных в упрощенном порядке обязана находиться в диапазоне от 13% до 15% от предоставленного в упрощенном порядке вычета (суммы внесенных средств)";
            }
        }
        return null;
    }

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
            // When the message dialog reports IsSkipped, focus is left where it is.
            if (dialog.IsSkipped == true)
                return;

            // Фокусируем поле, в котором есть ошибка
            if (validationMessage.Contains("фонда"))
            {
                // The names passed to FindControl must match the control names in the view; a name
                // not found means nothing gets focused.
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
            else if (validationMessage.Contains("упрощенном"))
            {
                // This test must come before the "сумм" one, because both simplified-return
                // messages also contain "сумм" and would otherwise move focus to the Sum field.
                _window.FindControl<Control>("Return")?.Focus();
            }
            else if (validationMessage.Contains("сумм"))
            {
                // Reached only by the "Введите сумму взносов" message.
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
        // Cancel closes with no result, so the caller keeps its existing entry unchanged.
        _window.Close();
    }
}

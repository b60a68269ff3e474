/*
 * Backs a tab where social tax deduction amounts and two lists, child education payments and
 * pension contracts, are entered, writing each change straight into the current DeclarationClass.
 * Sum properties hold nullable decimals for the view, with zero shown as empty, while the
 * declaration stores them with null turned into zero. Each list is kept twice: display strings in
 * an ObservableCollection and the objects in the declaration's own list, and add, edit, delete and
 * clear update both at the same index so the two stay aligned. LoadToView switches the tab to
 * another declaration and refills the view from it. ValidateSocial checks the simplified-order
 * sums against a capped total and a 13–15% range, and ValidateAndHandle shows any failure in a
 * dialog and can switch back to this tab.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Media;
using Declaration2024.Services;
using Declaration2024.ViewModels.DialogViewModels;
using InputClasses;
using ReactiveUI;
using Declaration2024.Views.Dialogs;

namespace Declaration2024.ViewModels;

public class SocialDeductionsTabViewModel : ReactiveObject
{
    private ObservableCollection<string> _childItems;
    private ObservableCollection<string> _contractItems;
    /// <summary>
    /// The declaration every sum setter, list edit and EnableControls writes into; LoadToView
    /// replaces it.
    /// </summary>
    private DeclarationClass _declaration;
    /// <summary>
    /// These are the declaration's own lists, assigned by reference, so adding or removing here
    /// changes the declaration; their order must match ChildItems and ContractItems index for
    /// index.
    /// </summary>
    private List<ChildEducationInfo> _childSum;
    private List<PensionPayment> _contract;
    private readonly Window _mainWindow;
    private string? _selectedChildItem;
    private int _selectedChildIndex;
    private string? _selectedContractItem;
    private int _selectedContractIndex;
    private readonly MainWindowViewModel _mainWindowViewModel;

    private readonly IService _service;
    private readonly IWindowService _windowService;

    private bool _enableControls;

    private decimal? _charitySum;
    private decimal? _charity30Sum;
    private decimal? _simplePensionSum;
    private decimal? _simplifiedDeductSum;
    private decimal? _simplifiedReturnSum;
    private decimal? _physicalAndWellnessSum;
    private decimal? _qualificationSum;
    private decimal? _medicamentSum;
    private decimal? _expensiveMedicalSum;
    private decimal? _medicalSum;
    private decimal? _selfEducationSum;
    private decimal? _selfEducationForeignSum;

    private IBrush _colorSimplifiedDeduct = Brushes.White;
    private IBrush _colorSimplifiedReturn = Brushes.White;

    public SocialDeductionsTabViewModel(
        IWindowService windowService,
        IService service,
        MainWindowViewModel mainWindowViewModel,
        Window window)
    {
        _selectedChildItem = string.Empty;
        _selectedContractItem = string.Empty;
        _service = service;
        _windowService = windowService;
        _mainWindow = window;
        _mainWindowViewModel = mainWindowViewModel;
        // The tab starts on the service's current declaration; LoadToView later points it at
        // another one.
        _declaration = _service.GetCurrentDeclarationClass();

        _childItems = new ObservableCollection<string>();
        _contractItems = new ObservableCollection<string>();

        AddChildItemCommand = ReactiveCommand.Create(AddChildItem);
        EditChildItemCommand = ReactiveCommand.Create(EditChildItem);
        DeleteChildItemCommand = ReactiveCommand.Create(DeleteChildItem);
        AddContractItemCommand = ReactiveCommand.Create(AddContractItem);
        EditContractItemCommand = ReactiveCommand.Create(EditContractItem);
        DeleteContractItemCommand = ReactiveCommand.Create(DeleteContractItem);
        
        _childSum = _declaration.SocialDeduct.ChildEducation;
        _contract = _declaration.SocialDeduct.PensionPaymentsList;
    }

    public System.Windows.Input.ICommand EditChildItemCommand { get; }
    public System.Windows.Input.ICommand AddChildItemCommand { get; }
    public System.Windows.Input.ICommand DeleteChildItemCommand { get; }
    public System.Windows.Input.ICommand EditContractItemCommand { get; }
    public System.Windows.Input.ICommand AddContractItemCommand { get; }
    public System.Windows.Input.ICommand DeleteContractItemCommand { get; }

    public IBrush ColorSimplifiedDeduct
    {
        get => _colorSimplifiedDeduct;
        set => this.RaiseAndSetIfChanged(ref _colorSimplifiedDeduct, value);
    }

    public IBrush ColorSimplifiedReturn
    {
        get => _colorSimplifiedReturn;
        set => this.RaiseAndSetIfChanged(ref _colorSimplifiedReturn, value);
    }

    /// <summary>
    /// Each sum property below keeps the nullable value for the view and writes it to the
    /// declaration with null turned into 0, so clearing a field stores zero.
    /// </summary>
    public decimal? CharitySum
    {
        get => _charitySum;
        set
        {
            this.RaiseAndSetIfChanged(ref _charitySum, value);
            _declaration.SocialDeduct.CharitySum = value.GetValueOrDefault();
        }
    }

    public decimal? Charity30Sum
    {
        get => _charity30Sum;
        set
        {
            this.RaiseAndSetIfChanged(ref _charity30Sum, value);
            _declaration.SocialDeduct.Charity30Sum = value.GetValueOrDefault();
        }
    }

    public decimal? SelfEducationSum
    {
        get => _selfEducationSum;
        set
        {
            this.RaiseAndSetIfChanged(ref _selfEducationSum, value);
            _declaration.SocialDeduct.SelfEducationSum = value.GetValueOrDefault();
        }
    }

    public decimal? SelfEducationForeignSum
    {
        get => _selfEducationForeignSum;
        set
        {
            this.RaiseAndSetIfChanged(ref _selfEducationForeignSum, value);
            _declaration.SocialDeduct.SelfEducationForeignSum = value.GetValueOrDefault();
        }
    }

    public decimal? MedicalSum
    {
        get => _medicalSum;
        set
        {
            this.RaiseAndSetIfChanged(ref _medicalSum, value);
            _declaration.SocialDeduct.MedicalSum = value.GetValueOrDefault();
        }
    }

    public decimal? ExpensiveMedicalSum
    {
        get => _expensiveMedicalSum;
        set
        {
            this.RaiseAndSetIfChanged(ref _expensiveMedicalSum, value);
            _declaration.SocialDeduct.ExpensiveMedicalSum = value.GetValueOrDefault();
        }
    }

    public decimal? MedicamentSum
    {
        get => _medicamentSum;
        set
        {
            this.RaiseAndSetIfChanged(ref _medicamentSum, value);
            _declaration.SocialDeduct.MedicamentSum = value.GetValueOrDefault();
        }
    }

    public decimal? QualificationSum
    {
        get => _qualificationSum;
        set
        {
            this.RaiseAndSetIfChanged(ref _qualificationSum, value);
            _declaration.SocialDeduct.QualificationSum = value.GetValueOrDefault();
        }
    }

    public decimal? PhysicalAndWellnessSum
    {
        get => _physicalAndWellnessSum;
        set
        {
            this.RaiseAndSetIfChanged(ref _physicalAndWellnessSum, value);
            _declaration.SocialDeduct.PhysicalAndWellnessSum = value.GetValueOrDefault();
        }
    }

    public decimal? SimplePensionSum
    {
        get => _simplePensionSum;
        set
        {
            this.RaiseAndSetIfChanged(ref _simplePensionSum, value);
            _declaration.SocialDeduct.SimplePensionSum = value.GetValueOrDefault();
        }
    }

    public decimal? SimplifiedDeductSum
    {
        get => _simplifiedDeductSum;
        set
        {
            this.RaiseAndSetIfChanged(ref _simplifiedDeductSum, value);
            _declaration.SocialDeduct.SimplifiedDeductSum = value.GetValueOrDefault();
            // Any new value resets the pink highlight that ValidateAndHandle sets when this sum
            // fails validation.
            ColorSimplifiedDeduct = Brushes.White;
        }
    }

    public decimal? SimplifiedReturnSum
    {
        get => _simplifiedReturnSum;
        set
        {
            this.RaiseAndSetIfChanged(ref _simplifiedReturnSum, value);
            _declaration.SocialDeduct.SimplifiedReturnSum = value.GetValueOrDefault();
            // Same reset for the returned-sum highlight.
            ColorSimplifiedReturn = Brushes.White;
        }
    }

    public bool EnableControls
    {
        get => _enableControls;
        set
        {
            // Switching the section off clears all sums and both lists, in the view and in the
            // declaration, before the flag is stored.
            if (!value)
            {
                ClearAll();
            }

            this.RaiseAndSetIfChanged(ref _enableControls, value);
            // The declaration's flag follows the tab, so ValidateSocial and ValidateAndHandle only
            // check when it is on.
            _declaration.IsSocialDeducts = value;
        }
    }

    public string? SelectedChildItem
    {
        get => _selectedChildItem;
        set => this.RaiseAndSetIfChanged(ref _selectedChildItem, value);
    }

    public string? SelectedContractItem
    {
        get => _selectedContractItem;
        set => this.RaiseAndSetIfChanged(ref _selectedContractItem, value);
    }

    public ObservableCollection<string> ChildItems
    {
        get => _childItems;
        set => this.RaiseAndSetIfChanged(ref _childItems, value);
    }

    public ObservableCollection<string> ContractItems
    {
        get => _contractItems;
        set => this.RaiseAndSetIfChanged(ref _contractItems, value);
    }

    public int SelectedChildIndex
    {
        get => _selectedChildIndex;
        set
        {
            // An index of -1 becomes 0, so the stored index is never negative. SelectedChildItem
            // is only refreshed when the list has items; with an empty list it keeps its previous
            // value.
            int adjustedValue = value == -1 ? 0 : value;
            this.RaiseAndSetIfChanged(ref _selectedChildIndex, adjustedValue);

            if (ChildItems.Count > 0)
            {
                SelectedChildItem = ChildItems[adjustedValue];
            }
        }
    }

    public int SelectedContractIndex
    {
        get => _selectedContractIndex;
        set
        {
            // Same mapping as SelectedChildIndex: -1 becomes 0, and the selected text only changes
            // when ContractItems has items.
            int adjustedValue = value == -1 ? 0 : value;
            this.RaiseAndSetIfChanged(ref _selectedContractIndex, adjustedValue);

            if (ContractItems.Count > 0)
            {
                SelectedContractItem = ContractItems[adjustedValue];
            }
        }
    }

    /// <summary>
    /// The tab is pointed at the incoming declaration and its lists first, so the setters below
    /// write into it and not into the previous one. Only the shown lists are emptied beforehand;
    /// the sums and lists of the declaration are read, not cleared, unless the section is off,
    /// when EnableControls = false clears them.
    /// </summary>
    public void LoadToView(DeclarationClass declaration)
    {
        _declaration = declaration;
        _childSum = declaration.SocialDeduct.ChildEducation;
        _contract = declaration.SocialDeduct.PensionPaymentsList;
        ChildItems.Clear();
        ContractItems.Clear();
        EnableControls = declaration.IsSocialDeducts;

        if (EnableControls)
        {
            // A stored zero is shown as an empty field; the setter then writes GetValueOrDefault
            // back, which is 0 again, so the declaration's value is unchanged.
            CharitySum = declaration.SocialDeduct.CharitySum == 0 ? null : declaration.SocialDeduct.CharitySum;
            Charity30Sum = declaration.SocialDeduct.Charity30Sum == 0 ? null : declaration.SocialDeduct.Charity30Sum;
            SelfEducationSum = declaration.SocialDeduct.SelfEducationSum == 0
                ? null
                : declaration.SocialDeduct.SelfEducationSum;
            SelfEducationForeignSum = declaration.SocialDeduct.SelfEducationForeignSum == 0
                ? null
                : declaration.SocialDeduct.SelfEducationForeignSum;
            MedicalSum = declaration.SocialDeduct.MedicalSum == 0 ? null : declaration.SocialDeduct.MedicalSum;
            ExpensiveMedicalSum = declaration.SocialDeduct.ExpensiveMedicalSum == 0
                ? null
                : declaration.SocialDeduct.ExpensiveMedicalSum;
            MedicamentSum = declaration.SocialDeduct.MedicamentSum == 0 ? null : declaration.SocialDeduct.MedicamentSum;
            QualificationSum = declaration.SocialDeduct.QualificationSum == 0
                ? null
                : declaration.SocialDeduct.QualificationSum;
            PhysicalAndWellnessSum = declaration.SocialDeduct.PhysicalAndWellnessSum == 0
                ? null
                : declaration.SocialDeduct.PhysicalAndWellnessSum;
            SimplePensionSum = declaration.SocialDeduct.SimplePensionSum == 0
                ? null
                : declaration.SocialDeduct.SimplePensionSum;
            SimplifiedDeductSum = declaration.SocialDeduct.SimplifiedDeductSum == 0
                ? null
                : declaration.SocialDeduct.SimplifiedDeductSum;
            SimplifiedReturnSum = declaration.SocialDeduct.SimplifiedReturnSum == 0
                ? null
                : declaration.SocialDeduct.SimplifiedReturnSum;

            foreach (var contract in _contract)
            {
                // Additional accumulative pension contributions are always listed under one fixed
                // label instead of the contract's name; AddContractItem and EditContractItem use
                // the same label so rows look alike however they were added.
                if (contract.TypePension == TypePensionEnum.SVNP_additional)
                {
                    ContractItems.Add("Дополнительные страховые взносы на накопительную пенсию");
                }
                else
                {
                    ContractItems.Add(contract.Name);
                }
            }

            foreach (var child in _childSum)
            {
                ChildItems.Add(child.Name);
            }
        }
    }

    /// <summary>
    /// Returns an empty string when the section is off or both checks pass; otherwise it returns
    /// the message of the first check that fails.
    /// </summary>
    public string ValidateSocial()
    {
        if (EnableControls)
        {
            // This variable first totals the capped contracts, then is reused to hold the whole
            // deduction the claimed costs allow.
            decimal sumContractsOther = 0;
            // This reads the service's current declaration, which LoadToView also gives to
            // _declaration.
            var declaration = _service.GetCurrentDeclarationClass();
            var socialDeduct = declaration.SocialDeduct;
            foreach (var contract in socialDeduct.PensionPaymentsList)
            {
                if (contract.TypePension != TypePensionEnum.SVNP_additional)
                {
                    sumContractsOther += contract.PaymentsSum;
                }
            }

            // Contributions other than SVNP_additional share one 150000 cap with
            // self-education, medical, simple pension and fitness costs. Only the part of the cap
            // left after those contracts counts, and never below zero. Example: contracts 100000
            // and costs 80000 give min(50000, 80000) = 50000; contracts 200000 give 0.
            sumContractsOther = Math.Min(Math.Max(0, 150000 - sumContractsOther),
                socialDeduct.SelfEducationSum + socialDeduct.MedicalSum +
                socialDeduct.SimplePensionSum + socialDeduct.PhysicalAndWellnessSum);

            // Expensive medical costs are added in full, outside the 150000 cap.
            sumContractsOther += socialDeduct.ExpensiveMedicalSum;
            foreach (var child in socialDeduct.ChildEducation)
            {
                // Each child counts up to 110000 separately. Example: children with 130000 and
                // 40000 add 110000 + 40000 = 150000.
                sumContractsOther += Math.Min(110000, child.RFSum);
            }

            // The simplified deduct sum may not exceed the allowed total. Example: cap part 50000,
            // expensive medical 0 and one child with 40000 give 90000, so a deduct sum of 100000
            // fails here.
            if (sumContractsOther < socialDeduct.SimplifiedDeductSum)
            {
                return
                    "Предоставленный в упрощенном порядке вычет превышает заявленные затраты (с учетом предельного ограничения вычета для некоторых из заявленных затрат)";
            }

            // The returned sum must lie between 13% and 15% of the deduct sum, each bound rounded
            // to a whole number with decimal's default to-even rounding. Example: a deduct of
            // 100000 allows 13000 to 15000; a deduct of 50 gives bounds 6.5→6 and 7.5→8.
            if (socialDeduct.SimplifiedReturnSum < Math.Round(0.13M * socialDeduct.SimplifiedDeductSum) ||
                socialDeduct.SimplifiedReturnSum > Math.Round(0.15M * socialDeduct.SimplifiedDeductSum))
            {
                return
                    "Сумма средств, возвращенных в упрощенном порядке, обязана находиться в диапазоне от 13% до 15% от предоставленного в упрощенном порядке вычета";
            }
        }

        return "";
    }

    /// <summary>
    /// Returns true only when validation failed and the user did not skip the dialog; then the
    /// selection-change event is marked handled and this tab is selected again. It returns false
    /// when the section is off, the data is valid, the user skips, or anything throws.
    /// </summary>
    public async Task<bool> ValidateAndHandle(object? sender, SelectionChangedEventArgs e)
    {
        try
        {
            if (EnableControls)
            {
                string validationMessage = ValidateSocial();
                if (!string.IsNullOrEmpty(validationMessage))
                {
                    var dialog = new ValidateDialogWindow
                    {
                        ValidationMessage = validationMessage
                    };
                    // The dialog is modal over the main window, so IsSkipped is read only after
                    // the user closes it.
                    await dialog.ShowDialog(_windowService.GetMainWindow());
                    if (!dialog.IsSkipped)
                    {
                        // PayOut is selected first and Social second. Changing this order
                        // changes which tab ends up active.
                        _windowService.GetMainWindow().GetControl<TabItem>("TabItem_PayOut").IsSelected = true;
                        _windowService.GetMainWindow().GetControl<TabItem>("TabItem_Social").IsSelected = true;
                        // The field the message is about is marked pink until it is edited again.
                        if (validationMessage.StartsWith("Предоставленный в упрощенном порядке вычет"))
                            ColorSimplifiedDeduct = new SolidColorBrush(Color.Parse("#ffcbc8"));
                        else
                            ColorSimplifiedReturn = new SolidColorBrush(Color.Parse("#ffcbc8"));
                        // Marking the selection-change event handled keeps other handlers from
                        // treating it as unhandled.
                        e.Handled = true;
                        return true;
                    }
                }
            }

            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Resets go through the public setters, so the declaration's sums also become 0 and both
    /// highlights return to white.
    /// </summary>
    private void ClearAll()
    {
        CharitySum = default;
        Charity30Sum = default;
        SimplePensionSum = default;
        SimplifiedDeductSum = default;
        SimplifiedReturnSum = default;
        PhysicalAndWellnessSum = default;
        QualificationSum = default;
        MedicamentSum = default;
        ExpensiveMedicalSum = default;
        MedicalSum = default;
        SelfEducationSum = default;
        SelfEducationForeignSum = default;

        ChildItems.Clear();
        // This empties the declaration's own lists, not copies.
        _childSum.Clear();
        ContractItems.Clear();
        _contract.Clear();
    }

    /// <summary>
    /// Opens the child dialog with a suggested name and, on a non-null result, appends it to both
    /// lists and selects it.
    /// </summary>
    private async void AddChildItem()
    {
        var dialog = new AddEditChildEducationSumDialogWindow();
        // The suggested name is numbered one past the current count; with two children listed it
        // ends in 3.
        string defaultText = $"Ребенок{_childItems.Count + 1}";
        dialog.DataContext = new AddEditChildEducationSumViewModel(dialog, defaultText);
        var result = await dialog.ShowDialog<ChildEducationInfo>(_mainWindow);

        // A null result, as from a cancelled dialog, leaves both lists unchanged.
        if (result != null)
        {
            ChildItems.Add(result.Name);
            _childSum.Add(result);
            // Selects the new last row, which also sets SelectedChildItem to its name.
            SelectedChildIndex = ChildItems.Count - 1;
        }
    }

    /// <summary>
    /// Works like AddChildItem but for pension contracts, and uses the fixed label for additional
    /// contributions.
    /// </summary>
    private async void AddContractItem()
    {
        var dialog = new AddEditContractDialogWindow();
        dialog.DataContext = new AddEditContractViewModel(dialog);
        var result = await dialog.ShowDialog<PensionPayment>(_mainWindow);

        if (result != null)
        {
            if (result.TypePension == TypePensionEnum.SVNP_additional)
            {
                ContractItems.Add("Дополнительные страховые взносы на накопительную пенсию");
            }
            else
            {
                ContractItems.Add(result.Name);
            }

            _contract.Add(result);
            // Selects the newly added last row.
            SelectedContractIndex = ContractItems.Count - 1;
        }
    }

    private async void EditChildItem()
    {
        // Edits only when something is selected and the index is inside the declaration's list.
        if (SelectedChildItem != null && SelectedChildIndex < _childSum.Count)
        {
            var dialog = new AddEditChildEducationSumDialogWindow();
            // The index is captured before the await, so the result replaces the row that was
            // opened even if the selection changes while the dialog is up.
            int selectedIndex = _selectedChildIndex;
            dialog.DataContext = new AddEditChildEducationSumViewModel(dialog, _childSum[SelectedChildIndex]);

            var result = await dialog.ShowDialog<ChildEducationInfo>(_mainWindow);

            if (result != null)
            {
                if (selectedIndex >= 0)
                {
                    ChildItems[selectedIndex] = result.Name;
                    // The whole object is replaced, so the entry in the declaration is whatever
                    // the dialog returned.
                    _childSum[selectedIndex] = result;
                }
            }
        }
    }

    private async void EditContractItem()
    {
        if (SelectedContractItem != null && _selectedContractIndex < _contract.Count)
        {
            var dialog = new AddEditContractDialogWindow();
            // Captured before the await for the same reason as in EditChildItem.
            int selectedIndex = _selectedContractIndex;
            dialog.DataContext = new AddEditContractViewModel(dialog, _contract[selectedIndex]);
            var result = await dialog.ShowDialog<PensionPayment>(_mainWindow);

            if (result != null)
            {
                if (selectedIndex >= 0)
                {
                    // The label is chosen again, since editing can change the contract type and so
                    // whether the fixed label or the name is shown.
                    if (result.TypePension == TypePensionEnum.SVNP_additional)
                    {
                        ContractItems[selectedIndex] = "Дополнительные страховые взносы на накопительную пенсию";
                    }
                    else
                    {
                        ContractItems[selectedIndex] = result.Name;
                    }

                    // Replaces the declaration's contract at the same index as its display row.
                    _contract[selectedIndex] = result;
                }
            }
        }
    }

    private void DeleteChildItem()
    {
        if (SelectedChildItem != null && SelectedChildIndex < ChildItems.Count)
        {
            // The same index is removed from the display list and from the declaration's list to
            // keep them aligned.
            int selectedIndex = SelectedChildIndex;
            ChildItems.RemoveAt(selectedIndex);
            _childSum.Remove(_childSum[selectedIndex]);
            // After deletion the row above is selected; example: deleting row 2 selects row 1.
            // Deleting row 0 leaves the index at 0, which now points to the next row or to
            // nothing.
            if (selectedIndex != 0)
            {
                SelectedChildIndex = selectedIndex - 1;
            }
        }
    }

    private void DeleteContractItem()
    {
        if (SelectedContractItem != null && SelectedContractIndex < ContractItems.Count)
        {
            // Same paired removal as DeleteChildItem, keeping ContractItems and the declaration's
            // contracts aligned.
            int selectedIndex = SelectedContractIndex;
            ContractItems.RemoveAt(selectedIndex);
            _contract.Remove(_contract[selectedIndex]);
            // Moves the selection to the row above; deleting row 0 keeps index 0.
            if (selectedIndex != 0)
            {
                SelectedContractIndex = selectedIndex - 1;
            }
        }
    }
}

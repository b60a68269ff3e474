/*
 * Keeps the investment-deduction tab in step with the declaration. Each property setter raises a
 * change notification and then writes the value into _declaration, so LoadToView assigns
 * _declaration before it sets any property. The flags cascade: EnableIIS drives EnableControls4,
 * and EnableControls3 sets IsP3 and the inverse of EnableControls4. Turning a section off wipes
 * its sums and accounts. IISItems holds account names in the same order as
 * IndividualInvestmentAccountsList of the service's current declaration, and the add, edit and
 * delete commands change both at one index. Validate and ValidateAndHandle check the accounts'
 * total on a tab selection change.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia.Controls;
using ReactiveUI;

namespace Declaration2024.ViewModels;

public class InvestDeductionsTabViewModel : ReactiveObject
{
    #region Поля
    /// <summary>
    /// Owner of every dialog this tab opens, and the window searched for tab items in
    /// ValidateAndHandle.
    /// </summary>
    private readonly Window _mainWindow;
    private readonly MainWindowViewModel _mainWindowViewModel;
    private readonly Services.IService _service;
    /// <summary>
    /// Target of every property setter's write-back. It starts as the service's current declaration
    /// and is replaced by LoadToView. Every access to the account list in this class goes through
    /// the service instead of this field.
    /// </summary>
    private InputClasses.DeclarationClass _declaration;
    
    private bool _enableIIS;
    private bool _enableControls3;
    private bool _enableControls4;
    private bool _isP3;

    private decimal? _p1SecuritiesSum;
    private decimal? _p1InvestmentPartnershipsSum;
    private decimal? _p2Return;
    /// <summary>
    /// Names shown in the list, at the same positions as IndividualInvestmentAccountsList of the
    /// service's current declaration.
    /// </summary>
    private ObservableCollection<string> _iISItems;   
    private string _selectedIISItem;
    /// <summary>
    /// Position in both IISItems and the account list that edit and delete act on.
    /// </summary>
    private int _selectedIISIndex;

    #endregion

    #region Конструктор
    /// <summary>
    /// _declaration starts as the service's current declaration, so the setters have a write target
    /// even before LoadToView is called.
    /// </summary>
    public InvestDeductionsTabViewModel(Services.IService service, MainWindowViewModel mainWindowViewModel, Window window)
    {
        this._selectedIISItem = String.Empty;
        this._service = service;
        this._mainWindow = window;
        this._mainWindowViewModel = mainWindowViewModel;
        this._iISItems = new();

        AddIISItemCommand = ReactiveCommand.Create(AddIISItem);
        EditIISItemCommand = ReactiveCommand.Create(EditIISItem);
        DeleteIISItemCommand = ReactiveCommand.Create(DeleteIISItem);

        _declaration = _service.GetCurrentDeclarationClass();
    }
    #endregion
    
    #region Команды
    public ICommand EditIISItemCommand { get; }
    public ICommand AddIISItemCommand { get; }
    public ICommand DeleteIISItemCommand { get; }
    #endregion

    #region Методы
    public void LoadToView(InputClasses.DeclarationClass declaration)
    {
        // Assigned first, so the property setters write into the loaded declaration.
        this._declaration = declaration;
        // If the loaded flag is false, the EnableIIS setter runs ClearInv. That writes 0 into the
        // loaded declaration's P1 and P2 sums and empties the accounts list, so a declaration
        // loaded with the flag off comes back with those values reset.
        EnableIIS = declaration.IsInvestmentDeducts;
        if (EnableIIS)
        {
            //(вкладка "Инвест. вычеты") П.1
            //По операциям с ценными бумагами; 
            P1SecuritiesSum = declaration.InvestmentDeduct.P1SecuritiesSum;
            //По операциям с долями участия в инвестиционных товариществах
            P1InvestmentPartnershipsSum = declaration.InvestmentDeduct.P1InvestmentPartnershipsSum;
            //(вкладка "Инвест. вычеты") П.3
            //По договору банковского обслуживания (срочный)
            IsP3 = declaration.InvestmentDeduct.IsP3;
            // Goes through the EnableControls3 setter. True turns EnableControls4 off, which runs
            // Clear4 and writes 0 into P2Return of the declaration, so P2 and the account list are
            // loaded only when P3 is off.
            EnableControls3 = IsP3;
            if (!EnableControls3)
            {
                //(вкладка "Инвест. вычеты") П.2
                //На сумму фактически полученных доходов
                P2Return = declaration.InvestmentDeduct.P2Return;
                //(вкладка "Инвест. вычеты") П.4
                //На денежные средства, внесенные в счет оплаты (доплаты) взносов по договору (договорам) на ведение ИИС
                //Составление списка
                IISItems.Clear();
                // The names come from the service's current declaration, not from the declaration
                // parameter.
                foreach (InputClasses.IndividualInvestmentAccount account in
                         _service.GetCurrentDeclarationClass().InvestmentDeduct.IndividualInvestmentAccountsList)
                {
                    IISItems.Add(account.Name);
                }
            }
        }
    }
    
    /// <summary>
    /// Sums InvestmentSum over every account and returns an error text when the total exceeds
    /// 400000, otherwise an empty string. For example, 250000 + 200000 = 450000 fails, while
    /// exactly 400000 passes.
    /// </summary>
    public string Validate()
    {
        decimal sum = 0;
        foreach (InputClasses.IndividualInvestmentAccount account in
                 _service.GetCurrentDeclarationClass().InvestmentDeduct.IndividualInvestmentAccountsList)
        {
            sum += account.InvestmentSum;
        }

        if (sum > 400000)
        {
            return "Общая сумма денежных средств на ИИС, заявляемая к вычету, не может превосходить 400.000 рублей";
        }
        return "";
    }
    
    /// <summary>
    /// Returns true only when validation failed and the dialog closed without being skipped. In
    /// that case the Invest tab is reselected and the selection event is marked handled. A valid
    /// total, a skipped dialog or any exception gives false.
    /// </summary>
    public async Task<bool> ValidateAndHandle(object? sender, SelectionChangedEventArgs e)
    {
        try
        {
            string validationResult = Validate();
            if (!string.IsNullOrWhiteSpace(validationResult))
            {
                var dialog = new ValidateDialogWindow { ValidationMessage = validationResult };
                
                // Awaited so that IsSkipped is read only after the modal dialog closes.
                await dialog.ShowDialog(_mainWindow);

                if (!dialog.IsSkipped)
                {
                    // PayOut is selected before Invest, so the tab selection ends on this tab.
                    _mainWindow.FindControl<TabItem>("TabItem_PayOut")!.IsSelected = true;
                    _mainWindow.FindControl<TabItem>("TabItem_Invest")!.IsSelected = true;
                    e.Handled = true;
                    return true;
                }
            }

            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }
    #endregion
    
    #region Свойства
    //(вкладка "Инвест. вычеты") П.1
    //По операциям с ценными бумагами
    public decimal? P1SecuritiesSum
    {
        get => _p1SecuritiesSum;
        set
        {
            // Notification comes first, then the write-back. A null entry is stored in the
            // declaration as 0 through GetValueOrDefault.
            this.RaiseAndSetIfChanged(ref _p1SecuritiesSum, value, "P1SecuritiesSum");
            _declaration.InvestmentDeduct.P1SecuritiesSum = value.GetValueOrDefault();
        }
    }
    //По операциям с долями участия в инвестиционных товариществах
    public decimal? P1InvestmentPartnershipsSum
    {
        get => _p1InvestmentPartnershipsSum;
        set
        {
            this.RaiseAndSetIfChanged(ref _p1InvestmentPartnershipsSum, value, "P1InvestmentPartnershipsSum");
            _declaration.InvestmentDeduct.P1InvestmentPartnershipsSum = value.GetValueOrDefault();
        }
    }
    //(вкладка "Инвест. вычеты") П.2
    //На сумму фактически полученных доходов
    public decimal? P2Return
    {
        get => _p2Return;
        set
        {
            this.RaiseAndSetIfChanged(ref _p2Return, value, "P2Return");
            _declaration.InvestmentDeduct.P2Return = value.GetValueOrDefault();
        }
    }

    //(вкладка "Инвест. вычеты") П.3
    //По договору банковского обслуживания (срочный)
    public bool IsP3
    {
        get => _isP3;
        set
        {
            this.RaiseAndSetIfChanged(ref _isP3, value);
            _declaration.InvestmentDeduct.IsP3 = value;
        }
    }
    
    //(вкладка "Инвест. вычеты") П.4
    //На денежные средства, внесенные в счет оплаты (доплаты) взносов по договору (договорам) на ведение ИИС
    //Включить/выключить
    public bool EnableIIS
    {
        get => _enableIIS;
        set
        {
            // ClearInv runs before the change check, so setting false clears the section even when
            // it was already false.
            if (!value)
            {
                ClearInv();
            }
            this.RaiseAndSetIfChanged(ref _enableIIS, value);
            _declaration.IsInvestmentDeducts = value;
            // Cascades: true keeps EnableControls4 on, while false turns it off and also runs
            // Clear4.
            EnableControls4 = value;
        }
    }

    /// <summary>
    /// Switching P3 on disables the P2/P4 controls through EnableControls4, which clears P2Return
    /// and all accounts. Switching it off re-enables them without restoring anything. IsP3 always
    /// follows this flag.
    /// </summary>
    public bool EnableControls3
    {
        get => _enableControls3;
        set
        {
            this.RaiseAndSetIfChanged(ref _enableControls3, value);
            EnableControls4 = !value;
            IsP3 = value;
        }
    }
    
    public bool EnableControls4
    {
        get => _enableControls4;
        set
        {
            this.RaiseAndSetIfChanged(ref _enableControls4, value);
            // Clearing runs on every false assignment, whether or not the value changed.
            if (!value)
            {
                Clear4();
            }
        }
    }

    public string SelectedIISItem
    {
        get => _selectedIISItem;
        set => this.RaiseAndSetIfChanged(ref _selectedIISItem, value, "SelectedIISItem");
    }

    public ObservableCollection<string> IISItems
    {
        get => _iISItems;
        set => this.RaiseAndSetIfChanged(ref _iISItems, value, "IISItems");
    }

    public int SelectedIISIndex
    {
        get => _selectedIISIndex;
        set
        {
            // -1, the index a list reports with no selection, is stored as 0. After the last item
            // is deleted, for example, the index becomes 0 and SelectedIISItem keeps its old text
            // because the list is empty.
            int val = value == -1 ? 0 : value;
            this.RaiseAndSetIfChanged(ref _selectedIISIndex, val, "SelectedIISIndex");
            if (IISItems.Count > 0)
            {
                SelectedIISItem = IISItems[val];
            }
        }
    }

    private void ClearInv()
    {
        // Setting EnableControls3 false writes IsP3 = false into the declaration and turns
        // EnableControls4 on. The EnableIIS setter turns EnableControls4 off again afterwards.
        EnableControls3 = false;
        // Null values reach the declaration as 0.
        P1SecuritiesSum = null;
        P1InvestmentPartnershipsSum = null;
        P2Return = null;
        // The declaration list and the view list are emptied together so they stay index-aligned.
        _service.GetCurrentDeclarationClass().InvestmentDeduct.IndividualInvestmentAccountsList.Clear();
        IISItems.Clear();
    }
    
    private void Clear4()
    {
        P2Return = null;
        _service.GetCurrentDeclarationClass().InvestmentDeduct.IndividualInvestmentAccountsList.Clear();
        IISItems.Clear();
    }
        
    /// <summary>
    /// async void, so the command returns before the dialog closes. A null result means the dialog
    /// was cancelled and nothing changes.
    /// </summary>
    async void AddIISItem()
    {
        var window = new Views.Dialogs.AddEditIISDialogWindow();
        window.DataContext = new DialogViewModels.AddEditIISViewModel(window);
        var newIISItemResult = await window.ShowDialog<InputClasses.IndividualInvestmentAccount?>(_mainWindow);
        if (newIISItemResult is not null)
        {
            // The name and the account are appended at the same position. For example, with two
            // accounts the new one lands at index 2 and becomes selected.
            IISItems.Add(newIISItemResult.Name);
            _service.GetCurrentDeclarationClass().InvestmentDeduct.IndividualInvestmentAccountsList
                .Add(newIISItemResult);
            SelectedIISIndex = IISItems.Count - 1;
        }
    }
        
    async void EditIISItem()
    {
        // An empty list fails this check, since index 0 is not less than a count of 0.
        if (SelectedIISItem is not null && _selectedIISIndex < IISItems.Count)
        {
            var window = new Views.Dialogs.AddEditIISDialogWindow();
            // Captured before the await, so the replacement goes to the item that was opened even
            // if the selection moves while the dialog is up.
            int index = _selectedIISIndex;
            window.DataContext = new DialogViewModels.AddEditIISViewModel(window, _service.GetCurrentDeclarationClass()
                .InvestmentDeduct.IndividualInvestmentAccountsList[index]);
            var newIISItemResult = await window.ShowDialog<InputClasses.IndividualInvestmentAccount?>(_mainWindow);
            if (newIISItemResult is not null)
            {
                if (index >= 0)
                {
                    IISItems[index] = newIISItemResult.Name;
                    _service.GetCurrentDeclarationClass().InvestmentDeduct.IndividualInvestmentAccountsList[index] =
                        newIISItemResult;
                }
            }

        }
    }
        
    /// <summary>
    /// Removes the selected entry from both lists at the same index, then moves the selection up
    /// one. For example, deleting index 2 selects 1. Deleting index 0 leaves the index at 0, which
    /// now points at the item that moved up.
    /// </summary>
    void DeleteIISItem()
    {
        if (SelectedIISItem is not null && SelectedIISIndex < IISItems.Count)
        {
            int index = SelectedIISIndex;
            IISItems.RemoveAt(index);
            _service.GetCurrentDeclarationClass().InvestmentDeduct.IndividualInvestmentAccountsList.RemoveAt(index);
            //Выравниваем выбранный пункт
            if (index != 0)
            {
                SelectedIISIndex = index - 1;
            }
        }
    }
    #endregion
}

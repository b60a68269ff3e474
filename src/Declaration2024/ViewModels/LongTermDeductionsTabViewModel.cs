/*
 * Keeps the long-term deduction tab in step with the declaration. Two name lists, IISNItems and
 * LongTermItems, mirror NewIndividualInvestmentAccountsList and LongTermAgreementsList of
 * LongTermDeduct in the same order. Each add, edit and delete command changes a view list and its
 * declaration list at one index. EnableControls switches the whole tab and, when turned off,
 * empties both pairs of lists in the service's current declaration. LoadToView rebuilds the view
 * lists from a declaration. Validate and ValidateAndHandle check the deposits against a 400000 cap
 * before the user leaves the tab, counting investment-deduction accounts too.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia.Controls;
using ReactiveUI;

namespace Declaration2024.ViewModels;

public class LongTermDeductionsTabViewModel : ReactiveObject
{
    #region Поля

    private readonly Window _mainWindow;
    private readonly MainWindowViewModel _mainWindowViewModel;
    private readonly Services.IService _service;
    /// <summary>
    /// Receives the IsLongTermDeducts flag from EnableControls and is replaced by LoadToView. The
    /// lists are reached through the service's current declaration everywhere except in LoadToView.
    /// </summary>
    private InputClasses.DeclarationClass _declaration;

    private bool _enableControls;
    
    /// <summary>
    /// Names of new individual investment accounts, at the same positions as
    /// NewIndividualInvestmentAccountsList.
    /// </summary>
    private ObservableCollection<string> _iISNItems;   
    private string _selectedIISNItem;
    private int _selectedIISNIndex;

    /// <summary>
    /// Names of long-term agreements, at the same positions as LongTermAgreementsList.
    /// </summary>
    private ObservableCollection<string> _longTermItems;   
    private string _selectedLongTermItem;
    private int _selectedLongTermIndex;

    #endregion
    
    #region Конструктор
    /// <summary>
    /// Wires all six commands. _declaration starts as the service's current declaration, so
    /// EnableControls has a write target before LoadToView runs.
    /// </summary>
    public LongTermDeductionsTabViewModel(Services.IService service, MainWindowViewModel mainWindowViewModel, Window window)
    {
        this._selectedIISNItem = String.Empty;
        this._selectedLongTermItem = String.Empty;
        this._service = service;
        this._mainWindow = window;
        this._mainWindowViewModel = mainWindowViewModel;
        this._iISNItems = new();
        this._longTermItems = new();

        AddIISNItemCommand = ReactiveCommand.Create(AddIISNItem);
        EditIISNItemCommand = ReactiveCommand.Create(EditIISNItem);
        DeleteIISNItemCommand = ReactiveCommand.Create(DeleteIISNItem);
        
        AddLongTermItemCommand = ReactiveCommand.Create(AddLongTermItem);
        EditLongTermItemCommand = ReactiveCommand.Create(EditLongTermItem);
        DeleteLongTermItemCommand = ReactiveCommand.Create(DeleteLongTermItem);

        _declaration = _service.GetCurrentDeclarationClass();
    }
    #endregion
    
    #region Команды
    public ICommand EditIISNItemCommand { get; }
    public ICommand AddIISNItemCommand { get; }
    public ICommand DeleteIISNItemCommand { get; }
    
    public ICommand EditLongTermItemCommand { get; }
    public ICommand AddLongTermItemCommand { get; }
    public ICommand DeleteLongTermItemCommand { get; }
    #endregion
    
    #region Методы

    public void LoadToView(InputClasses.DeclarationClass declaration)
    {
        // Set first, so EnableControls below writes the flag into the loaded declaration.
        this._declaration = declaration;
        // If the flag is false, the setter runs ClearControls, which empties both lists of the
        // service's current declaration and both view lists.
        EnableControls = declaration.IsLongTermDeducts;
        if (EnableControls)
        {
            // Emptied before filling so a second load does not duplicate names. These loops read
            // the declaration parameter.
            IISNItems.Clear();
            LongTermItems.Clear();
            foreach (InputClasses.IndividualInvestmentAccount account in
                     declaration.LongTermDeduct.NewIndividualInvestmentAccountsList)
            {
                IISNItems.Add(account.Name);
            }

            foreach (InputClasses.LongTermAgreement longTermAgreement in declaration.LongTermDeduct
                         .LongTermAgreementsList)
            {
                LongTermItems.Add(longTermAgreement.Name);
            }
        }
    }
    
    /// <summary>
    /// The IIS total counts accounts from both the investment-deduction and long-term sections, and
    /// a total over 400000 fails at once. Otherwise the agreements are added to that total and
    /// checked against the same 400000. The message names only agreements when the IIS total was 0,
    /// and names both otherwise. For example, IIS 300000 + agreements 150000 = 450000 gives the
    /// combined message, while IIS 0 with agreements of 410000 gives the agreements message.
    /// </summary>
    public string Validate()
    {
        decimal sum = 0;
        foreach (InputClasses.IndividualInvestmentAccount account in
                 _service.GetCurrentDeclarationClass().InvestmentDeduct.IndividualInvestmentAccountsList)
        {
            sum += account.InvestmentSum;
        }
        foreach (InputClasses.IndividualInvestmentAccount account in
                 _service.GetCurrentDeclarationClass().LongTermDeduct.NewIndividualInvestmentAccountsList)
        {
            sum += account.InvestmentSum;
        }

        if (sum > 400000)
        {
            return "Общая сумма денежных средств на ИИС, заявляемая к вычету, не может превосходить 400.000 рублей";
        }
        else if(sum == 0)
        {
            foreach (InputClasses.LongTermAgreement longTermAgreement in
                     _service.GetCurrentDeclarationClass().LongTermDeduct.LongTermAgreementsList)
            {
                sum += longTermAgreement.InvestmentSum;
            }

            if (sum > 400000)
                return "Общая сумма денежных средств по договорам долгосрочных сбережений, " +
                       "заявляемая к вычету, не может превосходить 400.000 рублей.";
        }
        else
        {
            foreach (InputClasses.LongTermAgreement longTermAgreement in
                     _service.GetCurrentDeclarationClass().LongTermDeduct.LongTermAgreementsList)
            {
                sum += longTermAgreement.InvestmentSum;
            }

            if (sum > 400000)
                return "Общая сумма денежных средств по договорам долгосрочных сбережений и на ИИС, " +
                       "заявляемая к вычету, не может превосходить 400.000 рублей.";
        }
        return "";
    }
    
    /// <summary>
    /// Returns true only when a limit is broken and the dialog closed without being skipped. The
    /// LongTerm tab is then reselected and the selection event is marked handled. Valid input, a
    /// skipped dialog or any exception yields false.
    /// </summary>
    public async Task<bool> ValidateAndHandle(object? sender, SelectionChangedEventArgs e)
    {
        try
        {
            string validationResult = Validate();
            if (!string.IsNullOrWhiteSpace(validationResult))
            {
                var dialog = new ValidateDialogWindow { ValidationMessage = validationResult };
                
                await dialog.ShowDialog(_mainWindow);

                if (!dialog.IsSkipped)
                {
                    // PayOut is selected first, so the selection ends on LongTerm. A lookup that
                    // fails throws inside the try and leads to false.
                    _mainWindow.GetControl<TabItem>("TabItem_PayOut").IsSelected = true;
                    _mainWindow.GetControl<TabItem>("TabItem_LongTerm").IsSelected = true;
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
    public bool EnableControls
    {
        get => _enableControls;
        set
        {
            // ClearControls runs before the change check, so every false assignment wipes both
            // lists even if the tab was already off.
            if (!value)
            {
                ClearControls();
            }
            this.RaiseAndSetIfChanged(ref _enableControls, value);
            // Only the flag goes to _declaration; the lists cleared above belong to the service's
            // current declaration.
            _declaration.IsLongTermDeducts = value;
        }
    }
    
    public string SelectedIISNItem
    {
        get => _selectedIISNItem;
        set => this.RaiseAndSetIfChanged(ref _selectedIISNItem, value, "SelectedIISNItem");
    }

    public ObservableCollection<string> IISNItems
    {
        get => _iISNItems;
        set => this.RaiseAndSetIfChanged(ref _iISNItems, value, "IISNItems");
    }

    public int SelectedIISNIndex
    {
        get => _selectedIISNIndex;
        set
        {
            // -1, meaning no selection in the list, is stored as 0. When IISNItems is empty,
            // SelectedIISNItem keeps its previous text.
            int val = value == -1 ? 0 : value;
            this.RaiseAndSetIfChanged(ref _selectedIISNIndex, val, "SelectedIISNIndex");
            if (IISNItems.Count > 0)
            {
                SelectedIISNItem = IISNItems[val];
            }
        }
    }

    public string SelectedLongTermItem
    {
        get => _selectedLongTermItem;
        set => this.RaiseAndSetIfChanged(ref _selectedLongTermItem, value, "SelectedLongTermItem");
    }

    public ObservableCollection<string> LongTermItems
    {
        get => _longTermItems;
        set => this.RaiseAndSetIfChanged(ref _longTermItems, value, "LongTermItems");
    }

    public int SelectedLongTermIndex
    {
        get => _selectedLongTermIndex;
        set
        {
            // Same mapping for agreements. For example, deleting the only agreement leaves an
            // empty list; a later -1 becomes 0 and SelectedLongTermItem is left unchanged.
            int val = value == -1 ? 0 : value;
            this.RaiseAndSetIfChanged(ref _selectedLongTermIndex, val, "SelectedLongTermIndex");
            if (LongTermItems.Count > 0)
            {
                SelectedLongTermItem = LongTermItems[val];
            }
        }

    }

    /// <summary>
    /// Both declaration lists and both view lists are emptied together, so names and records stay
    /// aligned at every index.
    /// </summary>
    private void ClearControls()
    {
        _service.GetCurrentDeclarationClass().LongTermDeduct.NewIndividualInvestmentAccountsList.Clear();
        _service.GetCurrentDeclarationClass().LongTermDeduct.LongTermAgreementsList.Clear();
        LongTermItems.Clear();
        IISNItems.Clear();
    }
    
    /// <summary>
    /// async void: the command completes before the dialog closes. A null result means cancel and
    /// leaves both lists untouched.
    /// </summary>
    async void AddIISNItem()
    {
        var window = new Views.Dialogs.AddEditIISDialogWindow();
        window.DataContext = new DialogViewModels.AddEditIISViewModel(window);
        var newIISItemResult = await window.ShowDialog<InputClasses.IndividualInvestmentAccount?>(_mainWindow);
        if (newIISItemResult is not null)
        {
            // Appended at the same position in both lists, then selected. For example, with one
            // account already present the new one gets index 1.
            IISNItems.Add(newIISItemResult.Name);
            _service.GetCurrentDeclarationClass().LongTermDeduct.NewIndividualInvestmentAccountsList
                .Add(newIISItemResult);
            SelectedIISNIndex = IISNItems.Count - 1;
        }
    }
        
    async void EditIISNItem()
    {
        // Fails on an empty list, because index 0 is not below a count of 0.
        if (SelectedIISNItem is not null && _selectedIISNIndex < IISNItems.Count)
        {
            var window = new Views.Dialogs.AddEditIISDialogWindow();
            // Captured before the await, so the dialog's result replaces the entry it was opened
            // for even if the selection changes meanwhile.
            int index = _selectedIISNIndex;
            window.DataContext = new DialogViewModels.AddEditIISViewModel(window, _service
                .GetCurrentDeclarationClass().LongTermDeduct.NewIndividualInvestmentAccountsList[index]);
            var newIISItemResult = await window.ShowDialog<InputClasses.IndividualInvestmentAccount?>(_mainWindow);
            if (newIISItemResult is not null)
            {
                if (index >= 0)
                {
                    IISNItems[index] = newIISItemResult.Name;
                    _service.GetCurrentDeclarationClass().LongTermDeduct.NewIndividualInvestmentAccountsList[index] =
                        newIISItemResult;
                }
            }

        }
    }
        
    /// <summary>
    /// Removes the entry at the selected index from both lists. Any index other than 0 then moves
    /// the selection to the previous item: deleting index 3 selects 2, while deleting index 0 keeps
    /// index 0, now the entry that moved up.
    /// </summary>
    void DeleteIISNItem()
    {
        if (SelectedIISNItem is not null && SelectedIISNIndex < IISNItems.Count)
        {
            int index = SelectedIISNIndex;
            IISNItems.RemoveAt(index);
            _service.GetCurrentDeclarationClass().LongTermDeduct.NewIndividualInvestmentAccountsList.RemoveAt(index);
            //Выравниваем выбранный пункт
            if (index != 0)
            {
                SelectedIISNIndex = index - 1;
            }
        }
    }
    
    /// <summary>
    /// Opens an empty agreement dialog. A non-null LongTermAgreement is appended to LongTermItems
    /// and LongTermAgreementsList at the same index and selected; the third agreement, for example,
    /// lands at index 2.
    /// </summary>
    async void AddLongTermItem()
    {
        var window = new AddEditLongTermDialogWindow();
        window.DataContext = new DialogViewModels.AddEditLongTermViewModel(window);
        var newLongTermItemResult = await window.ShowDialog<InputClasses.LongTermAgreement?>(_mainWindow);
        if (newLongTermItemResult is not null)
        {
            LongTermItems.Add(newLongTermItemResult.Name);
            _service.GetCurrentDeclarationClass().LongTermDeduct.LongTermAgreementsList
                .Add(newLongTermItemResult);
            SelectedLongTermIndex = LongTermItems.Count - 1;
        }
    }
        
    /// <summary>
    /// Seeds the dialog with the agreement at the index captured before the await, and writes a
    /// returned agreement back into both lists at that index. An empty list skips all of this,
    /// since 0 is not below a count of 0.
    /// </summary>
    async void EditLongTermItem()
    {
        if (SelectedLongTermItem is not null && _selectedLongTermIndex < LongTermItems.Count)
        {
            var window = new AddEditLongTermDialogWindow();
            int index = _selectedLongTermIndex;
            window.DataContext = new DialogViewModels.AddEditLongTermViewModel(window, _service
                .GetCurrentDeclarationClass().LongTermDeduct.LongTermAgreementsList[index]);
            var newLongTermItemResult = await window.ShowDialog<InputClasses.LongTermAgreement?>(_mainWindow);
            if (newLongTermItemResult is not null)
            {
                if (index >= 0)
                {   
                    LongTermItems[index] = newLongTermItemResult.Name;
                    _service.GetCurrentDeclarationClass().LongTermDeduct.LongTermAgreementsList[index] =
                        newLongTermItemResult;
                }
            }

        }
    }
        
    /// <summary>
    /// Deletes the selected agreement from both lists at once and steps the selection back by one
    /// unless it was the first. For example, deleting index 1 selects 0.
    /// </summary>
    void DeleteLongTermItem()
    {
        if (SelectedLongTermItem is not null && SelectedLongTermIndex < LongTermItems.Count)
        {
            int index = SelectedLongTermIndex;
            LongTermItems.RemoveAt(index);
            _service.GetCurrentDeclarationClass().LongTermDeduct.LongTermAgreementsList.RemoveAt(index);
            //Выравниваем выбранный пункт
            if (index != 0)
            {
                SelectedLongTermIndex = index - 1;
            }

        }
    }
    #endregion
}

/*
 * Presents and edits the construction-deduction section of a declaration: a list of construction
 * objects shown as display strings, totals derived from them, and user-entered
 * simplified-deduction and prior-year sums. Every nullable decimal property setter writes straight
 * through to the declaration's ConstructionDeduct, with null stored as zero, and LoadToView turns
 * zeros back into empty fields. Add, edit and delete keep ConstructionItems aligned by position
 * with the current declaration's ConstructionObjectsList. After each change they call CountSum,
 * which caps each object's counted price, totals them and switches the dependent field groups on
 * or off, and then CanAdd, which decides whether more objects may be added. ValidateFields,
 * ShowWarning and ValidateAndHandle check the entered sums against the totals and report problems
 * as message strings and through a dialog.
 */
using ReactiveUI;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System;
using Declaration2024.Services;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using InputClasses;
using Declaration2024.Views.Dialogs;
using DynamicData;
using System.Linq;
using Declaration2024.ViewModels.DialogViewModels;
using Avalonia.Media;

namespace Declaration2024.ViewModels
{
    public class ConstructionDeductionsTabViewModel : ReactiveObject
    {
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly IWindowService _windowService;
        private readonly IService _service;
        private readonly Window _mainWindow;
        private ObservableCollection<string> _constructionItems;
        /// <summary>
        /// Target of every property setter's write-through; it is replaced in LoadToView, while the
        /// object list itself is always read from the service's current declaration.
        /// </summary>
        private DeclarationClass _declaration;
        private bool _enableControls;
        private bool _enableControls2;
        private bool _enableControls3;
        private bool _enableAdd;
        private int _selectedConstructionIndex;
        private string _selectedConstructionItem;
        private bool _isPensioner;
        private decimal? _totalSum;
        private decimal? _totalCreditSum;
        private decimal? _lastYearsSum;
        private decimal? _lastYearsCreditSum;
        /// <summary>
        /// True only while LoadToView runs; it stops ClearAll from wiping the declaration's object
        /// list and sums that are about to be shown.
        /// </summary>
        private bool _inLoad;
        private decimal? _simplifiedDeductSum;
        private decimal? _simplifiedCreditDeductSum;
        private decimal? _simplifiedReturnSum;
        private decimal? _simplifiedCreditReturnSum;
        /// <summary>
        /// Both highlight brushes start white and go back to white whenever the matching simplified
        /// sum is set, so a highlight from ValidateAndHandle lasts only until the user edits that
        /// field.
        /// </summary>
        private IBrush _colorSimplifiedDeductSum = Brushes.White;
        private IBrush _colorSimplifiedCreditDeductSum = Brushes.White;

        public ConstructionDeductionsTabViewModel(IService service, MainWindowViewModel mainWindowViewModel, Window window, IWindowService windowService)
        {
            _service = service;
            _mainWindow = window;
            _windowService = windowService;
            _mainWindowViewModel = mainWindowViewModel;
            _selectedConstructionItem = string.Empty;
            _constructionItems = new ObservableCollection<string>();
            AddConstructionItemCommand = ReactiveCommand.Create(AddConstructionItem);
            EditConstructionItemCommand = ReactiveCommand.Create(EditConstructionItem);
            DeleteConstructionItemCommand = ReactiveCommand.Create(DeleteConstructionItem);
            // Taken from the service so the setters have a declaration to write into even before
            // the first LoadToView.
            _declaration = _service.GetCurrentDeclarationClass();

        }

        public ICommand EditConstructionItemCommand { get; }
        public ICommand AddConstructionItemCommand { get; }
        public ICommand DeleteConstructionItemCommand { get; }

        public void LoadToView(DeclarationClass declaration)
        {
            // The declaration is assigned first, so the setters below write into the one being
            // loaded.
            _declaration = declaration;
            _inLoad = true;
            ClearAll();
            // With _inLoad set, the setter's ClearAll only empties the display list; the setter
            // also writes the flag back to the declaration being loaded.
            EnableControls = declaration.IsConstructionDeducts;
            if (EnableControls)
            {
                IsPensioner = declaration.ConstructionDeduct.IsPensioner;
                // A stored 0 is shown as an empty field; the setter then writes 0 back, so the
                // stored value doesn't change.
                LastYearsSum = declaration.ConstructionDeduct.LastYearsSum == 0 ? null : declaration.ConstructionDeduct.LastYearsSum;
                LastYearsCreditSum = declaration.ConstructionDeduct.LastYearsCreditSum == 0 ? null : declaration.ConstructionDeduct.LastYearsCreditSum;
                SimplifiedDeductSum = declaration.ConstructionDeduct.SimplifiedDeductSum == 0 ? null : declaration.ConstructionDeduct.SimplifiedDeductSum;
                SimplifiedCreditDeductSum = declaration.ConstructionDeduct.SimplifiedCreditDeductSum == 0 ? null : declaration.ConstructionDeduct.SimplifiedCreditDeductSum;
                SimplifiedReturnSum = declaration.ConstructionDeduct.SimplifiedReturnSum == 0 ? null : declaration.ConstructionDeduct.SimplifiedReturnSum;
                SimplifiedCreditReturnSum = declaration.ConstructionDeduct.SimplifiedCreditReturnSum == 0 ? null : declaration.ConstructionDeduct.SimplifiedCreditReturnSum;
                // Display strings follow list order, so entry i of ConstructionItems always names
                // object i of the service's current declaration.
                foreach (var obj in _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList)
                {          
                    ConstructionItems.Add(ToStr(obj.ObjectName) + " " + obj.ObjectNumber);
                }
                // CountSum may switch EnableControls3 off, for example when every object dates
                // from 2024 or later and IsPensioner is false, and that clears the prior-year sums
                // loaded just above.
                CountSum();
                EnableAdd = CanAdd();
            }
            else
            {
                // ClearAll skipped the sums during the load, so a switched-off section drops
                // those left from the previous declaration here.
                Clear2();
                Clear3();
            }
            _inLoad = false;
        }

        /// <summary>
        /// Turning the section off outside a load empties the object list and all sums and resets
        /// IsPensioner; turning it on only refreshes EnableAdd.
        /// </summary>
        public bool EnableControls
        {
            get { return _enableControls; }
            set
            {
                if(value == false)
                {
                    ClearAll();
                    IsPensioner = false;
                    EnableAdd = false;
                }
                else
                {
                    EnableAdd = CanAdd();
                }
                this.RaiseAndSetIfChanged(ref _enableControls, value);
                // Written after the clear, so the declaration ends up with the new flag even when
                // the backing field didn't change.
                _declaration.IsConstructionDeducts = value;
            }
        }

        public bool EnableControls2
        {
            get { return _enableControls2; }
            set
            {
                // Clearing runs before the flag is stored and on every false assignment, even if
                // the flag was already false; CountSum relies on this to empty the totals and
                // simplified sums.
                if(value == false)
                {
                    Clear2();
                }
                this.RaiseAndSetIfChanged(ref _enableControls2, value);

            }
        }

        public bool EnableControls3
        {
            get { return _enableControls3; }
            set
            {
                if (value == false)
                {
                    // Clears the prior-year sums, writing 0 into the declaration through their
                    // setters.
                    Clear3();
                }
                this.RaiseAndSetIfChanged(ref _enableControls3, value);
            }
        }

        public bool EnableAdd
        {
            get { return _enableAdd; }
            set { this.RaiseAndSetIfChanged(ref _enableAdd, value); }
        }

        /// <summary>
        /// Stores the flag, then recomputes the totals, because pensioner status alone can switch
        /// on the prior-year group in CountSum.
        /// </summary>
        public bool IsPensioner
        {
            get { return _isPensioner; }
            set 
            { 
                this.RaiseAndSetIfChanged(ref _isPensioner, value);
                _declaration.ConstructionDeduct.IsPensioner = value;
                if(_isPensioner == false)
                {
                    foreach (var obj in _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList)
                    {
                        // Any registration or act date later than this cutoff is pulled back to
                        // it; the objects are changed in place, so setting IsPensioner back to
                        // true later leaves the clamped dates as they are.
                        DateTime date = new DateTime(2024, 12, 31, 23, 59, 59);
                        if (obj.RegRightDate > date)
                        {
                            obj.RegRightDate = date;
                        }
                        if(obj.ActDate > date)
                        {
                            obj.ActDate = date;
                        }
                    }
                }
                CountSum();
            }
        }

        public string SelectedConstructionItem
        {
            get => _selectedConstructionItem;
            set 
            { 
                this.RaiseAndSetIfChanged(ref _selectedConstructionItem, value); 
            }
        }

        public decimal? TotalSum
        {
            get { return _totalSum; }
            set 
            {
                this.RaiseAndSetIfChanged(ref _totalSum, value);
                // GetValueOrDefault stores null as 0, so a field the user leaves empty and one
                // holding 0 are saved the same way and both load back as empty.
                _declaration.ConstructionDeduct.TotalSum = value.GetValueOrDefault();
            }
        }

        public decimal? TotalCreditSum
        {
            get { return _totalCreditSum; }
            set 
            {
                this.RaiseAndSetIfChanged(ref _totalCreditSum, value);
                _declaration.ConstructionDeduct.TotalCreditSum = value.GetValueOrDefault();
            }
        }

        public decimal? LastYearsSum
        {
            get { return _lastYearsSum; }
            set 
            { 
                this.RaiseAndSetIfChanged(ref _lastYearsSum, value);
                _declaration.ConstructionDeduct.LastYearsSum = value.GetValueOrDefault();
            }
        }

        public decimal? LastYearsCreditSum
        {
            get { return _lastYearsCreditSum; }
            set 
            { 
                this.RaiseAndSetIfChanged(ref _lastYearsCreditSum, value);
                _declaration.ConstructionDeduct.LastYearsCreditSum = value.GetValueOrDefault();
            }
        }
        public IBrush ColorSimplifiedDeductSum
        {
            get => _colorSimplifiedDeductSum;
            set => this.RaiseAndSetIfChanged(ref _colorSimplifiedDeductSum, value);
        }
        public IBrush ColorSimplifiedCreditDeductSum
        {
            get => _colorSimplifiedCreditDeductSum;
            set => this.RaiseAndSetIfChanged(ref _colorSimplifiedCreditDeductSum, value);  
        }
        public decimal? SimplifiedDeductSum
        {
            get { return _simplifiedDeductSum; }
            set 
            { 
                this.RaiseAndSetIfChanged(ref _simplifiedDeductSum, value);
                _declaration.ConstructionDeduct.SimplifiedDeductSum = value.GetValueOrDefault();
                ColorSimplifiedDeductSum = Brushes.White;
            }
        }

        public decimal? SimplifiedCreditDeductSum
        {
            get { return _simplifiedCreditDeductSum; }
            set 
            { 
                this.RaiseAndSetIfChanged(ref _simplifiedCreditDeductSum, value);
                _declaration.ConstructionDeduct.SimplifiedCreditDeductSum = value.GetValueOrDefault();
                ColorSimplifiedCreditDeductSum = Brushes.White;
            }
        }

        public decimal? SimplifiedReturnSum
        {
            get { return _simplifiedReturnSum; }
            set 
            { 
                this.RaiseAndSetIfChanged(ref _simplifiedReturnSum, value);
                _declaration.ConstructionDeduct.SimplifiedReturnSum = value.GetValueOrDefault();
            }
        }

        public decimal? SimplifiedCreditReturnSum
        {
            get { return _simplifiedCreditReturnSum; }
            set 
            { 
                this.RaiseAndSetIfChanged(ref _simplifiedCreditReturnSum, value);
                _declaration.ConstructionDeduct.SimplifiedCreditReturnSum = value.GetValueOrDefault();
            }
        }
        

        public ObservableCollection<string> ConstructionItems
        {
            get => _constructionItems;
            set { this.RaiseAndSetIfChanged(ref _constructionItems, value); }
        }

        /// <summary>
        /// Maps -1, the value sent when the list loses its selection, to 0, and keeps
        /// SelectedConstructionItem in step when the list has entries.
        /// </summary>
        public int SelectedConstructionIndex
        {
            get => _selectedConstructionIndex;
            set
            {
                int val = value == -1 ? 0 : value;

                this.RaiseAndSetIfChanged(ref _selectedConstructionIndex, val);
                // On an empty list the index is still stored, but SelectedConstructionItem keeps
                // its previous value.
                if (ConstructionItems.Count > 0)
                {
                    SelectedConstructionItem = ConstructionItems[val];
                    
                }                       
            }
        }

        private bool CanAdd()
        {
            // Classifies the existing objects into a combined state, and returns false only when
            // that state reaches 5, which disables adding. 1 means a priced object with both dates
            // in 2014 or later was seen, 2 means an object with interest was seen, 3 means both,
            // 4 means an object with a date before 2014 was seen, and 5 means a pre-2014 object
            // coexists with any other counted object. The same loop is repeated in
            // AddConstructionItem and EditConstructionItem, so a change here has to be mirrored
            // there.
            int state = 0;
            foreach(var o in _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList)
            {
                if (o.PriceSum > 0)
                {
                    // Years from 2014 on count here, as in the pre-2014 test below and in
                    // CountSum.
                    if (o.ActDate.Year >= 2014)
                    {
                        if (o.RegRightDate.Year >= 2014)
                        {
                            if (state == 0)
                            {
                                state = 1;
                            }
                            else if (state == 2)
                            {
                                state = 3;
                            }
                            else if (state == 4)
                            {
                                state = 5;
                                break;
                            }
                        }
                    }
                }

                // Credit is checked even when the price branch already moved the state, so one
                // post-2014 object with both a price and credit goes 0 to 1 to 3.
                if (o.CreditSum > 0)
                {
                    
                    
                    if (state == 0)
                    {
                        state = 2;
                    }
                    else if (state == 1)
                    {
                        state = 3;
                    }
                    else if (state == 4)
                    {
                        state = 5;
                        break;
                    }
                }

                // Objects with both years from 2014 on stop here. Any other object gives 4 from an
                // empty state and 5 otherwise, so a pre-2014 object that also has credit blocks
                // adding on its own (0 to 2 to 5).
                if (o.ActDate.Year >= 2014 && o.RegRightDate.Year >= 2014)
                {
                    continue;
                }
                if (state == 0)
                {
                    state = 4;
                }
                else
                {
                    state = 5;
                    break;
                }
            }

            return state != 5;
        }

        /// <summary>
        /// Recomputes the CanAdd state over the existing objects, opens the add dialog unless that
        /// state is 5, and appends a returned object to both lists before recounting. Example:
        /// [pre-2014 object, no credit] gives 4, so the dialog opens; after a post-2014 priced
        /// object is added, the state reaches 5 and EnableAdd goes false.
        /// </summary>
        private async void AddConstructionItem()
        {
            int state = 0;
            foreach (var o in _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList)
            {
                if (o.PriceSum > 0)
                {
                    if (o.ActDate.Year >= 2014)
                    {
                        if (o.RegRightDate.Year >= 2014)
                        {
                            if (state == 0)
                            {
                                state = 1;
                            }
                            else if (state == 2)
                            {
                                state = 3;
                            }
                            else if (state == 4)
                            {
                                state = 5;
                                break;
                            }
                        }
                    }
                }

                if (o.CreditSum > 0)
                {


                    if (state == 0)
                    {
                        state = 2;
                    }
                    else if (state == 1)
                    {
                        state = 3;
                    }
                    else if (state == 4)
                    {
                        state = 5;
                        break;
                    }
                }

                if (o.ActDate.Year >= 2014 && o.RegRightDate.Year >= 2014)
                {
                    continue;
                }
                if (state == 0)
                {
                    state = 4;
                }
                else
                {
                    state = 5;
                    break;
                }
            }

            // Returns before the dialog and before EnableAdd is recomputed.
            if (state == 5)
            {
                return;
            }
                    

            var dialog = new AddEditConstructionDialogWindow();
            // The state over the existing objects (0 to 4) is handed to the dialog model together
            // with IsPensioner.
            dialog.DataContext = new AddEditConstructionDialogModel(dialog, IsPensioner, state);
            var obj = await dialog.ShowDialog<ConstructionObject?>(_mainWindow);
            // A null result leaves both lists and the totals unchanged; EnableAdd is still
            // refreshed below.
            if (obj != null)
            {
                ConstructionItems.Add(ToStr(obj.ObjectName) + " " + obj.ObjectNumber);
                _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList.Add(obj);
                // Selecting the new last entry also sets SelectedConstructionItem through the
                // index setter.
                SelectedConstructionIndex = ConstructionItems.Count - 1;
                CountSum();
            }

            EnableAdd = CanAdd();
        }

        /// <summary>
        /// Same flow as adding, but the object being edited is left out of the state and the
        /// returned object replaces it at the same position.
        /// </summary>
        private async void EditConstructionItem()
        {
            // Runs only with a selection whose index still falls inside the display list.
            if (SelectedConstructionItem != null && SelectedConstructionIndex < ConstructionItems.Count)
            {
                int state = 0;
                for(int i = 0; i < _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList.Count; i++)
                {
                    // Skipping the edited object lets it be changed without counting against
                    // itself; for example, a lone pre-2014 object with credit is edited with state
                    // 0 instead of being blocked.
                    if(i == _selectedConstructionIndex)
                    {
                        continue;
                    }
                    var o = _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList[i];
                    if (o.PriceSum > 0)
                    {
                        if (o.ActDate.Year >= 2014)
                        {
                            if (o.RegRightDate.Year >= 2014)
                            {
                                if (state == 0)
                                {
                                    state = 1;
                                }
                                else if (state == 2)
                                {
                                    state = 3;
                                }
                                else if (state == 4)
                                {
                                    state = 5;
                                    break;
                                }
                            }
                        }
                    }

                    if (o.CreditSum > 0)
                    {


                        if (state == 0)
                        {
                            state = 2;
                        }
                        else if (state == 1)
                        {
                            state = 3;
                        }
                        else if (state == 4)
                        {
                            state = 5;
                            break;
                        }
                    }

                    if (o.ActDate.Year >= 2014 && o.RegRightDate.Year >= 2014)
                    {
                        continue;
                    }
                    if (state == 0)
                    {
                        state = 4;
                    }
                    else
                    {
                        state = 5;
                        break;
                    }
                }

                if (state == 5)
                {
                    return;
                }
                
                var dialog = new AddEditConstructionDialogWindow();
                // The position is captured before the dialog is awaited, and the result is written
                // to that position in both lists so they stay aligned.
                int index = _selectedConstructionIndex;
                dialog.DataContext = new AddEditConstructionDialogModel(dialog, _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList[SelectedConstructionIndex], IsPensioner, state);
                var obj = await dialog.ShowDialog<ConstructionObject?>(_mainWindow);
                if (obj != null)
                {
                    if (index >= 0)
                    {
                        ConstructionItems[index] = ToStr(obj.ObjectName) + " " + obj.ObjectNumber;
                        _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList[index] = obj;
                    }
                    CountSum();
                }

                EnableAdd = CanAdd();
            }
        }

        /// <summary>
        /// Removes the selected entry at the same position from the display list and from the
        /// declaration's objects, then recounts and refreshes EnableAdd.
        /// </summary>
        private void DeleteConstructionItem()
        {
            if (SelectedConstructionItem != null && SelectedConstructionIndex < ConstructionItems.Count)
            {
                int index = SelectedConstructionIndex;
                ConstructionItems.RemoveAt(index);
                _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList.Remove(_service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList[index]);
                // Deleting index 2 moves the selection to 1; when index 0 is deleted, no new index
                // is set here.
                if (index != 0)
                {
                    SelectedConstructionIndex = index - 1;
                }
                CountSum();

                EnableAdd = CanAdd();
            }
        }

        /// <summary>
        /// Sets each object's PrintPriceSum, the price actually counted, adds these into TotalSum
        /// and the credits into TotalCreditSum, and turns EnableControls2 and EnableControls3 on or
        /// off from the list.
        /// </summary>
        private void CountSum()
        {
            int maxTotalSum = 2000000;

            bool isEnable3 = false;

            // Shared only by objects from 2014 on: whatever one of them counts is taken from the
            // allowance left for the ones after it.
            decimal allowance = 2000000;

            // With no objects, both totals become null and both groups are switched off, which
            // through their setters also clears the simplified and prior-year sums.
            if (_service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList.Count == 0)
            {
                TotalSum = null;
                TotalCreditSum = null;
                EnableControls2 = false;
                EnableControls3 = false;
                return;
            }

            EnableControls2 = true;

            TotalSum = 0;
            TotalCreditSum = 0;

            foreach (var obj in _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList)
            {
                


                bool beforeOneJan2014 = false;
                bool leftOneHalf = false;

                

                // The deciding date is ActDate for investment objects and RegRightDate otherwise;
                // CanAdd, by contrast, tests both dates.
                if (obj.IsInvestment)
                {
                    if (obj.ActDate.Year < 2014)
                    {
                        beforeOneJan2014 = true;
                    }
                }
                else
                {
                    if (obj.RegRightDate.Year < 2014)
                    {
                        beforeOneJan2014 = true;
                    }
                }

                if (beforeOneJan2014)
                {
                    if (obj.IsInvestment)
                    {
                        if (obj.ActDate.Year < 2008)
                        {
                            leftOneHalf = true;
                        }
                    }
                    else
                    {
                        if (obj.RegRightDate.Year < 2008)
                        {
                            leftOneHalf = true;
                        }
                    }
                    // Pre-2014 limit: 1,000,000 before 2008, otherwise 2,000,000. Example:
                    // RegRightDate in 2010 with PriceSum 1,500,000 gives limit 2,000,000 and
                    // PrintPriceSum 1,500,000.
                    decimal limit = 1000000;
                    if(leftOneHalf == false)
                    {
                        limit *= 2;
                    }

                    // A share is applied only when both parts are nonzero. Example: limit
                    // 1,000,000 with share 1/3 gives 333,333.33, so PriceSum 500,000 counts as
                    // 333,333.33.
                    if(obj.ShareDenominator != 0 && obj.ShareNumerator != 0)
                    {
                        limit = Math.Round(limit * (decimal)obj.ShareNumerator / (decimal)obj.ShareDenominator, 2, MidpointRounding.AwayFromZero);
                    }
                    obj.PrintPriceSum = obj.PriceSum > limit ? limit : obj.PriceSum;
                }
                else
                {
                    // Example: objects from 2014 on priced 1,500,000 and 800,000 count 1,500,000
                    // and then 500,000, leaving an allowance of 0; later objects from 2014 on
                    // count 0.
                    obj.PrintPriceSum = obj.PriceSum > 2000000 ? 2000000 : obj.PriceSum;
                    obj.PrintPriceSum = obj.PrintPriceSum > allowance ? allowance : obj.PrintPriceSum;
                    allowance = allowance - obj.PrintPriceSum > 0 ? allowance - obj.PrintPriceSum : 0;

                }
                TotalSum += obj.PrintPriceSum;
                TotalCreditSum += obj.CreditSum;


                // The prior-year group opens when any object's deciding year is before 2024.
                if (obj.IsInvestment)
                {
                    if (obj.ActDate.Year < 2024)
                    {
                        isEnable3 = true;
                    }
                }
                else
                {
                    if (obj.RegRightDate.Year < 2024)
                    {
                        isEnable3 = true;
                    }
                }

                
                
            }

            // Caps only the total. Example: a pre-2014 object counting 1,000,000 plus a newer one
            // counting 2,000,000 gives 3,000,000, stored as 2,000,000, while each PrintPriceSum
            // stays as set above.
            if (TotalSum > maxTotalSum)
            {
                TotalSum = maxTotalSum;
            }
            if (_isPensioner)
            {
                isEnable3 = true;
            }
            EnableControls3 = isEnable3;
        }

        /// <summary>
        /// Returns the message of the first failed check, or null when all pass or the section is
        /// off; empty fields count as 0.
        /// </summary>
        public string? ValidateFields()
        {
            if(EnableControls)
            {
                decimal simplifiedDeduct = !SimplifiedDeductSum.HasValue ? 0 : SimplifiedDeductSum.Value;
                decimal totalSum = !TotalSum.HasValue ? 0 : TotalSum.Value;
                decimal simplifiedCredit = !SimplifiedCreditDeductSum.HasValue ? 0 : SimplifiedCreditDeductSum.Value;
                decimal totalCredit = !TotalCreditSum.HasValue ? 0 : TotalCreditSum.Value;
                decimal simplifiedReturn = !SimplifiedReturnSum.HasValue ? 0 : SimplifiedReturnSum.Value;
                decimal simplifiedCreditReturn = !SimplifiedCreditReturnSum.HasValue ? 0 : SimplifiedCreditReturnSum.Value;
                
                
                // Example: a total of 2,500,000 allows at most 2,000,000, and a total of 900,000
                // allows at most 900,000.
                if(simplifiedDeduct > Math.Min(totalSum, 2000000.0M))
                {
                    return "Вычет, предоставленный в упрощенном порядке не может превышать совокупной стоимости объектов и/или установленный законом предел имущественного вычета";
                }

                if(simplifiedCredit > totalCredit)
                {
                    return "Вычет, предоставленный в упрощенном порядке в отношении процентов не может превышать общей суммы выплаченных процентов";
                }

                // Both bounds are rounded to whole units. Example: a deduction of 10,005 gives
                // 1,300.65 rounded to 1,301 and 1,500.75 rounded to 1,501, so the return must fall
                // between them; a deduction of 0 needs a return of exactly 0.
                if(!(simplifiedReturn >= Math.Round(0.13M * simplifiedDeduct, MidpointRounding.AwayFromZero) && simplifiedReturn <= Math.Round(0.15M * simplifiedDeduct, MidpointRounding.AwayFromZero)))
                {
                    return "Сумма средств, возвращенных в упрощенном порядке обязана находиться в диапазоне от 13% до 15% от предоставленного в упрощенном порядке вычета";
                }

                // Same range check for the interest part; it returns the same message text as the
                // check above, so a caller can't tell the two apart by text.
                if(!(simplifiedCreditReturn >= Math.Round(0.13M * simplifiedCredit, MidpointRounding.AwayFromZero) && simplifiedCreditReturn <= Math.Round(0.15M * simplifiedCredit, MidpointRounding.AwayFromZero)))
                {
                    return "Сумма средств, возвращенных в упрощенном порядке обязана находиться в диапазоне от 13% до 15% от предоставленного в упрощенном порядке вычета";
                }
            }

            return null;
        }

        /// <summary>
        /// Adds CreditSum over all objects, without the per-object price caps, and returns the
        /// interest-limit message when the sum exceeds 3,000,000; otherwise it returns an empty
        /// string, not null.
        /// </summary>
        public string ShowWarning()
        {
            decimal creditSumTotal = new decimal(0);

            foreach (var obj in _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList)
            {
                creditSumTotal += obj.CreditSum;
            }

            if(creditSumTotal > 3000000)
            {

                return "Сумма имущественного вычета в части процентов не может превышать 3 миллиона рублей по кредитным договорам (договорам займа), заключенным после 01.01.2014";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns true only when validation failed and the user did not skip in the dialog; it
        /// returns false both when the fields pass and when the user skips.
        /// </summary>
        public async Task<bool> ValidateAndHandle(object? sender, SelectionChangedEventArgs e)
        {
            var mainWindow = _windowService.GetMainWindow();
            var validationMessage = ValidateFields();
            if (validationMessage != null)
            {
                var dialog = new ValidateDialogWindow { ValidationMessage = validationMessage };
                await dialog.ShowDialog(_windowService.GetMainWindow());
                if (dialog.IsSkipped)
                {
                    return false;
                }
                else
                {

                    // The tabs are looked up by name in the main window, so these names must match
                    // the view; the PayOut tab is selected first, and the Construction tab ends up
                    // selected.
                    var payOutTab = mainWindow.GetControl<TabItem>("TabItem_PayOut");
                    payOutTab.IsSelected = true;
                    var constructionTab = mainWindow.GetControl<TabItem>("TabItem_Construction");
                    constructionTab.IsSelected = true;




                    // Highlights are chosen by matching the message text from ValidateFields, so a
                    // change to either message has to be made in both places; the percentage
                    // messages highlight nothing.
                    if (validationMessage.Contains("Вычет, предоставленный в упрощенном порядке не может превышать совокупной стоимости объектов и/или установленный законом предел имущественного вычета"))
                    {
                        ColorSimplifiedDeductSum = new SolidColorBrush(Color.Parse("#ffcbc8"), 1.0);
                    }
                    if(validationMessage.Contains("Вычет, предоставленный в упрощенном порядке в отношении процентов не может превышать общей суммы выплаченных процентов"))
                    {
                        ColorSimplifiedCreditDeductSum = new SolidColorBrush(Color.Parse("#ffcbc8"), 1.0);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns an object type into the Russian label used in the display list; any unlisted value
        /// gets the label for no selection.
        /// </summary>
        private string ToStr(TypeBuyObjectEnum val)
        {
            switch (val)
            {
                case TypeBuyObjectEnum.House:
                    return "Жилой дом";
                case TypeBuyObjectEnum.Flat:
                    return "Квартира";
                case TypeBuyObjectEnum.Room:
                    return "Комната";
                case TypeBuyObjectEnum.PartOfHFR:
                    return "Доля в доме, квартире, комнате, земельном участке";
                case TypeBuyObjectEnum.LandForConstruction:
                    return "Земельный участок под строительство";
                case TypeBuyObjectEnum.LandWithBuildind:
                    return "Земельный участок, на котором расположен приобретенный дом";
                default:
                    return "Не выбран";
            }
        }
        /// <summary>
        /// Always empties the display list; outside a load it also empties the declaration's object
        /// list and every sum.
        /// </summary>
        private void ClearAll()
        {
            ConstructionItems.Clear();
            if (_inLoad == false)
            {
                _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList.Clear();

                Clear2();
                Clear3();
            }
        }
        /// <summary>
        /// Totals and simplified sums, the fields tied to EnableControls2; setting them to null
        /// writes 0 into the declaration and resets both highlight brushes.
        /// </summary>
        private void Clear2()
        {
            TotalSum = null;
            TotalCreditSum = null;
            SimplifiedCreditDeductSum = null;
            SimplifiedCreditReturnSum = null;
            SimplifiedDeductSum = null;
            SimplifiedReturnSum = null;

        }
        /// <summary>
        /// Prior-year sums, the fields tied to EnableControls3.
        /// </summary>
        private void Clear3()
        {
            LastYearsCreditSum = null;
            LastYearsSum = null;
        }
    }
}

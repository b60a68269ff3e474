/*
 * Backs the standard-deductions tab: six optional sums, one of four Deduct218 types (None, Is104,
 * Is105, Dif), a per-month choice used with Dif, and a list of children. Most setters write
 * straight into a DeclarationClass, so the view values and the stored data change together.
 * LoadToView points the model at a declaration and pushes its values through those setters, so
 * loading also writes back. The sum, type-flag and EnableControls setters write to the
 * `_declaration` field, while the month setters and ValidateStandart use the declaration the
 * IService returns. ChildItems mirrors ChildInfoList by index; the add, edit and delete commands
 * open the AddEditChildInfo dialog modally and update both lists at the same index.
 * ValidateAndHandle runs ValidateStandart during a tab selection change and can keep the user on
 * this tab.
 */
#nullable enable
using Avalonia.Controls;
using Avalonia.Interactivity;
using Declaration2024.Services;
using Declaration2024.ViewModels.DialogViewModels;
using Declaration2024.Views.Dialogs;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Declaration2024.ViewModels
{
    public class StandartDeductionsTabViewModel : ReactiveObject
    {
        /// <summary>
        /// LoadToView replaces this reference; the sum, flag and EnableControls setters write into
        /// whichever declaration it holds when they run.
        /// </summary>
        InputClasses.DeclarationClass _declaration;
        readonly MainWindowViewModel _mainWindowViewModel;
        readonly IWindowService _windowService;
        readonly Window _mainWindow;
        readonly IService _service;
        private bool _enableControls;
        private decimal? _s010Sum;
        private decimal? _s020Sum;
        private decimal? _s030Sum;
        private decimal? _s040Sum;
        private decimal? _s050Sum;
        private decimal? _s060Sum;
        private bool _is104;
        private bool _is105;
        private bool _isNone;
        private bool _isDif;
        private bool _isVisibleDif;
        /// <summary>
        /// `_jan` through `_dec` hold each month's selection as 0, 1 or 2, which the SelectX
        /// methods map to None, Is104 and Is105.
        /// </summary>
        private int _jan;
        private int _feb;
        private int _mar;
        private int _apr;
        private int _may;
        private int _jun;
        private int _jul;
        private int _aug;
        private int _sep;
        private int _oct;
        private int _nov;
        private int _dec;
        /// <summary>
        /// Taken from StandartDeduct.ChildInfoList and changed in place by add, edit, delete and
        /// ClearAll; `_childItems` holds the display names at the same indices, so every change
        /// touches both at one index.
        /// </summary>
        private List<InputClasses.ChildInfo> _child;
        private ObservableCollection<string> _childItems;
        private string? _selectedChildItem;
        /// <summary>
        /// Once set through the property this is never -1, because the setter maps -1 to 0.
        /// </summary>
        private int _selectedChildIndex;

        public StandartDeductionsTabViewModel(IWindowService windowService, IService service, MainWindowViewModel mainWindowViewModel, Window window)
        {
            _service = service;
            _mainWindow = window;
            _windowService = windowService;
            _mainWindowViewModel = mainWindowViewModel;
            // The service's declaration is used until LoadToView replaces it. ChildItems starts
            // empty even if that declaration already has children, so names appear only after
            // LoadToView runs.
            _declaration = _service.GetCurrentDeclarationClass();
            _child = _declaration.StandartDeduct.ChildInfoList;
            _childItems = new ObservableCollection<string>();

            AddChildItemCommand = ReactiveCommand.Create(AddChildItem);
            EditChildItemCommand = ReactiveCommand.Create(EditChildItem);
            DeleteChildItemCommand = ReactiveCommand.Create(DeleteChildItem);
        }


        public ICommand EditChildItemCommand { get; }
        public ICommand AddChildItemCommand { get; }
        public ICommand DeleteChildItemCommand { get; }

        void DeleteChildItem()
        {
            // A non-null SelectedChildItem counts as a row being selected; the removal itself uses
            // SelectedChildIndex.
            if (SelectedChildItem != null)
            {
                int index = SelectedChildIndex;
                // The same index is removed from both lists to keep names and records aligned.
                ChildItems.RemoveAt(index);
                _child.Remove(_child[index]);
                // Selection moves to the previous row, e.g. deleting index 2 of three rows selects
                // index 1; after deleting index 0 the index stays 0 and the setter is not run.
                if (index != 0)
                {
                    SelectedChildIndex = index - 1;
                }
            }

        }

        /// <summary>
        /// The dialog gets the selected ChildInfo and returns a ChildInfo, or null when closed
        /// without a result, in which case both lists stay as they were.
        /// </summary>
        async void EditChildItem()
        {
            if (SelectedChildItem != null)
            {
                var dialog = new AddEditChildInfo();
                // Captured before the await, so the result goes back to the row that was selected
                // when the dialog opened.
                int i = _selectedChildIndex;
                dialog.DataContext = new AddEditChildInfoViewModel(dialog, _child[SelectedChildIndex]);
                var result = await dialog.ShowDialog<InputClasses.ChildInfo>(_mainWindow);
                if (result != null && i >= 0)
                {
                    // The shown name and the stored record are replaced at the same index.
                    ChildItems[i] = result.Name;
                    _child[i] = result;
                }
            }
        }

        /// <summary>
        /// Opens the dialog with a suggested name and appends the returned child to both lists; a
        /// null result adds nothing.
        /// </summary>
        async void AddChildItem()
        {
            var dialog = new AddEditChildInfo();
            // The suggestion is a fixed prefix plus Count + 1, so with two children listed it ends
            // in 3; after deletions it can repeat a name already in the list.
            string name = "Ребенок" + (_childItems.Count + 1).ToString();
            dialog.DataContext = new AddEditChildInfoViewModel(dialog, name);
            var result = await dialog.ShowDialog<InputClasses.ChildInfo>(_mainWindow);

            if (result != null)
            {
                ChildItems.Add(result.Name);
                _child.Add(result);
                // Selecting the new last index also sets SelectedChildItem to its name through the
                // index setter.
                SelectedChildIndex = ChildItems.Count - 1;
            }
        }

        /// <summary>
        /// Besides its public setter it is updated by the SelectedChildIndex setter; edit and
        /// delete treat a non-null value as a selected row.
        /// </summary>
        public string? SelectedChildItem
        {
            get => _selectedChildItem;
            set => this.RaiseAndSetIfChanged(ref _selectedChildItem, value);
        }
        public ObservableCollection<string> ChildItems
        {
            get => _childItems;
            set => this.RaiseAndSetIfChanged(ref _childItems, value);
        }
        /// <summary>
        /// A value of -1 is stored as 0. When ChildItems has entries, SelectedChildItem becomes the
        /// name at that index. When it is empty, SelectedChildItem keeps its previous value. An
        /// index at or past Count on a non-empty list makes the indexer throw.
        /// </summary>
        public int SelectedChildIndex
        {
            get => _selectedChildIndex;
            set
            {
                var index = value == -1 ? 0 : value;
                this.RaiseAndSetIfChanged(ref _selectedChildIndex, index);
                if (ChildItems.Count > 0)
                    SelectedChildItem = ChildItems[index];
            }
        }

        /// <summary>
        /// Fills the tab from a declaration. `_declaration` and `_child` are pointed at it first,
        /// so the setters write into it; only the shown list is emptied beforehand, and the stored
        /// type is read before EnableControls sets IsNone. With the section off, EnableControls =
        /// false clears the sums and the child list.
        /// </summary>
        public void LoadToView(InputClasses.DeclarationClass declaration)
        {
            _declaration = declaration;
            _child = declaration.StandartDeduct.ChildInfoList;
            // Read first because the IsNone setter, run by EnableControls = true, writes None into
            // Deduct218; reading afterwards would always give None.
            var deduct218 = declaration.StandartDeduct.Deduct218;
            // `_child` is not cleared here: it now refers to the new declaration's list, which the
            // loop below copies names from.
            ChildItems.Clear();
            EnableControls = declaration.IsStandartDeducts;
            if (EnableControls)
            {
                // A stored 0 is shown as an empty field, and the setter writes null back as 0, so
                // the stored value is unchanged; e.g. 1500 shows as 1500, 0 shows as empty.
                S010Sum = declaration.StandartDeduct.S010Sum == 0 ? null : declaration.StandartDeduct.S010Sum;
                S020Sum = declaration.StandartDeduct.S020Sum == 0 ? null : declaration.StandartDeduct.S020Sum;
                S030Sum = declaration.StandartDeduct.S030Sum == 0 ? null : declaration.StandartDeduct.S030Sum;
                S040Sum = declaration.StandartDeduct.S040Sum == 0 ? null : declaration.StandartDeduct.S040Sum;
                S050Sum = declaration.StandartDeduct.S050Sum == 0 ? null : declaration.StandartDeduct.S050Sum;
                S060Sum = declaration.StandartDeduct.S060Sum == 0 ? null : declaration.StandartDeduct.S060Sum;
                // The list's names are copied into ChildItems in the same order to keep the indices
                // aligned.
                foreach (InputClasses.ChildInfo child in _child)
                {
                    ChildItems.Add(child.Name);
                }
                // Only the matching flag is set. Its setter writes the same Deduct218 value back
                // and sets IsVisibleDif, so after this switch the stored type again equals
                // deduct218.
                switch (deduct218)
                {
                    case InputClasses.Deduct218.None: IsNone = true; break;
                    case InputClasses.Deduct218.Is104: Is104 = true; break;
                    case InputClasses.Deduct218.Is105: Is105 = true; break;
                    case InputClasses.Deduct218.Dif:
                        IsDif = true;
                        // Each month's stored value maps None to 0, Is104 to 1 and Is105 to 2; any
                        // other value, such as Dif, leaves that month's property as it was. Each
                        // assignment goes through the month setter, which writes the value again
                        // into the service's current declaration.
                        switch (declaration.StandartDeduct.Jan)
                        {
                            case InputClasses.Deduct218.None: Jan = 0; break;
                            case InputClasses.Deduct218.Is104: Jan = 1; break;
                            case InputClasses.Deduct218.Is105: Jan = 2; break;
                        }
                        switch (declaration.StandartDeduct.Feb)
                        {
                            case InputClasses.Deduct218.None: Feb = 0; break;
                            case InputClasses.Deduct218.Is104: Feb = 1; break;
                            case InputClasses.Deduct218.Is105: Feb = 2; break;
                        }
                        switch (declaration.StandartDeduct.Mar)
                        {
                            case InputClasses.Deduct218.None: Mar = 0; break;
                            case InputClasses.Deduct218.Is104: Mar = 1; break;
                            case InputClasses.Deduct218.Is105: Mar = 2; break;
                        }
                        switch (declaration.StandartDeduct.Apr)
                        {
                            case InputClasses.Deduct218.None: Apr = 0; break;
                            case InputClasses.Deduct218.Is104: Apr = 1; break;
                            case InputClasses.Deduct218.Is105: Apr = 2; break;
                        }
                        switch (declaration.StandartDeduct.May)
                        {
                            case InputClasses.Deduct218.None: May = 0; break;
                            case InputClasses.Deduct218.Is104: May = 1; break;
                            case InputClasses.Deduct218.Is105: May = 2; break;
                        }
                        switch (declaration.StandartDeduct.Jun)
                        {
                            case InputClasses.Deduct218.None: Jun = 0; break;
                            case InputClasses.Deduct218.Is104: Jun = 1; break;
                            case InputClasses.Deduct218.Is105: Jun = 2; break;
                        }
                        switch (declaration.StandartDeduct.Jul)
                        {
                            case InputClasses.Deduct218.None: Jul = 0; break;
                            case InputClasses.Deduct218.Is104: Jul = 1; break;
                            case InputClasses.Deduct218.Is105: Jul = 2; break;
                        }
                        switch (declaration.StandartDeduct.Aug)
                        {
                            case InputClasses.Deduct218.None: Aug = 0; break;
                            case InputClasses.Deduct218.Is104: Aug = 1; break;
                            case InputClasses.Deduct218.Is105: Aug = 2; break;
                        }
                        switch (declaration.StandartDeduct.Sep)
                        {
                            case InputClasses.Deduct218.None: Sep = 0; break;
                            case InputClasses.Deduct218.Is104: Sep = 1; break;
                            case InputClasses.Deduct218.Is105: Sep = 2; break;
                        }
                        switch (declaration.StandartDeduct.Oct)
                        {
                            case InputClasses.Deduct218.None: Oct = 0; break;
                            case InputClasses.Deduct218.Is104: Oct = 1; break;
                            case InputClasses.Deduct218.Is105: Oct = 2; break;
                        }
                        switch (declaration.StandartDeduct.Nov)
                        {
                            case InputClasses.Deduct218.None: Nov = 0; break;
                            case InputClasses.Deduct218.Is104: Nov = 1; break;
                            case InputClasses.Deduct218.Is105: Nov = 2; break;
                        }
                        switch (declaration.StandartDeduct.Dec)
                        {
                            case InputClasses.Deduct218.None: Dec = 0; break;
                            case InputClasses.Deduct218.Is104: Dec = 1; break;
                            case InputClasses.Deduct218.Is105: Dec = 2; break;
                        }
                        break;
                }
            }
        }



        /// <summary>
        /// Turning off runs ClearAll first: the sums become null (stored as 0), IsNone is set and
        /// both child lists are emptied. Turning on sets IsNone, so Deduct218 is reset to None even
        /// if it held another type. IsStandartDeducts is written last, after those side effects.
        /// </summary>
        public bool EnableControls
        {
            get => _enableControls;
            set
            {                
                if (!value) ClearAll(); else IsNone = true;
                this.RaiseAndSetIfChanged(ref _enableControls, value, nameof(EnableControls));
                _declaration.IsStandartDeducts = value;
            }

        }
        /// <summary>
        /// All six sums store null as 0 in the declaration, and LoadToView turns a stored 0 back
        /// into null, so an empty field and 0 are treated the same.
        /// </summary>
        public decimal? S010Sum
        {
            get => _s010Sum;
            set
            {
                this.RaiseAndSetIfChanged(ref _s010Sum, value);
                _declaration.StandartDeduct.S010Sum = value ?? 0;
            }
        }
        public decimal? S020Sum
        {
            get => _s020Sum;
            set
            {
                this.RaiseAndSetIfChanged(ref _s020Sum, value);
                _declaration.StandartDeduct.S020Sum  = value ?? 0;
            }
        }
        public decimal? S030Sum
        {
            get => _s030Sum;
            set
            {
                this.RaiseAndSetIfChanged(ref _s030Sum, value);
                _declaration.StandartDeduct.S030Sum = value ?? 0;
            }
        }
        public decimal? S040Sum
        {
            get => _s040Sum;
            set
            {
                this.RaiseAndSetIfChanged(ref _s040Sum, value);
                _declaration.StandartDeduct.S040Sum = value ?? 0;
            }
        }
        public decimal? S050Sum
        {
            get => _s050Sum;
            set
            {
                this.RaiseAndSetIfChanged(ref _s050Sum, value);
                _declaration.StandartDeduct.S050Sum = value ?? 0;
            }
        }
        public decimal? S060Sum
        {
            get => _s060Sum;
            set
            {
                this.RaiseAndSetIfChanged(ref _s060Sum, value);
                _declaration.StandartDeduct.S060Sum = value ?? 0;
            }
        }

        /// <summary>
        /// Each month property takes an index 0..2 and passes it to its SelectX method. The method
        /// runs even when the value is unchanged, because RaiseAndSetIfChanged only skips the
        /// notification and does not end the setter.
        /// </summary>
        public int Jan
        {
            get => _jan;
            set
            {
                this.RaiseAndSetIfChanged(ref _jan, value);
                SelectJan(value);
            }
        }
        public int Feb
        {
            get => _feb;
            set
            {
                this.RaiseAndSetIfChanged(ref _feb, value);
                SelectFeb(value);
            }
        }
        public int Mar
        {
            get => _mar;
            set
            {
                this.RaiseAndSetIfChanged(ref _mar, value);
                SelectMar(value);
            }
        }
        public int Apr
        {
            get => _apr;
            set
            {
                this.RaiseAndSetIfChanged(ref _apr, value);
                SelectApr(value);
            }
        }
        
        public int May
        {
            get => _may;
            set
            {
                this.RaiseAndSetIfChanged(ref _may, value);
                SelectMay(value);
            }
        }
        public int Jun
        {
            get => _jun;
            set
            {
                this.RaiseAndSetIfChanged(ref _jun, value);
                SelectJun(value);
            }
        }
        public int Jul
        {
            get => _jul;
            set
            {
                this.RaiseAndSetIfChanged(ref _jul, value);
                SelectJul(value);
            }
        }
        public int Aug
        {
            get => _aug;
            set
            {
                this.RaiseAndSetIfChanged(ref _aug, value);
                SelectAug(value);
            }
        }
        public int Sep
        {
            get => _sep;
            set
            {
                this.RaiseAndSetIfChanged(ref _sep, value);
                SelectSep(value);
            }
        }
        public int Oct
        {
            get => _oct;
            set
            {
                this.RaiseAndSetIfChanged(ref _oct, value);
                SelectOct(value);
            }
        }
        public int Nov
        {
            get => _nov;
            set
            {
                this.RaiseAndSetIfChanged(ref _nov, value);
                SelectNov(value);
            }
        }
        public int Dec
        {
            get => _dec;
            set
            {
                this.RaiseAndSetIfChanged(ref _dec, value);
                SelectDec(value);
            }
        }
        /// <summary>
        /// Writes to the declaration returned by the service, not to the `_declaration` field. An
        /// index outside 0..2 leaves the stored value unchanged.
        /// </summary>
        private void SelectJan(int selectedIndex)
        {
            var declaration = _service.GetCurrentDeclarationClass();
            switch (selectedIndex)
            {

                case 0: declaration.StandartDeduct.Jan = InputClasses.Deduct218.None; break;
                case 1: declaration.StandartDeduct.Jan = InputClasses.Deduct218.Is104; break;
                case 2: declaration.StandartDeduct.Jan = InputClasses.Deduct218.Is105; break;
            }
        }
        /// <summary>
        /// Works like SelectJan, for February. Every SelectX method fetches the declaration from
        /// the service on each call, so month choices go there even after LoadToView has pointed
        /// `_declaration` at another instance.
        /// </summary>
        private void SelectFeb(int selectedIndex)
        {
            var declaration = _service.GetCurrentDeclarationClass();
            switch (selectedIndex)
            {

                case 0: declaration.StandartDeduct.Feb = InputClasses.Deduct218.None; break;
                case 1: declaration.StandartDeduct.Feb = InputClasses.Deduct218.Is104; break;
                case 2: declaration.StandartDeduct.Feb = InputClasses.Deduct218.Is105; break;
            }
        }
        private void SelectMar(int selectedIndex)
        {
            var declaration = _service.GetCurrentDeclarationClass();
            switch (selectedIndex)
            {

                case 0: declaration.StandartDeduct.Mar = InputClasses.Deduct218.None; break;
                case 1: declaration.StandartDeduct.Mar = InputClasses.Deduct218.Is104; break;
                case 2: declaration.StandartDeduct.Mar = InputClasses.Deduct218.Is105; break;
            }
        }
        private void SelectApr(int selectedIndex)
        {
            var declaration = _service.GetCurrentDeclarationClass();
            switch (selectedIndex)
            {

                case 0: declaration.StandartDeduct.Apr = InputClasses.Deduct218.None; break;
                case 1: declaration.StandartDeduct.Apr = InputClasses.Deduct218.Is104; break;
                case 2: declaration.StandartDeduct.Apr = InputClasses.Deduct218.Is105; break;
            }
        }
        private void SelectMay(int selectedIndex)
        {
            var declaration = _service.GetCurrentDeclarationClass();
            switch (selectedIndex)
            {

                case 0: declaration.StandartDeduct.May = InputClasses.Deduct218.None; break;
                case 1: declaration.StandartDeduct.May = InputClasses.Deduct218.Is104; break;
                case 2: declaration.StandartDeduct.May = InputClasses.Deduct218.Is105; break;
            }
        }
        private void SelectJun(int selectedIndex)
        {
            var declaration = _service.GetCurrentDeclarationClass();
            switch (selectedIndex)
            {

                case 0: declaration.StandartDeduct.Jun = InputClasses.Deduct218.None; break;
                case 1: declaration.StandartDeduct.Jun = InputClasses.Deduct218.Is104; break;
                case 2: declaration.StandartDeduct.Jun = InputClasses.Deduct218.Is105; break;
            }
        }
        private void SelectJul(int selectedIndex)
        {
            var declaration = _service.GetCurrentDeclarationClass();
            switch (selectedIndex)
            {

                case 0: declaration.StandartDeduct.Jul = InputClasses.Deduct218.None; break;
                case 1: declaration.StandartDeduct.Jul = InputClasses.Deduct218.Is104; break;
                case 2: declaration.StandartDeduct.Jul = InputClasses.Deduct218.Is105; break;
            }
        }
        private void SelectAug(int selectedIndex)
        {
            var declaration = _service.GetCurrentDeclarationClass();
            switch (selectedIndex)
            {

                case 0: declaration.StandartDeduct.Aug = InputClasses.Deduct218.None; break;
                case 1: declaration.StandartDeduct.Aug = InputClasses.Deduct218.Is104; break;
                case 2: declaration.StandartDeduct.Aug = InputClasses.Deduct218.Is105; break;
            }
        }
        private void SelectSep(int selectedIndex)
        {
            var declaration = _service.GetCurrentDeclarationClass();
            switch (selectedIndex)
            {

                case 0: declaration.StandartDeduct.Sep = InputClasses.Deduct218.None; break;
                case 1: declaration.StandartDeduct.Sep = InputClasses.Deduct218.Is104; break;
                case 2: declaration.StandartDeduct.Sep = InputClasses.Deduct218.Is105; break;
            }
        }
        private void SelectOct(int selectedIndex)
        {
            var declaration = _service.GetCurrentDeclarationClass();
            switch (selectedIndex)
            {

                case 0: declaration.StandartDeduct.Oct = InputClasses.Deduct218.None; break;
                case 1: declaration.StandartDeduct.Oct = InputClasses.Deduct218.Is104; break;
                case 2: declaration.StandartDeduct.Oct = InputClasses.Deduct218.Is105; break;
            }
        }
        private void SelectNov(int selectedIndex)
        {
            var declaration = _service.GetCurrentDeclarationClass();
            switch (selectedIndex)
            {

                case 0: declaration.StandartDeduct.Nov = InputClasses.Deduct218.None; break;
                case 1: declaration.StandartDeduct.Nov = InputClasses.Deduct218.Is104; break;
                case 2: declaration.StandartDeduct.Nov = InputClasses.Deduct218.Is105; break;
            }
        }
        private void SelectDec(int selectedIndex)
        {
            var declaration = _service.GetCurrentDeclarationClass();
            switch (selectedIndex)
            {

                case 0: declaration.StandartDeduct.Dec = InputClasses.Deduct218.None; break;
                case 1: declaration.StandartDeduct.Dec = InputClasses.Deduct218.Is104; break;
                case 2: declaration.StandartDeduct.Dec = InputClasses.Deduct218.Is105; break;
            }
        }

        /// <summary>
        /// The value is not checked: assigning false also stores None. Among IsNone, Is104, Is105
        /// and IsDif, whichever setter runs last decides Deduct218 and IsVisibleDif.
        /// </summary>
        public bool IsNone
        {
            get => _isNone;
            set
            {
                this.RaiseAndSetIfChanged(ref _isNone, value);
                _declaration.StandartDeduct.Deduct218 = InputClasses.Deduct218.None;
                IsVisibleDif = false;
            }
        }
        public bool Is104
        {
            get => _is104; 
            set
            {
                this.RaiseAndSetIfChanged(ref _is104, value);
                _declaration.StandartDeduct.Deduct218 = InputClasses.Deduct218.Is104;
                IsVisibleDif = false;
            }
        }
        public bool Is105
        {
            get => _is105; 
            set
            {
                this.RaiseAndSetIfChanged(ref _is105, value);
                _declaration.StandartDeduct.Deduct218 = InputClasses.Deduct218.Is105;
                IsVisibleDif = false;
            }
        }
        /// <summary>
        /// The only setter that makes IsVisibleDif true; the other three type setters set it to
        /// false.
        /// </summary>
        public bool IsDif
        {
            get => _isDif; 
            set
            {
                this.RaiseAndSetIfChanged(ref _isDif, value);
                _declaration.StandartDeduct.Deduct218 = InputClasses.Deduct218.Dif;
                IsVisibleDif = true;
            }
        }
        public bool IsVisibleDif { 
            get => _isVisibleDif; 
            set => this.RaiseAndSetIfChanged(ref _isVisibleDif, value);
        }

        /// <summary>
        /// Returns an empty string when the section is off or the data passes, otherwise the
        /// message. It counts children marked FirstOrSecond in the service's current declaration;
        /// with three such children the count is 3, which is over 2, so the message is returned.
        /// </summary>
        public string ValidateStandart()
        {
            if (EnableControls)
            {
                var declaration = _service.GetCurrentDeclarationClass();
                int count = 0;
                foreach (var child in declaration.StandartDeduct.ChildInfoList)
                {
                    if (child.ChildNum == InputClasses.ChildNum.FirstOrSecond)
                        count++;
                }
                if (count > 2)
                {
                    return "Не менее троих детей введены со статусом 'Первый или второй ребенок'";
                }
            }
            return "";
        }

        /// <summary>
        /// Returns true only when validation failed and the user did not skip the dialog. In that
        /// case it selects TabItem_PayOut and then TabItem_Standart, so TabItem_Standart ends up
        /// selected, and marks the selection event handled. Any exception is caught and gives
        /// false, the same as a passing check.
        /// </summary>
        public async Task<bool> ValidateAndHandle(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (EnableControls)
                {
                    string validateMsg = ValidateStandart();
                    if (!string.IsNullOrEmpty(validateMsg))
                    {
                        var dialog = new ValidateDialogWindow
                        {
                            ValidationMessage = validateMsg
                        };
                        // Waits for the modal dialog to close before IsSkipped is read.
                        await dialog.ShowDialog(_windowService.GetMainWindow());
                        if (!dialog.IsSkipped)
                        {                            
                            _windowService.GetMainWindow().GetControl<TabItem>("TabItem_PayOut").IsSelected = true;
                            _windowService.GetMainWindow().GetControl<TabItem>("TabItem_Standart").IsSelected = true;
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
        /// Each sum set to null writes 0 into the declaration, and IsNone resets Deduct218 to None.
        /// Clearing `_child` empties the list taken from the declaration, so the children are
        /// removed from the data as well as from the view.
        /// </summary>
        void ClearAll()
        {
            S010Sum = null;
            S020Sum = null;
            S030Sum = null;
            S040Sum = null;
            S050Sum = null;
            S060Sum = null;
            IsNone = true;
            ChildItems.Clear();
            _child.Clear();
        }
    }
}

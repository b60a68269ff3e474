/*
 * A view model for the bank details tab that keeps the bank ID code (БИК), account type, account
 * number and return sum of a declaration. Each property setter writes its value straight into the
 * held declaration object, and editing a field resets its background brush to white.
 * ValidateAndHandle checks the service's current declaration and shows a dialog. If the user does
 * not skip it, it moves to the return-payment tab, flags the field the message names and marks the
 * selection event handled.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Declaration2024.Services;
using Declaration2024.Utilities;
using InputClasses;
using ReactiveUI;

namespace Declaration2024.ViewModels
{
    public class BankTabViewModel : ReactiveObject
    {
        private readonly IService _service;
        private readonly IWindowService _windowService;
        private string _bIK;
        /// <summary>
        /// Starts as the same text VisibleSum sets when it becomes false, so the tab reads
        /// correctly before VisibleSum is ever set.
        /// </summary>
        private string _infoText = "Заявление на возврат cформируется на всю сумму к возврату, полученную по результатам расчета";
        private int _selectedAccountType;
        private string _accountNumber;
        private decimal? _sum;
        private bool _visibleSum;
        private DeclarationClass _declaration;
        /// <summary>
        /// White is the unflagged state; ValidateAndHandle swaps in a highlight brush, and editing
        /// the field restores white.
        /// </summary>
        private IBrush _colorBIK = Brushes.White;
        private IBrush _colorAccType = Brushes.White;
        private IBrush _colorAccNum = Brushes.White;
        
        public BankTabViewModel(IService service, IWindowService windowService)
        {
            _service = service;
            // The declaration is taken once here. After that it changes only through LoadToView.
            _declaration = _service.GetCurrentDeclarationClass();
            _windowService = windowService;
            // Starting with empty strings keeps the BIK and AccountNumber getters from returning
            // null before any input.
            _bIK = string.Empty;
            _accountNumber = string.Empty;
        }

        public IBrush ColorBIK
        {
            get => _colorBIK;
            set => this.RaiseAndSetIfChanged(ref _colorBIK, value);
        }
        
        public IBrush ColorAccType
        {
            get => _colorAccType;
            set => this.RaiseAndSetIfChanged(ref _colorAccType, value);
        }
        
        public IBrush ColorAccNum
        {
            get => _colorAccNum;
            set => this.RaiseAndSetIfChanged(ref _colorAccNum, value);
        }

        public string BIK
        {
            get => _bIK;
            set
            {
                // RaiseAndSetIfChanged skips notification for an equal value, but the two lines
                // after it still run, so the declaration is written and the highlight is cleared
                // on every assignment.
                this.RaiseAndSetIfChanged(ref _bIK, value);
                _declaration.BIK = value;
                ColorBIK = Brushes.White;
            }
        }

        public decimal? Sum
        {
            get => _sum;
            set
            {
                this.RaiseAndSetIfChanged(ref _sum, value);
                // A cleared field gives null, which is stored as a return sum of 0.
                _declaration.ReturnSum = value ?? 0;
            }
        }

        public bool VisibleSum
        {
            get => _visibleSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _visibleSum, value);
                // True selects the longer explanation for a corrected declaration, and false
                // restores the default text.
                if (value)
                    InfoText = "При заполнении раздела Задание условий вы указали номер корректировки, из чего следует, " +
                               "что вы подаете уточненную декларацию. Если сумма возврата по уточненной декларации превышает суммы возвратов по ранее " +
                               "поданным декларациям за 2024 год, то в заявлении на возврат нужно указать разницу между суммой к возврату по данной " +
                               "декларации и теми суммами, которые вам уже вернули. В противном случае данный раздел заполнять не нужно " +
                               "(для этого разделе Задание условий снимите галочку Сформировать заявление о возврате налога в рамках декларации)";
                else InfoText = "Заявление на возврат cформируется на всю сумму к возврату, полученную по результатам расчета";
            }
        }

        public string AccountNumber
        {
            get => _accountNumber;
            set
            {
                this.RaiseAndSetIfChanged(ref _accountNumber, value);
                _declaration.AccountNumber = value;
                ColorAccNum = Brushes.White;
            }
        }

        public string InfoText
        {
            get => _infoText;
            set => this.RaiseAndSetIfChanged(ref _infoText, value);
        }

        public int SelectedAccountType
        {
            get => _selectedAccountType;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedAccountType, value);
                // The declaration stores an enum rather than the combo index, so the index is
                // translated on each change.
                SelectAccountType(value);
                ColorAccType = Brushes.White;
            }
        }

        private void SelectAccountType(int selectedIndex)
        {
            // This writes to whatever declaration the service returns now, not to the _declaration
            // field.
            var declaration = _service.GetCurrentDeclarationClass();
            
            // Index 0 maps to none, 1 to running and 2 to deposit. Any other index, such as -1,
            // leaves AccountType as it was.
            switch (selectedIndex)
            {
                case 0:
                    declaration.AccountType = TypeBankAccount.none;
                    break;
                case 1:
                    declaration.AccountType = TypeBankAccount.running;
                    break;
                case 2:
                    declaration.AccountType = TypeBankAccount.deposit;
                    break;
            }
        }

        /// <summary>
        /// Fills the tab from a saved declaration. _declaration switches to the loaded object
        /// first, so the property setters write each value back into it.
        /// </summary>
        public void LoadToView(DeclarationClass declarationClass)
        {
            _declaration = declarationClass;
            BIK = declarationClass.BIK;
            AccountNumber = declarationClass.AccountNumber;

            // This is the reverse of SelectAccountType's mapping. An enum value outside these
            // three cases leaves the combo selection unchanged.
            switch (declarationClass.AccountType)
            {
                case TypeBankAccount.none:
                    SelectedAccountType = 0;
                    break;
                case TypeBankAccount.running:
                    SelectedAccountType = 1;
                    break;
                case TypeBankAccount.deposit:
                    SelectedAccountType = 2;
                    break;
            }

            // The non-nullable ReturnSum converts implicitly to decimal?, so a stored 0 shows as 0
            // rather than an empty field.
            Sum = declarationClass.ReturnSum;
        }
        
        public async Task<bool> ValidateAndHandle(object? sender, SelectionChangedEventArgs e)
        {
            var declaration = _service.GetCurrentDeclarationClass();
            // A null result means every field passed. Otherwise the message text decides which
            // field gets flagged below.
            var validationMessage = WindowValidations.ValidateFields(declaration);

            if (validationMessage != null)
            {
                var dialog = new ValidateDialogWindow { ValidationMessage = validationMessage };
                await dialog.ShowDialog(_windowService.GetMainWindow());

                // Nothing is flagged when the user skips, and the method falls through to return
                // false.
                if (!dialog.IsSkipped)
                {
                    var tabItem = _windowService.GetMainWindow().GetControl<TabItem>("TabItem_ReturnPayment");
                    tabItem.IsSelected = true;

                    // Only the first matching keyword is flagged. A message that contains both
                    // "БИК" and "вид" highlights only the BIK field.
                    if (validationMessage.Contains("БИК"))
                        ColorBIK = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if(validationMessage.Contains("вид"))
                        ColorAccType = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if(validationMessage.Contains("банковского"))
                        ColorAccNum = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    
                    // Marking the SelectionChanged event handled stops it from travelling further
                    // along its route.
                    e.Handled = true;
                    return true;
                }
            }

            // False means the declaration was valid or the user skipped the dialog, and the event
            // is left unhandled.
            return false;
        }
    }
}

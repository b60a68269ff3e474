using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Declaration2024.Services;
using Avalonia.Interactivity;

namespace Declaration2024.Views
{
    public partial class MainWindow : Window
    {
        private readonly IWindowService _windowService;
        public string PreviousTab = "ConditionTab";
        public List<CheckBox> CheckBoxes = new List<CheckBox>();
        public object Sender;
        public SelectionChangedEventArgs E;
        public bool FindErr;
        public bool Close_Accepted;
        public MainWindow()
        {
        }

        public MainWindow(IWindowService windowService)
        {
            _windowService = windowService;
            InitializeComponent();
        }

        //Функция делает объект доступным
        public void Enable(object item)
        {
            // A null item or any type other than CheckBox, RadioButton or TabItem is ignored.
            if (item != null && item is CheckBox)   
            {
                (item as CheckBox).IsEnabled = true;
            }
            else
            {
                if (item != null && item is RadioButton)
                {
                    (item as RadioButton).IsEnabled = true;
                }
                else
                {
                    if (item != null && item is TabItem) 
                    {
                        (item as TabItem).IsEnabled = true;
                    }
                }
            }
        }

        //Функция делает объект недоступным
        public void NoEnable(object item)
        {
            // A null item or any type other than CheckBox, RadioButton or TabItem is ignored.
            if (item != null && item is CheckBox)   
            {
                (item as CheckBox).IsEnabled = false;
            }
            else
            {
                if (item != null && item is RadioButton)
                {
                    (item as RadioButton).IsEnabled = false;
                }
                else
                {
                    if (item != null && item is TabItem)     
                    {
                        (item as TabItem).IsEnabled = false;
                    }
                }
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first selection change is stored; later changes never overwrite Sender and
            // E.
            if(Sender == null)
            {
                Sender = sender;
                E = e;
            }
        }

        /// <summary>
        /// Shows income warnings, then construction deduction warnings, each in its own modal
        /// dialog that is awaited before the next. Null or whitespace-only text shows no dialog.
        /// Always returns true, whether or not warnings were shown.
        /// </summary>
        public async Task<bool> ShowWarning()
        {
            string warnings = _windowService.GetIncomeTabViewModel().ShowWarning();

            if (!string.IsNullOrWhiteSpace(warnings))
            {
                var warningWindow = new ValidateDialogWindow
                {
                    ValidationMessage = warnings,
                    IsWarning = true
                };
                await warningWindow.ShowDialog(_windowService.GetMainWindow());
            }

            warnings = _windowService.GetConstructionDeductionsTabViewModel().ShowWarning();

            if (!string.IsNullOrWhiteSpace(warnings))
            {
                var warningWindow = new ValidateDialogWindow
                {
                    ValidationMessage = warnings,
                    IsWarning = true
                };
                await warningWindow.ShowDialog(_windowService.GetMainWindow());
            }
            return true;
        }
        /// <summary>
        /// Validates the tabs in a fixed order and stops at the first one that returns true, so
        /// later tabs are not checked while an earlier one has an error. Returns true when an error
        /// was found, false only if every tab passed.
        /// </summary>
        public async Task<bool> FullValidating(object sender, SelectionChangedEventArgs e)
        {
            FindErr = false;

            FindErr = await _windowService.GetConditionTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetPersonInfoTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetIncomeTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetIncomeOutTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetBusinessTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetConstructionDeductionsTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetSocialDeductionsTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetStandartDeductionsTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetInvestDeductionsTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetCBDeductionsTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetLongTermDeductionsTabViewModel().ValidateAndHandle(sender, e);

            if (FindErr)
            {
                return FindErr;
            }

            FindErr = await _windowService.GetBankTabViewModel().ValidateAndHandle(sender, e);

            return FindErr;
        }
        private async void Window_Closing(object sender, WindowClosingEventArgs e)
        {
            if(Close_Accepted == false)
            {
                // Cancel is set before the first await because this handler is async void. Once it
                // awaits, the closing event has already finished, so only a cancel set
                // synchronously keeps the window open while the user answers.
                e.Cancel = true;
                var validationDialog = new ValidateDialogWindow
                {
                    ValidationMessage = "Хотите сохранить данные перед выходом?",
                };
                validationDialog.Title = "Предупреждение";
                validationDialog.SP_Validate.IsVisible = false;
                validationDialog.SP_Message.IsVisible = true;
                // The returned bool? is ignored; the choice is read from Result after the dialog
                // closes.
                await validationDialog.ShowDialog<bool?>(this);

                if (validationDialog.Result == ValidateDialogWindow.ResultEnum.Yes)
                {
                    // Saving is awaited first, so the window stays open until SaveFileAsync
                    // completes.
                    await _windowService.GetMainWindowViewModel().SaveFileAsync();
                    // Set before Close() so that the Closing event raised again by Close() skips
                    // the dialog and lets the window shut.
                    Close_Accepted = true;
                    this.Close();
                }
                else
                {
                    if (validationDialog.Result == ValidateDialogWindow.ResultEnum.No)
                    {
                        Close_Accepted = true;
                        this.Close();
                    }
                    else
                    {
                        // Cancel leaves the window open. Any result other than Yes or No also
                        // leaves it open, because e.Cancel is already true.
                        if (validationDialog.Result == ValidateDialogWindow.ResultEnum.Cancel)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
        }
    }
}

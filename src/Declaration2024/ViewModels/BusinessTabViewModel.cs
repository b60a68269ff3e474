using Avalonia.Controls;
using Declaration2024.Services;
using InputClasses;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Declaration2024.ViewModels
{
    /// <summary>
    /// View model for the business tab; it edits DeclarationClass.Business. BusinessIncomes is
    /// the display list of activities.
    /// </summary>
    public class BusinessTabViewModel : ReactiveObject
    {
        private readonly IService _service;
        private readonly IWindowService _windowService;
        private DeclarationClass _declaration;
        private int _businessIncomeSelectedIndex;

        public BusinessTabViewModel(IService service, IWindowService windowService)
        {
            _service = service;
            _windowService = windowService;
            _declaration = _service.GetCurrentDeclarationClass();
        }

        public ObservableCollection<string> BusinessIncomes { get; } = new();

        public int BusinessIncomeSelectedIndex
        {
            get => _businessIncomeSelectedIndex;
            set => this.RaiseAndSetIfChanged(ref _businessIncomeSelectedIndex, value);
        }

        /// <summary>
        /// Writes the activity being edited back into the declaration's entry at index; this view
        /// model holds no edited activity fields yet.
        /// </summary>
        public void SaveBusinessIncome(int index)
        {
        }

        /// <summary>
        /// Removes every activity, shown and held in the declaration.
        /// </summary>
        public void ClearIncomes()
        {
            BusinessIncomes.Clear();
            BusinessIncomeSelectedIndex = 0;
            _declaration.Business.BusinessIncomeList.Clear();
        }

        /// <summary>
        /// Resets the business-wide fields to the values a new Business starts with.
        /// </summary>
        public void ClearOther()
        {
            var business = new Business { BusinessIncomeList = _declaration.Business.BusinessIncomeList };
            _declaration.Business = business;
        }

        public void LoadToView(DeclarationClass declaration)
        {
            BusinessIncomes.Clear();
            BusinessIncomeSelectedIndex = 0;
            _declaration = declaration;
        }

        /// <summary>
        /// Returns the first error on the tab, or an empty string when there is none.
        /// </summary>
        public string Validate()
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns true when an error keeps the user on this tab; any exception counts as false.
        /// </summary>
        public async Task<bool> ValidateAndHandle(object? sender, SelectionChangedEventArgs e)
        {
            try
            {
                string result = Validate();
                if (string.IsNullOrWhiteSpace(result))
                    return false;
                var mainWindow = _windowService.GetMainWindow();
                var dialog = new ValidateDialogWindow { ValidationMessage = result };
                await dialog.ShowDialog(mainWindow);
                if (dialog.IsSkipped)
                    return false;
                mainWindow.FindControl<TabItem>("TabItem_Enterprices")!.IsSelected = true;
                e.Handled = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

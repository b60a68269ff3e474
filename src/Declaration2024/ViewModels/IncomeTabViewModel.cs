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
    /// View model for the tab of incomes from Russian sources; it edits
    /// DeclarationClass.SourseInfoList. SourseInfoList here is the display list of payers.
    /// </summary>
    public class IncomeTabViewModel : ReactiveObject
    {
        private readonly IService _service;
        private readonly IWindowService _windowService;
        private DeclarationClass _declaration;
        private int _sourseInfoSelectedIndex;
        private bool _isDeductTabVisible = true;
        private string _tabItem1SubCaptionText = string.Empty;
        private string _tabItem3Text = "?";
        private string _tabItem3SubCaptionText = string.Empty;

        public IncomeTabViewModel(IService service, IWindowService windowService)
        {
            _service = service;
            _windowService = windowService;
            _declaration = _service.GetCurrentDeclarationClass();
        }

        public ObservableCollection<string> SourseInfoList { get; } = new();

        public int SourseInfoSelectedIndex
        {
            get => _sourseInfoSelectedIndex;
            set => this.RaiseAndSetIfChanged(ref _sourseInfoSelectedIndex, value);
        }

        /// <summary>
        /// The sub-tab of deductions from the employer's certificate; hidden for a non-resident.
        /// </summary>
        public bool IsDeductTabVisible
        {
            get => _isDeductTabVisible;
            set => this.RaiseAndSetIfChanged(ref _isDeductTabVisible, value);
        }

        public string TabItem1SubCaptionText
        {
            get => _tabItem1SubCaptionText;
            set => this.RaiseAndSetIfChanged(ref _tabItem1SubCaptionText, value);
        }

        /// <summary>
        /// Header of the third rate sub-tab: "?" for other rates, "30" for a non-resident.
        /// </summary>
        public string TabItem3Text
        {
            get => _tabItem3Text;
            set => this.RaiseAndSetIfChanged(ref _tabItem3Text, value);
        }

        public string TabItem3SubCaptionText
        {
            get => _tabItem3SubCaptionText;
            set => this.RaiseAndSetIfChanged(ref _tabItem3SubCaptionText, value);
        }

        /// <summary>
        /// Writes the payer being edited back into the declaration's entry at index; this view
        /// model holds no edited payer fields yet.
        /// </summary>
        public void SaveSourseInfo(int index)
        {
        }

        public void LoadToView(DeclarationClass declaration)
        {
            ClearPage(false);
            _declaration = declaration;
        }

        /// <summary>
        /// Clears the payers shown; with clearDeclaration also the payers and fixed payments held
        /// in the declaration.
        /// </summary>
        public void ClearPage(bool clearDeclaration)
        {
            SourseInfoList.Clear();
            SourseInfoSelectedIndex = 0;
            if (clearDeclaration)
            {
                _declaration.SourseInfoList.Clear();
                _declaration.FixedPaymentSum = 0;
            }
        }

        /// <summary>
        /// Text shown before preview, print and export; empty when there is nothing to warn of.
        /// </summary>
        public string ShowWarning()
        {
            return string.Empty;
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
                mainWindow.FindControl<TabItem>("TabItem_Income")!.IsSelected = true;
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

using Avalonia.Controls;
using Declaration2024.Services;
using InputClasses;
using ReactiveUI;
using System;
using System.Threading.Tasks;

namespace Declaration2024.ViewModels
{
    /// <summary>
    /// View model for the declarant tab; it edits DeclarationClass.PersonInfo.
    /// </summary>
    public class PersonInfoTabViewModel : ReactiveObject
    {
        private readonly IService _service;
        private readonly IWindowService _windowService;
        private DeclarationClass _declaration;

        public PersonInfoTabViewModel(IService service, IWindowService windowService)
        {
            _service = service;
            _windowService = windowService;
            _declaration = _service.GetCurrentDeclarationClass();
        }

        public void LoadToView(DeclarationClass declaration)
        {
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
                mainWindow.FindControl<TabItem>("PersonInfoTab")!.IsSelected = true;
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

/*
 * Edits an income source abroad: a name and two country codes, each shown with its name looked up
 * in the OKSM list. Each country button opens the country picker as a modal child of this window.
 * It splits the picker's "Code Name" answer and stores both halves through the properties, so the
 * bound fields refresh. OK and Cancel close the window with true or false. The caller then reads
 * SourseName and the country codes from this model, so the model never writes the values back
 * anywhere itself.
 */
using Avalonia.Controls;
using Declaration2024.Views.Dialogs;
using ReactiveUI;
using System.Windows.Input;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// Модель представления окна источника дохода за пределами РФ: наименование, страна источника
    /// и страна зачисления дохода (коды ОКСМ). OK закрывает окно с true; значения читает вызывающий.
    /// </summary>
    public class IncomeSourceViewModel : ReactiveObject
    {
        private readonly Window _window;
        private string _sourseName;
        private string _countryCode1, _countryName1 = string.Empty;
        private string _countryCode2, _countryName2 = string.Empty;

        public IncomeSourceViewModel(Window window, string sourseName, string countryCode1, string countryCode2)
        {
            _window = window;
            _sourseName = sourseName;
            _countryCode1 = countryCode1;
            _countryCode2 = countryCode2;
            var loader = new XmlDataLoader();
            // An empty code skips the lookup, and the name stays string.Empty from its
            // initializer.
            if (countryCode1.Length > 0)
                _countryName1 = loader.FindOKSMFromXml(PersonInfoTabViewModel.OKSMPath, countryCode1);
            if (countryCode2.Length > 0)
                _countryName2 = loader.FindOKSMFromXml(PersonInfoTabViewModel.OKSMPath, countryCode2);
            // The source is a country; the income may also have been paid in kind, credited nowhere,
            // which the 999 entry stands for in the second list.
            SelectCountry1Command = ReactiveCommand.CreateFromTask(async () =>
            {
                // A cancelled pick yields null, so the pattern does not match and the current code
                // and name stay as they were.
                if (await SelectCountry(XmlDataLoader.WhatDoWith999Type.Del) is { } c)
                    (CountryCode1, CountryName1) = c;
            });
            SelectCountry2Command = ReactiveCommand.CreateFromTask(async () =>
            {
                if (await SelectCountry(XmlDataLoader.WhatDoWith999Type.Change) is { } c)
                    (CountryCode2, CountryName2) = c;
            });
            // The bool result only tells the caller whether to keep the edited values.
            OkCommand = ReactiveCommand.Create(() => _window.Close(true));
            CancelCommand = ReactiveCommand.Create(() => _window.Close(false));
        }

        public string SourseName { get => _sourseName; set => this.RaiseAndSetIfChanged(ref _sourseName, value); }
        public string CountryCode1 { get => _countryCode1; set => this.RaiseAndSetIfChanged(ref _countryCode1, value); }
        public string CountryName1 { get => _countryName1; set => this.RaiseAndSetIfChanged(ref _countryName1, value); }
        public string CountryCode2 { get => _countryCode2; set => this.RaiseAndSetIfChanged(ref _countryCode2, value); }
        public string CountryName2 { get => _countryName2; set => this.RaiseAndSetIfChanged(ref _countryName2, value); }

        public ICommand SelectCountry1Command { get; }
        public ICommand SelectCountry2Command { get; }
        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }

        /// <summary>
        /// The country picker returns "Code Name", or null when cancelled.
        /// </summary>
        private async System.Threading.Tasks.Task<(string, string)?> SelectCountry(XmlDataLoader.WhatDoWith999Type no999)
        {
            var dialog = new OKSMDialogWindow();
            dialog.DataContext = new OKSMViewModel(new XmlDataLoader(), PersonInfoTabViewModel.OKSMPath, dialog, no999);
            var result = await dialog.ShowDialog<string?>(_window);
            if (result == null)
                return null;
            // Splitting at the first space only keeps a name with spaces whole: "Code Some Name"
            // gives ("Code", "Some Name"). An answer without a space becomes the code, with an
            // empty name.
            var parts = result.Split(' ', 2);
            return (parts[0], parts.Length > 1 ? parts[1] : string.Empty);
        }
    }
}

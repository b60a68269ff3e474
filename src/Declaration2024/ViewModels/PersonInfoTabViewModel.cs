using Avalonia.Controls;
using Avalonia.Media;
using Declaration2024.Services;
using Declaration2024.ViewModels.DialogViewModels;
using Declaration2024.Views.Dialogs;
using InputClasses;
using MathFunc;
using ReactiveUI;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Declaration2024.ViewModels
{
    /// <summary>
    /// View model for the declarant tab; it edits DeclarationClass.PersonInfo. Birth date,
    /// citizenship and identity document go to the XML only when the INN is empty.
    /// </summary>
    public class PersonInfoTabViewModel : ReactiveObject
    {
        /// <summary>
        /// Справочники: страны (ОКСМ) в файле рядом с программой, виды документов во встроенном
        /// ресурсе.
        /// </summary>
        public static readonly string OKSMPath = AppDomain.CurrentDomain.BaseDirectory + "xml/" + "OKSM.xml";
        public const string DULResource = "Declaration2024.Res.SpDUL.xml";

        private readonly IService _service;
        private readonly IWindowService _windowService;
        private DeclarationClass _declaration;
        private string _surName = string.Empty;
        private string _name = string.Empty;
        private string _patronymic = string.Empty;
        private string _iNN = string.Empty;
        private string _phone = string.Empty;
        private DateTime? _birthDate;
        private string _countryCode = string.Empty;
        private string _countryName = string.Empty;
        private string _docType = string.Empty;
        private string _docMask = string.Empty;
        private string _serialNum = string.Empty;
        private IBrush _colorSurName = Brushes.White;
        private IBrush _colorName = Brushes.White;
        private IBrush _colorINN = Brushes.White;
        private IBrush _colorDocType = Brushes.White;
        private IBrush _colorSerialNum = Brushes.White;

        public PersonInfoTabViewModel(IService service, IWindowService windowService)
        {
            _service = service;
            _windowService = windowService;
            _declaration = _service.GetCurrentDeclarationClass();
            SelectCountryCommand = ReactiveCommand.Create(SelectCountry);
            SelectDocTypeCommand = ReactiveCommand.Create(SelectDocType);
            LoadToView(_declaration);
        }

        public System.Windows.Input.ICommand SelectCountryCommand { get; }
        public System.Windows.Input.ICommand SelectDocTypeCommand { get; }

        public IBrush ColorSurName
        {
            get => _colorSurName;
            set => this.RaiseAndSetIfChanged(ref _colorSurName, value);
        }
        public IBrush ColorName
        {
            get => _colorName;
            set => this.RaiseAndSetIfChanged(ref _colorName, value);
        }
        public IBrush ColorINN
        {
            get => _colorINN;
            set => this.RaiseAndSetIfChanged(ref _colorINN, value);
        }
        public IBrush ColorDocType
        {
            get => _colorDocType;
            set => this.RaiseAndSetIfChanged(ref _colorDocType, value);
        }
        public IBrush ColorSerialNum
        {
            get => _colorSerialNum;
            set => this.RaiseAndSetIfChanged(ref _colorSerialNum, value);
        }

        public string SurName
        {
            get => _surName;
            set
            {
                this.RaiseAndSetIfChanged(ref _surName, value);
                _declaration.PersonInfo.SurName = value ?? string.Empty;
                ColorSurName = Brushes.White;
            }
        }
        public string Name
        {
            get => _name;
            set
            {
                this.RaiseAndSetIfChanged(ref _name, value);
                _declaration.PersonInfo.Name = value ?? string.Empty;
                ColorName = Brushes.White;
            }
        }
        public string Patronymic
        {
            get => _patronymic;
            set
            {
                this.RaiseAndSetIfChanged(ref _patronymic, value);
                _declaration.PersonInfo.Patronymic = value ?? string.Empty;
            }
        }
        public string INN
        {
            get => _iNN;
            set
            {
                this.RaiseAndSetIfChanged(ref _iNN, value);
                _declaration.PersonInfo.INN = value ?? string.Empty;
                ColorINN = Brushes.White;
            }
        }
        public string Phone
        {
            get => _phone;
            set
            {
                this.RaiseAndSetIfChanged(ref _phone, value);
                _declaration.PersonInfo.Phone = value ?? string.Empty;
            }
        }
        /// <summary>
        /// A cleared picker leaves the stored date as it was.
        /// </summary>
        public DateTime? BirthDate
        {
            get => _birthDate;
            set
            {
                this.RaiseAndSetIfChanged(ref _birthDate, value);
                if (value != null)
                    _declaration.PersonInfo.BirthDate = value.Value;
            }
        }
        /// <summary>
        /// Код страны гражданства по ОКСМ; CountryName is its name from the countries file.
        /// </summary>
        public string CountryCode
        {
            get => _countryCode;
            set
            {
                this.RaiseAndSetIfChanged(ref _countryCode, value);
                _declaration.PersonInfo.CountryCodId = value;
            }
        }
        public string CountryName
        {
            get => _countryName;
            set => this.RaiseAndSetIfChanged(ref _countryName, value);
        }
        /// <summary>
        /// Код и наименование вида документа ("21 Паспорт ..."); the export keeps its first two
        /// characters.
        /// </summary>
        public string DocType
        {
            get => _docType;
            set
            {
                this.RaiseAndSetIfChanged(ref _docType, value);
                _declaration.PersonInfo.DocType = value;
                ColorDocType = Brushes.White;
            }
        }
        /// <summary>
        /// Маска серии и номера для выбранного вида документа; the view shows it as the number's
        /// placeholder text, and the key filter reads it from there.
        /// </summary>
        public string DocMask
        {
            get => _docMask;
            set => this.RaiseAndSetIfChanged(ref _docMask, value);
        }
        public string SerialNum
        {
            get => _serialNum;
            set
            {
                this.RaiseAndSetIfChanged(ref _serialNum, value);
                _declaration.PersonInfo.SerialNum = value ?? string.Empty;
                ColorSerialNum = Brushes.White;
            }
        }

        /// <summary>
        /// As on the other tabs, _declaration switches to the loaded one first, so the setters
        /// write into it. The country name and the number mask are looked up again from the
        /// reference files.
        /// </summary>
        public void LoadToView(DeclarationClass declaration)
        {
            _declaration = declaration;
            var person = declaration.PersonInfo;
            SurName = person.SurName ?? string.Empty;
            Name = person.Name ?? string.Empty;
            Patronymic = person.Patronymic ?? string.Empty;
            INN = person.INN ?? string.Empty;
            Phone = person.Phone ?? string.Empty;
            BirthDate = person.BirthDate;
            CountryCode = person.CountryCodId ?? string.Empty;
            CountryName = string.IsNullOrWhiteSpace(CountryCode) ? string.Empty : new XmlDataLoader().FindOKSMFromXml(OKSMPath, CountryCode);
            DocType = person.DocType ?? string.Empty;
            // The saved kind keeps no mask, so it is found again by the kind's code.
            DocMask = DocType.Length < 2 ? string.Empty
                : new XmlDataLoader().LoadDULFromXML(DULResource).FirstOrDefault(x => x.StartsWith(DocType.Substring(0, 2) + " "))?.Split('$')[1] ?? string.Empty;
            SerialNum = person.SerialNum ?? string.Empty;
        }

        /// <summary>
        /// Returns the first error on the tab, or an empty string when there is none. An empty INN
        /// is allowed, but then the identity document is required, since the XML carries it
        /// instead.
        /// </summary>
        public string Validate()
        {
            var person = _declaration.PersonInfo;
            if (string.IsNullOrWhiteSpace(person.SurName))
                return "Не введена Фамилия налогоплательщика";
            if (string.IsNullOrWhiteSpace(person.Name))
                return "Не введено Имя налогоплательщика";
            switch (BasicChecks.CheckINN(person.INN, CheckInnTypeEnum.FInn))
            {
                case 4:
                    return "Длина ИНН должна быть равна 12 символам";
                case 5:
                case 7:
                    return "ИНН введен неверно";
            }
            if (string.IsNullOrWhiteSpace(person.INN))
            {
                if (person.DocType.Length < 2)
                    return "Если не указан ИНН, то необходимо выбрать вид документа, удостоверяющего личность";
                if (string.IsNullOrWhiteSpace(person.SerialNum))
                    return "Если не указан ИНН, то необходимо ввести серию и номер документа, удостоверяющего личность";
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns true when an error keeps the user on this tab; any exception counts as false.
        /// The message text picks the field to highlight, the document messages before the INN
        /// ones, since they mention the INN too.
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
                var error = new SolidColorBrush(Color.Parse("#ffcbc8"));
                if (result.Contains("Фамилия"))
                    ColorSurName = error;
                else if (result.Contains("Имя"))
                    ColorName = error;
                else if (result.Contains("вид документа"))
                    ColorDocType = error;
                else if (result.Contains("серию и номер"))
                    ColorSerialNum = error;
                else if (result.Contains("ИНН"))
                    ColorINN = error;
                e.Handled = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The country list leaves out the closing 999 entry, which is no citizenship. A cancelled
        /// dialog returns null and changes nothing.
        /// </summary>
        private async void SelectCountry()
        {
            var dialog = new OKSMDialogWindow();
            dialog.DataContext = new OKSMViewModel(new XmlDataLoader(), OKSMPath, dialog, XmlDataLoader.WhatDoWith999Type.Del);
            var result = await dialog.ShowDialog<string>(_windowService.GetMainWindow());
            if (result != null)
            {
                var parts = result.Split(' ', 2);
                CountryCode = parts[0];
                CountryName = parts.Length > 1 ? parts[1] : string.Empty;
            }
        }

        /// <summary>
        /// The dialog returns "Kod Name$Mask"; the series and number belong to the previous kind, so
        /// they are dropped when the kind changes, as on the XML tab.
        /// </summary>
        private async void SelectDocType()
        {
            var dialog = new DULDialogWindow();
            dialog.DataContext = new DULViewModel(new XmlDataLoader(), DULResource, dialog);
            var result = await dialog.ShowDialog<string>(_windowService.GetMainWindow());
            if (result != null)
            {
                var previous = DocType;
                DocType = result.Split('$')[0];
                DocMask = result.Split('$')[1];
                if (previous != DocType)
                    SerialNum = string.Empty;
            }
        }
    }
}

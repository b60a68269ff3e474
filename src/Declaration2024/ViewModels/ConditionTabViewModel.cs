/*
 * Backs the conditions tab of the declaration editor: filing mode, the representative's names and
 * document, inspection number, OKTMO, correction number, payer kind, and the switches that open
 * other tabs. Setters write their value straight into a declaration. The tab switches also enable
 * or disable a main window tab through HandleTabItem, which then recomputes the PayOut tab, and
 * most of them save through the main view model. LoadToView refills the tab with _isInLoad set.
 * ValidateAndHandle checks the fields when the tab selection changes, shows the message and marks
 * the field it names.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Threading;
using Declaration2024.Services;
using Declaration2024.Utilities;
using Declaration2024.ViewModels.DialogViewModels;
using Declaration2024.Views;
using Declaration2024.Views.Dialogs;
using ReactiveUI;
using System;
using System.IO;
using System.Reactive;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Declaration2024.ViewModels
{
    public class ConditionTabViewModel : ReactiveObject
    {
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly IService _service;
        private readonly IWindowService _windowService;
        private string _incpectionNumber;
        private ushort? _numberDeclVersion;
        /// <summary>
        /// True while LoadToView runs or while outside code sets IsInLoad. The switch setters read
        /// it to allow being turned off even when data exists.
        /// </summary>
        private bool _isInLoad;
        private bool _isFl;
        /// <summary>
        /// _isPersonally and _isPhysicalFace start true, so a new tab begins with personal filing
        /// and the income in RF switch on.
        /// </summary>
        private bool _isPersonally = true;
        private bool _isPhysicalFace = true;
        private bool _isForeignEnabled = true;
        private bool _isPhysicalFaceEnabled = true;
        private string _representativeName;
        private string _representativeSurName;
        private string _representativePatronymic;
        private string _representativeDoc;
        private int _selectedPayerSignIndex;
        /// <summary>
        /// Background brushes of the checked inputs. White is normal, ValidateAndHandle sets a
        /// light red one, and editing the field sets white again.
        /// </summary>
        private IBrush _colorOKTMO = Brushes.White;
        private IBrush _colorLastName = Brushes.White;
        private IBrush _colorFirstName = Brushes.White;
        private IBrush _colorPatronymic = Brushes.White;
        private IBrush _colorDocument = Brushes.White;
        private string _oktmo;


        private InputClasses.DeclarationClass _declaration;
        private bool _isForeignCurrency;
        private bool _isBusinessActivity;
        private bool _isReturnPayment;
        private bool _isXMLSprav;
        private string _currentDeclTypeText;
        public IBrush ColorDocument
        {
            get => _colorDocument;
            set => this.RaiseAndSetIfChanged(ref _colorDocument, value);
        }
        public IBrush ColorLastName
        {
            get => _colorLastName;
            set => this.RaiseAndSetIfChanged(ref _colorLastName, value);
        }
        public IBrush ColorFirstName
        {
            get => _colorFirstName;
            set => this.RaiseAndSetIfChanged(ref _colorFirstName, value);
        }
        public IBrush ColorPatronymic
        {
            get => _colorPatronymic;
            set => this.RaiseAndSetIfChanged(ref _colorPatronymic, value);
        }
        public IBrush ColorOKTMO
        {
            get => _colorOKTMO;
            set => this.RaiseAndSetIfChanged(ref _colorOKTMO, value);
        }
        public System.Windows.Input.ICommand CheckBoxCheckedCommand { get; }
        public System.Windows.Input.ICommand SelectInspectionNumberCommand { get; }
        /// <summary>
        /// _declaration is taken before SelectedPayerSignIndex is set, because that setter writes
        /// PersonKind into it. Index 4 stores FLProch.
        /// </summary>
        public ConditionTabViewModel(IService service, MainWindowViewModel mainWindowViewModel, IWindowService windowService)
        {
            _currentDeclTypeText = string.Empty;
            CurrentDeclTypeText = "Вы находитесь в режиме заполнения декларации 3-НДФЛ Резидента.";
            _mainWindowViewModel = mainWindowViewModel;
            _service = service;
            _declaration = _service.GetCurrentDeclarationClass();
            CheckBoxCheckedCommand = ReactiveCommand.Create(OnCheckBoxChecked);
            SelectInspectionNumberCommand = ReactiveCommand.Create(SelectInspection);
            _windowService = windowService;
            SelectedPayerSignIndex = 4;
            _incpectionNumber = string.Empty;
            _representativeName = string.Empty;
            _representativeSurName = string.Empty;
            _representativePatronymic = string.Empty;
            _representativeDoc = string.Empty;
            _oktmo = string.Empty;
        }
        public void LoadToView(InputClasses.DeclarationClass declarationClass)
        {
            // The declaration is taken first, so the setters below write into the one being loaded.
            _declaration = declarationClass;
            // Marks the load so the switch setters' guards accept false while it lasts.
            _isInLoad = true;
            // The ?? string.Empty guards matter here because OKTMO and IncpectionNumber pass their
            // value to Regex.Replace, which throws on null.
            OKTMO = declarationClass.PersonInfo.OKTMO ?? string.Empty;
            IsPersonally = declarationClass.DeclGrantingType == InputClasses.DeclGrantingTypeEnum.Personal;
            // A declaration that is not personal is shown as filed through a representative, and a
            // personal one is not: the radio group does not clear IsFl while the tab is not shown.
            IsFl = !IsPersonally;
            RepresentativeName = declarationClass.RepresentativeName ?? string.Empty;
            RepresentativeSurName = declarationClass.RepresentativeSurName ?? string.Empty;
            RepresentativePatronymic = declarationClass.RepresentativePatronymic ?? string.Empty;
            RepresentativeDoc = declarationClass.RepresentativeDoc ?? string.Empty;
            // IncpectionNumber, NumberDeclVersion and OKTMO store through the service's current
            // declaration, not through the _declaration assigned above.
            IncpectionNumber = declarationClass.InspectionNumber ?? string.Empty;
            NumberDeclVersion = declarationClass.NumberDeclVersion;
            // The inverse of SelectSignPayerToDeclaration. A PersonKind not listed here leaves the
            // index as it was.
            switch (declarationClass.PersonKind)
            {
                case InputClasses.PersKindEnum.Predp:
                    SelectedPayerSignIndex = 0;
                    break;
                case InputClasses.PersKindEnum.Fermer:
                    SelectedPayerSignIndex = 1;
                    break;
                case InputClasses.PersKindEnum.Notarius:
                    SelectedPayerSignIndex = 2;
                    break;
                case InputClasses.PersKindEnum.Advokat:
                    SelectedPayerSignIndex = 3;
                    break;
                case InputClasses.PersKindEnum.FLProch:
                    SelectedPayerSignIndex = 4;
                    break;
                case InputClasses.PersKindEnum.Arbitr:
                    SelectedPayerSignIndex = 5;
                    break;
            }

            

            _isInLoad = false;
            
        }
        public string CurrentDeclTypeText
        {
            get => _currentDeclTypeText;
            set => this.RaiseAndSetIfChanged(ref _currentDeclTypeText, value);
        }
        public bool IsReturnPayment
        {
            get => _isReturnPayment;
            set
            {
                // Each switch setter stores the field before calling HandleTabItem, so
                // Check_Payout_Enable reads the new value.
                this.RaiseAndSetIfChanged(ref _isReturnPayment, value);
                var mainWindow = _windowService.GetMainWindow();
                var tabItem = mainWindow.FindControl<TabItem>("TabItem_ReturnPayment")!;
                HandleTabItem(value, tabItem, mainWindow);
                _mainWindowViewModel.SaveContentSet(_declaration);
            }
        }
        public bool IsXMLSprav
        {
            get => _isXMLSprav;
            set
            {
                this.RaiseAndSetIfChanged(ref _isXMLSprav, value);
                var mainWindow = _windowService.GetMainWindow();
                var tabItem = mainWindow.FindControl<TabItem>("TabItem_XML")!;
                HandleTabItem(value, tabItem, mainWindow);
            }
        }
        /// <summary>
        /// Switching on is always accepted. Switching off is accepted only when BusinessQuantity is
        /// 0 or during a load. Otherwise the field keeps its value and a message dialog opens
        /// without being awaited, so the setter returns at once.
        /// </summary>
        public bool IsBusinessActivity
        {
            get => _isBusinessActivity;
            set
            {
                if (value || _declaration.Business.BusinessQuantity == 0 || _isInLoad)
                {
                    this.RaiseAndSetIfChanged(ref _isBusinessActivity, value);
                    var mainWindow = _windowService.GetMainWindow();
                    var tabItem = mainWindow.FindControl<TabItem>("TabItem_Enterprices")!;
                    HandleTabItem(value, tabItem, mainWindow);
                    _mainWindowViewModel.SaveContentSet(_declaration);
                }
                else
                {
                    var dialog = new ValidateDialogWindow
                    {
                        ValidationMessage = "Нельзя отключить, т.к. имеются внесенные данные о предпринимательской деятельности"
                    };
                    var mainWindow = _windowService.GetMainWindow();
                    dialog.ShowDialog(mainWindow!);
                }
            }
        }

        /// <summary>
        /// Does not raise a change to the view. It lets outside code mark a load in progress so the
        /// switch guards accept false.
        /// </summary>
        public bool IsInLoad { get => _isInLoad; set => _isInLoad = value; }

        public bool IsForeignEnabled { get => _isForeignEnabled; set => this.RaiseAndSetIfChanged(ref _isForeignEnabled, value); }

        /// <summary>
        /// Same guard as IsBusinessActivity, here keyed on CurrencyQuantity and the foreign income
        /// tab.
        /// </summary>
        public bool IsForeignCurrency
        {
            get => _isForeignCurrency;
            set
            {
                if (value || _declaration.CurrencyQuantity == 0 || _isInLoad)
                {
                    this.RaiseAndSetIfChanged(ref _isForeignCurrency, value);
                    var mainWindow = _windowService.GetMainWindow();
                    var tabItem = mainWindow.FindControl<TabItem>("TabItem_IncomeOut")!;
                    HandleTabItem(value, tabItem, mainWindow);
                    _mainWindowViewModel.SaveContentSet(_declaration);
                }
                else
                {
                    var dialog = new ValidateDialogWindow
                    {
                        ValidationMessage = "Нельзя отключить, т.к. имеются внесенные данные о доходах за пределами РФ"
                    };
                    var mainWindow = _windowService.GetMainWindow();
                    dialog.ShowDialog(mainWindow!);
                }
            }
        }
        public bool IsPhysicalFaceEnabled { get => _isPhysicalFaceEnabled; set => this.RaiseAndSetIfChanged(ref _isPhysicalFaceEnabled, value); }
        public bool IsPhysicalFace
        {
            get => _isPhysicalFace;
            set
            {
                // && binds before ||, so switching off passes when there are no sources and the
                // fixed payment is 0, or during a load. For example, 0 sources with a fixed
                // payment of 1500 is refused.
                if (value || (_declaration.SourseInfoQuantity == 0 && _declaration.FixedPaymentSum == 0M || _isInLoad))
                {
                    this.RaiseAndSetIfChanged(ref _isPhysicalFace, value);
                    var mainWindow = _windowService.GetMainWindow();
                    var tabItem = mainWindow.FindControl<TabItem>("TabItem_Income")!;
                    HandleTabItem(value, tabItem, mainWindow);
                    _mainWindowViewModel.SaveContentSet(_declaration);
                }
                else
                {
                    var dialog = new ValidateDialogWindow
                    {
                        ValidationMessage = "Нельзя отключить, т.к. имеются внесенные данные о доходах в РФ"
                    };
                    var mainWindow = _windowService.GetMainWindow();
                    dialog.ShowDialog(mainWindow!);
                }

            }
        }
        /// <summary>
        /// Each set writes the matching PersonKind, including the default 4 set in the constructor.
        /// </summary>
        public int SelectedPayerSignIndex
        {
            get => _selectedPayerSignIndex;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedPayerSignIndex, value);
                SelectSignPayerToDeclaration(value);
            }
        }
        /// <summary>
        /// Only true writes DeclGrantingType and false does nothing. IsPersonally and IsFl
        /// therefore act as a pair, and whichever is set true last decides the stored value.
        /// </summary>
        public bool IsPersonally
        {
            get => _isPersonally;
            set
            {
                this.RaiseAndSetIfChanged(ref _isPersonally, value);
                if (value)
                {
                    _declaration.DeclGrantingType = InputClasses.DeclGrantingTypeEnum.Personal;
                }
            }
        }
        public bool IsFl
        {
            get => _isFl;
            set
            {
                this.RaiseAndSetIfChanged(ref _isFl, value);
                if (value)
                {
                    _declaration.DeclGrantingType = InputClasses.DeclGrantingTypeEnum.TrustFace;
                }
            }
        }
        /// <summary>
        /// Each representative setter stores the text and resets its field's brush to white.
        /// RepresentativeName clears ColorFirstName and RepresentativeSurName clears ColorLastName.
        /// </summary>
        public string RepresentativeName
        {
            get => _representativeName;
            set
            {
                this.RaiseAndSetIfChanged(ref _representativeName, value);
                _declaration.RepresentativeName = value;
                ColorFirstName = Brushes.White;
            }
        }
        public string RepresentativeSurName
        {
            get => _representativeSurName;
            set
            {
                this.RaiseAndSetIfChanged(ref _representativeSurName, value);
                _declaration.RepresentativeSurName = value;
                ColorLastName = Brushes.White;
            }
        }
        public string RepresentativePatronymic
        {
            get => _representativePatronymic;
            set
            {
                this.RaiseAndSetIfChanged(ref _representativePatronymic, value);
                _declaration.RepresentativePatronymic = value;
                ColorPatronymic = Brushes.White;
            }
        }
        public string RepresentativeDoc
        {
            get => _representativeDoc;
            set
            {
                this.RaiseAndSetIfChanged(ref _representativeDoc, value);
                _declaration.RepresentativeDoc = value;
                ColorDocument = Brushes.White;
            }
        }
        /// <summary>
        /// Only digits are kept, both shown and stored; for example "77 01" becomes "7701".
        /// </summary>
        public string IncpectionNumber
        {
            get
            {
                return _incpectionNumber;
            }
            set
            {
                // The filtered text is what is stored and raised, so the view can show a shorter
                // string than was typed.
                this.RaiseAndSetIfChanged(ref _incpectionNumber, Regex.Replace(value, "[^0-9]", ""));
                _service.GetCurrentDeclarationClass()!.InspectionNumber = _incpectionNumber;
            }
        }

        /// <summary>
        /// The getter turns null into 0. The setter stores null as 0 and shows the bank tab's sum
        /// only for a version above 0, since a lifted comparison with null is false. For example, 0
        /// hides the sum and 2 shows it.
        /// </summary>
        public ushort? NumberDeclVersion
        {
            get
            {
                return _numberDeclVersion ?? (ushort)0;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _numberDeclVersion, value);
                _service.GetCurrentDeclarationClass()!.NumberDeclVersion = value.GetValueOrDefault();
                var bankTab = _windowService.GetBankTabViewModel();
                bankTab.VisibleSum = value > 0;
            }
        }
        /// <summary>
        /// Only digits are kept, as for the inspection number; setting a value also clears the red
        /// highlight.
        /// </summary>
        public string OKTMO
        {
            get
            {
                return _oktmo;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _oktmo, Regex.Replace(value, "[^0-9]", ""));
                _service.GetCurrentDeclarationClass()!.PersonInfo.OKTMO = _oktmo;
                ColorOKTMO = Brushes.White;
            }
        }

        /// <summary>
        /// Indexes outside 0 to 5 leave PersonKind unchanged.
        /// </summary>
        private void SelectSignPayerToDeclaration(int selectedIndex)
        {
            switch (selectedIndex)
            {
                case 0:
                    _declaration.PersonKind = InputClasses.PersKindEnum.Predp;
                    break;
                case 1:
                    _declaration.PersonKind = InputClasses.PersKindEnum.Fermer;
                    break;
                case 2:
                    _declaration.PersonKind = InputClasses.PersKindEnum.Notarius;
                    break;
                case 3:
                    _declaration.PersonKind = InputClasses.PersKindEnum.Advokat;
                    break;
                case 4:
                    _declaration.PersonKind = InputClasses.PersKindEnum.FLProch;
                    break;
                case 5:
                    _declaration.PersonKind = InputClasses.PersKindEnum.Arbitr;
                    break;
            }
        }
        /// <summary>
        /// Returns true when the validator gives a message and the user did not skip it. Then the
        /// tab is reselected, the event is marked handled, and the first field named in the
        /// message, checked in the order below, is marked. A null message or any exception returns
        /// false.
        /// </summary>
        public async Task<bool> ValidateAndHandle(object? sender, SelectionChangedEventArgs e)
        {
            try
            {
                string? validationMessage = WindowValidations.ValidateConditionTabFields(_declaration, IsPersonally);
                if (validationMessage != null)
                {
                    var dialog = new ValidateDialogWindow
                    {
                        ValidationMessage = validationMessage
                    };

                    var mainWindow = _windowService.GetMainWindow();
                    await dialog.ShowDialog(mainWindow!);

                    if (!dialog.IsSkipped)
                    {
                        TabItem tabItem = mainWindow!.FindControl<TabItem>("ConditionTab")!;
                        tabItem.IsSelected = true;
                        // A message about the inspection number opens the picker instead of
                        // marking a field.
                        if (validationMessage.Contains("номер инспекции"))
                        {
                            SelectInspection();
                        }
                        else if (validationMessage.Contains("ОКТМО"))
                        {
                            ColorOKTMO = new SolidColorBrush(Color.Parse("#ffcbc8"), 1);
                        }
                        else if (validationMessage.Contains("Фамилию"))
                        {
                            ColorLastName = new SolidColorBrush(Color.Parse("#ffcbc8"), 1);
                        }
                        else if (validationMessage.Contains("Имя"))
                        {
                            ColorFirstName = new SolidColorBrush(Color.Parse("#ffcbc8"), 1);
                        }
                        else if (validationMessage.Contains("Отчество"))
                        {
                            ColorPatronymic = new SolidColorBrush(Color.Parse("#ffcbc8"), 1);
                        }
                        else if (validationMessage.Contains("Документ"))
                        {
                            ColorDocument = new SolidColorBrush(Color.Parse("#ffcbc8"), 1);
                        }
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
        /// <summary>
        /// Run through CheckBoxCheckedCommand. It sets the main view model's IsTabItemEnabled.
        /// </summary>
        private void OnCheckBoxChecked()
        {
            _mainWindowViewModel.IsTabItemEnabled = true;
        }

        /// <summary>
        /// Lists inspections from xml/InspectionNumbers.xml under the application folder. The
        /// dialog gives a string, or null when closed without a choice. The text before the first
        /// whitespace becomes the number, so "7701 Inspection" gives "7701", and it then passes the
        /// digit filter.
        /// </summary>
        private async void SelectInspection()
        {
            var loader = new XmlDataLoader();
            var inspectionsDialogWindow = new InspectionsDialogWindow();
            inspectionsDialogWindow.DataContext = new InspectionDialogViewModel(loader,
                AppDomain.CurrentDomain.BaseDirectory + "xml/" + "InspectionNumbers.xml",
                inspectionsDialogWindow);
            var result = await inspectionsDialogWindow.ShowDialog<string>(_windowService.GetMainWindow());
            if (result != null)
            {
                IncpectionNumber = result.Split()[0];
            }
        }
        /// <summary>
        /// Decides the PayOut tab from the three income switches. For a Simple declaration any one
        /// of them enables it. For NextYear only business activity counts, and IsEnabled is set
        /// directly rather than through Enable and NoEnable. Other declaration types leave the tab
        /// unchanged.
        /// </summary>
        private void Check_Payout_Enable()
        {
            var mainWindow = _windowService.GetMainWindow();
            var tabItem = mainWindow.FindControl<TabItem>("TabItem_PayOut")!;
            
            var decl = _service.GetCurrentDeclarationClass()!;
            switch (decl.DeclType)
            {
                case InputClasses.TypeDeclEnum.Simple:

                    if (IsPhysicalFace || IsForeignCurrency || IsBusinessActivity)
                    {
                        mainWindow.Enable(tabItem);
                    }
                    else
                    {
                        mainWindow.NoEnable(tabItem);
                    }
                    break;
                case InputClasses.TypeDeclEnum.NextYear:
                    tabItem.IsEnabled = IsBusinessActivity;
                    break;
            }
        }
        /// <summary>
        /// Acts only when the tab's state differs from value, so repeated sets do no work and
        /// PayOut is recomputed only on a real change. For example, value true with the tab already
        /// enabled does nothing.
        /// </summary>
        private void HandleTabItem(bool value, TabItem tabItem, MainWindow mainWindow)
        {
            var isEnabled = tabItem.IsEnabled;
            if (value)
            {
                if (!isEnabled)
                {
                    mainWindow.Enable(tabItem);
                    Check_Payout_Enable();
                }
            }
            else
            {
                if (isEnabled)
                {
                    mainWindow.NoEnable(tabItem);
                    Check_Payout_Enable();
                }
            }
        }
    }
}

/*
 * Drives one form tab that gathers the data for a certificate and writes it out as XML. Each bound
 * property setter stores its value, mirrors it into the shared SpravXML object _sprav, and resets
 * that field's highlight brush to white. Along the way dates are cut to their day and null
 * numbers, plus some null strings, become 0 or "". Picking a certificate kind through SelectedType
 * rewrites labels and visibility flags and clears dependent groups of fields via the Clear
 * methods, which go through the same setters. OkCommand runs MakeXML, which checks fields with
 * Validate and ValidateFields, highlights the first failing field, and otherwise asks for a folder
 * and passes _sprav to ExportSprav.MakeXML.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Declaration2024.input_classes;
using Declaration2024.Services;
using Declaration2024.Views;
using Declaration2024.Views.Dialogs;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia.Platform.Storage;
using Declaration2024.ViewModels.DialogViewModels;
using MathFunc;

namespace Declaration2024.ViewModels
{
    /// <summary>
    /// Derives from ReactiveObject so that RaiseAndSetIfChanged in each setter notifies bound
    /// controls only when a value actually changes; code placed after that call in a setter still
    /// runs on every assignment.
    /// </summary>
    public class XmlTabModel : ReactiveObject
    {
        /// <summary>
        /// Lower and upper bounds that the date setters clamp to. maxDate ends at 23:59:59 so that any
        /// time on its last day still falls inside the range.
        /// </summary>
        DateTime minSpr = new DateTime(2024, 1, 1);
        DateTime minBirth = new DateTime(1900, 1, 1);
        DateTime minDoc = new DateTime(1990, 1, 1);
        DateTime maxDate = new(2028, 12, 31, 23, 59, 59);

        /// <summary>
        /// Index of the chosen certificate kind; it matches positions in ComboBoxTypeItems, and 0,
        /// the blank entry, means no kind is chosen.
        /// </summary>
        private int _selectedType;

        /// <summary>
        /// These start true to agree with the IsUL and IsSelf values given to _sprav in its
        /// initializer, since the setters are the only other place the two are kept in step.
        /// </summary>
        private bool _isUL = true;
        private bool _isSelf = true;
        private bool _isFullTime = true;

        private string _num;
        private DateTime _agrDate = new DateTime(2024, 1, 1);
        private decimal? _sum1;
        private decimal? _sum2;
        private bool _enabledAll;
        private bool _enabledIP;
        private bool _fullTimeVisible;
        private bool _sum2Visible;
        private bool _agrVisible;
        private bool _agrTypeVisible;

        private DateTime _dateSprav = new DateTime(2024, 1, 1);
        private DateTime _nPDateOfBirthday = new DateTime(1984, 1, 1);
        private DateTime _nPDateDoc = new DateTime(2010, 1, 1);
        /// <summary>
        /// True only while the matching document code is non-blank; the SerNumEnabled setters empty
        /// the series and number whenever they receive false.
        /// </summary>
        private bool _nPSerNumEnabled;
        private DateTime _clientDateOfBirthday = new DateTime(1984, 1, 1);
        private DateTime _clientDateDoc = new DateTime(2010, 1, 1);
        private bool _clientSerNumEnabled;

        private ushort? _numberCorr;
        private string _uLName;
        private string _soun;
        private string _nPWater;
        private string _clientWater;
        private string _isSelfText;
        private string _sum1Text;
        private string _typeName;
        private string _agrName;
        private ushort? _agrType;

        private string _inn;
        private string _kpp;

        /// <summary>
        /// Highlight brushes bound to input backgrounds: white is the normal state, Validate swaps
        /// in a tinted brush for the field named by the failing rule, and each field's setter puts
        /// white back once the user edits it.
        /// </summary>
        private IBrush _colorNum = Brushes.White;
        private IBrush _colorINN = Brushes.White;
        private IBrush _colorKPP = Brushes.White;

        private IBrush _colorNPINN = Brushes.White;

        private IBrush _colorNPSurName = Brushes.White;
        private IBrush _colorNPName = Brushes.White;
        private IBrush _colorNPSerNumDoc = Brushes.White;

        private IBrush _colorClientINN = Brushes.White;
        private IBrush _colorClientSurName = Brushes.White;
        private IBrush _colorClientName = Brushes.White;
        private IBrush _colorClientSerNumDoc = Brushes.White;

        private IBrush _colorDLSurName = Brushes.White;
        private IBrush _colorDLName = Brushes.White;

        private IBrush _colorSum1 = Brushes.White;
        private IBrush _colorSum2 = Brushes.White;

        private IBrush _colorAgrType = Brushes.White;
        private IBrush _colorAgrName = Brushes.White;

        private IBrush _colorULName = Brushes.White;

        private IBrush _colorIPSurName = Brushes.White;
        private IBrush _colorIPName = Brushes.White;
        
        /// <summary>
        /// Used only by the SelectedType setter, to prefill the inspection number and taxpayer data
        /// from the current declaration.
        /// </summary>
        private IService _service;
        private readonly IWindowService _windowService;
        private string? _iPName;
        private string? _iPSurName;
        private string? _iPPatronymic;
        private string? _dLName;
        private string? _dLSurName;
        private string? _dLPatronymic;
        private string? _nPName;
        private string? _nPSurName;
        private string? _nPPatronymic;
        private string? _nPINN;
        private string? _nPSerNumDoc;
        private string? _nPCodeDoc ;
        private string? _clientText;
        private string? _clientName;
        private string? _clientSurName;
        private string? _clientPatronymic;
        private string? _clientINN;
        private string? _clientSerNumDoc;
        private string? _clientCodeDoc ;
        /// <summary>
        /// Positions map to the SelectedType cases: 0 blank, 1 medical, 2 non-state pension
        /// contract, 3 education, 4 insurance contributions, 5 fitness services. Reordering this
        /// list changes which branch each entry triggers.
        /// </summary>
        public ObservableCollection<string> ComboBoxTypeItems { get; set; } = new()
        {
            "", "медицинские услуги", "взносов по договору НПО", "образовательные услуги", "страховых взносов", "физкультурно-оздоровительные услуги"
        };

        /// <summary>
        /// Export target that every setter writes into; MakeXML hands this same instance to
        /// ExportSprav, so the view model's fields and _sprav stay in step only through the
        /// setters.
        /// </summary>
        SpravXML _sprav = new SpravXML {IsUL = true, IsSelf = true};

        /// <summary>
        /// Both services are stored before SelectedType is assigned, because that setter's reset
        /// chain runs right away and its non-zero branch reads _service.
        /// </summary>
        public XmlTabModel(IWindowService windowService, IService service)
        {
            _service = service;
            _windowService = windowService;

            _typeName = "Справка о затратах на / об уплате";
            _sum1Text = "Сумма расходов";
            _isSelfText = "Налогоплательщик и получатель услуги являются одним лицом";
            // Running the setter with 0 takes case 0. That disables the form, sets the neutral
            // labels, and clears the provider, client, official, taxpayer and inspection fields
            // through their setters, so _sprav starts with empty values.
            SelectedType = 0;
            // These write backing fields directly, so they raise no notification and leave _sprav
            // as the reset chain above set it.
            _uLName = string.Empty;
            _inn = string.Empty;
            _kpp = string.Empty;
            _dLName = string.Empty;
            _dLSurName = string.Empty;
            _dLPatronymic = string.Empty;
            _iPName = string.Empty;
            _iPSurName = string.Empty;
            _iPPatronymic = string.Empty;
            OkCommand = ReactiveCommand.Create(MakeXML);
            OpenDULNP = ReactiveCommand.Create(SelectDULNP);
            OpenDULClient = ReactiveCommand.Create(SelectDULClient);
            SelectInspectionNumberCommand = ReactiveCommand.Create(SelectInspection);
        }

        public ICommand OkCommand { get; }

        public ICommand OpenDULNP { get; }
        public ICommand OpenDULClient { get; }
        public ICommand SelectInspectionNumberCommand { get; }

        /// <summary>
        /// Handler behind OkCommand. Export happens only when Validate returns true and the user
        /// picks a folder. Anything thrown on the way, including by the dialogs, the picker or the
        /// exporter, is caught below and shown in an error dialog.
        /// </summary>
        private async Task MakeXML()
        {
            try
            {
                if (await Validate())
                {
                    var mainWindow = _windowService.GetMainWindow();
                    // The picker returns a list. With AllowMultiple false at most one folder is
                    // expected, and a cancelled picker gives an empty list, which the check below
                    // turns into doing nothing.
                    var folders = await mainWindow.StorageProvider
                        .OpenFolderPickerAsync(new FolderPickerOpenOptions
                        {
                            Title = "Folder file"
                            ,  
                            AllowMultiple = false
                        });

                    // The folder path is passed with a trailing directory separator, e.g.
                    // /data/out becomes /data/out/ where the separator is '/', so the exporter
                    // receives a directory path ending in the separator.
                    if (folders != null && folders.Count > 0)
                        ExportSprav.MakeXML(this._sprav, folders[0].Path.LocalPath + System.IO.Path.DirectorySeparatorChar);
                }
                
            }
            catch (Exception e)
            {
                // The validation dialog is reused for errors: its message becomes the exception
                // text and its title "Ошибка".
                var dialog = new ValidateDialogWindow
                {
                    ValidationMessage = e.Message,
                    Title = "Ошибка"
                };
                // Looks up the dialog's button named "BT_Warning" and relabels it "Закрыть", so
                // this name has to match the dialog's markup.
                dialog.GetControl<Avalonia.Controls.Button>("BT_Warning").Content = "Закрыть";
                
                await dialog.ShowDialog(_windowService.GetMainWindow());
                
            }
        }

        /// <summary>
        /// Selecting a certificate kind resets most of the form and reconfigures it for that kind;
        /// _sprav.SelectedType is written last, after all clears have gone through.
        /// </summary>
        public int SelectedType
        {
            get => _selectedType;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedType, value);
                // For any real kind, a blank inspection number and blank taxpayer name and INN
                // fields are filled from the current declaration, while fields that already hold
                // text are kept. ClearOnChangeType, called next, does not touch Soun or the
                // taxpayer fields, so these values survive it.
                if (value != 0)
                {
                    if (string.IsNullOrWhiteSpace(Soun)) Soun = _service.GetCurrentDeclarationClass().InspectionNumber;
                    if (string.IsNullOrWhiteSpace(NPSurName)) NPSurName = _service.GetCurrentDeclarationClass().PersonInfo.SurName;
                    if (string.IsNullOrWhiteSpace(NPName)) NPName = _service.GetCurrentDeclarationClass().PersonInfo.Name;
                    if (string.IsNullOrWhiteSpace(NPPatronymic)) NPPatronymic = _service.GetCurrentDeclarationClass().PersonInfo.Patronymic;
                    if (string.IsNullOrWhiteSpace(NPINN)) NPINN = _service.GetCurrentDeclarationClass().PersonInfo.INN;
                }
                // Clears everything tied to the previous kind: sums, contract data, correction and
                // certificate numbers, provider, client and official data, and the certificate
                // date. It also sets IsSelf and IsFullTime back to true.
                ClearOnChangeType();
                switch (value)
                {
                    // The blank entry disables the form and, through ClearAll, also wipes the
                    // inspection number and taxpayer data that the other cases keep.
                    case 0:
                        EnabledAll = false;
                        TypeName = "Справка о затратах на / об уплате";
                        EnabledIP = false;
                        Sum1Text = "Сумма расходов";
                        Sum2Visible = false;
                        IsSelfText = "Налогоплательщик и получатель услуги являются одним лицом";
                        ClientText = "";
                        AgrVisible = false;
                        AgrTypeVisible = false;
                        FullTimeVisible = false;
                        ClearAll();
                        break;
                    // Medical services is the only kind that shows the second sum, and
                    // ValidateFields accepts it when either Sum1 or Sum2 is non-zero.
                    case 1:
                        EnabledAll = true;
                        TypeName = "Справка о затратах на";
                        EnabledIP = true;
                        Sum1Text = "Сумма расходов на оказанные медицинские услуги по коду услуги «1»";
                        Sum2Visible = true;
                        IsSelfText = "Налогоплательщик и пациент являются одним лицом";
                        AgrVisible = false;
                        AgrTypeVisible = false;
                        FullTimeVisible = false;
                        ClientText = "Данные ФЛ, которому оказаны медицинские услуги";
                        break;
                    case 2:
                        EnabledAll = true;
                        // Pension and insurance certificates (cases 2 and 4) force the provider to
                        // be a legal entity and keep EnabledIP false. The IsUL setter clears the
                        // provider fields again even if IsUL was already true.
                        IsUL = true;
                        TypeName = "Справка об уплате";
                        EnabledIP = false;
                        Sum1Text = "Сумма расходов на уплату пенсионных взносов";
                        Sum2Visible = false;
                        IsSelfText = "Налогоплательщик и лицо, в пользу которого заключен договор негосударственного пенсионного обеспечения, являются одним лицом";
                        AgrVisible = true;
                        AgrTypeVisible = false;
                        FullTimeVisible = false;
                        ClientText = "Данные ФЛ, в пользу которого заключен договор негосударственного пенсионного обеспечения";
                        break;
                    case 3:
                        EnabledAll = true;
                        TypeName = "Справка о затратах на";
                        EnabledIP = true;
                        Sum1Text = "Сумма расходов на оказанные образовательные услуги";
                        Sum2Visible = false;
                        IsSelfText = "Налогоплательщик и обучаемый являются одним лицом";
                        AgrVisible = false;
                        AgrTypeVisible = false;
                        // The full-time flag is shown only for education certificates.
                        FullTimeVisible = true;
                        ClientText = "Данные ФЛ, которому оказаны образовательные услуги";
                        break;
                    case 4:
                        EnabledAll = true;
                        IsUL = true;
                        TypeName = "Справка об уплате";
                        EnabledIP = false;
                        Sum1Text = "Сумма расходов на уплату страховых взносов";
                        IsSelfText = "Налогоплательщик и застрахованное физическое лицо являются одним лицом";
                        Sum2Visible = false;
                        AgrVisible = true;
                        // Insurance is the only kind that shows the contract type, which
                        // ValidateFields then requires to be at least 1.
                        AgrTypeVisible = true;
                        FullTimeVisible = false;
                        ClientText = "Данные застрахованного физического лица";
                        break;
                    case 5:
                        EnabledAll = true;
                        TypeName = "Справка о затратах на";
                        EnabledIP = true;
                        Sum1Text = "Сумма расходов на оказанные физкультурно-оздоровительные услуги";
                        Sum2Visible = false;
                        IsSelfText = "Налогоплательщик и клиент являются одним лицом";
                        AgrVisible = false;
                        AgrTypeVisible = false;
                        FullTimeVisible = false;
                        ClientText = "Данные ФЛ, которому оказаны физкультурно-оздоровительные услуги";
                        break;
                    // Reached only for indexes outside 0 to 5. Unlike case 0, it leaves EnabledIP
                    // and ClientText as they were and does not call ClearAll.
                    default:
                        EnabledAll = false;
                        TypeName = "Справка о затратах на / об уплате";
                        Sum1Text = "Сумма расходов";
                        Sum2Visible = false;
                        IsSelfText = "Налогоплательщик и получатель услуги являются одним лицом";
                        AgrVisible = false;
                        AgrTypeVisible = false;
                        FullTimeVisible = false;
                        break;
                }

                _sprav.SelectedType = value;
            }
        }

        /// <summary>
        /// Each Color property only stores a brush and notifies the view; the colours themselves
        /// are chosen by Validate and by the field setters further down.
        /// </summary>
        public IBrush ColorNum
        {
            get => _colorNum;
            set => this.RaiseAndSetIfChanged(ref _colorNum, value);
        }

        public IBrush ColorULName
        {
            get => _colorULName;
            set => this.RaiseAndSetIfChanged(ref _colorULName, value);
        }

        public IBrush ColorINN
        {
            get => _colorINN;
            set => this.RaiseAndSetIfChanged(ref _colorINN, value);
        }

        public IBrush ColorKPP
        {
            get => _colorKPP;
            set => this.RaiseAndSetIfChanged(ref _colorKPP, value);
        }
        
        public IBrush ColorIPSurName
        {
            get => _colorIPSurName;
            set => this.RaiseAndSetIfChanged(ref _colorIPSurName, value);
        }
        
        public IBrush ColorIPName
        {
            get => _colorIPName;
            set => this.RaiseAndSetIfChanged(ref _colorIPName, value);
        }
        
        public IBrush ColorClientSurName
        {
            get => _colorClientSurName;
            set => this.RaiseAndSetIfChanged(ref _colorClientSurName, value);
        }
        
        public IBrush ColorClientName
        {
            get => _colorClientName;
            set => this.RaiseAndSetIfChanged(ref _colorClientName, value);
        }
        
        public IBrush ColorDLSurName
        {
            get => _colorDLSurName;
            set => this.RaiseAndSetIfChanged(ref _colorDLSurName, value);
        }
        
        public IBrush ColorDLName
        {
            get => _colorDLName;
            set => this.RaiseAndSetIfChanged(ref _colorDLName, value);
        }
        
        public IBrush ColorNPSurName
        {
            get => _colorNPSurName;
            set => this.RaiseAndSetIfChanged(ref _colorNPSurName, value);
        }
        
        public IBrush ColorNPName
        {
            get => _colorNPName;
            set => this.RaiseAndSetIfChanged(ref _colorNPName, value);
        }

        public IBrush ColorNPINN
        {
            get => _colorNPINN;
            set => this.RaiseAndSetIfChanged(ref _colorNPINN, value);
        }
        public IBrush ColorNPSerNumDoc
        {
            get => _colorNPSerNumDoc;
            set => this.RaiseAndSetIfChanged(ref _colorNPSerNumDoc, value);
        }
        public IBrush ColorClientINN
        {
            get => _colorClientINN;
            set => this.RaiseAndSetIfChanged(ref _colorClientINN, value);
        }
        public IBrush ColorClientSerNumDoc
        {
            get => _colorClientSerNumDoc;
            set => this.RaiseAndSetIfChanged(ref _colorClientSerNumDoc, value);
        }

        public IBrush ColorSum1
        {
            get => _colorSum1;
            set => this.RaiseAndSetIfChanged(ref _colorSum1, value);
        }
        
        public IBrush ColorSum2
        {
            get => _colorSum2;
            set => this.RaiseAndSetIfChanged(ref _colorSum2, value);
        }
        
        public IBrush ColorAgrType
        {
            get => _colorAgrType;
            set => this.RaiseAndSetIfChanged(ref _colorAgrType, value);
        }
        
        public IBrush ColorAgrName
        {
            get => _colorAgrName;
            set => this.RaiseAndSetIfChanged(ref _colorAgrName, value);
        }
        public string? ClientText
        {
            get => _clientText;
            set => this.RaiseAndSetIfChanged(ref _clientText, value);
        }
        

        public string? TypeName
        {
            get => _typeName;
            set => this.RaiseAndSetIfChanged(ref _typeName, value);
        }

        public string? IsSelfText
        {
            get => _isSelfText;
            set => this.RaiseAndSetIfChanged(ref _isSelfText, value);
        }

        public string? Sum1Text
        {
            get => _sum1Text;
            set => this.RaiseAndSetIfChanged(ref _sum1Text, value);
        }

        /// <summary>
        /// Unlike most fields, Soun has no highlight brush, because Validate reacts to a missing
        /// inspection number by opening the inspection picker instead.
        /// </summary>
        public string Soun
        {
            get => _soun;
            set
            {
                this.RaiseAndSetIfChanged(ref _soun, value);
                _sprav.Soun = value;
            }
        }

        /// <summary>
        /// Each edit copies the name into _sprav and removes any highlight that Validate may have
        /// put on this field.
        /// </summary>
        public string? ULName
        {
            get => _uLName;
            set
            {
                this.RaiseAndSetIfChanged(ref _uLName, value);
                _sprav.ULName = value;
                ColorULName = Brushes.White;
            }
        }

        public string? IPName
        {
            get => _iPName;
            set
            {
                this.RaiseAndSetIfChanged(ref _iPName, value);
                _sprav.IPName = value;
                ColorIPName = Brushes.White;
            }
        }

        public string? IPSurName
        {
            get => _iPSurName;
            set
            {
                this.RaiseAndSetIfChanged(ref _iPSurName, value);
                _sprav.IPSurName = value;
                ColorIPSurName = Brushes.White;
            }
        }

        /// <summary>
        /// The patronymic fields have no highlight brush because ValidateFields never requires
        /// them.
        /// </summary>
        public string? IPPatronymic
        {
            get => _iPPatronymic;
            set
            {
                this.RaiseAndSetIfChanged(ref _iPPatronymic, value);
                _sprav.IPPatronymic = value;
            }
        }

        public string? DLName
        {
            get => _dLName;
            set
            {
                this.RaiseAndSetIfChanged(ref _dLName, value);
                _sprav.DLName = value;
                ColorDLName = Brushes.White;
            }
        }

        public string? DLSurName
        {
            get => _dLSurName;
            set
            {
                this.RaiseAndSetIfChanged(ref _dLSurName, value);
                _sprav.DLSurName = value;
                ColorDLSurName = Brushes.White;
            }
        }

        public string? DLPatronymic
        {
            get => _dLPatronymic;
            set
            {
                this.RaiseAndSetIfChanged(ref _dLPatronymic, value);
                _sprav.DLPatronymic = value;
            }
        }

        /// <summary>
        /// Clamped to the range 2024-01-01 through maxDate before storing; for example 2023-06-15
        /// becomes 2024-01-01, and 2030-02-01 becomes 2028-12-31 23:59:59.
        /// </summary>
        public DateTime DateSprav
        {
            get => _dateSprav;
            set
            {
                if (value > maxDate) value = maxDate;
                if (value < minSpr) value = minSpr;
                this.RaiseAndSetIfChanged(ref _dateSprav, value);
                // Only the day part goes to _sprav, so the 23:59:59 of a clamped maxDate is
                // dropped there.
                _sprav.DateSprav = value.Date;
            }
        }

        public string? NPName
        {
            get => _nPName;
            set
            {
                this.RaiseAndSetIfChanged(ref _nPName, value);
                _sprav.NP.Name = value;
                ColorNPName = Brushes.White;
            }
        }

        public string? NPSurName
        {
            get => _nPSurName;
            set
            {
                this.RaiseAndSetIfChanged(ref _nPSurName, value);
                _sprav.NP.SurName = value;
                ColorNPSurName = Brushes.White;
            }
        }

        public string? NPPatronymic
        {
            get => _nPPatronymic;
            set
            {
                this.RaiseAndSetIfChanged(ref _nPPatronymic, value);
                _sprav.NP.Patronymic = value;
            }
        }

        public string? NPINN
        {
            get => _nPINN;
            set
            {
                this.RaiseAndSetIfChanged(ref _nPINN, value);
                _sprav.NP.INN = value;
                ColorNPINN = Brushes.White;
            }
        }

        /// <summary>
        /// Birth dates are clamped to the range from 1900-01-01 to maxDate. For example, 1899-12-31 is
        /// stored as 1900-01-01.
        /// </summary>
        public DateTime NPDateOfBirthday
        {
            get => _nPDateOfBirthday;
            set
            {
                if (value > maxDate) value = maxDate;
                if (value < minBirth) value = minBirth;
                this.RaiseAndSetIfChanged(ref _nPDateOfBirthday, value);
                _sprav.NP.DateOfBirthday = value.Date;
            }
        }

        /// <summary>
        /// Document dates are clamped to the range from 1990-01-01 to maxDate.
        /// </summary>
        public DateTime NPDateDoc
        {
            get => _nPDateDoc;
            set
            {
                if (value > maxDate) value = maxDate;
                if (value < minDoc ) value = minDoc ;
                this.RaiseAndSetIfChanged(ref _nPDateDoc, value);
                _sprav.NP.DateDoc = value.Date;
            }
        }

        /// <summary>
        /// Emptied by NPSerNumEnabled whenever the document code becomes blank, and by SelectDULNP
        /// when the code changes.
        /// </summary>
        public string? NPSerNumDoc
        {
            get => _nPSerNumDoc;
            set
            {
                this.RaiseAndSetIfChanged(ref _nPSerNumDoc, value);
                _sprav.NP.SerNumDoc = value;
                ColorNPSerNumDoc = Brushes.White;
            }
        }

        /// <summary>
        /// Setting a code enables or disables the series and number input; a blank or null code
        /// disables it and thereby also empties NPSerNumDoc.
        /// </summary>
        public string? NPCodeDoc 
        {
            get => _nPCodeDoc;
            set
            {
                this.RaiseAndSetIfChanged(ref _nPCodeDoc, value);
                _sprav.NP.CodeDoc = value;
                NPSerNumEnabled = !string.IsNullOrWhiteSpace(value);
            }
        }

        /// <summary>
        /// The clearing runs on every assignment of false, even when the flag was already false,
        /// because it follows RaiseAndSetIfChanged unconditionally.
        /// </summary>
        public bool NPSerNumEnabled
        {
            get => _nPSerNumEnabled;
            set
            {
                this.RaiseAndSetIfChanged(ref _nPSerNumEnabled, value);
                if (!value) NPSerNumDoc = string.Empty;
            }
        }

        public bool ClientSerNumEnabled
        {
            get => _clientSerNumEnabled;
            set
            {
                this.RaiseAndSetIfChanged(ref _clientSerNumEnabled, value);
                if (!value) ClientSerNumDoc = string.Empty;
            }
        }

        /// <summary>
        /// NPWater is held for the view only; unlike the other taxpayer fields it is not copied
        /// into _sprav.
        /// </summary>
        public string? NPWater
        {
            get => _nPWater;
            set
            {
                SetNPDocWater(value);
                this.RaiseAndSetIfChanged(ref _nPWater, value);
                
            }
        }

        public string? ClientWater
        {
            get => _clientWater;
            set
            {
                SetClientDocWater(value);
                this.RaiseAndSetIfChanged(ref _clientWater, value);
            }
        }

        public string? ClientName
        {
            get => _clientName;
            set
            {
                this.RaiseAndSetIfChanged(ref _clientName, value);
                _sprav.Client.Name = value;
                ColorClientName = Brushes.White;
            }
        }

        public string? ClientSurName
        {
            get => _clientSurName;
            set
            {
                this.RaiseAndSetIfChanged(ref _clientSurName, value);
                _sprav.Client.SurName =value;
                ColorClientSurName = Brushes.White;
            }
        }

        public string? ClientPatronymic
        {
            get => _clientPatronymic;

            set
            {
                this.RaiseAndSetIfChanged(ref _clientPatronymic, value);
                _sprav.Client.Patronymic = value;
            }
        }

        public string? ClientINN
        {
            get => _clientINN;
            set
            {
                this.RaiseAndSetIfChanged(ref _clientINN, value);
                _sprav.Client.INN = value;
                ColorClientINN = Brushes.White;
            }
        }

        /// <summary>
        /// Same clamping as NPDateOfBirthday: 1900-01-01 up to maxDate, with only the date part
        /// stored in _sprav.
        /// </summary>
        public DateTime ClientDateOfBirthday
        {
            get => _clientDateOfBirthday;
            set
            {
                if (value > maxDate) value = maxDate;
                if (value < minBirth) value = minBirth;
                this.RaiseAndSetIfChanged(ref _clientDateOfBirthday, value);
                _sprav.Client.DateOfBirthday = value.Date;
            }
        }

        /// <summary>
        /// Same clamping as NPDateDoc, 1990-01-01 up to maxDate; e.g. 1985-03-10 is stored as
        /// 1990-01-01.
        /// </summary>
        public DateTime ClientDateDoc
        {
            get => _clientDateDoc;
            set
            {
                if (value > maxDate) value = maxDate;
                if (value < minDoc) value = minDoc;
                this.RaiseAndSetIfChanged(ref _clientDateDoc, value);
                _sprav.Client.DateDoc = value.Date;

            }
        }

        public string? ClientSerNumDoc
        {
            get => _clientSerNumDoc;
            set
            {
                this.RaiseAndSetIfChanged(ref _clientSerNumDoc, value);
                _sprav.Client.SerNumDoc = value;
                ColorClientSerNumDoc = Brushes.White;
            }
        }

        public string? ClientCodeDoc
        {
            get => _clientCodeDoc;
            set
            {
                this.RaiseAndSetIfChanged(ref _clientCodeDoc, value);
                _sprav.Client.CodeDoc = value;
                ClientSerNumEnabled = !string.IsNullOrWhiteSpace(value);
            }
        }

        /// <summary>
        /// The getter turns null into 0 for readers, while the backing field keeps null, so setting
        /// null and setting 0 count as different values. _sprav always receives a number, 0 for
        /// null.
        /// </summary>
        public ushort? NumberCorr
        {
            get => _numberCorr ?? 0;
            set
            {
                this.RaiseAndSetIfChanged(ref _numberCorr, value);
                _sprav.NumberCorr = value ?? 0;
            }
        }

        public string? INN
        {
            get => _inn;
            set
            {
                this.RaiseAndSetIfChanged(ref _inn, value);
                _sprav.INN = value;
                ColorINN = Brushes.White;
            }
        }

        public string? KPP
        {
            get => _kpp;
            set
            {
                this.RaiseAndSetIfChanged(ref _kpp, value);
                _sprav.KPP = value;
                ColorKPP = Brushes.White;
            }
        }

        /// <summary>
        /// ClearOnChangeType sets this to null. _sprav then gets an empty string, and
        /// ValidateFields, which checks the property, reports the missing number.
        /// </summary>
        public string Num
        {
            get => _num;
            set
            {
                this.RaiseAndSetIfChanged(ref _num, value);
                _sprav.Num = value ?? "";
                ColorNum = Brushes.White;
            }
        }

        /// <summary>
        /// Contract dates share the document lower bound of 1990-01-01 and the common maxDate upper
        /// bound.
        /// </summary>
        public DateTime AgrDate
        {
            get => _agrDate;
            set
            {
                if (value > maxDate) value = maxDate;
                if (value < minDoc) value = minDoc;
                this.RaiseAndSetIfChanged(ref _agrDate, value);
                _sprav.AgrDate = value.Date;
            }
        }

        /// <summary>
        /// As with NumberCorr, null reads back as 0. ValidateFields relies on that: a null type
        /// compares as 0 and fails the check for at least 1.
        /// </summary>
        public ushort? AgrType
        {
            get => _agrType ?? 0;
            set
            {
                this.RaiseAndSetIfChanged(ref _agrType, value);
                _sprav.AgrType = value ?? 0;
                ColorAgrType = Brushes.White;
            }
        }

        public string AgrName
        {
            get => _agrName;
            set
            {
                this.RaiseAndSetIfChanged(ref _agrName, value);
                _sprav.AgrName = value ?? "";
                ColorAgrName = Brushes.White;
            }
        }

        /// <summary>
        /// Disabling the whole form also disables the taxpayer series and number field, which
        /// empties it through the NPSerNumEnabled setter.
        /// </summary>
        public bool EnabledAll
        {
            get => _enabledAll;
            set
            {
                this.RaiseAndSetIfChanged(ref _enabledAll, value);
                if (!value) NPSerNumEnabled = false;
            }
        }

        public bool EnabledIP
        {
            get => _enabledIP;
            set => this.RaiseAndSetIfChanged(ref _enabledIP, value);
        }
        
        /// <summary>
        /// Switching between legal entity and individual entrepreneur clears all provider fields.
        /// Because ClearProv is called unconditionally, assigning the same value clears them too.
        /// </summary>
        public bool IsUL
        {
            get => _isUL;
            set
            {
                this.RaiseAndSetIfChanged(ref _isUL, value);
                _sprav.IsUL = value;
                ClearProv();
            }
        }

        public bool IsFullTime
        {
            get => _isFullTime;
            set
            {
                this.RaiseAndSetIfChanged(ref _isFullTime, value);
                _sprav.IsFullTime = value;
            }
        }

        /// <summary>
        /// Turning IsSelf on wipes the separate client data; turning it off leaves the client
        /// fields as they are.
        /// </summary>
        public bool IsSelf
        {
            get => _isSelf;
            set
            {
                this.RaiseAndSetIfChanged(ref _isSelf, value);
                _sprav.IsSelf = value;
                if (value) ClearClient();
            }
        }

        public bool Sum2Visible
        {
            get => _sum2Visible;
            set => this.RaiseAndSetIfChanged(ref _sum2Visible, value);
        }

        public bool AgrVisible
        {
            get => _agrVisible;
            set => this.RaiseAndSetIfChanged(ref _agrVisible, value);
        }
        
        public bool AgrTypeVisible
        {
            get => _agrTypeVisible;
            set => this.RaiseAndSetIfChanged(ref _agrTypeVisible, value);
        }
        
        public bool FullTimeVisible
        {
            get => _fullTimeVisible;
            set => this.RaiseAndSetIfChanged(ref _fullTimeVisible, value);
        }
        /// <summary>
        /// Editing either sum resets both sum brushes, because a sum error in Validate highlights
        /// both fields together. Null goes to _sprav as 0, which ValidateFields treats as not
        /// entered.
        /// </summary>
        public decimal? Sum1
        {
            get => _sum1;
            set
            {
                this.RaiseAndSetIfChanged(ref _sum1, value);
                _sprav.Sum1 = value ?? 0;
                ColorSum1 = Brushes.White;
                ColorSum2 = Brushes.White;
            }
        }

        public decimal? Sum2
        {
            get => _sum2;
            set
            {
                this.RaiseAndSetIfChanged(ref _sum2, value);
                _sprav.Sum2 = value ?? 0;
                ColorSum1 = Brushes.White;
                ColorSum2 = Brushes.White;
            }
        }

        private void SetNPDocWater(string val)
        {
        }
        private void SetClientDocWater(string val)
        {
        }
        /// <summary>
        /// Opens the identity document list loaded from the embedded resource named below and
        /// applies the choice to the taxpayer fields. The dialog's string result is split on '$':
        /// the first two characters of the first part become the code, and the second part goes to
        /// NPWater. So "AB…$text" gives "AB" and "text". The result needs a '$' and at least two
        /// characters before it, or the indexing or Substring throws.
        /// </summary>
        private async void SelectDULNP ()// Отрывает окно выбора документа и добавляет на вкладку выбранное
        {
            // Remembered so the series and number are emptied only when the code actually changes;
            // a cancelled dialog returns null and changes nothing.
            var previousCode = NPCodeDoc;

            var loader = new XmlDataLoader();
            var dialog = new DULDialogWindow ();
             dialog.DataContext = new DULViewModel(loader, "Declaration2024.Res.SpDUL.xml", dialog);
            var result = await dialog.ShowDialog<string>(_windowService.GetMainWindow());
 
            if (result != null)
            {
                // Setting NPCodeDoc also enables the series and number input through that
                // property's setter.
                NPCodeDoc = result.Split('$')[0].Substring(0, 2);
                NPWater = result.Split('$')[1];
                ColorNPINN = Brushes.White;
            }
            
            // Keeps a series and number typed for one document type from carrying over to a
            // different type; an unchanged code keeps the existing entry.
            if (previousCode != NPCodeDoc) NPSerNumDoc = string.Empty;
        }

        /// <summary>
        /// Same flow as SelectDULNP, applied to the client fields, with the same '$' format and
        /// length rules for the result.
        /// </summary>
        private async void SelectDULClient ()// Отрывает окно выбора документа и добавляет на вкладку выбранное
        {
            var previousCode = ClientCodeDoc;

            var loader = new XmlDataLoader();
            var dialog = new DULDialogWindow ();

             dialog.DataContext = new DULViewModel(loader, "Declaration2024.Res.SpDUL.xml", dialog);
            var result = await dialog.ShowDialog<string>(_windowService.GetMainWindow());
            
            if (result != null)
            {
                ClientCodeDoc = result.Split('$')[0].Substring(0, 2);
                ClientWater = result.Split('$')[1];
                ColorClientINN = Brushes.White;
            }

            if (previousCode != ClientCodeDoc) ClientSerNumDoc = string.Empty;
        }


        /// <summary>
        /// Resets the fields that depend on the certificate kind and leaves Soun and the taxpayer
        /// fields alone, which is what lets the prefill in SelectedType survive. Setting IsSelf to
        /// true already triggers ClearClient, so the explicit ClearClient call below repeats that
        /// clearing.
        /// </summary>
        private void ClearOnChangeType()
        {
            IsSelf = true;
            IsFullTime = true;
            Sum1 = null;
            Sum2 = null;
            AgrDate = new DateTime(2024, 1, 1);
            AgrName = null;
            AgrType = null;
            AgrTypeVisible = false;
            AgrVisible = false;
            NumberCorr = null;
            Num = null;
            
            ClearProv();
            ClearClient();
    
            DLName = string.Empty;
            DLSurName = string.Empty;
            DLPatronymic = string.Empty;
            DateSprav = new DateTime(2024, 1, 1);
        }


        /// <summary>
        /// Used only by case 0. It clears the inspection number and, through ClearNP, the taxpayer
        /// data and then the provider fields.
        /// </summary>
        private void ClearAll()
        {
            Soun = string.Empty;
            ClearNP();
        }

        /// <summary>
        /// Clears both the legal-entity and the entrepreneur provider fields, so whichever of the
        /// two is shown starts blank.
        /// </summary>
        private void ClearProv()
        {
            INN = string.Empty;
            KPP = string.Empty;
            ULName = string.Empty;
            IPPatronymic = string.Empty;
            IPName = string.Empty;
            IPSurName = string.Empty;
        }

        private void ClearNP()
        {
            // Clearing the code first disables the series and number input, which empties
            // NPSerNumDoc without a separate assignment.
            NPCodeDoc = string.Empty;
            NPDateDoc = new DateTime(2010, 1, 1);
            NPDateOfBirthday = new DateTime(1984, 1, 1);
            NPINN = string.Empty;
            NPName = string.Empty;
            NPPatronymic = string.Empty;
            NPSurName = string.Empty;
            NPWater = string.Empty;
            // IsUL = true also runs ClearProv, so clearing the taxpayer resets the provider to a
            // blank legal entity.
            IsUL = true;
        }

        /// <summary>
        /// Clearing ClientCodeDoc also empties ClientSerNumDoc through ClientSerNumEnabled; the
        /// dates go back to the same defaults the fields start with.
        /// </summary>
        private void ClearClient()
        {
            ClientCodeDoc = string.Empty;
            ClientDateDoc = new DateTime(2010, 1, 1);
            ClientDateOfBirthday = new DateTime(1984, 1, 1);
            ClientINN = string.Empty;
            ClientName = string.Empty;
            ClientPatronymic = string.Empty;
            ClientSurName = string.Empty;
            ClientWater = string.Empty;
        }
        
        /// <summary>
        /// вызывает диалоговое окно выбора номера инспекции
        /// </summary>
        private async void SelectInspection() // По команде, вызывает диалоговое окно выбора номера инспекции
        {
            // Opens the inspection list from "xml/InspectionNumbers.xml" under the application's
            // base directory. The first whitespace-separated token of the chosen line is kept as
            // Soun; e.g. a result "1234 Some name" gives "1234". A cancelled dialog returns null
            // and changes nothing.
            var loader = new XmlDataLoader();
            var dialog = new InspectionsDialogWindow();
            dialog.DataContext = new InspectionDialogViewModel(loader, AppDomain.CurrentDomain.BaseDirectory + "xml/InspectionNumbers.xml", dialog);
            var result = await dialog.ShowDialog<string>(_windowService.GetMainWindow());
            if (result != null)
            {
                Soun =  result.Split()[0];
                _sprav.Soun = Soun;
            }
            
        }
       
        /// <summary>
        /// Checks rules in a fixed order and returns the first failing message, or null when all
        /// pass. Validate later matches parts of these texts to pick the field to highlight, so
        /// changing a message can change which field is coloured.
        /// </summary>
        private string? ValidateFields()
        {
            if (string.IsNullOrWhiteSpace(Soun))
                return "Не введен Номер инспекции";
            if (string.IsNullOrWhiteSpace(Num))
                return "Не введен Номер справки";

            // CheckINN results are mapped by code: 1 to a missing INN, 3 to a length other than
            // 10, 4 to a length other than 12, and 5 to an invalid number. Codes with no case in a
            // given switch let validation continue.
            var innCheck = 0;

            if (IsUL)
            {
                if (string.IsNullOrWhiteSpace(ULName))
                    return "Не введено Наименование ЮЛ";
                // A legal-entity provider is checked as the 10-character INN kind; an
                // entrepreneur, below, as the 12-character kind.
                innCheck = BasicChecks.CheckINN(INN, CheckInnTypeEnum.UInn);
                switch (innCheck)
                {
                    case 1:
                        return "Введите ИНН";
                    case 3:
                        return "Длина ИНН должна быть равна 10 символам";
                    case 5:
                         return "ИНН введен неверно";                       
                }
                if (string.IsNullOrWhiteSpace(KPP))
                    return "Вы не заполнили КПП";
                // Only a length below 9 is rejected here; "12345678" fails, while longer values
                // are not stopped by this rule.
                if (KPP.Length<9)
                    return "Длина КПП должна быть равна 9 символам";
            }
            else
            {
                if (string.IsNullOrWhiteSpace(IPSurName))
                    return "Не введена Фамилия ИП";
                if (string.IsNullOrWhiteSpace(IPName))
                    return "Не введено Имя ИП";
                
                innCheck = BasicChecks.CheckINN(INN, CheckInnTypeEnum.FInn);
                switch (innCheck)
                {
                    case 1:
                        return "Введите ИНН ИП";
                    case 4:
                        return "Длина ИНН ИП должна быть равна 12 символам";
                    case 5:
                        return "ИНН ИП введен неверно";
                }
                
                
            }

            if (string.IsNullOrWhiteSpace(NPSurName))
                return "Не введена Фамилия налогоплательщика";
            if (string.IsNullOrWhiteSpace(NPName))
                return "Не введено Имя налогоплательщика";
            // There is no case for code 1 here, so a blank taxpayer INN passes this switch and is
            // caught by the next rule, which then demands an identity document code.
            innCheck = BasicChecks.CheckINN(NPINN, CheckInnTypeEnum.FInn);
            switch (innCheck)
            {
                case 4:
                    return "Длина ИНН налогоплательщика должна быть равна 12 символам";
                case 5:
                    return "ИНН налогоплательщика введен неверно";
            }
            // At least one of INN and document code must be present, and a document code in turn
            // requires the series and number.
            if (string.IsNullOrWhiteSpace(NPINN) && string.IsNullOrWhiteSpace(NPCodeDoc))
                return
                    "Если не указан ИНН налогоплательщика, то необходимо ввести сведения о документе, удостоверяющем личность";
            if (!string.IsNullOrWhiteSpace(NPCodeDoc) && string.IsNullOrWhiteSpace(NPSerNumDoc))
                return "Если указан код документа налогоплательщика, то необходимо ввести и его Серию и Номер";
            // Sums are read from _sprav, where a null entry is stored as 0, so an empty box and an
            // explicit 0 both fail.
            switch (SelectedType)
            {
                case 1:
                    // Either medical sum alone is enough; for example Sum1 0 and Sum2 500 passes.
                    if (_sprav.Sum1 == 0 && _sprav.Sum2 == 0)
                        return "Не введена сумма расходов на медицинские услуги ни по одному из видов";
                    break;
                case 2:
                    if (string.IsNullOrWhiteSpace(AgrName))
                        return "Не введен Номер договора";
                    if (_sprav.Sum1 == 0)
                        return "Не введена сумма пенсионных взносов";
                    break;
                case 3:
                    if (_sprav.Sum1 == 0)
                        return "Не введена сумма расходов на образовательные услуги";
                    break;
                case 4:
                    if (string.IsNullOrWhiteSpace(AgrName))
                        return "Не введен Номер договора";
                    if (AgrType < 1)
                        return "Не выбран Тип договора";
                    if (_sprav.Sum1 == 0)
                        return "Не введена сумма страховых взносов";
                    break;
                case 5:
                    if (_sprav.Sum1 == 0)
                        return "Не введена сумма расходов на физкультурно-оздоровительные услуги";
                    break;
            }

            if (string.IsNullOrWhiteSpace(DLSurName))
                return "Не введена Фамилия должностного лица";
            if (string.IsNullOrWhiteSpace(DLName))
                return "Не введено Имя должностного лица";
            // Client data is required only when the taxpayer and the recipient differ, and it
            // follows the same INN-or-document rule as the taxpayer.
            if (!IsSelf)
            {
                if (string.IsNullOrWhiteSpace(ClientSurName))
                    return "Не введена Фамилия лица, в чью пользу произведена оплата услуг";
                if (string.IsNullOrWhiteSpace(ClientName))
                    return "Не введено Имя лица, в чью пользу произведена оплата услуг";
                innCheck = BasicChecks.CheckINN(ClientINN, CheckInnTypeEnum.FInn);
                switch (innCheck)
                {
                    case 4:
                        return "Длина ИНН ФЛ должна быть равна 12 символам";
                    case 5:
                        return "ИНН ФЛ введен неверно";
                }
                if (string.IsNullOrWhiteSpace(ClientINN) && string.IsNullOrWhiteSpace(ClientCodeDoc))
                    return
                        "Если не указан ИНН ФЛ, то необходимо ввести сведения о документе, удостоверяющем личность";
                if (!string.IsNullOrWhiteSpace(ClientCodeDoc) && string.IsNullOrWhiteSpace(ClientSerNumDoc))
                    return "Если указан код документа, то необходимо ввести и его Серию и Номер";
            }

            return null;
        }

        /// <summary>
        /// Returns true when ValidateFields finds nothing or when the user skips the dialog.
        /// Otherwise it highlights the field named by the message and returns false, so MakeXML
        /// stops.
        /// </summary>
        private async Task<bool> Validate()
        {
            var validationMessage = ValidateFields();
            
            if (validationMessage != null)
            {
                var dialog = new ValidateDialogWindow
                {
                    ValidationMessage = validationMessage
                };
                await dialog.ShowDialog(_windowService.GetMainWindow());
                // When the dialog is skipped, the method falls through to return true, so MakeXML
                // goes on to the folder picker despite the reported message.
                if (!dialog.IsSkipped)
                {
                    // The chain tests fragments of the message, so order matters. The specific
                    // "ИНН налогоплательщика" and "ИНН ФЛ" come before the bare "ИНН", which would
                    // otherwise catch them and colour the provider INN. A missing inspection
                    // number opens the picker instead of colouring a field.
                    if (validationMessage.Contains("Не введен Номер инспекции"))
                    {
                        // SelectInspection is async void, so this call returns at its first await,
                        // and Validate returns false while the picker is still open.
                        SelectInspection();
                    }
                    else if (validationMessage.Contains("Не введен Номер справки"))
                        ColorNum = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if (validationMessage.Contains("Не введено Наименование ЮЛ"))
                        ColorULName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if (validationMessage.Contains("ИНН налогоплательщика"))
                        ColorNPINN = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if (validationMessage.Contains("ИНН ФЛ"))
                        ColorClientINN = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if (validationMessage.Contains("ИНН"))
                        ColorINN = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if (validationMessage.Contains("КПП"))
                        ColorKPP = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if (validationMessage.Contains("сумма"))
                    {
                        // Any sum message colours both sum fields, since the medical rule covers
                        // Sum1 and Sum2 together.
                        ColorSum1 = new SolidColorBrush(Color.Parse("#ffcbc8"));
                        ColorSum2 = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("Номер договора"))
                        ColorAgrName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if (validationMessage.Contains("Тип договора"))
                        ColorAgrType = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if (validationMessage.Contains("Фамилия ИП"))
                        ColorIPSurName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if (validationMessage.Contains("Имя ИП"))
                        ColorIPName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if (validationMessage.Contains("Фамилия налогоплательщика"))
                        ColorNPSurName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if (validationMessage.Contains("Имя налогоплательщика"))
                        ColorNPName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if (validationMessage.Contains("налогоплательщика, то необходимо ввести и его Серию и Номер"))
                        ColorNPSerNumDoc = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if (validationMessage.Contains("Фамилия должностного лица"))
                        ColorDLSurName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if (validationMessage.Contains("Имя должностного лица"))
                        ColorDLName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if (validationMessage.Contains("Фамилия лица,"))
                        ColorClientSurName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if (validationMessage.Contains("Имя лица,"))
                        ColorClientName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    else if (validationMessage.Contains("документа, то "))
                        ColorClientSerNumDoc = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    // Returned after the highlighting step whether or not any branch matched the
                    // message.
                    return false;
                }
            }
    
            return true;
        }
    }
}

/*
 * Main-window view model that wires the menu commands (new, open, save, XML export, preview,
 * print, help, about) to the methods below and moves the current declaration between the service
 * and the tab view models. The declaration itself lives in _service: loading pushes it there and
 * then into each tab through LoadToView, and saving first writes pending tab edits back into it
 * before serializing it to JSON. Preview and print export the declaration as XML into a temp
 * folder under the user profile, then run the PrintNdPdf417App helper with "/view" or "/print" and
 * wait for it. ChangeDeclType and LoadDeclaration call each other, and the isLoaded flag decides
 * whether data is reset or kept. Every tab view model property must be assigned before these
 * commands run, because the methods use them without null checks.
 */
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using Declaration2024.Services;
using Declaration2024.Views;
using Newtonsoft.Json;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using InputClasses;
using Declaration2024.ViewModels;
using System.Runtime.InteropServices;
using LogicClasses;
using System.Diagnostics;
using Avalonia.Threading;
using Avalonia.Collections;
using System.Xml;
using Declaration2024.Views.Dialogs;
using Declaration2024.ViewModels.DialogViewModels;
using Avalonia.Controls.Presenters;

namespace Declaration2024.ViewModels
{
    public class MainWindowViewModel : ReactiveObject
    {

        /// <summary>
        /// Backing field for IsTabItemEnabled, which raises change notifications.
        /// </summary>
        private bool _isTabItemEnabled;
        private IService _service;
        private readonly IWindowService _windowService;
        /// <summary>
        /// True only while LaunchCreateNew runs CreateNew, so that CreateNew skips its "save
        /// first?" prompt.
        /// </summary>
        private bool _isLaunch;
        /// <summary>
        /// Set to true for the whole of LoadDeclaration and reset on both its success and error
        /// paths. It is a plain field, so changes raise no notification.
        /// </summary>
        public bool IsLoaded;
        /// <summary>
        /// Stores the two services, enables the tabs and builds the commands. The tab view model
        /// properties are not set here and must be assigned before any command that uses them runs.
        /// </summary>
        public MainWindowViewModel(IService service, IWindowService windowService)
        {
            _windowService = windowService;
            _service = service;

            IsTabItemEnabled = true;

            // CreateFromTask awaits SaveFileAsync, and its bool result becomes the command's
            // output value.
            OpenDialogSaveDeclaration = ReactiveCommand.CreateFromTask(
                                                                       SaveFileAsync);
            OpenDialogLoadDeclaration = ReactiveCommand.CreateFromTask(
                                                                       GetFilePathAndLoad);
            MakeXML = ReactiveCommand.CreateFromTask(
                                                     UploadXML);
            // OpenPreWatching, CreateNew, OpenPrint and OpenHelp are void methods, and the first
            // three are async void. These commands therefore count as finished as soon as the
            // method reaches its first await, and they do not track validation, dialogs or the
            // helper run.
            PreviewCommand = ReactiveCommand.Create(
                                                   OpenPreWatching);
            CreateCommand = ReactiveCommand.Create(() => CreateNew());
            OpenPrintForm = ReactiveCommand.Create(() => OpenPrint());
            // Create<Task> returns ShowAbout's task as the command's output without awaiting it.
            // This makes no difference here, because ShowAbout always returns an already completed
            // task.
            About = ReactiveCommand.Create<Task>(ShowAbout);
            OpenHelpForm = ReactiveCommand.Create(() => OpenHelp());

        }
        public IncomeOutTabViewModel IncomeOutTabViewModel { get; set; }
        public IncomeTabViewModel IncomeTabViewModel { get; set; }
        public ConditionTabViewModel ConditionTabViewModel { get; set; }
        public SocialDeductionsTabViewModel SocialDeductionsTabViewModel { get; set; }
        public StandartDeductionsTabViewModel StandartDeductionsTabViewModel { get; set; }
        public InvestDeductionsTabViewModel InvestDeductionsTabViewModel { get; set; }
        public LongTermDeductionsTabViewModel LongTermDeductionsTabViewModel { get; set; }
        public CBDeductionsTabViewModel CBDeductionsTabViewModel { get; set; }
        public ConstructionDeductionsTabViewModel ConstructionDeductionsTabViewModel { get; set; }
        public BankTabViewModel BankTabViewModel { get; set; }
        public XmlTabModel XmlTabModel { get; set; }
        public PersonInfoTabViewModel PersonInfoTabViewModel { get; set; }
        public BusinessTabViewModel BusinessTabViewModel { get; set; }
        public ICommand PreviewCommand { get; }
        public ICommand CreateCommand { get; }
        public ICommand OpenDialogSaveDeclaration { get; }
        public ICommand OpenDialogLoadDeclaration { get; }
        public ICommand MakeXML { get; }
        public ICommand OpenPrintForm { get; }
        public ICommand OpenHelpForm { get; }
        public ICommand About { get; }
        /// <summary>
        /// RaiseAndSetIfChanged notifies bindings only when the new value differs from the stored
        /// one.
        /// </summary>
        public bool IsTabItemEnabled
        {
            get => _isTabItemEnabled;
            set => this.RaiseAndSetIfChanged(ref _isTabItemEnabled, value);
        }

        /// <summary>
        /// Opens the help file from the executable's folder: through the shell on Windows, or
        /// through the xchm viewer on Linux. An exception from Process.Start, for example a missing
        /// file or viewer, is turned into an error dialog that names the file and folder. Other
        /// platforms only get a console message.
        /// </summary>
        public void OpenHelp()
        {
            var helpFolder = "";
            var fileName = @"Decl2024.chm";
            try
            {

                // MainModule can be null. helpFolder then stays empty, and the bare file name is
                // resolved against the process's current directory.
                var moduleFileName = Process.GetCurrentProcess().MainModule?.FileName;
                if (moduleFileName != null)
                {
                    helpFolder = Path.GetDirectoryName(moduleFileName);
                }

                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    // With UseShellExecute true, WorkingDirectory is where the shell looks for the
                    // file, so the relative name resolves to the help file next to the executable.
                    if (string.IsNullOrWhiteSpace(helpFolder))
                    {
                        Process.Start(new ProcessStartInfo { FileName = fileName, UseShellExecute = true });
                    }
                    else
                    {
                        Process.Start(new ProcessStartInfo { FileName = fileName, WorkingDirectory = helpFolder, UseShellExecute = true });
                    }
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    // xchm is started directly and receives the bare file name as its argument, so
                    // the name resolves against xchm's working directory: helpFolder when known,
                    // otherwise the current one.
                    if (string.IsNullOrWhiteSpace(helpFolder))
                    {
                        Process.Start(new ProcessStartInfo { FileName = "xchm", Arguments = fileName, UseShellExecute = false });
                    }
                    else
                    {
                        Process.Start(new ProcessStartInfo { FileName = "xchm", Arguments = fileName, WorkingDirectory = helpFolder, UseShellExecute = false });
                    }
                }
                else
                {
                    Console.WriteLine("Справка недоступна на этой платформе.");
                }
            }
            catch (Exception)
            {
                // ShowDialog is not awaited, so OpenHelp returns while the error dialog is still
                // open.
                var message = new ValidateDialogWindow();
                message.ValidationMessage = "Файл " + fileName + " со Справкой отсутствует по пути " + helpFolder + ", либо Справка недоступна ввиду отсутствия пакета для работы с файлами .chm ";
                message.Title = "Ошибка";
                // The dialog's warning button is relabelled as a close button.
                message.GetControl<Button>("BT_Warning").Content = "Закрыть";
                message.ShowDialog(_windowService.GetMainWindow());
            }
        }

        /// <summary>
        /// On Linux, the printers reported by lpstat are offered in PrintWindow and each file is
        /// sent with lpr. On Windows, PrintTiffAsync shows its own PrintWindow without a list and
        /// prints through System.Drawing. On any other platform nothing happens.
        /// </summary>
        public async Task PrintAsync(string[] tifFiles)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                string[] printers = await GetAvailablePrintersAsync();
                var printWindow = new PrintWindow(printers);
                string? selectedPrinter = await printWindow.ShowDialog<string?>(_windowService.GetMainWindow());
                // A cancelled dialog returns null, and nothing is printed.
                if (selectedPrinter != null)
                    await PrintFilesLinuxAsync(selectedPrinter, tifFiles);
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                await PrintTiffAsync(tifFiles);
            }
        }

        public async Task PrintFilesLinuxAsync(string? printerName, string[] tifFiles)
        {
            foreach (var filePath in tifFiles)
            {
                try
                {
                    var processStartInfo = new ProcessStartInfo
                    {
                        FileName = "lpr",
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        UseShellExecute = false,
                        CreateNoWindow = true
                    };
                    processStartInfo.ArgumentList.Add("-P");
                    processStartInfo.ArgumentList.Add(printerName ?? string.Empty);
                    processStartInfo.ArgumentList.Add(filePath ?? string.Empty);

                    // Process.Start can return null. That case is only logged, and the file counts
                    // as skipped.
                    using (var process = Process.Start(processStartInfo))
                    {
                        if (process != null)
                        {
                            // Each job is awaited before the next file is submitted, so jobs are
                            // queued in array order.
                            await process.WaitForExitAsync();
                        }
                        else
                        {
                            Console.WriteLine("Ошибка при печати файла process = null");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Ошибка при печати файла {filePath}: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Prints the files one page each, in array order. The currentPage counter is captured by
        /// the PrintPage handler and picks the next file on each call. For three files, the counter
        /// goes 1, 2, 3 and HasMorePages is true, true, then false, which ends the job. An empty
        /// tifFiles array makes the first call index past the end, which is caught and ends the job
        /// with no page drawn.
        /// </summary>
        public async Task PrintTiffAsync(string[] tifFiles)
        {
            try
            {
                var printWindow = new PrintWindow();
                string? selectedPrinter = await printWindow.ShowDialog<string?>(_windowService.GetMainWindow());
                // A cancelled dialog or an empty printer name prints nothing.
                if (!string.IsNullOrEmpty(selectedPrinter))
                {
                    var printSettings = new PrinterSettings
                    {
                        PrinterName = selectedPrinter
                    };

                    var printDocument = new PrintDocument
                    {
                        PrinterSettings = printSettings
                    };

                    int currentPage = 0;
                    printDocument.PrintPage += (sender, e) =>
                    {
                        try
                        {
                            // The image is disposed after each page, so the file is released
                            // before the next one is opened. DrawImage scales the image to
                            // PageBounds, the full paper rectangle.
                            using (var image = System.Drawing.Image.FromFile(tifFiles[currentPage]))
                            {
                                e.Graphics?.DrawImage(image, e.PageBounds);
                            }
                            currentPage++;
                            e.HasMorePages = currentPage < tifFiles.Length;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("Ошибка при печати изображения: " + ex.Message);
                            // Any failure on a page stops the job at that page, and pages already
                            // drawn stay in the job.
                            e.HasMorePages = false;
                        }
                    };
                    // Print runs the whole PrintPage loop on the calling thread before returning.
                    printDocument.Print();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Ошибка при печати: " + ex.Message);
            }
        }

        /// <summary>
        /// Lists printer names by running "lpstat -a" and keeping the first space-separated word of
        /// each non-empty line. For example, the line "Office accepting requests since ..." yields
        /// "Office". Distinct drops repeated names. If lpstat is missing, fails or prints nothing,
        /// an empty array is returned.
        /// </summary>
        public async Task<string[]> GetAvailablePrintersAsync()
        {
            try
            {
                var processStartInfo = new ProcessStartInfo
                {
                    FileName = "lpstat",
                    Arguments = "-a",
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using (var process = Process.Start(processStartInfo))
                {
                    if (process != null)
                    {
                        // Standard output is read to the end before WaitForExit, so lpstat cannot
                        // block on a full output pipe.
                        var output = await process.StandardOutput.ReadToEndAsync();
                        process.WaitForExit();
                        if (!string.IsNullOrWhiteSpace(output))
                        {
                            return output.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries)
                                         .Select(line => line.Split(' ')[0]).Distinct().ToArray();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Ошибка при получении принтеров: " + ex.Message);
            }
            return Array.Empty<string>();
        }

        /// <summary>
        /// Runs FullValidating with the event arguments stored on the main window. Only when it
        /// returns false are the warning and the "/print" helper run.
        /// </summary>
        private async void OpenPrint()
        {
            MainWindow mainWindow = _windowService.GetMainWindow();
            if (!await mainWindow.FullValidating(mainWindow.Sender, mainWindow.E))
            {
                await mainWindow.ShowWarning();
                await LaunchApp("/print");
            }
        }

        /// <summary>
        /// Same flow as OpenPrint, with the helper run in "/view" mode.
        /// </summary>
        private async void OpenPreWatching()
        {
            MainWindow mainWindow = _windowService.GetMainWindow();
            if (!await mainWindow.FullValidating(mainWindow.Sender, mainWindow.E))
            {
                await mainWindow.ShowWarning();
                await LaunchApp("/view");
            }
        }

        /// <summary>
        /// Polls every 10 ms, with no time limit, until the main window is visible, then runs
        /// CreateNew without the save prompt. _isLaunch only has to hold until CreateNew checks it,
        /// and CreateNew does that before its first await returns control here. So resetting the
        /// flag right after the call is in time.
        /// </summary>
        public async void LaunchCreateNew()
        {
            _isLaunch = true;
            while (!_windowService.GetMainWindow().IsVisible)
            {
                await Task.Delay(10);
            }
            CreateNew();
            _isLaunch = false;
        }

        public void SetTabItemEnabled(bool isEnabled)
        {
            IsTabItemEnabled = isEnabled;
        }

        /// <summary>
        /// Adds the fixed application suffix after the given name. The file-name callers pass the
        /// name without its extension.
        /// </summary>
        public void ChangeTitle(string filename)
        {
            _windowService.GetMainWindow().Title = filename + " - Декларация 2024";
        }

        /// <summary>
        /// Restores the title without a file name, used when a new declaration is started.
        /// </summary>
        public void ClearTitle()
        {
            _windowService.GetMainWindow().Title = "Декларация 2024";
        }
        /// <summary>
        /// Saves the current declaration as indented JSON in a .de4 file. File.Create overwrites an
        /// existing file. Returns true only when the file was written.
        /// </summary>
        public async Task<bool> SaveFileAsync()
        {
            // The service's current declaration object is changed in place and then serialized, so
            // the flushes below must come before serialization.
            DeclarationClass declaration = _service.GetCurrentDeclarationClass();
            MainWindow mainWindow = _windowService.GetMainWindow();
            try
            {
                // Before serializing, flushes edits that are still only in the UI: the condition
                // flags, then the selected entry of each of three list tabs. Each list tab is
                // flushed only when its list is non-empty, so no selected index is used on an
                // empty list.
                SaveContentSet(declaration);
                if (IncomeOutTabViewModel.CurrencyIncomes.Count > 0)
                    IncomeOutTabViewModel.SaveIncome(declaration.CurrencyIncomeList[IncomeOutTabViewModel.SelectedIndex]);
                if (IncomeTabViewModel.SourseInfoList.Count > 0)
                    IncomeTabViewModel.SaveSourseInfo(IncomeTabViewModel.SourseInfoSelectedIndex);
                if (BusinessTabViewModel.BusinessIncomes.Count > 0)
                    BusinessTabViewModel.SaveBusinessIncome(BusinessTabViewModel.BusinessIncomeSelectedIndex);

                var saveDlg = new FilePickerSaveOptions();
                saveDlg.DefaultExtension = "de4";
                saveDlg.FileTypeChoices = new List<FilePickerFileType>() { new FilePickerFileType("Declaration Files") { Patterns = new List<string>() { "*.de4" } } };

                // TryGetLocalPath yields null both when the picker is cancelled and when the
                // chosen item has no local path, and in both cases nothing is saved.
                var result = (await mainWindow.StorageProvider.SaveFilePickerAsync(saveDlg))?.TryGetLocalPath();

                if (result != null && !string.IsNullOrEmpty(result))
                {
                    try
                    {
                        // Any exception while writing, not only an access error, is reported with
                        // the access-rights message. Failures before this point reach the outer
                        // catch and its generic message.
                        using (var fileStream = File.Create(result))
                        {
                            var declarationText = JsonConvert.SerializeObject(declaration, Newtonsoft.Json.Formatting.Indented);
                            // GetBytes and GetByteCount work on the same string, so the count
                            // equals the array length. GetBytes writes no UTF-8 byte-order mark.
                            await fileStream.WriteAsync(Encoding.UTF8.GetBytes(declarationText), 0, Encoding.UTF8.GetByteCount(declarationText));
                            await fileStream.FlushAsync();
                        }
                        // The title changes only after the file has been fully written and
                        // flushed.
                        ChangeTitle(Path.GetFileNameWithoutExtension(result));
                        return true;
                    }
                    catch
                    {
                        var message = new ValidateDialogWindow
                        {
                            ValidationMessage = "Не хватает прав для записи файла " + result + ". Попробуйте сохранение в другой каталог или настройте права доступа."
                        };
                        await message.ShowDialog(mainWindow);
                    }
                }
            }
            catch
            {
                var message = new ValidateDialogWindow
                {
                    ValidationMessage = "Неизвестная ошибка при сохранении. Свяжитесть с разработчиком ПО."
                };
                await message.ShowDialog(mainWindow);
            }
            return false;
        }

        /// <summary>
        /// If the dialog is cancelled, result is null or empty and indexing it throws. The empty
        /// catch then ends the method without loading and without changing the title. A file that
        /// fails to load leaves the title as it was.
        /// </summary>
        private async Task GetFilePathAndLoad()
        {
            try
            {
                var loadDlg = new FilePickerOpenOptions();
                loadDlg.FileTypeFilter = new List<FilePickerFileType>() { new FilePickerFileType("Declaration Files (*.de4)") { Patterns = new List<string>() { "*.de4" } } };

                MainWindow mainWindow = _windowService.GetMainWindow();
                // Only the first picked file is used.
                var result = (await mainWindow.StorageProvider.OpenFilePickerAsync(loadDlg)).Select(file => file.TryGetLocalPath()).ToArray();

                // DeserializeFileAndLoadAsync returns false after showing its own error, so the
                // title changes only after a successful read.
                if (DeserializeFileAndLoadAsync(result[0]))
                    ChangeTitle(Path.GetFileNameWithoutExtension(result[0]));
            }
            catch
            {

            }
        }

        /// <summary>
        /// Runs synchronously despite its name. Any read or JSON error shows a "structure broken"
        /// dialog, leaves the current declaration as it was and returns false.
        /// </summary>
        public bool DeserializeFileAndLoadAsync(string filepath)
        {
            try
            {
                // The whole file is read into memory as text before parsing. StreamReader decodes
                // it as UTF-8 unless a byte-order mark says otherwise.
                using (var fileStream = File.OpenRead(filepath))
                using (var streamReader = new StreamReader(fileStream))
                {
                    var streamAsText = streamReader.ReadToEnd();
                    // A JSON parse error is caught below, and false is returned. A file holding
                    // just "null" gives a null declaration. LoadDeclaration then fails and reports
                    // that failure itself, while this method still returns true.
                    DeclarationClass declaration = JsonConvert.DeserializeObject<DeclarationClass>(streamAsText);

                    // isLoaded is true, so ChangeDeclType adapts the UI to the file's DeclType
                    // without resetting the data.
                    LoadDeclaration(declaration, true);
                }
                return true;
            }
            catch
            {
                var validation = new ValidateDialogWindow
                {
                    ValidationMessage = "Нарушена структура de4-файла. Прочесть данные не удалось",
                    Title = "Ошибка"
                };
                validation.GetControl<Button>("BT_Warning").Content = "Закрыть";
                // The dialog is not awaited, so false is returned while it is still open.
                validation.ShowDialog(_windowService.GetMainWindow());
                return false;
            }
        }

        /// <summary>
        /// Pushes a declaration into the service and then into every tab. With isLoaded true,
        /// ChangeDeclType first adapts the tabs to the stored type. With isLoaded false, the caller
        /// is ChangeDeclType itself, which is why it is not called back here and the two methods do
        /// not recurse. Any exception stops the loading, keeps the tabs not yet reached as they
        /// were, shows the "partial load" dialog and resets IsLoaded.
        /// </summary>
        public void LoadDeclaration(DeclarationClass declaration, bool isLoaded)
        {
            try
            {
                IsLoaded = true;
                // A null declaration skips the service update. LoadContentSet then throws on it,
                // and the catch below handles that.
                if (declaration != null)
                {
                    _service.UpdateDeclarationClass(declaration);
                    if (isLoaded)
                    {
                        ChangeDeclType(declaration.DeclType, isLoaded);
                    }
                }
                LoadContentSet(declaration);
                // The XML tab's type selection always goes back to its first entry.
                XmlTabModel.SelectedType = 0;
                // When currency incomes exist, the foreign-currency tab is enabled and the
                // checkbox is ticked on the view itself, whatever the stored Foreign flag says.
                if (declaration.CurrencyIncomeList.Count != 0)
                {
                    IncomeOutTabViewModel.EnableControls = true;
                    _windowService.GetConditionTabView().FindControl<CheckBox>("Check_ForeignCurrency").IsChecked = true;
                }
                // Each tab reads its own part of the declaration. Because these calls run in
                // sequence, a failing tab leaves every tab after it unloaded.
                SocialDeductionsTabViewModel.LoadToView(declaration);
                StandartDeductionsTabViewModel.LoadToView(declaration);
                ConstructionDeductionsTabViewModel.LoadToView(declaration);
                InvestDeductionsTabViewModel.LoadToView(declaration);
                LongTermDeductionsTabViewModel.LoadToView(declaration);
                CBDeductionsTabViewModel.LoadToView(declaration);
                ConditionTabViewModel.LoadToView(declaration);
                PersonInfoTabViewModel.LoadToView(declaration);
                BankTabViewModel.LoadToView(declaration);
                BusinessTabViewModel.LoadToView(declaration);
                IncomeTabViewModel.LoadToView(declaration);
                IncomeOutTabViewModel.LoadToView(declaration);
                IsLoaded = false;
            }
            catch
            {
                var message = new ValidateDialogWindow
                {
                    ValidationMessage = "В процессе чтения данных возникла ошибка. Часть данных не загрузилась. Отправьте ваш файл *.de4 разработчику для анализа ситуации",
                    Title = "Ошибка"
                };
                message.GetControl<Button>("BT_Warning").Content = "Закрыть";
                message.ShowDialog(_windowService.GetMainWindow());
                IsLoaded = false;
            }
        }

        /// <summary>
        /// Shows the About window without awaiting it and returns a completed task at once, so the
        /// command ends while the window is still open.
        /// </summary>
        private Task ShowAbout()
        {
            var window = new AboutWindow();
            window.DataContext = new AboutViewModel(window);
            window.ShowDialog<string?>(_windowService.GetMainWindow());
            return Task.CompletedTask;
        }

        /// <summary>
        /// Exports the XML to a user-chosen folder under the same validation rule as preview. The
        /// totals are computed before export because ExportXML.MakeXML takes them as input.
        /// </summary>
        private async Task UploadXML()
        {
            MainWindow mainWindow = _windowService.GetMainWindow();
            // Same validation and warning step as preview and print. Export goes ahead only when
            // FullValidating returns false.
            if (!await mainWindow.FullValidating(mainWindow.Sender, mainWindow.E))
            {
                await mainWindow.ShowWarning();
                DeclarationClass declaration = _service.GetCurrentDeclarationClass();
                // The summary totals are computed from the current declaration before the folder
                // is chosen.
                SvodSum svodSum = new SvodSum();
                svodSum.MakeSvodSum(declaration);

                var storageProvider = _windowService.GetMainWindow().StorageProvider;
                var folder = new FolderPickerOpenOptions()
                {
                    Title = "Folder file",
                    AllowMultiple = false
                };
                var result = await storageProvider.OpenFolderPickerAsync(folder);
                // A cancelled picker gives an empty list, and nothing is exported.
                if (result != null && result.Count > 0)
                {
                    // LocalPath turns the picked folder's URI into a local file-system path.
                    string folderPath = result[0].Path.LocalPath;
                    // ExportXML.MakeXML receives a folder prefix that file names are appended to,
                    // so it must end with a separator. For example, "/home/u/docs" becomes
                    // "/home/u/docs/".
                    if (!folderPath.EndsWith(Path.DirectorySeparatorChar))
                    {
                        folderPath += Path.DirectorySeparatorChar;
                    }
                    try
                    {
                        // Any exception from the export is reported as a problem with the chosen
                        // folder.
                        string fileName = ExportXML.MakeXML(declaration, svodSum, folderPath);
                        var validation = new ValidateDialogWindow
                        {
                            ValidationMessage = "Создан файл " + folderPath + fileName + ".xml",
                            Title = "Сохранение XML"
                        };
                        validation.GetControl<Button>("BT_Warning").Content = "Закрыть";
                        await validation.ShowDialog(_windowService.GetMainWindow());
                    }
                    catch
                    {
                        var validation = new ValidateDialogWindow
                        {
                            ValidationMessage = "Не удалось создать файл по указанному пути " + folderPath + ". Попробуйте выбрать другой каталог.",
                            Title = "Сохранение XML"
                        };
                        validation.GetControl<Button>("BT_Warning").Content = "Закрыть";
                        await validation.ShowDialog(_windowService.GetMainWindow());

                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the declaration's ContentSet flags from the four condition checkboxes. It
        /// starts from None, so a flag cleared in the UI is also cleared in the file. For example,
        /// ticking only "physical face" and "business activity" stores Inquiry | Business. It reads
        /// the condition view model through the window service, not through the
        /// ConditionTabViewModel property.
        /// </summary>
        public void SaveContentSet(DeclarationClass declaration)
        {
            declaration.ContentSet = ContentTypeEnum.None;
            ConditionTabViewModel conditionTabViewModel = _windowService.GetConditionTabViewModel();
            if (conditionTabViewModel.IsPhysicalFace)
            {
                declaration.ContentSet |= ContentTypeEnum.Inquiry;
            }

            if (conditionTabViewModel.IsForeignCurrency)
            {
                declaration.ContentSet |= ContentTypeEnum.Foreign;
            }

            if (conditionTabViewModel.IsBusinessActivity)
            {
                declaration.ContentSet |= ContentTypeEnum.Business;
            }

            if (conditionTabViewModel.IsReturnPayment)
            {
                declaration.ContentSet |= ContentTypeEnum.Account;
            }
        }

        /// <summary>
        /// Reverse of SaveContentSet. Each flag is tested by masking it out of ContentSet and
        /// comparing, so other bits do not affect the result. For example, Inquiry | Business sets
        /// IsPhysicalFace and IsBusinessActivity to true and the other two to false.
        /// </summary>
        private void LoadContentSet(DeclarationClass declaration)
        {
            ConditionTabViewModel conditionTabViewModel = _windowService.GetConditionTabViewModel();
            // IsInLoad is raised while the four flags are assigned and lowered afterwards, so the
            // view model can tell these assignments apart from user changes.
            conditionTabViewModel.IsInLoad = true;

            conditionTabViewModel.IsPhysicalFace = (declaration.ContentSet & ContentTypeEnum.Inquiry) == ContentTypeEnum.Inquiry;
            conditionTabViewModel.IsForeignCurrency = (declaration.ContentSet & ContentTypeEnum.Foreign) == ContentTypeEnum.Foreign;
            conditionTabViewModel.IsBusinessActivity = (declaration.ContentSet & ContentTypeEnum.Business) == ContentTypeEnum.Business;
            conditionTabViewModel.IsReturnPayment = (declaration.ContentSet & ContentTypeEnum.Account) == ContentTypeEnum.Account;

            conditionTabViewModel.IsInLoad = false;
        }




        /// <summary>
        /// Offers to save, then asks for a return type and resets every tab to an empty
        /// declaration. Cancel in the save prompt, or in the save dialog after "Yes", stops the
        /// whole operation, and "No" goes on without saving.
        /// </summary>
        public async void CreateNew()
        {
            // The save prompt is skipped only during LaunchCreateNew.
            if (!_isLaunch)
            {
                var messageWindow = new ValidateDialogWindow
                {
                    ValidationMessage = "Вы хотите сохранить декларацию?"
                };
                // Hiding the validation panel and showing the message panel turns the dialog into
                // a question.
                messageWindow.SP_Validate.IsVisible = false;
                messageWindow.SP_Message.IsVisible = true;
                await messageWindow.ShowDialog<bool?>(_windowService.GetMainWindow());
                // The choice is read from the dialog's Result property after it closes, not from
                // ShowDialog's return value.
                switch (messageWindow.Result)
                {
                    case ValidateDialogWindow.ResultEnum.Yes:
                        // A save that was cancelled or failed stops the operation too.
                        if (!await SaveFileAsync())
                            return;
                        break;
                    case ValidateDialogWindow.ResultEnum.Cancel:
                        return;
                    // Any other result, including "No", goes on without saving.
                    default:
                        break;
                }
            }
            // ChangeDeclType with isLoaded false loads a fresh DeclarationClass into every tab,
            // then stamps the chosen type on the service's declaration.
            TypeDeclEnum type = await new SelectNDFLView(_service).ShowDialog<TypeDeclEnum>(_windowService.GetMainWindow());
            ChangeDeclType(type, false);
            ClearTitle();


            // After the reset, the business tab and the income page are also cleared explicitly.
            // The income view model is reached through the window service here.
            BusinessTabViewModel.ClearIncomes();
            BusinessTabViewModel.ClearOther();
            _windowService.GetIncomeTabViewModel().ClearPage(true);
        }


        /// <summary>
        /// With isLoaded false, the data is reset to an empty declaration of the new type, and the
        /// foreign-currency and physical-face flags are forced off where the type disallows them.
        /// With isLoaded true, the loaded data and the stored flags are kept, and only the UI is
        /// adjusted. In both cases, the first incomes tab and the first main menu tab are selected.
        /// A type other than the three handled ones changes nothing else.
        /// </summary>
        public void ChangeDeclType(TypeDeclEnum value, bool isLoaded)
        {
            if (!isLoaded)
            {
                LoadDeclaration(new DeclarationClass(), isLoaded);
                _service.GetCurrentDeclarationClass().DeclType = value;
            }
            _windowService.GetIncomeTab().FindControl<TabControl>("IncomesTabControl").SelectedIndex = 0;
            var mw = _windowService.GetMainWindow();
            mw.FindControl<TabControl>("MenuTab").SelectedIndex = 0;
            // Simple and NeRez set TabItem_IncomeOut and TabItem_PayOut but do not touch
            // TabItem_Income, so its enabled state carries over from the previous type.
            if (value == TypeDeclEnum.Simple)
            {
                mw.FindControl<TabItem>("TabItem_IncomeOut").IsEnabled = false;
                mw.FindControl<TabItem>("TabItem_PayOut").IsEnabled = true;
                ConditionTabViewModel.IsForeignEnabled = true;
                ConditionTabViewModel.IsPhysicalFaceEnabled = true;
                ConditionTabViewModel.CurrentDeclTypeText = "Вы находитесь в режиме заполнения декларации 3-НДФЛ Резидента.";
                IncomeTabViewModel.IsDeductTabVisible = true;
                IncomeTabViewModel.TabItem3Text = "?";
                IncomeTabViewModel.TabItem3SubCaptionText = "Доходы, облагаемые по ставкам, отличным от 13% и 15% (из справки 2-НДФЛ)";
                IncomeTabViewModel.TabItem1SubCaptionText = "Доходы, облагаемые по ставке 13% (из справки 2-НДФЛ, либо от источников, не являющихся налоговыми агентами)";
                return;
            }
            if (value == TypeDeclEnum.NeRez)
            {
                mw.FindControl<TabItem>("TabItem_IncomeOut").IsEnabled = false;
                mw.FindControl<TabItem>("TabItem_PayOut").IsEnabled = false;
                ConditionTabViewModel.IsForeignEnabled = false;
                if (!isLoaded)
                {
                    ConditionTabViewModel.IsForeignCurrency = false;
                }
                ConditionTabViewModel.IsPhysicalFaceEnabled = true;
                ConditionTabViewModel.CurrentDeclTypeText = "Вы находитесь в режиме заполнения декларации 3-НДФЛ Нерезидента.";
                IncomeTabViewModel.IsDeductTabVisible = false;
                // The third income tab is captioned with the 30% rate for non-residents, while
                // Simple shows "?" there.
                IncomeTabViewModel.TabItem3Text = "30";
                IncomeTabViewModel.TabItem3SubCaptionText = "Доходы, облагаемые по ставке 30% (из справки 2-НДФЛ, либо от источников, не являющихся налоговыми агентами)";
                IncomeTabViewModel.TabItem1SubCaptionText = "Доходы, облагаемые по ставке 13% (из справки 2-НДФЛ)";
                return;
            }
            if (value == TypeDeclEnum.NextYear)
            {
                mw.FindControl<TabItem>("TabItem_IncomeOut").IsEnabled = false;
                mw.FindControl<TabItem>("TabItem_Income").IsEnabled = false;
                mw.FindControl<TabItem>("TabItem_PayOut").IsEnabled = true;
                ConditionTabViewModel.IsForeignEnabled = false;
                if (!isLoaded)
                {
                    ConditionTabViewModel.IsForeignCurrency = false;
                }

                ConditionTabViewModel.IsPhysicalFaceEnabled = false;
                if (!isLoaded)
                {
                    ConditionTabViewModel.IsPhysicalFace = false;
                }
                // NextYear always turns business activity on, even for a loaded file, while the
                // foreign-currency and physical-face options are disabled.
                ConditionTabViewModel.IsBusinessActivity = true;
                ConditionTabViewModel.CurrentDeclTypeText = "Вы находитесь в режиме заполнения декларации 3-НДФЛ при завершении деятельности ИП.";
                IncomeTabViewModel.TabItem3SubCaptionText = "Доходы, облагаемые по ставкам, отличным от 13% и 15% (из справки 2-НДФЛ)";
                return;
            }
        }


        /// <summary>
        /// Flushes the selected business income, computes the totals and writes the XML into "temp"
        /// under the user profile. It then runs the helper with the given mode while the main
        /// window is disabled. Any exception, including the helper's own error text passed on by
        /// ViewFile, is shown in a dialog. The finally block always re-enables the window, even
        /// when the failure came before it was disabled.
        /// </summary>
        private async Task LaunchApp(string type)
        {

            if (BusinessTabViewModel.BusinessIncomes.Count > 0)
                BusinessTabViewModel.SaveBusinessIncome(BusinessTabViewModel.BusinessIncomeSelectedIndex);

            try
            {
                SvodSum svodSum = new SvodSum();
                DeclarationClass declaration = _service.GetCurrentDeclarationClass();
                svodSum.MakeSvodSum(declaration);
                string? userProfile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

                // The temp folder is created on first use and reused afterwards, so earlier export
                // files stay there.
                if (!Directory.Exists(Path.Combine(userProfile, "temp")))
                {
                    Directory.CreateDirectory(Path.Combine(userProfile, "temp"));
                }
                // A separator is appended because ExportXML.MakeXML is given a folder prefix that
                // file names are appended to, as in UploadXML.
                string xmlName = ExportXML.MakeXML(_service.GetCurrentDeclarationClass(), svodSum, Path.Combine(userProfile, "temp") + Path.DirectorySeparatorChar);
                _windowService.GetMainWindow().IsEnabled = false;
                // ExportXML.MakeXML returns the name without its extension, so ".xml" is added
                // here. For a returned name "X", the helper gets <profile>/temp/X.xml.
                string xmlPath = Path.Combine(userProfile, "temp", xmlName + ".xml");
                // ViewFile waits for the helper to exit on the calling thread, so the UI is
                // blocked until the viewer or print run ends.
                ViewFile(xmlPath, type);
            }
            catch (Exception ex)
            {
                var message = new ValidateDialogWindow()
                {
                    ValidationMessage = ex.Message,
                    Title = "Ошибка"
                };
                message.GetControl<Button>("BT_Warning").Content = "Закрыть";
                await message.ShowDialog(_windowService.GetMainWindow());
            }
            finally
            {
                _windowService.GetMainWindow().IsEnabled = true;
            }
        }

        /// <summary>
        /// Runs the PrintNdPdf417App helper next to the executable on the XML file and waits for
        /// it. It uses UTF-16 on Windows and UTF-8 on Linux. A missing data file or helper, or an
        /// unsupported OS, throws before anything starts, and LaunchApp shows the message.
        /// </summary>
        public void ViewFile(string filePath, string type)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("Отсутствует файл данных или доступ к нему " + filePath);
            }

            string? printNdAppPath;
            Encoding encoding = Encoding.Unicode;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // BaseDirectory is concatenated without Path.Combine, which relies on it ending
                // with a directory separator.
                printNdAppPath = AppDomain.CurrentDomain.BaseDirectory + "PrintNdPdf417App.exe";
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                printNdAppPath = AppDomain.CurrentDomain.BaseDirectory + "PrintNdPdf417App";
                encoding = Encoding.UTF8;
            }
            else
            {
                throw new NotSupportedException("Операционная система не поддерживается.#3");
            }

            if (!File.Exists(printNdAppPath))
            {
                throw new FileNotFoundException("Отсутствует программа просмотра или доступ к ней " + printNdAppPath);
            }

            // The same encoding is used for all three redirected streams and is also told to the
            // helper.
            var processInformation = new ProcessStartInfo
            {
                ErrorDialog = true,
                FileName = printNdAppPath,
                UseShellExecute = false,
                CreateNoWindow = false,
                WindowStyle = ProcessWindowStyle.Normal,
                StandardInputEncoding = encoding,
                StandardErrorEncoding = encoding,
                StandardOutputEncoding = encoding,
                RedirectStandardInput = true,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };
            // The helper receives three separate arguments: the XML path, the mode ("/view" or
            // "/print"), and the encoding option. WebName gives "utf-16" for Encoding.Unicode and
            // "utf-8" for UTF8, so on Linux the last argument is "/output-encoding:utf-8".
            processInformation.ArgumentList.Add(filePath);
            processInformation.ArgumentList.Add(type);
            processInformation.ArgumentList.Add("/output-encoding:" + encoding.WebName);
            using (var program = new Process() { StartInfo = processInformation })
            {
                program.Start();
                program.WaitForExit();
                // On a non-zero exit, the first line of standard error is skipped, the second
                // becomes the exception message, and the rest is drained. For stderr lines "A",
                // "B", "C", the message is "B". With fewer than two lines, output is null and the
                // exception falls back to its default message.
                if (program.ExitCode != 0)
                {
                    program.StandardError.ReadLine();
                    string? output = program.StandardError.ReadLine();
                    program.StandardError.ReadToEnd();
                    throw new Exception(output);
                }
            }

        }
    }
}

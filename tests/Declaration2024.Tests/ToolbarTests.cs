/*
 * Exercises the main window's toolbar commands, the help and about windows and the closing prompt,
 * against a headless app started on a return.de4 written by the private WriteDe4. Commands are
 * executed on MainWindowViewModel, and the dialogs they open are found over the window with Shown
 * and answered by pressing their buttons by caption. The managed file picker is driven with Pick
 * or CancelPicker, and asynchronous file work is waited for with Until, which pumps the
 * dispatcher. Preview, print and help start external programs, so those tests point HOME or PATH
 * at temporary folders during the call and restore them in finally.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Threading;
using Declaration2024.ViewModels;
using Declaration2024.ViewModels.DialogViewModels;
using Declaration2024.Views.Dialogs;
using InputClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Declaration2024.Tests;

/// <summary>
/// The toolbar's jobs and the closing prompt, through MainWindowViewModel's commands as App joins
/// them; dialogs are answered as a user would, file pickers are Avalonia's managed ones.
/// </summary>
public class ToolbarTests
{
    [AvaloniaFact]
    public void Create_asks_to_save_then_starts_an_empty_return_of_the_chosen_type()
    {
        // The path is passed as the command-line argument, so the app opens this file at start and
        // does not ask for a return type.
        var (window, service) = TestApp.Start(WriteDe4(NewFolder()));
        var main = service.GetMainWindowViewModel();

        // "Да" and then a cancelled save keeps the return, and no type is asked for.
        main.CreateCommand.Execute(null);
        // The save prompt comes first; answering "Да" opens a save picker.
        Press(Shown<ValidateDialogWindow>(window), "Да");
        CancelPicker(window);
        // After the cancelled save, neither the prompt nor the type selector is left open, and the
        // loaded return is unchanged.
        Assert.Empty(window.OwnedWindows);
        Assert.Equal("7701", Current(main).InspectionNumber);

        main.CreateCommand.Execute(null);
        Press(Shown<ValidateDialogWindow>(window), "Нет");
        // Answering "Нет" skips saving and goes straight to the type selector.
        var select = Shown<SelectNDFLView>(window);
        select.GetControl<RadioButton>("RB_NeRez").IsChecked = true;
        Press(select, "Выбрать");

        var declaration = Current(main);
        Assert.Equal(TypeDeclEnum.NeRez, declaration.DeclType);
        Assert.Empty(declaration.SourseInfoList);
        // The new return starts with an empty inspection number, not the one held in the file.
        Assert.Equal("", declaration.InspectionNumber);
        Assert.Contains("Нерезидента", service.GetConditionTabViewModel().CurrentDeclTypeText);
        // For a non-resident's return, the pay-out tab is disabled.
        Assert.False(window.GetControl<TabItem>("TabItem_PayOut").IsEnabled);
        // The title carries no file name, since the new return has not been saved.
        Assert.Equal("Декларация 2024", window.Title);
    }

    [AvaloniaFact]
    public void Save_writes_the_return_to_a_de4_file_and_Open_reads_it_back()
    {
        var folder = NewFolder();
        var (window, service) = TestApp.Start(WriteDe4(folder));
        var main = service.GetMainWindowViewModel();

        main.OpenDialogSaveDeclaration.Execute(null);
        Pick(window, folder, "saved.de4");
        // Saving finishes off the UI thread, so Until pumps the dispatcher for up to about ten
        // seconds (1000 tries of 10 ms). The title then shows the file name without its extension.
        Until(() => window.Title == "saved - Декларация 2024");
        // The saved file is read back with Newtonsoft.Json, which shows the .de4 format is the
        // serialized DeclarationClass.
        var saved = JsonConvert.DeserializeObject<DeclarationClass>(File.ReadAllText(Path.Combine(folder, "saved.de4")))!;
        Assert.Equal("7701", saved.InspectionNumber);
        Assert.Equal("ООО Ромашка", saved.SourseInfoList.Single().Name);

        // An empty return is loaded first, so the values checked below can only have come from the
        // file.
        main.LoadDeclaration(new DeclarationClass(), false);
        main.OpenDialogLoadDeclaration.Execute(null);
        Pick(window, folder, "saved.de4");
        Until(() => Current(main).InspectionNumber == "7701");
        Assert.Equal("500100732259", Current(main).PersonInfo.INN);
        Assert.Equal(100000, Current(main).SourseInfoList.Single().Income13List.Single().IncomeSum);

        // A broken file leaves the title with the return still open.
        File.WriteAllText(Path.Combine(folder, "broken.de4"), "{");
        main.OpenDialogLoadDeclaration.Execute(null);
        Pick(window, folder, "broken.de4");
        // The load error is reported asynchronously, so the test waits for the message window to
        // appear.
        Until(() => window.OwnedWindows.OfType<ValidateDialogWindow>().Any());
        Assert.Contains("Нарушена структура de4-файла", CloseMessage(window));
        // The title still names the last good file.
        Assert.Equal("saved - Декларация 2024", window.Title);
    }

    [AvaloniaFact]
    public void Opening_another_return_writes_nothing_into_the_one_held_before()
    {
        var held = Decl();
        held.Fake();
        // Each section flag is set so that every tab's view model binds to filled data in held.
        held.IsPastYearSecurities = held.IsConstructionDeducts = held.IsSocialDeducts = held.IsStandartDeducts = true;
        held.IsLongTermDeducts = held.IsInvestmentDeducts = true;
        held.PastYearSecurities.FissSum = 7000;
        held.ConstructionDeduct.ConstructionObjectsList.Add(new ConstructionObject
        {
            ObjectName = TypeBuyObjectEnum.Flat, ObjectNumber = "77:01:1", RegRightDate = new DateTime(2023, 3, 15), PriceSum = 3000000
        });
        (held.ConstructionDeduct.TotalSum, held.ConstructionDeduct.LastYearsSum) = (2000000, 400000);
        held.SocialDeduct.MedicalSum = 5000;
        held.SocialDeduct.ChildEducation.Add(new ChildEducationInfo { Name = "Петр", RFSum = 50000 });
        (held.StandartDeduct.Deduct218, held.StandartDeduct.S020Sum) = (Deduct218.Is104, 500);
        held.StandartDeduct.ChildInfoList.Add(new ChildInfo { Name = "Анна" });
        held.LongTermDeduct.LongTermAgreementsList.Add(new LongTermAgreement { Name = "АО НПФ", InvestmentSum = 36000 });
        held.InvestmentDeduct.P1SecuritiesSum = 20000;
        (held.BIK, held.AccountType, held.AccountNumber) = ("044525225", TypeBankAccount.running, "40817810000000000001");
        // held becomes the current return, so every tab's view model now works on this object.
        var (_, service) = TestApp.Open(held);
        // ContentSet is rebuilt from the condition boxes (SaveContentSet) and is not compared.
        string Held()
        {
            // Held serializes the same object each time, so any write a view model makes into held
            // shows up as a changed text.
            var json = JObject.FromObject(held);
            json.Remove("ContentSet");
            return json.ToString();
        }
        string text = Held();

        // The next return holds a flat whose total is still to be counted.
        var next = Decl();
        next.PersonInfo.SurName = "Петров";
        next.IsConstructionDeducts = true;
        next.ConstructionDeduct.ConstructionObjectsList.Add(new ConstructionObject
        {
            ObjectName = TypeBuyObjectEnum.Flat, ObjectNumber = "77:01:2", RegRightDate = new DateTime(2024, 3, 15), PriceSum = 1000000
        });
        // The returned task is not awaited, so the assertions see what the call has done up to its
        // first pending await.
        service.GetMainWindowViewModel().DeserializeFileAndLoadAsync(TestApp.WriteDe4(next));

        // Loading the next return writes none of the tabs' values back into held.
        Assert.Equal(text, Held());
        var opened = Current(service.GetMainWindowViewModel());
        // The total is counted from the single flat's price, so 1000000 gives a TotalSum of
        // 1000000.
        Assert.Equal(1000000, opened.ConstructionDeduct.TotalSum);
        // The 400000 of last years from held does not carry over; the tab shows no value.
        Assert.Null(service.GetConstructionDeductionsTabViewModel().LastYearsSum);
    }

    [AvaloniaFact]
    public void A_de4_file_given_on_the_command_line_opens_with_the_window()
    {
        var (window, service) = TestApp.Start(WriteDe4(NewFolder()));

        // The file's return is the current one, and the condition tab shows its inspection number.
        Assert.Equal("7701", Current(service.GetMainWindowViewModel()).InspectionNumber);
        Assert.Equal("7701", service.GetConditionTabViewModel().IncpectionNumber);
        // The title takes the file name return.de4 without its extension.
        Assert.Equal("return - Декларация 2024", window.Title);
    }

    [AvaloniaFact]
    public void A_file_that_is_not_a_de4_shows_the_error_over_the_open_window()
    {
        var path = Path.Combine(NewFolder(), "return.xml");
        // The file holds XML rather than the serialized return, so reading it as .de4 fails.
        File.WriteAllText(path, "<Файл/>");

        var (window, service) = TestApp.Start(path);

        var error = Shown<ValidateDialogWindow>(window);
        Assert.Equal("Ошибка", error.Title);
        Assert.Contains("Нарушена структура de4-файла", error.GetControl<TextBlock>("TB_Message").Text);
        // No return is taken from the bad file, so the current return keeps an empty inspection
        // number.
        Assert.Equal("", Current(service.GetMainWindowViewModel()).InspectionNumber);
    }

    [AvaloniaFact]
    public void Xml_export_writes_the_return_to_the_chosen_folder_and_names_the_file()
    {
        var folder = NewFolder();
        var (window, service) = TestApp.Start(WriteDe4(folder));

        service.GetMainWindowViewModel().MakeXML.Execute(null);
        // Pick with no file answers the folder picker only.
        Pick(window, folder);
        Until(() => window.OwnedWindows.OfType<ValidateDialogWindow>().Any());

        // The name is expected to start with the fixed prefix, the inspection number twice and the
        // INN, with a varying tail. Single requires exactly one such file.
        var xml = Directory.GetFiles(folder, "NO_NDFL3_7701_7701_500100732259_*.xml").Single();
        var report = Shown<ValidateDialogWindow>(window);
        Assert.Equal("Сохранение XML", report.Title);
        Assert.Equal("Создан файл " + xml, report.GetControl<TextBlock>("TB_Message").Text);
        // The XML is read in code page 1251, the encoding the file is expected to be written in.
        Assert.Contains("<ИННФЛ>500100732259</ИННФЛ>", File.ReadAllText(xml, System.Text.Encoding.GetEncoding(1251)));
    }

    [AvaloniaFact]
    public void Preview_and_print_write_the_xml_to_the_profile_temp_folder_and_run_the_viewer()
    {
        var home = NewFolder();
        var (window, service) = TestApp.Start(WriteDe4(home));
        var main = service.GetMainWindowViewModel();

        // Both commands write their XML under HOME/temp and start the viewer while HOME points at
        // the test folder.
        WithHome(home, () =>
        {
            Run(main.PreviewCommand);
            Run(main.OpenPrintForm);
        });

        // Each run writes its own XML there; the viewer exited 0, so no error was shown.
        Assert.Equal(2, Directory.GetFiles(Path.Combine(home, "temp"), "NO_NDFL3_7701_*.xml").Length);
        // No window over the main one means no error was reported for either run.
        Assert.Empty(window.OwnedWindows);
        // The main window is enabled again once the viewer has finished.
        Assert.True(window.IsEnabled);
    }

    [AvaloniaFact]
    public void Preview_with_a_required_field_empty_stops_at_that_field()
    {
        var home = NewFolder();
        // The change clears the OKTMO before the file is written, so the return fails the
        // preview's check.
        var (window, service) = TestApp.Start(WriteDe4(home, d => d.PersonInfo.OKTMO = ""));
        var condition = service.GetConditionTabViewModel();
        // The declarant tab is selected first, so the move to the condition tab below comes from
        // the error's button.
        window.GetControl<TabItem>("PersonInfoTab").IsSelected = true;

        WithHome(home, () =>
        {
            service.GetMainWindowViewModel().PreviewCommand.Execute(null);
            var error = Shown<ValidateDialogWindow>(window);
            Assert.Contains("ОКТМО", error.GetControl<TextBlock>("TB_Message").Text);
            // "Исправить" closes the message and sends the user to the field named in it.
            Press(error, "Исправить");
        });

        Assert.True(window.GetControl<TabItem>("ConditionTab").IsSelected);
        // The empty OKTMO field is marked with the same colour the declarant tab uses for refused
        // fields.
        Assert.Equal(Color.Parse("#ffcbc8"), ((ISolidColorBrush)condition.ColorOKTMO).Color);
        // No temp folder exists, so preview stopped before any XML was written.
        Assert.False(Directory.Exists(Path.Combine(home, "temp")));
    }

    [AvaloniaFact]
    public void Viewer_failures_reach_the_user_as_the_viewer_says_them()
    {
        var (_, service) = TestApp.Start();
        var main = service.GetMainWindowViewModel();
        var broken = Path.Combine(NewFolder(), "broken.xml");
        File.WriteAllText(broken, "<Файл><Документ></Файл>");

        // A non-zero exit: the second line of the viewer's stderr becomes the message.
        var failed = Assert.Throws<Exception>(() => main.ViewFile(broken, "/view"));
        Assert.StartsWith("Файл данных " + broken + " не является правильным XML", failed.Message);
        // A path that does not exist gives a FileNotFoundException carrying the program's own
        // message.
        Assert.Contains("Отсутствует файл данных", Assert.Throws<FileNotFoundException>(() => main.ViewFile(broken + ".gone", "/print")).Message);
    }

    [AvaloniaFact]
    public void Help_starts_xchm_on_the_chm_beside_the_executable_or_says_why_it_cannot()
    {
        var (window, service) = TestApp.Start();
        var main = service.GetMainWindowViewModel();
        var bin = NewFolder();
        // The script writes its working folder, its arguments and "found" when its first argument
        // is an existing file. It writes to a temporary file and then moves it to .log, so Until
        // never reads a half-written log.
        File.WriteAllText(Path.Combine(bin, "xchm"), "#!/bin/sh\n{ pwd; echo \"$@\"; test -f \"$1\" && echo found; } > \"$0.tmp\"; /bin/mv \"$0.tmp\" \"$0.log\"\n");
        File.SetUnixFileMode(Path.Combine(bin, "xchm"), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        var path = Environment.GetEnvironmentVariable("PATH");
        try
        {
            // PATH holds only the test folder, so the script is the only program found under that
            // name.
            Environment.SetEnvironmentVariable("PATH", bin);
            main.OpenHelpForm.Execute(null);
            var log = Path.Combine(bin, "xchm.log");
            Until(() => File.Exists(log));
            // The viewer is expected to run in the executable's folder, given the help file's bare
            // name, and to find that file there.
            Assert.Equal([AppContext.BaseDirectory.TrimEnd('/'), "Decl2024.chm", "found"], File.ReadAllLines(log));
            Assert.Empty(window.OwnedWindows);

            // Without xchm the program says that the help cannot be shown.
            File.Delete(Path.Combine(bin, "xchm"));
            // With the script gone, starting the viewer fails, and the program reports it in an
            // error window naming the help file.
            main.OpenHelpForm.Execute(null);
            var error = Shown<ValidateDialogWindow>(window);
            Assert.Equal("Ошибка", error.Title);
            Assert.Contains("Decl2024.chm", error.GetControl<TextBlock>("TB_Message").Text);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }

    /// <summary>
    /// Опens the contacts window through the About command and closes it with its own Close
    /// command.
    /// </summary>
    [AvaloniaFact]
    public void Contacts_shows_the_program_name_and_version_and_closes()
    {
        var (window, service) = TestApp.Start();

        service.GetMainWindowViewModel().About.Execute(null);
        var about = Shown<AboutWindow>(window);
        var viewModel = Assert.IsType<AboutViewModel>(about.DataContext);
        Assert.Equal("Декларация 2024", viewModel.ProgramName);
        // The version is taken as the program reports it in the about view model.
        Assert.Equal("2.0.0011", viewModel.Version);
        Run(viewModel.CloseCommand);
        // The close command removes the window from those owned by the main window.
        Assert.DoesNotContain(about, window.OwnedWindows);
    }

    [AvaloniaFact]
    public void Closing_asks_to_save_Cancel_stays_No_closes_Yes_saves_and_closes()
    {
        var folder = NewFolder();
        var (window, _) = TestApp.Start(WriteDe4(folder));

        window.Close();
        Press(Shown<ValidateDialogWindow>(window), "Отмена");
        // "Отмена" keeps the window open without saving.
        Assert.True(window.IsVisible);

        // "Да" and then a cancelled save keeps the window open.
        window.Close();
        Press(Shown<ValidateDialogWindow>(window), "Да");
        CancelPicker(window);
        Assert.True(window.IsVisible);

        window.Close();
        Press(Shown<ValidateDialogWindow>(window), "Да");
        Pick(window, folder, "on_exit.de4");
        // The window closes only after the save has finished, so the test waits for it to become
        // invisible.
        Until(() => !window.IsVisible);
        Assert.True(File.Exists(Path.Combine(folder, "on_exit.de4")));

        // A second app started without a file is closed with "Нет", which closes it without a save
        // picker.
        var (other, _) = TestApp.Start();
        other.Close();
        Press(Shown<ValidateDialogWindow>(other), "Нет");
        Assert.False(other.IsVisible);
        // Only the starting file and the one saved on exit exist, so "Нет" wrote nothing to this
        // folder.
        Assert.Equal(["on_exit.de4", "return.de4"], Directory.GetFiles(folder).Select(Path.GetFileName).Order());
    }

    /// <summary>
    /// A resident's return with the conditions and the declarant filled and one employer, saved
    /// as a .de4 file (return.de4) as the program saves it.
    /// </summary>
    private static string WriteDe4(string folder, Action<DeclarationClass>? change = null)
    {
        // Decl gives a resident's return with the inspection number and the declarant filled; one
        // employer with one month's income is added here.
        var declaration = Decl();
        var source = declaration.SourseInfoList[declaration.AddSourseInfo()];
        source.Name = "ООО Ромашка";
        source.INN = "7707083893";
        source.KPP = "773601001";
        source.OKTMO = "45382000";
        source.IsPrimaryWork = true;
        source.Income13List.Add(new Income13 { Month = 3, IncomeCod = "2000", IncomeSum = 100000 });
        source.CorpIncomeTaxSum = 13000;
        // change runs before writing, so a test can alter one field of an otherwise valid return.
        change?.Invoke(declaration);
        return TestApp.WriteDe4(declaration, Path.Combine(folder, "return.de4"));
    }

    /// <summary>
    /// The profile folder, where preview and print write their XML, is HOME while action runs.
    /// </summary>
    private static void WithHome(string home, Action action)
    {
        // The previous HOME is put back in finally, even when the action throws.
        var old = Environment.GetEnvironmentVariable("HOME");
        try
        {
            Environment.SetEnvironmentVariable("HOME", home);
            action();
        }
        finally
        {
            Environment.SetEnvironmentVariable("HOME", old);
        }
    }

    private static void CancelPicker(Window owner)
    {
        // Cancelling closes the picker without a path, which the save treats as not saving.
        Chooser(owner).Cancel();
        Dispatcher.UIThread.RunJobs();
    }

    private static void Press(Window dialog, string content)
    {
        // Exactly one effectively visible button must carry this caption. Equals compares the
        // caption string with the button's Content object, so only string content can match.
        dialog.GetLogicalDescendants().OfType<Button>().Single(b => b.IsEffectivelyVisible && content.Equals(b.Content))
            .RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        // The click's handlers may queue work on the dispatcher, so the jobs are run before the
        // test goes on.
        Dispatcher.UIThread.RunJobs();
    }
}

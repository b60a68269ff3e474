using System.Reflection;
using System.Windows.Input;
using System.Xml.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Dialogs;
using Avalonia.Dialogs.Internal;
using Avalonia.Headless;
using Avalonia.LogicalTree;
using Declaration2024.Services;
using Avalonia.Threading;
using Declaration2024.ViewModels;
using Declaration2024.Views;
using Declaration2024.Views.Dialogs;
using InputClasses;
using LogicClasses;
using Newtonsoft.Json;

[assembly: AvaloniaTestApplication(typeof(Declaration2024.Tests.TestApp))]

namespace Declaration2024.Tests;

/// <summary>
/// The program's app builder, headless; Start joins App as Program does. File and folder pickers
/// are Avalonia's managed ones, which a test can answer (headless has none of its own). The
/// helpers below serve every test class.
/// </summary>
public static class TestApp
{
    public static AppBuilder BuildAvaloniaApp() =>
        Program.BuildAvaloniaApp().UseHeadless(new AvaloniaHeadlessPlatformOptions()).UseManagedSystemDialogs();

    /// <summary>
    /// Runs App's start-up under a classic desktop lifetime with args, as
    /// StartWithClassicDesktopLifetime does, shows the main window (answering the start's type
    /// question) and returns it with its window service.
    /// </summary>
    public static (MainWindow Window, IWindowService Service) Start(params string[] args)
    {
        var lifetime = new ClassicDesktopStyleApplicationLifetime { Args = args };
        new App { ApplicationLifetime = lifetime }.OnFrameworkInitializationCompleted();
        var window = (MainWindow)lifetime.MainWindow!;
        window.Show();
        // without a file the program asks for the new return's type: a resident's
        if (args.Length == 0)
        {
            Owned<SelectNDFLView>(window).Close(TypeDeclEnum.Simple);
            Dispatcher.UIThread.RunJobs();
        }
        var service = (IWindowService)typeof(MainWindow)
            .GetField("_windowService", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(window)!;
        return (window, service);
    }

    /// <summary>
    /// Starts the program and opens decl as a loaded return, as MainWindowViewModel does for a
    /// .de4 file.
    /// </summary>
    internal static (MainWindow Window, IWindowService Service) Open(DeclarationClass decl)
    {
        var (window, service) = Start();
        service.GetMainWindowViewModel().LoadDeclaration(decl, true);
        Dispatcher.UIThread.RunJobs();
        return (window, service);
    }

    /// <summary>
    /// A resident's return with the inspection and the declarant filled.
    /// </summary>
    internal static DeclarationClass Decl(TypeDeclEnum type = TypeDeclEnum.Simple)
    {
        var decl = new DeclarationClass { DeclType = type, InspectionNumber = "7701" };
        decl.PersonInfo.Fake();
        return decl;
    }

    /// <summary>
    /// Adds an employer paying monthSum every month at 13% (and sum15 in December at 15%).
    /// </summary>
    internal static SourseInfo Employer(DeclarationClass decl, decimal monthSum, decimal tax, decimal sum15 = 0, decimal tax15 = 0)
    {
        var s = decl.SourseInfoList[decl.AddSourseInfo()];
        s.Name = "ПАО Ромашка";
        s.INN = "7707083893";
        s.KPP = "773601001";
        s.OKTMO = "45382000";
        s.CorpIncomeTaxSum = tax;
        s.CorpIncomeTaxSum15 = tax15;
        for (byte m = 1; m <= 12; m++)
            s.Income13List.Add(new Income13 { Month = m, IncomeCod = "2000", IncomeSum = monthSum });
        if (sum15 > 0) s.Income15List.Add(new Income15 { Month = 12, IncomeCod = "2000", IncomeSum = sum15 });
        return s;
    }

    /// <summary>
    /// Calculation and XML as MainWindowViewModel.UploadXML runs them: MakeSvodSum, then MakeXML
    /// into a folder; returns the written file's element Документ.
    /// </summary>
    internal static XElement Export(DeclarationClass decl)
    {
        var sv = new SvodSum();
        sv.MakeSvodSum(decl);
        string dir = NewFolder() + Path.DirectorySeparatorChar;
        try
        {
            return XDocument.Load(dir + ExportXML.MakeXML(decl, sv, dir) + ".xml").Root!.Element("Документ")!;
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    internal static string? Attr(XElement? e, string name) => (string?)e?.Attribute(name);

    internal static string NewFolder() => Directory.CreateTempSubdirectory("decl2024-").FullName;

    /// <summary>
    /// Writes decl as SaveFileAsync does, to path or to a new temporary file; returns the path.
    /// </summary>
    internal static string WriteDe4(DeclarationClass decl, string? path = null)
    {
        path ??= Path.GetTempFileName();
        File.WriteAllText(path, JsonConvert.SerializeObject(decl, Formatting.Indented));
        return path;
    }

    /// <summary>
    /// The return main works on, from the service the program hands to every view model.
    /// </summary>
    internal static DeclarationClass Current(MainWindowViewModel main) =>
        ((IService)typeof(MainWindowViewModel).GetField("_service", BindingFlags.NonPublic | BindingFlags.Instance)!
            .GetValue(main)!).GetCurrentDeclarationClass();

    internal static void Run(ICommand command, object? parameter = null)
    {
        command.Execute(parameter);
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>
    /// The only window of type T over owner.
    /// </summary>
    internal static T Owned<T>(Window owner) where T : Window => owner.OwnedWindows.OfType<T>().Single();

    /// <summary>
    /// The window of type T last opened over owner, once the dispatcher's jobs have run.
    /// </summary>
    internal static T Shown<T>(Window owner) where T : Window
    {
        Dispatcher.UIThread.RunJobs();
        return owner.OwnedWindows.OfType<T>().Last();
    }

    /// <summary>
    /// Runs command and returns the window of type T it opened last over owner, with its view model.
    /// </summary>
    internal static (T Window, TModel Model) Open<T, TModel>(Window owner, ICommand command, object? parameter = null) where T : Window
    {
        command.Execute(parameter);
        var dialog = Shown<T>(owner);
        return (dialog, (TModel)dialog.DataContext!);
    }

    /// <summary>
    /// The text of the only message window over owner, which is then closed.
    /// </summary>
    internal static string CloseMessage(Window owner)
    {
        var message = Owned<ValidateDialogWindow>(owner);
        string text = message.FindControl<TextBlock>("TB_Message")!.Text!;
        message.Close();
        Dispatcher.UIThread.RunJobs();
        return text;
    }

    /// <summary>
    /// Answers the open file or folder picker with a folder and, to save or open, a file in it.
    /// </summary>
    internal static void Pick(Window owner, string folder, string? file = null)
    {
        var viewModel = Chooser(owner);
        viewModel.Navigate(folder, file!);
        Dispatcher.UIThread.RunJobs();
        if (file != null)
            viewModel.FileName = file;
        viewModel.Ok();
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>
    /// The view model of the only file or folder picker open over owner, once the dispatcher's jobs have run.
    /// </summary>
    internal static ManagedFileChooserViewModel Chooser(Window owner)
    {
        Dispatcher.UIThread.RunJobs();
        var chooser = owner.OwnedWindows.SelectMany(w => w.GetLogicalDescendants()).OfType<ManagedFileChooser>().Single();
        return (ManagedFileChooserViewModel)chooser.DataContext!;
    }

    /// <summary>
    /// Runs the dispatcher's jobs until done holds, as awaited file work and pickers finish off the UI thread.
    /// </summary>
    internal static void Until(Func<bool> done)
    {
        for (var i = 0; i < 1000 && !done(); i++)
        {
            Thread.Sleep(10);
            Dispatcher.UIThread.RunJobs();
        }
        Assert.True(done());
    }
}

using System.Reflection;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Dialogs;
using Avalonia.Headless;
using Declaration2024.Services;
using Avalonia.Threading;
using Declaration2024.Views;
using Declaration2024.Views.Dialogs;
using InputClasses;

[assembly: AvaloniaTestApplication(typeof(Declaration2024.Tests.TestApp))]

namespace Declaration2024.Tests;

/// <summary>
/// The program's app builder, headless; Start joins App as Program does. File and folder pickers
/// are Avalonia's managed ones, which a test can answer (headless has none of its own).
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
            window.OwnedWindows.OfType<SelectNDFLView>().Single().Close(TypeDeclEnum.Simple);
            Dispatcher.UIThread.RunJobs();
        }
        var service = (IWindowService)typeof(MainWindow)
            .GetField("_windowService", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(window)!;
        return (window, service);
    }
}

using System.Reflection;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Dialogs;
using Avalonia.Headless;
using Declaration2024.Services;
using Declaration2024.Views;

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
    /// StartWithClassicDesktopLifetime does, shows the main window and returns it with its window
    /// service.
    /// </summary>
    public static (MainWindow Window, IWindowService Service) Start(params string[] args)
    {
        var lifetime = new ClassicDesktopStyleApplicationLifetime { Args = args };
        new App { ApplicationLifetime = lifetime }.OnFrameworkInitializationCompleted();
        var window = (MainWindow)lifetime.MainWindow!;
        window.Show();
        var service = (IWindowService)typeof(MainWindow)
            .GetField("_windowService", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(window)!;
        return (window, service);
    }
}

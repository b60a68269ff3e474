using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using Declaration2024.Services;
using Declaration2024.ViewModels;
using Declaration2024.Views;

[assembly: AvaloniaTestApplication(typeof(Declaration2024.Tests.StartTests))]

namespace Declaration2024.Tests;

public class StartTests
{
    public static AppBuilder BuildAvaloniaApp() =>
        Program.BuildAvaloniaApp().UseHeadless(new AvaloniaHeadlessPlatformOptions());

    [AvaloniaFact]
    public void App_opens_main_window_with_every_tab_view_holding_its_view_model()
    {
        // As StartWithClassicDesktopLifetime does; the session's own App already has no lifetime.
        var lifetime = new ClassicDesktopStyleApplicationLifetime { Args = [] };
        new App { ApplicationLifetime = lifetime }.OnFrameworkInitializationCompleted();

        var window = Assert.IsType<MainWindow>(lifetime.MainWindow);
        window.Show();
        var service = (IWindowService)typeof(MainWindow)
            .GetField("_windowService", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(window)!;
        var main = Assert.IsType<MainWindowViewModel>(window.DataContext);
        Assert.Same(main, service.GetMainWindowViewModel());
        Assert.Same(window, service.GetMainWindow());

        (Control View, object ViewModel)[] tabs =
        [
            (service.GetConditionTabView(), service.GetConditionTabViewModel()),
            (service.GetPersonInfoTab(), service.GetPersonInfoTabViewModel()),
            (service.GetIncomeTab(), service.GetIncomeTabViewModel()),
            (service.GetIncomeOutTab(), service.GetIncomeOutTabViewModel()),
            (service.GetBusinessTabView(), service.GetBusinessTabViewModel()),
            (service.GetConstructionDeductionsTabView(), service.GetConstructionDeductionsTabViewModel()),
            (service.GetSocialDeductionsTabView(), service.GetSocialDeductionsTabViewModel()),
            (service.GetStandartDeductionsTabView(), service.GetStandartDeductionsTabViewModel()),
            (service.GetInvestDeductionsTabView(), service.GetInvestDeductionsTabViewModel()),
            (service.GetLongTermDeductionsTabView(), service.GetLongTermDeductionsTabViewModel()),
            (service.GetCBDeductionsTabView(), service.GetCBDeductionsTabViewModel()),
            (service.GetBankTabView(), service.GetBankTabViewModel()),
            (service.GetXmlTab(), main.XmlTabModel),
        ];
        var onScreen = window.GetLogicalDescendants().OfType<UserControl>().Distinct().ToList();
        Assert.Equal(tabs.Length, onScreen.Count);
        foreach (var (view, viewModel) in tabs)
        {
            Assert.Contains(view, onScreen);
            Assert.NotNull(viewModel);
            Assert.Same(viewModel, view.DataContext);
        }
    }
}

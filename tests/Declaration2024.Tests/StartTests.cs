/*
 * Starts the whole app headless with no file and checks that the window service hands out the same
 * main window and main view model that the window shows. It also checks that there is one view per
 * tab, each bound to the view model the service returns for it. The XML tab's model is taken from
 * the main view model, since it is paired there rather than by a service getter.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using Declaration2024.ViewModels;

namespace Declaration2024.Tests;

public class StartTests
{
    [AvaloniaFact]
    public void App_opens_main_window_with_every_tab_view_holding_its_view_model()
    {
        // With no arguments, Start answers the opening type question with a resident's return
        // before handing back the window.
        var (window, service) = TestApp.Start();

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
        // The window holds one view per tab, and these are the ones the window service hands out.
        var onScreen = window.GetLogicalDescendants().OfType<UserControl>().Distinct().ToList();
        // The equal count together with Contains for each pair means the window holds no extra
        // UserControl and lacks none. Distinct keeps a view reached twice in the logical tree from
        // being counted twice.
        Assert.Equal(tabs.Length, onScreen.Count);
        foreach (var (view, viewModel) in tabs)
        {
            Assert.Contains(view, onScreen);
            Assert.NotNull(viewModel);
            // Assert.Same requires the view's DataContext to be the very instance the service
            // hands out.
            Assert.Same(viewModel, view.DataContext);
        }
    }
}

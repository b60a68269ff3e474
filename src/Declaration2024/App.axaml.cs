/*
 * Builds the desktop app's object graph at startup. A service container supplies the shared
 * IService and IWindowService. The main view model and the main window are created first. Each tab
 * view model is then created and set as the DataContext of the matching tab view, which the main
 * window exposes as a property. The main view model gets a reference to every tab view model. The
 * window service is handed the window, the main view model, the tab views and most tab view
 * models. Once the window opens, a file named on the command line is loaded, or the user is asked
 * to create a new return.
 */
using System;
using System.IO;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Declaration2024.Extensions;
using Declaration2024.Services;
using Declaration2024.ViewModels;
using Declaration2024.Views;
using Microsoft.Extensions.DependencyInjection;

namespace Declaration2024
{
    /// <summary>
    /// Avalonia application class; it does its wiring in the framework callbacks rather than in a
    /// constructor.
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// Holds the main view model so the Opened handler, which runs after the setup method has
        /// returned, can reach it; it stays unset until OnFrameworkInitializationCompleted runs.
        /// </summary>
        private MainWindowViewModel _mainWindowViewModel;
        /// <summary>
        /// Starts as an empty array and is replaced only under the desktop lifetime, so OnOpened
        /// never sees null and treats an empty array as "no file given".
        /// </summary>
        private string[] _args = [];

        public override void Initialize()
        {
            // Loads the XAML markup that belongs to this application class, such as its styles and
            // resources.
            AvaloniaXamlLoader.Load(this);
        }

        public override void OnFrameworkInitializationCompleted()
        {
            // GetRequiredService throws when a type was not registered by AddCommonServices, so a
            // missing registration fails here at startup rather than later in a tab.
            var services = new ServiceCollection();
            MainWindowViewModelExtension.AddCommonServices(services);
            var provider = services.BuildServiceProvider();

            // The main view model is built before any tab, because most tab view models take it as
            // a constructor argument.
            var mainViewModel = new MainWindowViewModel(
                provider.GetRequiredService<IService>(),
                provider.GetRequiredService<IWindowService>());
            // The window is built before the tab view models are bound, since each tab view is
            // reached through a property of this window.
            var mainWindow = new MainWindow(provider.GetRequiredService<IWindowService>())
            {
                DataContext = mainViewModel
            };

            var conditionViewModel = new ConditionTabViewModel(
                provider.GetRequiredService<IService>(), mainViewModel, provider.GetRequiredService<IWindowService>());
            var conditionView = mainWindow.ConditionView;
            conditionView.DataContext = conditionViewModel;

            // Besides the main view model, this tab view model also receives the window itself, as
            // do the social, standard, invest, long-term, CB and construction ones below.
            var incomeOutViewModel = new IncomeOutTabViewModel(
                provider.GetRequiredService<IService>(), mainViewModel, mainWindow, provider.GetRequiredService<IWindowService>());
            var incomeOutView = mainWindow.IncomeOutView;
            incomeOutView.DataContext = incomeOutViewModel;

            var incomeViewModel = new IncomeTabViewModel(
                provider.GetRequiredService<IService>(), provider.GetRequiredService<IWindowService>());
            var incomeView = mainWindow.IncomeView;
            incomeView.DataContext = incomeViewModel;

            var personInfoViewModel = new PersonInfoTabViewModel(
                provider.GetRequiredService<IService>(), provider.GetRequiredService<IWindowService>());
            var personInfoView = mainWindow.PersonInfoView;
            personInfoView.DataContext = personInfoViewModel;

            var socialViewModel = new SocialDeductionsTabViewModel(
                provider.GetRequiredService<IWindowService>(), provider.GetRequiredService<IService>(), mainViewModel, mainWindow);
            var socialView = mainWindow.SocialView;
            socialView.DataContext = socialViewModel;

            var standartViewModel = new StandartDeductionsTabViewModel(
                provider.GetRequiredService<IWindowService>(), provider.GetRequiredService<IService>(), mainViewModel, mainWindow);
            var standartView = mainWindow.StandartView;
            standartView.DataContext = standartViewModel;

            var investViewModel = new InvestDeductionsTabViewModel(
                provider.GetRequiredService<IService>(), mainViewModel, mainWindow);
            var investView = mainWindow.InvestView;
            investView.DataContext = investViewModel;

            var longTermViewModel = new LongTermDeductionsTabViewModel(
                provider.GetRequiredService<IService>(), mainViewModel, mainWindow);
            var longTermView = mainWindow.LongTermView;
            longTermView.DataContext = longTermViewModel;

            var cbViewModel = new CBDeductionsTabViewModel(
                provider.GetRequiredService<IService>(), mainViewModel, mainWindow);
            var cbView = mainWindow.CBView;
            cbView.DataContext = cbViewModel;

            var bankViewModel = new BankTabViewModel(
                provider.GetRequiredService<IService>(), provider.GetRequiredService<IWindowService>());
            var bankView = mainWindow.BankView;
            bankView.DataContext = bankViewModel;

            // Bound in the same way as the tab view models even though its type is named as a
            // model.
            var xmlModel = new XmlTabModel(
                provider.GetRequiredService<IWindowService>(), provider.GetRequiredService<IService>());
            var xmlView = mainWindow.XmlView;
            xmlView.DataContext = xmlModel;

            var constructionViewModel = new ConstructionDeductionsTabViewModel(
                provider.GetRequiredService<IService>(), mainViewModel, mainWindow, provider.GetRequiredService<IWindowService>());
            var constructionView = mainWindow.ConstructionView;
            constructionView.DataContext = constructionViewModel;

            var businessViewModel = new BusinessTabViewModel(
                provider.GetRequiredService<IService>(), provider.GetRequiredService<IWindowService>());
            var businessView = mainWindow.BusinessView;
            businessView.DataContext = businessViewModel;

            // These back references can only be set now, after every tab view model exists,
            // because the tabs were built with the main view model already in hand; this makes the
            // main view model and the tabs refer to each other.
            mainViewModel.ConditionTabViewModel = conditionViewModel;
            mainViewModel.IncomeOutTabViewModel = incomeOutViewModel;
            mainViewModel.SocialDeductionsTabViewModel = socialViewModel;
            mainViewModel.StandartDeductionsTabViewModel = standartViewModel;
            mainViewModel.InvestDeductionsTabViewModel = investViewModel;
            mainViewModel.CBDeductionsTabViewModel = cbViewModel;
            mainViewModel.LongTermDeductionsTabViewModel = longTermViewModel;
            mainViewModel.BankTabViewModel = bankViewModel;
            mainViewModel.ConstructionDeductionsTabViewModel = constructionViewModel;
            mainViewModel.PersonInfoTabViewModel = personInfoViewModel;
            mainViewModel.IncomeTabViewModel = incomeViewModel;
            mainViewModel.BusinessTabViewModel = businessViewModel;
            mainViewModel.XmlTabModel = xmlModel;

            // Registers the window, the main view model and the tab views and view models with the
            // window service; for the XML tab only its view is registered, not its model.
            var windowService = provider.GetRequiredService<IWindowService>();
            windowService.SetMainWindow(mainWindow);
            windowService.SetMainWindowViewModel(mainViewModel);
            windowService.SetIncomeOutTab(incomeOutView);
            windowService.SetIncomeOutTabViewModel(incomeOutViewModel);
            windowService.SetConditionTabView(conditionView);
            windowService.SetConditionTabViewModel(conditionViewModel);
            windowService.SetPersonInfoTab(personInfoView);
            windowService.SetPersonInfoTabViewModel(personInfoViewModel);
            windowService.SetSocialDeductionsTabView(socialView);
            windowService.SetSocialDeductionsTabViewModel(socialViewModel);
            windowService.SetStandartDeductionsTabView(standartView);
            windowService.SetStandartDeductionsTabViewModel(standartViewModel);
            windowService.SetConstructionDeductionsTabView(constructionView);
            windowService.SetConstructionDeductionsTabViewModel(constructionViewModel);
            windowService.SetInvestDeductionsTabView(investView);
            windowService.SetInvestDeductionsTabViewModel(investViewModel);
            windowService.SetLongTermDeductionsTabView(longTermView);
            windowService.SetLongTermDeductionsTabViewModel(longTermViewModel);
            windowService.SetCBDeductionsTabView(cbView);
            windowService.SetCBDeductionsTabViewModel(cbViewModel);
            windowService.SetBankTabViewModel(bankViewModel);
            windowService.SetBankTabView(bankView);
            windowService.SetXmlTab(xmlView);
            windowService.SetIncomeTabViewModel(incomeViewModel);
            windowService.SetIncomeTab(incomeView);
            windowService.SetBusinessTabView(businessView);
            windowService.SetBusinessTabViewModel(businessViewModel);

            // Set before Opened is subscribed, because OnOpened reads this field when it handles
            // a file passed on the command line.
            _mainWindowViewModel = mainViewModel;

            // Under any other lifetime no main window is assigned here, no arguments are read and
            // OnOpened is never subscribed.
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                desktop.MainWindow = mainWindow;
                // Command-line arguments reach the app only through this lifetime, so opening a
                // saved return depends on it. The file is opened once the window is open, because
                // the load's error dialogs need the window as a visible owner.
                _args = desktop.Args ?? [];
                mainWindow.Opened += OnOpened;
            }

            // The base call runs last, after the window and all bindings are in place.
            base.OnFrameworkInitializationCompleted();
        }

        /// <summary>
        /// Unsubscribes itself first, so loading a file or prompting for a new return happens only
        /// on the first Opened event even if the window raises it again; the sender is assumed to
        /// be the window it was attached to.
        /// </summary>
        private void OnOpened(object? sender, EventArgs e)
        {
            ((Window)sender!).Opened -= OnOpened;
            // Only the first argument is treated as a file to open, and any further arguments are
            // ignored. With no arguments the type of a new return is asked for.
            if (_args.Length == 0)
                _mainWindowViewModel.LaunchCreateNew();
            else
            {
                // For example, a launch with "return.xml extra" opens "return.xml" and the second
                // argument is never read.
                string filePath = _args[0];
                // The file path comes straight from the command line and is passed as given. A
                // file that fails to load leaves the title as it was.
                // The title is the bare file name, so "/home/u/return.xml" becomes "return".
                if (_mainWindowViewModel.DeserializeFileAndLoadAsync(filePath))
                    _mainWindowViewModel.ChangeTitle(Path.GetFileNameWithoutExtension(filePath));
            }
        }
    }
}

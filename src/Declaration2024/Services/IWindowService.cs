/*
 * Declares the contract through which the main window, each tab view and their view models are
 * registered and later looked up, so one part of the UI can reach another without holding a direct
 * reference to it. Every member but the last is either a Set that stores an instance or a Get that
 * returns one, grouped by component. The interface fixes no storage, so what a Get returns before
 * its matching Set has run is up to the implementing class. The single asynchronous member shows a
 * message box and yields a bool when awaited.
 */
using System.Threading.Tasks;
using Declaration2024.ViewModels;
using Declaration2024.Views;

namespace Declaration2024.Services;

public interface IWindowService
{  
    /// <summary>
    /// The main window and its view model are separate pairs, so setting one does not set the other
    /// and each must be registered on its own.
    /// </summary>
    MainWindow GetMainWindow();
    MainWindowViewModel GetMainWindowViewModel();
    void SetMainWindowViewModel(MainWindowViewModel mainWindowViewModel);
    void SetMainWindow(MainWindow mainWindow);    
    
    /// <summary>
    /// IncomeOutTab is a different component from IncomeTab further down, and each has its own view
    /// and view-model pair.
    /// </summary>
    IncomeOutTab GetIncomeOutTab();
    void SetIncomeOutTab(IncomeOutTab incomeOutTab);    
    IncomeOutTabViewModel GetIncomeOutTabViewModel();
    void SetIncomeOutTabViewModel(IncomeOutTabViewModel incomeOutTabViewModel);

    void SetConditionTabView(ConditionTabView conditionTabView);
    ConditionTabView GetConditionTabView();
    
    void SetPersonInfoTab(PersonInfoTab personInfoTab);
    PersonInfoTab GetPersonInfoTab();
    void SetPersonInfoTabViewModel(PersonInfoTabViewModel personInfoTabViewModel); 
    PersonInfoTabViewModel GetPersonInfoTabViewModel(); 

    void SetConditionTabViewModel(ConditionTabViewModel conditionTabViewModel);
    ConditionTabViewModel GetConditionTabViewModel();

    void SetSocialDeductionsTabView(SocialDeductionsTabView socialDeductionsTabView);
    SocialDeductionsTabView GetSocialDeductionsTabView();

    void SetSocialDeductionsTabViewModel(SocialDeductionsTabViewModel socialDeductionsTabViewModel);
    SocialDeductionsTabViewModel GetSocialDeductionsTabViewModel();

    void SetInvestDeductionsTabView(InvestDeductionsTabView investDeductionsTabView);
    InvestDeductionsTabView GetInvestDeductionsTabView();

    void SetInvestDeductionsTabViewModel(InvestDeductionsTabViewModel investDeductionsTabViewModel);
    InvestDeductionsTabViewModel GetInvestDeductionsTabViewModel();

    void SetLongTermDeductionsTabView(LongTermDeductionsTabView longTermDeductionsTabView);
    LongTermDeductionsTabView GetLongTermDeductionsTabView();

    void SetLongTermDeductionsTabViewModel(LongTermDeductionsTabViewModel longTermDeductionsTabViewModel);
    LongTermDeductionsTabViewModel GetLongTermDeductionsTabViewModel();

    void SetCBDeductionsTabView(CBDeductionsTabView cBDeductionsTabView);
    CBDeductionsTabView GetCBDeductionsTabView();

    void SetCBDeductionsTabViewModel(CBDeductionsTabViewModel cBDeductionsTabViewModel);
    CBDeductionsTabViewModel GetCBDeductionsTabViewModel();

    void SetBankTabView(BankTabView bankTabView);
    BankTabView GetBankTabView();
    
    void SetBankTabViewModel(BankTabViewModel bankTabViewModel);
    BankTabViewModel GetBankTabViewModel();
    /// <summary>
    /// XmlTab is exposed only as a view, and no view-model accessor is declared for it.
    /// </summary>
    XmlTab GetXmlTab();

    void SetXmlTab(XmlTab xmlTab);

    void SetIncomeTabViewModel(IncomeTabViewModel incomeTabViewModel);
    IncomeTabViewModel GetIncomeTabViewModel();
    
    void SetIncomeTab(IncomeTab incomeTab);
    IncomeTab GetIncomeTab();

    void SetConstructionDeductionsTabView(ConstructionDeductionsTabView constructionDeductionsTabView);
    ConstructionDeductionsTabView GetConstructionDeductionsTabView();

    void SetConstructionDeductionsTabViewModel(ConstructionDeductionsTabViewModel constructionDeductionsTabViewModel);
    ConstructionDeductionsTabViewModel GetConstructionDeductionsTabViewModel();

    void SetStandartDeductionsTabView(StandartDeductionsTabView standartDeductionsTabView);
    StandartDeductionsTabView GetStandartDeductionsTabView();
    void SetStandartDeductionsTabViewModel(StandartDeductionsTabViewModel standartDeductionsTabViewModel);
    StandartDeductionsTabViewModel GetStandartDeductionsTabViewModel();

    void SetBusinessTabView(BusinessTabView businessTabView);
    BusinessTabView GetBusinessTabView();
    
    void SetBusinessTabViewModel(BusinessTabViewModel businessTabViewModel);
    BusinessTabViewModel GetBusinessTabViewModel();
    
    /// <summary>
    /// Takes no arguments, so what is shown is decided by the implementation, and callers must
    /// await the task to read the bool.
    /// </summary>
    Task<bool> ShowMessageBox();
}

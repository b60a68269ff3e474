/*
 * Covers four tabs — the investment deduction tab, the long-term savings tab, the securities loss
 * carry-forward tab and the refund bank tab — with their add and edit dialogs. Start gives each
 * test the same declaration: an inspection number, filled person data, an employer, and a
 * securities sale with a 500 000 income and 300 000 in expenses. Each test changes the tab view
 * models taken from the application's window service. It then reads the declaration object, the
 * exported XML or the reopened program. Later tab values build on that sale: the securities loss
 * and the investment sums reduce the sheet-03 base it creates.
 */
using System.Windows.Input;
using System.Xml.Linq;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Declaration2024.Services;
using Declaration2024.ViewModels.DialogViewModels;
using Declaration2024.Views;
using Declaration2024.Views.Dialogs;
using InputClasses;
using Newtonsoft.Json;

namespace Declaration2024.Tests;

/// <summary>
/// Инвестиционные вычеты, долгосрочные сбережения, убытки прошлых лет и возврат налога: вкладки
/// и их диалоги так, как их соединяет программа, и далее расчет и XML, как в
/// MainWindowViewModel.UploadXML.
/// </summary>
public class InvestRefundTabsTests
{
    /// <summary>
    /// The declaration is the one currently loaded in the main window's view model, so the tab view
    /// models from the same service write into it.
    /// </summary>
    private static (MainWindow Window, IWindowService Service, DeclarationClass Decl) Start()
    {
        var (window, service) = TestApp.Start();
        var decl = Current(service.GetMainWindowViewModel());
        decl.InspectionNumber = "7701";
        decl.PersonInfo.Fake();
        var s = Employer(decl, 100000, 182000);
        // реализация ценных бумаг: доход 500 000, расходы 300 000, налог 26 000 удержан брокером-агентом
        s.Income13List.Add(new Income13 { Month = 6, IncomeCod = "1530", IncomeSum = 500000, SubtractCod = "201", SubtractSum = 300000 });
        return (window, service, decl);
    }

    /// <summary>
    /// Fills the open IIS dialog and presses "Сохранить"; the tab's command then gets the account.
    /// </summary>
    private static void FillIIS(Window owner, string name, decimal sum, string inn = "7702070139")
    {
        // The IIS dialog is expected to be open already, owned by owner. Each caller runs an add
        // or edit command right before this.
        var dialog = Owned<AddEditIISDialogWindow>(owner);
        var vm = (AddEditIISViewModel)dialog.DataContext!;
        (vm.Name, vm.INN, vm.KPP, vm.ContractNum, vm.Sum) = (name, inn, "770201001", "ИИС-17", sum);
        vm.IISDate = new DateTime(2024, 3, 1);
        Run(vm.ValidateAndAddCommand);
    }

    [AvaloniaFact]
    public void Investment_tab_items_and_IIS_reach_appendices_5_and_8()
    {
        var (window, service, decl) = Start();
        var vm = service.GetInvestDeductionsTabViewModel();

        // The IIS list becomes usable only after EnableIIS is set.
        vm.EnableIIS = true;
        vm.P1SecuritiesSum = 20000;
        Run(vm.AddIISItemCommand);
        FillIIS(window, "АО Брокер", 400000);
        Run(vm.AddIISItemCommand);
        FillIIS(window, "ПАО Банк", 10000);
        // правка первой записи через диалог, удаление второй
        vm.SelectedIISIndex = 0;
        // Editing opens the dialog on the selected account with its stored sum. Saving replaces
        // that account instead of adding a new one.
        Run(vm.EditIISItemCommand);
        var edit = (AddEditIISViewModel)Owned<AddEditIISDialogWindow>(window).DataContext!;
        Assert.Equal(400000, edit.Sum);
        edit.ContractNum = "ИИС-18";
        Run(edit.ValidateAndAddCommand);
        vm.SelectedIISIndex = 1;
        Run(vm.DeleteIISItemCommand);

        Assert.True(decl.IsInvestmentDeducts);
        Assert.Equal(["АО Брокер"], vm.IISItems);
        var account = Assert.Single(decl.InvestmentDeduct.IndividualInvestmentAccountsList);
        Assert.Equal(("ИИС-18", 400000m, new DateTime(2024, 3, 1)), (account.ContractNumber, account.InvestmentSum, account.AccountOpenDate));
        Assert.Equal("", vm.Validate());

        var ndfl = Export(decl).Element("НДФЛ3")!;
        var inv = ndfl.Element("ВычСтандСоц")!.Element("РасчИнвВыч");
        // The 400 000 account is written as СумИнвВыч219, and the managed part ИнвВычУпр stays 0.
        Assert.Equal(("400000.00", "0.00"), (Attr(inv, "СумИнвВыч219"), Attr(inv, "ИнвВычУпр")));
        // ПрОснВыч "1" marks an account from the investment tab. The long-term test expects "2"
        // for one opened through AddIISNItemCommand.
        var iis = Assert.Single(ndfl.Element("ВычСоцИнв219")!.Elements("РасчСумИнвВыч"));
        Assert.Equal(("1", "7702070139", "ИИС-18", "01.03.2024", "400000.00"),
            (Attr(iis, "ПрОснВыч"), Attr(iis, "ИННЮЛ"), Attr(iis, "НомДог"), Attr(iis, "ДатаОткр"), Attr(iis, "ОбщСумВыч")));
        var p8 = Assert.Single(ndfl.Elements("ДохОперЦБ"));
        // The 20 000 from P1SecuritiesSum shows up twice: on the securities operation in
        // ДохОперЦБ, and as the deduction in the sheet-03 tax base.
        Assert.Equal(("01", "500000.00", "300000.00", "20000.00"),
            (Attr(p8, "ВидОпер"), Attr(p8, "ДохСовОпер"), Attr(p8, "РасхРеалЦБ"), Attr(p8, "ИнвВыч219.1Опер")));
        Assert.Equal("20000.00", Attr(ndfl.Elements("НалБаза").Single(e => Attr(e, "ВидДоход") == "03").Element("РасчНалБаза"), "СумНалВыч"));
    }

    [AvaloniaFact]
    public void Long_term_tab_agreement_and_new_IIS_reach_appendix_5()
    {
        var (window, service, decl) = Start();
        var vm = service.GetLongTermDeductionsTabViewModel();

        // EnableControls unlocks the agreement and new-IIS lists. The test expects
        // IsLongTermDeducts to be set afterwards.
        vm.EnableControls = true;
        Run(vm.AddLongTermItemCommand);
        var dialog = (AddEditLongTermViewModel)Owned<AddEditLongTermDialogWindow>(window).DataContext!;
        (dialog.Name, dialog.INN, dialog.KPP, dialog.ContractNum, dialog.Sum) = ("АО НПФ", "7725352740", "770501001", "ДДС-5", 36000);
        dialog.ContractDate = new DateTime(2024, 5, 20);
        Run(dialog.ValidateAndAddCommand);
        // This account goes to NewIndividualInvestmentAccountsList, not to the investment tab's
        // account list.
        Run(vm.AddIISNItemCommand);
        FillIIS(window, "АО Брокер", 100000);
        vm.SelectedLongTermIndex = 0;
        Run(vm.EditLongTermItemCommand);
        dialog = (AddEditLongTermViewModel)Owned<AddEditLongTermDialogWindow>(window).DataContext!;
        Assert.Equal(("АО НПФ", 36000m), (dialog.Name, dialog.Sum));
        dialog.Sum = 30000;
        Run(dialog.ValidateAndAddCommand);

        Assert.True(decl.IsLongTermDeducts);
        Assert.Equal(["АО НПФ"], vm.LongTermItems);
        Assert.Equal(30000, Assert.Single(decl.LongTermDeduct.LongTermAgreementsList).InvestmentSum);
        Assert.Equal(100000, Assert.Single(decl.LongTermDeduct.NewIndividualInvestmentAccountsList).InvestmentSum);

        var ndfl = Export(decl).Element("НДФЛ3")!;
        var sber = ndfl.Element("ВычСтандСоц")!.Element("РасчВычСбер");
        // The agreement sum, 30 000 after the edit, and the new IIS sum, 100 000, go into separate
        // attributes of РасчВычСбер.
        Assert.Equal(("30000.00", "100000.00"), (Attr(sber, "ВычСбер2.1.219.2"), Attr(sber, "ВычСбер3.1.219.2")));
        var contract = ndfl.Element("ВычСоцИнв219")!.Element("РасчПенсВзнос")!.Element("РасчПСВВыч")!;
        Assert.Equal("30000.00", Attr(contract, "СумВзносУпл"));
        Assert.Equal(("4", "20.05.2024", "ДДС-5"), (Attr(contract.Element("СведДогНПО"), "ВидДоговор"),
            Attr(contract.Element("СведДогНПО"), "ДатаДогНПО"), Attr(contract.Element("СведДогНПО"), "НомДогНПО")));
        Assert.Equal("2", Attr(ndfl.Element("ВычСоцИнв219")!.Element("РасчСумИнвВыч"), "ПрОснВыч"));
    }

    [AvaloniaFact]
    public void Securities_loss_tab_sets_the_carried_loss_against_sheet_03()
    {
        var (window, service, decl) = Start();
        var vm = service.GetCBDeductionsTabViewModel();

        vm.EnableControls = true;
        // Setting the sum on the tab turns on IsPastYearSecurities and copies the sum into the
        // declaration.
        vm.SecuritiesSum = 50000;

        Assert.Equal((true, 50000m), (decl.IsPastYearSecurities, decl.PastYearSecurities.SecuritiesSum));
        var s3 = Export(decl).Element("НДФЛ3")!.Elements("НалБаза").Single(e => Attr(e, "ВидДоход") == "03").Element("РасчНалБаза");
        // The expenses become 350 000, which is the 300 000 sale expenses plus the 50 000 loss.
        // The base becomes 150 000, which is 500 000 − 350 000.
        Assert.Equal(("350000.00", "150000.00"), (Attr(s3, "СумРасх"), Attr(s3, "НалБаза")));
        // вкладка, которую выбирает модель представления, - это вкладка с представлением убытков
        Assert.IsType<CBDeductionsTabView>(window.FindControl<TabItem>("TabItem_Cb")!.Content);

        // Turning the tab off clears both the flag and the sum.
        vm.EnableControls = false;
        Assert.Equal((false, 0m), (decl.IsPastYearSecurities, decl.PastYearSecurities.SecuritiesSum));
    }

    [AvaloniaFact]
    public void Bank_tab_details_reach_the_refund_application()
    {
        var (_, service, decl) = Start();
        var vm = service.GetBankTabViewModel();
        // The refund of 13 000 is 13% of this 100 000 medical sum.
        decl.SocialDeduct.MedicalSum = 100000;

        // The refund application is produced only when the return asks for a payment.
        service.GetConditionTabViewModel().IsReturnPayment = true;
        (vm.BIK, vm.SelectedAccountType, vm.AccountNumber) = ("044525225", 2, "42301810000000000002");
        // The account type index 2 is stored as deposit, which exports as ВидСч "07".
        Assert.Equal(TypeBankAccount.deposit, decl.AccountType);

        var app = Export(decl).Element("НДФЛ3")!.Element("ЗаявРаспДС")!;
        Assert.Equal("13000.00", Attr(app, "Сумма"));
        Assert.Equal(("044525225", "07", "42301810000000000002"),
            (Attr(app.Element("СвСчБанк"), "БИК"), Attr(app.Element("СвСчБанк"), "ВидСч"), Attr(app.Element("СвСчБанк"), "НомСч")));

        // уточненная декларация: в заявление идет сумма, указанная на вкладке
        service.GetConditionTabViewModel().NumberDeclVersion = 1;
        Assert.True(vm.VisibleSum);
        vm.Sum = 5000;
        Assert.Equal("5000.00", Attr(Export(decl).Element("НДФЛ3")!.Element("ЗаявРаспДС"), "Сумма"));
    }

    [AvaloniaFact]
    public void Saved_return_opens_with_the_same_data_on_the_four_tabs()
    {
        var (_, service, decl) = Start();
        // Account is added to ContentSet so the file keeps the bank details. The test expects the
        // refund tab to be enabled after the reopen.
        decl.ContentSet |= ContentTypeEnum.Account;
        decl.IsInvestmentDeducts = decl.IsLongTermDeducts = decl.IsPastYearSecurities = true;
        decl.InvestmentDeduct.P1SecuritiesSum = 20000;
        decl.InvestmentDeduct.IndividualInvestmentAccountsList.Add(new IndividualInvestmentAccount { Name = "АО Брокер", InvestmentSum = 400000 });
        decl.LongTermDeduct.LongTermAgreementsList.Add(new LongTermAgreement { Name = "АО НПФ", InvestmentSum = 36000 });
        decl.PastYearSecurities.FissSum = 7000;
        (decl.BIK, decl.AccountType, decl.AccountNumber) = ("044525225", TypeBankAccount.running, "40817810000000000001");
        // файл пишется так же, как в SaveFileAsync, и открывается как из командной строки
        string path = WriteDe4(decl, Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".de4"));
        // A second application is started so the reopened data cannot come from the view models of
        // the first one.
        var (_, fresh) = TestApp.Start();
        try
        {
            fresh.GetMainWindowViewModel().DeserializeFileAndLoadAsync(path);
        }
        finally
        {
            File.Delete(path);
        }

        var inv = fresh.GetInvestDeductionsTabViewModel();
        Assert.Equal((true, 20000m, "АО Брокер"), (inv.EnableIIS, inv.P1SecuritiesSum!.Value, Assert.Single(inv.IISItems)));
        var lt = fresh.GetLongTermDeductionsTabViewModel();
        Assert.Equal((true, "АО НПФ"), (lt.EnableControls, Assert.Single(lt.LongTermItems)));
        var cb = fresh.GetCBDeductionsTabViewModel();
        Assert.Equal((true, 7000m), (cb.EnableControls, cb.FissSum!.Value));
        var bank = fresh.GetBankTabViewModel();
        // The running account type loads back as the index 1. Deposit was 2 in the bank test.
        Assert.Equal(("044525225", 1, "40817810000000000001"), (bank.BIK, bank.SelectedAccountType, bank.AccountNumber));
        Assert.True(fresh.GetMainWindow().FindControl<TabItem>("TabItem_ReturnPayment")!.IsEnabled);
        var opened = Current(fresh.GetMainWindowViewModel());
        Assert.Equal(400000, Assert.Single(opened.InvestmentDeduct.IndividualInvestmentAccountsList).InvestmentSum);
    }

    [AvaloniaFact]
    public void Investment_item_3_and_the_switch_discard_what_they_disable()
    {
        var (window, service, decl) = Start();
        var vm = service.GetInvestDeductionsTabViewModel();
        vm.EnableIIS = true;
        vm.P1SecuritiesSum = 20000;
        vm.P2Return = 3000;
        Run(vm.AddIISItemCommand);
        FillIIS(window, "АО Брокер", 100000);

        // п.3 и п.2, п.4 взаимоисключающие
        vm.EnableControls3 = true;
        Assert.Equal((true, false), (decl.InvestmentDeduct.IsP3, vm.EnableControls4));
        Assert.Equal((0m, 20000m), (decl.InvestmentDeduct.P2Return, decl.InvestmentDeduct.P1SecuritiesSum));
        Assert.Empty(decl.InvestmentDeduct.IndividualInvestmentAccountsList);
        Assert.Empty(vm.IISItems);

        // Turning the whole tab off clears the flags and the remaining sum too.
        vm.EnableIIS = false;
        Assert.Equal((false, false, 0m), (decl.IsInvestmentDeducts, decl.InvestmentDeduct.IsP3, decl.InvestmentDeduct.P1SecuritiesSum));
    }

    [AvaloniaFact]
    public void The_400000_limit_is_shared_by_the_investment_and_long_term_tabs()
    {
        var (_, service, decl) = Start();
        var inv = service.GetInvestDeductionsTabViewModel();
        var lt = service.GetLongTermDeductionsTabViewModel();
        var accounts = decl.InvestmentDeduct.IndividualInvestmentAccountsList;
        var agreements = decl.LongTermDeduct.LongTermAgreementsList;

        // The list is filled directly, with no dialog. Validate on both tabs reads the shared
        // lists of the declaration.
        accounts.Add(new IndividualInvestmentAccount { InvestmentSum = 400000 });
        Assert.Equal(("", ""), (inv.Validate(), lt.Validate()));
        // 400 000.01 goes past the limit by 0.01. Both tabs refuse it, each with its own message.
        accounts.Add(new IndividualInvestmentAccount { InvestmentSum = 0.01m });
        Assert.Contains("400.000", inv.Validate());
        Assert.Contains("на ИИС", lt.Validate());

        // счет на вкладке инвестиционных вычетов вместе с договорами долгосрочных сбережений
        accounts.RemoveAt(1);
        // An account of 400 000 plus an agreement of 1 is refused only by the long-term tab. Its
        // message names both kinds of contribution.
        agreements.Add(new LongTermAgreement { InvestmentSum = 1 });
        Assert.Equal("", inv.Validate());
        Assert.Contains("по договорам долгосрочных сбережений и на ИИС", lt.Validate());
        // одни договоры
        accounts.Clear();
        // With no accounts, the agreements alone are checked against the limit and get a message
        // of their own.
        agreements[0].InvestmentSum = 400001;
        Assert.StartsWith("Общая сумма денежных средств по договорам долгосрочных сбережений, ", lt.Validate());
    }

    [AvaloniaFact]
    public void IIS_dialog_refuses_an_account_without_INN_and_focuses_the_field_in_error()
    {
        var (window, service, decl) = Start();
        var vm = service.GetInvestDeductionsTabViewModel();
        vm.EnableIIS = true;
        Run(vm.AddIISItemCommand);
        var dialog = Owned<AddEditIISDialogWindow>(window);
        var iis = (AddEditIISViewModel)dialog.DataContext!;
        (iis.Name, iis.KPP, iis.ContractNum, iis.Sum) = ("АО Брокер", "770201001", "1", 400000);

        // No INN was filled in, so saving stops with a message and the INN box takes the focus.
        Run(iis.ValidateAndAddCommand);
        Assert.Equal("Введите ИНН", CloseMessage(dialog));
        Assert.True(dialog.FindControl<TextBox>("INN")!.IsFocused);

        // возврат в упрощенном порядке вне 13-15% от суммы: 52 000 - 60 000
        iis.INN = "7702070139";
        iis.IsSimplified = true;
        // 51 999 is just below 52 000, which is 13% of the 400 000 sum. 60 000 would be 15%.
        iis.SimplifiedReturnSum = 51999;
        Run(iis.ValidateAndAddCommand);
        Assert.Contains("от 13% до 15%", CloseMessage(dialog));
        // This time the focus goes to the NumericUpDown for the return sum. IsKeyboardFocusWithin
        // is checked because the focus sits on an inner part of that control.
        Assert.True(dialog.FindControl<NumericUpDown>("Return")!.IsKeyboardFocusWithin);
        Assert.Empty(decl.InvestmentDeduct.IndividualInvestmentAccountsList);

        // The lowest sum still allowed is saved together with its simplified flag.
        iis.SimplifiedReturnSum = 52000;
        Run(iis.ValidateAndAddCommand);
        var account = Assert.Single(decl.InvestmentDeduct.IndividualInvestmentAccountsList);
        Assert.Equal((true, 52000m), (account.IsSimplified, account.SimplifiedReturnSum));
    }

    [AvaloniaFact]
    public void Long_term_dialog_checks_fund_INN_sum_and_simplified_refund()
    {
        // The dialog is built without the application, and ValidateFields is called directly. It
        // returns the first error, or null when all fields pass.
        var window = new AddEditLongTermDialogWindow();
        var vm = new AddEditLongTermViewModel(window);
        Assert.Equal("Введите наименование негосударственного пенсионного фонда", vm.ValidateFields());
        vm.Name = "АО НПФ";
        // This INN differs from the one accepted below only in its last digit, and it is refused.
        vm.INN = "7725352741";
        Assert.Equal("ИНН введен неверно", vm.ValidateFields());
        (vm.INN, vm.KPP, vm.ContractNum) = ("7725352740", "770501001", "ДДС-5");
        Assert.Equal("Введите сумму взносов", vm.ValidateFields());
        vm.Sum = 100000;
        vm.IsSimplified = true;
        Assert.Equal("Не указана сумма средств, возвращенных в упрощенном порядке", vm.ValidateFields());
        // For the 100 000 sum, 15% is 15 000. So 15 001 is refused and 15 000 passes.
        vm.SimplifiedReturnSum = 15001;
        Assert.Contains("от 13% до 15%", vm.ValidateFields());
        vm.SimplifiedReturnSum = 15000;
        Assert.Null(vm.ValidateFields());
        // снятие отметки сбрасывает сумму возврата
        vm.IsSimplified = false;
        Assert.Null(vm.SimplifiedReturnSum);
    }

    [AvaloniaFact]
    public async Task Wrong_BIK_keeps_the_user_on_the_refund_tab_with_the_field_marked()
    {
        var (window, service, decl) = Start();
        var vm = service.GetBankTabViewModel();
        service.GetConditionTabViewModel().IsReturnPayment = true;
        (vm.BIK, vm.SelectedAccountType, vm.AccountNumber) = ("04452", 1, "40817810000000000001");
        var e = new SelectionChangedEventArgs(SelectingItemsControl.SelectionChangedEvent, Array.Empty<object>(), Array.Empty<object>());

        // The task is kept and awaited only after the message window is closed. It completes only
        // then.
        var handled = vm.ValidateAndHandle(window, e);
        Assert.Equal("БИК банка должен состоять из 9 цифр", CloseMessage(window));

        Assert.True(await handled);
        // The selection event is marked handled, so the tab switch is cancelled and the refund tab
        // stays selected.
        Assert.True(e.Handled);
        Assert.True(window.FindControl<TabItem>("TabItem_ReturnPayment")!.IsSelected);
        Assert.Equal(Color.Parse("#ffcbc8"), ((ISolidColorBrush)vm.ColorBIK).Color);
        vm.BIK = "044525225";
        // A valid BIK puts back the White brush itself, not just a white color. After that, the
        // whole-declaration check finds no error.
        Assert.Same(Brushes.White, vm.ColorBIK);
        Assert.Null(Utilities.WindowValidations.ValidateFields(decl));
    }
}

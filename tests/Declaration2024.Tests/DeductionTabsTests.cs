/*
 * Drives the property, social and standard deduction tabs of a running headless Avalonia app
 * through their view models and dialogs. Each test then checks the declaration objects, the tab
 * lists and the attributes of the exported XML. Start loads a declaration with one primary
 * employer whose monthly wage and yearly tax it is given, so each test sets the income the
 * deductions are measured against. Dialogs are opened by running a tab command over the main
 * window and are ended by their own commands. Queued UI work is run with
 * Dispatcher.UIThread.RunJobs before the window tree is checked. Each tab test ends by switching
 * its tab off, which must clear what was entered.
 */
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.Threading;
using Declaration2024.Services;
using Declaration2024.ViewModels.DialogViewModels;
using Declaration2024.Views;
using InputClasses;
using Newtonsoft.Json;

namespace Declaration2024.Tests;

/// <summary>
/// Вкладки имущественного, социальных и стандартных вычетов с их диалогами: программа запускается
/// как в Program, декларация открывается через LoadDeclaration, вкладки заполняются через свои
/// модели и диалоги, а XML строится так же, как при выгрузке (MakeSvodSum, затем MakeXML).
/// </summary>
public class DeductionTabsTests
{
    /// <summary>
    /// The source that Employer adds is marked as the primary job. With 100 000 a month and 156 000
    /// tax, the tax is 13% of the year's 1 200 000.
    /// </summary>
    private static (MainWindow Window, IWindowService Service, DeclarationClass Decl) Start(decimal monthWage, decimal tax)
    {
        var (window, service) = TestApp.Start();
        var decl = Decl();
        Employer(decl, monthWage, tax).IsPrimaryWork = true;
        service.GetMainWindowViewModel().LoadDeclaration(decl, true);
        return (window, service, decl);
    }

    /// <summary>
    /// Runs a command that opens a dialog over the main window and returns the dialog's view model.
    /// </summary>
    private static T Dialog<T>(Window main, ICommand open) => Open<Window, T>(main, open).Model;

    [AvaloniaFact]
    public void Property_tab_takes_an_apartment_with_mortgage_into_appendix_7()
    {
        var (window, service, decl) = Start(100000, 156000);
        var tab = service.GetConstructionDeductionsTabViewModel();
        tab.EnableControls = true;

        var dlg = Dialog<AddEditConstructionDialogModel>(window, tab.AddConstructionItemCommand);
        dlg.SelectedObjectName = (int)TypeBuyObjectEnum.Flat;
        dlg.SelectedRelationToOwner = (int)RelationToOwnerTypeEnum.User;
        dlg.ObjectNumber = "77:01:0004012:1234";
        dlg.ObjectPlace = "г. Москва, ул. Тверская, д. 1, кв. 5";
        dlg.RegRightDate = new DateTime(2024, 3, 15);
        dlg.PriceSum = 6000000;
        dlg.CreditSum = 300000;
        // With every field filled, the add command stores the object, and the edit command below
        // then opens on it.
        Run(dlg.ValidateAndAddCommand);

        // Editing starts from the stored object and replaces it.
        dlg = Dialog<AddEditConstructionDialogModel>(window, tab.EditConstructionItemCommand);
        Assert.Equal("77:01:0004012:1234", dlg.ObjectNumber);
        dlg.CreditSum = 350000;
        // Only the credit sum changes; the single-object check below shows that the edit replaced
        // the entry rather than adding a second one.
        Run(dlg.ValidateAndAddCommand);

        var obj = Assert.Single(decl.ConstructionDeduct.ConstructionObjectsList);
        Assert.Equal(350000, obj.CreditSum);
        Assert.Equal(["Квартира 77:01:0004012:1234"], tab.ConstructionItems);
        // TotalSum is 2 000 000 rather than the 6 000 000 price, so the tab shows the price held
        // at the deduction limit, while the credit sum passes through as entered.
        Assert.Equal(2000000, tab.TotalSum);
        Assert.Equal(350000, tab.TotalCreditSum);

        // 1 200 000 of income takes 1 200 000 of the 2 000 000 limit; the rest and all interest
        // carry over.
        var p7 = Export(decl).Element("НДФЛ3")!.Element("ИмущНалВычНов")!;
        var calc = p7.Element("РасчИмущВыч");
        Assert.Equal("1200000.00", Attr(calc, "РасхНовВычНД"));
        Assert.Equal("800000.00", Attr(calc, "ОстИВБезПроц"));
        Assert.Equal("350000.00", Attr(calc, "ОстИВУплПроц"));
        var item = calc!.Element("СвОбъектРасх");
        // Flat is exported as object code 2 and User as owner sign 01. The date is written
        // day.month.year, and the actual expense is the capped 2 000 000.
        Assert.Equal("2", Attr(item, "КодНаимОб"));
        Assert.Equal("01", Attr(item, "ПризнакНП"));
        Assert.Equal("15.03.2024", Attr(item, "ДатаРегОб"));
        Assert.Equal("2000000.00", Attr(item, "СумРасхФакт"));
        Assert.Equal("77:01:0004012:1234", Attr(item.Element("СведОбъект"), "НомерОб"));

        // Switching the tab off empties the object list and clears the declaration's flag, so
        // nothing entered on this tab stays in the declaration.
        tab.EnableControls = false;
        Assert.Empty(decl.ConstructionDeduct.ConstructionObjectsList);
        Assert.False(decl.IsConstructionDeducts);
    }

    [AvaloniaFact]
    public void Social_tab_takes_medical_costs_a_childs_education_and_a_pension_contract_into_appendix_5()
    {
        var (window, service, decl) = Start(100000, 156000);
        var tab = service.GetSocialDeductionsTabViewModel();
        tab.EnableControls = true;
        // The medical sum set on the tab goes straight into the declaration; the check below reads
        // it there with no save step.
        tab.MedicalSum = 100000;

        var child = Dialog<AddEditChildEducationSumViewModel>(window, tab.AddChildItemCommand);
        // A new child dialog proposes a numbered default name before the user types one.
        Assert.Equal("Ребенок1", child.Name);
        child.Name = "Иванов Петр Иванович";
        child.RFSum = 60000;
        Run(child.ValidateAndAddCommand);
        // EditChildItemCommand opens on the child just added, and raising its sum to 70 000
        // replaces that child, so one child remains.
        child = Dialog<AddEditChildEducationSumViewModel>(window, tab.EditChildItemCommand);
        child.RFSum = 70000;
        Run(child.ValidateAndAddCommand);

        var contract = Dialog<AddEditContractViewModel>(window, tab.AddContractItemCommand);
        contract.ContractName = "АО НПФ Будущее";
        contract.INN = "7707083893";
        contract.KPP = "773601001";
        contract.ContractNum = "НПО-15";
        contract.Sum = 20000;
        // IsDV is left unset, so the contract is stored with the NPO_agreement type checked below.
        Run(contract.ValidateAndAddCommand);

        Assert.Equal(100000, decl.SocialDeduct.MedicalSum);
        Assert.Equal(70000, Assert.Single(decl.SocialDeduct.ChildEducation).RFSum);
        Assert.Equal(["Иванов Петр Иванович"], tab.ChildItems);
        Assert.Equal(TypePensionEnum.NPO_agreement, Assert.Single(decl.SocialDeduct.PensionPaymentsList).TypePension);
        Assert.Equal(["АО НПФ Будущее"], tab.ContractItems);

        var p5 = Export(decl).Element("НДФЛ3")!.Element("ВычСтандСоц")!;
        // Child education is reported alone in the element outside 219.2. The 100 000 medical and
        // 20 000 pension sums add up to the 120 000 total in the 219.2 element.
        Assert.Equal("70000.00", Attr(p5.Element("РасчВычСоцБез219.2"), "СумОбуч"));
        var own = p5.Element("РасчВычСоц219.2");
        Assert.Equal("100000.00", Attr(own, "СумМедУсл"));
        Assert.Equal("20000.00", Attr(own, "СумПенсСтрах"));
        Assert.Equal("120000.00", Attr(own, "ОбщСумРасх"));

        // Switching off clears the children and the contracts and sets the medical sum back to 0.
        tab.EnableControls = false;
        Assert.Empty(decl.SocialDeduct.ChildEducation);
        Assert.Empty(decl.SocialDeduct.PensionPaymentsList);
        Assert.Equal(0, decl.SocialDeduct.MedicalSum);
    }

    [AvaloniaFact]
    public void Standard_tab_takes_code_104_and_two_children_into_appendix_5()
    {
        // A wage of 25 000 a month gives 300 000 for the year, with 39 000 tax at 13%.
        var (window, service, decl) = Start(25000, 39000);
        var tab = service.GetStandartDeductionsTabViewModel();
        var view = service.GetStandartDeductionsTabView();
        tab.EnableControls = true;
        // The radio button is checked as a click does; the one it unchecks must not win.
        view.FindControl<RadioButton>("RB_2")!.IsChecked = true;
        // RunJobs lets the handlers queued by both radio buttons run now, so the Deduct218 check
        // below sees their final state.
        Dispatcher.UIThread.RunJobs();

        var first = Dialog<AddEditChildInfoViewModel>(window, tab.AddChildItemCommand);
        Assert.Equal("Ребенок1", first.Item.Name);
        // The first child is stored with the dialog's defaults and the proposed name.
        Run(first.ValidateAndAddCommand);
        var second = Dialog<AddEditChildInfoViewModel>(window, tab.AddChildItemCommand);
        second.Item.Name = "Мария";
        // IsAloneDif on the dialog becomes ParentType.Dif2 on the stored child, as checked below.
        second.IsAloneDif = true;
        second.Item.IsDec2 = true;
        Run(second.ValidateAndAddCommand);

        Assert.Equal(Deduct218.Is104, decl.StandartDeduct.Deduct218);
        Assert.Equal(["Ребенок1", "Мария"], tab.ChildItems);
        Assert.Equal(ParentType.Dif2, decl.StandartDeduct.ChildInfoList[1].ParentType);

        // Twelve months of 1 400 for the first child; eleven ordinary months and a doubled
        // December for the second.
        var std = Export(decl).Element("НДФЛ3")!.Element("ВычСтандСоц")!.Element("РасчВычСтанд");
        // 6 000 is twelve months of 500 under code 104. For the children, 12 × 1 400 = 16 800 for
        // the first and 11 × 1 400 = 15 400 for the second make 32 200. The second child's doubled
        // December, 2 800, goes to its own attribute.
        Assert.Equal("6000.00", Attr(std, "ВычСт218.1.2"));
        Assert.Equal("32200.00", Attr(std, "ВычСтРеб"));
        Assert.Equal("2800.00", Attr(std, "ВычСтРебЕд"));

        // Switching off empties the children and sets Deduct218 back to None.
        tab.EnableControls = false;
        Assert.Empty(decl.StandartDeduct.ChildInfoList);
        Assert.Equal(Deduct218.None, decl.StandartDeduct.Deduct218);
    }

    [AvaloniaFact]
    public void Saved_return_opens_again_with_the_same_deductions()
    {
        var (window, service, decl) = Start(30000, 46800);
        // All three flags are set directly, as a saved file carries them, because no tab is
        // switched on in this test.
        decl.IsConstructionDeducts = decl.IsSocialDeducts = decl.IsStandartDeducts = true;
        decl.ConstructionDeduct.ConstructionObjectsList.Add(new ConstructionObject
        {
            ObjectName = TypeBuyObjectEnum.Flat, RelationToOwner = RelationToOwnerTypeEnum.User, ObjectNumber = "77:01:1",
            RegRightDate = new DateTime(2024, 3, 15), PriceSum = 3000000, CreditSum = 10000
        });
        decl.SocialDeduct.MedicalSum = 5000;
        decl.SocialDeduct.ChildEducation.Add(new ChildEducationInfo { Name = "Петр", RFSum = 50000 });
        decl.SocialDeduct.PensionPaymentsList.Add(new PensionPayment { TypePension = TypePensionEnum.SVNP_additional, PaymentsSum = 12000 });
        decl.StandartDeduct.Deduct218 = Deduct218.Dif;
        decl.StandartDeduct.Mar = Deduct218.Is105;
        decl.StandartDeduct.S020Sum = 500;
        decl.StandartDeduct.ChildInfoList.Add(new ChildInfo { Name = "Анна", ChildNum = ChildNum.Third });
        // The text is kept so it can be compared with the reloaded declaration at the end.
        string text = JsonConvert.SerializeObject(decl, Formatting.Indented);
        string path = Path.GetTempFileName();
        try
        {
            File.WriteAllText(path, text);
            // The call is not awaited; the UI work it queues is run by RunJobs below, before
            // anything is checked.
            service.GetMainWindowViewModel().DeserializeFileAndLoadAsync(path);
        }
        finally
        {
            File.Delete(path);
        }
        Dispatcher.UIThread.RunJobs();

        var construction = service.GetConstructionDeductionsTabViewModel();
        Assert.True(construction.EnableControls);
        Assert.Equal(["Квартира 77:01:1"], construction.ConstructionItems);
        // The 3 000 000 price shows as 2 000 000, the same limit as in the property test.
        Assert.Equal(2000000, construction.TotalSum);
        var social = service.GetSocialDeductionsTabViewModel();
        Assert.Equal(5000, social.MedicalSum);
        Assert.Equal(["Петр"], social.ChildItems);
        // A payment of the SVNP_additional type is listed under its descriptive text, since it has
        // no name of its own.
        Assert.Equal(["Дополнительные страховые взносы на накопительную пенсию"], social.ContractItems);
        var standart = service.GetStandartDeductionsTabViewModel();
        Assert.True(standart.IsDif && standart.IsVisibleDif);
        // The tab exposes Deduct218.Is105 as the number 2.
        Assert.Equal(2, standart.Mar);
        Assert.Equal(500, standart.S020Sum);
        Assert.Equal(["Анна"], standart.ChildItems);
        // No error was reported, and the opened return is the current one, as it was saved.
        Assert.Empty(window.OwnedWindows);
        Assert.Equal(text, JsonConvert.SerializeObject(Current(service.GetMainWindowViewModel()), Formatting.Indented));
    }

    [AvaloniaFact]
    public void Dialogs_refuse_incomplete_entries_and_cancelling_changes_nothing()
    {
        var (window, service, decl) = Start(25000, 39000);
        var social = service.GetSocialDeductionsTabViewModel();
        social.EnableControls = true;

        // A contract without INN is refused: the message is shown over the dialog, which stays
        // open, and nothing is added.
        var contract = Dialog<AddEditContractViewModel>(window, social.AddContractItemCommand);
        // The contract dialog is the last window owned by the main window. The validation message
        // is owned by the dialog, not by the main window.
        var contractWindow = window.OwnedWindows.Last();
        contract.ContractName = "АО НПФ Будущее";
        contract.Sum = 20000;
        // ValidateFields returns the message text, or null when every field passes, and shows
        // nothing itself.
        Assert.Equal("Введите ИНН", contract.ValidateFields());
        Run(contract.ValidateAndAddCommand);
        var message = Assert.IsType<ValidateDialogWindow>(contractWindow.OwnedWindows.Single());
        message.Close();
        // RunJobs processes the close of the message before the dialog's visibility is checked.
        Dispatcher.UIThread.RunJobs();
        Assert.True(contractWindow.IsVisible);
        Assert.Empty(decl.SocialDeduct.PensionPaymentsList);
        // Additional contributions need only a sum.
        contract.IsDV = true;
        Assert.Null(contract.ValidateFields());
        contract.Sum = null;
        Assert.Equal("Введите сумму взносов", contract.ValidateFields());
        // CloseCommand ends the dialog without storing, even though the fields passed the check
        // just before.
        Run(contract.CloseCommand);
        Assert.Empty(decl.SocialDeduct.PensionPaymentsList);

        var education = Dialog<AddEditChildEducationSumViewModel>(window, social.AddChildItemCommand);
        // A name made only of a space counts as empty.
        education.Name = " ";
        education.RFSum = 1000;
        Assert.Equal("Введите ФИО ребенка", education.ValidateFields());
        education.Name = "Петр";
        education.RFSum = null;
        Assert.Equal("Введите сумму расходов на обучение", education.ValidateFields());
        // Once the name is present, a foreign sum alone is enough, so either sum satisfies the
        // check.
        education.ForeignSum = 1000;
        Assert.Null(education.ValidateFields());
        Run(education.CloseCommand);

        var construction = service.GetConstructionDeductionsTabViewModel();
        construction.EnableControls = true;
        var obj = Dialog<AddEditConstructionDialogModel>(window, construction.AddConstructionItemCommand);
        // A share named under a shared-construction contract keeps its name when the contract is
        // changed to a purchase.
        obj.IsInvest = true;
        // PartOfHFR, chosen under IsInvest, stays chosen after the switch to IsKP. Choosing House
        // afterwards asks for a purchase method.
        obj.SelectedObjectName = (int)TypeBuyObjectEnum.PartOfHFR;
        obj.IsKP = true;
        Assert.Equal((int)TypeBuyObjectEnum.PartOfHFR, obj.SelectedObjectName);
        obj.SelectedObjectName = (int)TypeBuyObjectEnum.House;
        Assert.Equal("Введите способ приобретения дома", obj.ValidateFields());
        obj.SelectedHousePurchase = (int)TypeHousePurchaseEnum.Buy;
        obj.SelectedRelationToOwner = (int)RelationToOwnerTypeEnum.User;
        obj.ObjectNumber = "50:01:2";
        // Before 2014 a share is asked for, and a share of 0 or above one is refused.
        obj.RegRightDate = new DateTime(2010, 5, 1);
        // Numerator 0 is refused first; 3 over 2 is refused as more than one; 1 over 2 passes.
        obj.ShareNumerator = 0;
        Assert.Equal("Укажите значение числителя в поле Доля", obj.ValidateFields());
        obj.ShareNumerator = 3;
        obj.ShareDenominator = 2;
        Assert.Equal("В поле Доля числитель больше знаменателя. Это недопустимо", obj.ValidateFields());
        obj.ShareNumerator = 1;
        Assert.Null(obj.ValidateFields());
        Run(obj.CloseCommand);
        // Nothing reached the tab, because this dialog was closed rather than confirmed.
        Assert.Empty(construction.ConstructionItems);

        // Editing a child works on a copy, so a cancelled edit leaves the child as it was.
        var standart = service.GetStandartDeductionsTabViewModel();
        standart.EnableControls = true;
        var child = Dialog<AddEditChildInfoViewModel>(window, standart.AddChildItemCommand);
        child.Item.Name = "";
        Assert.Equal("Введите ФИО ребенка", child.ValidateFields());
        child.Item.Name = "Анна";
        Run(child.ValidateAndAddCommand);
        child = Dialog<AddEditChildInfoViewModel>(window, standart.EditChildItemCommand);
        child.IsThird = true;
        child.IsInvalid = true;
        Run(child.CloseCommand);
        var stored = Assert.Single(decl.StandartDeduct.ChildInfoList);
        Assert.Equal(ChildNum.FirstOrSecond, stored.ChildNum);
        Assert.Equal(ChildType.None, stored.ChildType);
        // No dialog or message window is left open after all the refusals and cancellations.
        Assert.Empty(window.OwnedWindows);
    }

    [AvaloniaFact]
    public void Failed_tab_check_returns_to_its_own_tab_and_marks_the_field()
    {
        var (window, service, _) = Start(25000, 39000);
        // The same empty selection-change arguments are passed to both tab checks.
        var args = new SelectionChangedEventArgs(SelectingItemsControl.SelectionChangedEvent, Array.Empty<object>(), Array.Empty<object>());

        var social = service.GetSocialDeductionsTabViewModel();
        social.EnableControls = true;
        // A simplified deduction sum on its own makes the social check fail. Its message opens
        // over the main window and has to be closed before the result is read.
        social.SimplifiedDeductSum = 10000;
        var check = social.ValidateAndHandle(null, args);
        Dispatcher.UIThread.RunJobs();
        Owned<ValidateDialogWindow>(window).Close();
        Dispatcher.UIThread.RunJobs();
        // A result of true marks a failed check; in the income tests a valid tab returns false.
        Assert.True(check.Result);
        Assert.True(window.GetControl<TabItem>("TabItem_Social").IsSelected);
        // #ffcbc8 is the background given to the field that failed.
        var pink = Color.Parse("#ffcbc8");
        var field = service.GetSocialDeductionsTabView().GetControl<NumericUpDown>("SimplifiedDeductSum");
        Assert.Equal(pink, Assert.IsAssignableFrom<ISolidColorBrush>(field.Background).Color);

        var construction = service.GetConstructionDeductionsTabViewModel();
        construction.EnableControls = true;
        // A simplified sum on the property tab fails that tab's check in the same way.
        construction.SimplifiedDeductSum = 200000;
        check = construction.ValidateAndHandle(null, args);
        Dispatcher.UIThread.RunJobs();
        Owned<ValidateDialogWindow>(window).Close();
        Dispatcher.UIThread.RunJobs();
        Assert.True(check.Result);
        Assert.True(window.GetControl<TabItem>("TabItem_Construction").IsSelected);
        field = service.GetConstructionDeductionsTabView().GetControl<NumericUpDown>("SimplifiedDeductSum");
        Assert.Equal(pink, Assert.IsAssignableFrom<ISolidColorBrush>(field.Background).Color);
    }
}

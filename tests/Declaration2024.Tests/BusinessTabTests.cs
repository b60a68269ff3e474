/*
 * Drives the business tab through its view model and through the main window model. It then checks
 * what reaches the return object, its exported XML, a file that is saved and opened again, and the
 * dialogs that the tab opens. Each test starts the program afresh with one return that has the
 * business section on. Figures typed on the tab reach the return only once SaveBusinessIncome runs
 * for the selected activity, either directly or because the selection changed. For that reason the
 * tests call it before they export or serialize. Dialogs are taken as the single window owned by
 * the main window, and RunJobs lets the dispatcher finish the work that follows each one closing.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Declaration2024.Services;
using Declaration2024.ViewModels;
using Declaration2024.Views;
using Declaration2024.Views.Dialogs;
using InputClasses;
using LogicClasses;
using Newtonsoft.Json;

namespace Declaration2024.Tests;

/// <summary>
/// Вкладка "Предприниматели" так, как ее соединяет программа: App строит BusinessTabViewModel,
/// MainWindowViewModel загружает в нее декларацию, сохраняет ее и создает новую.
/// </summary>
public class BusinessTabTests
{
    /// <summary>
    /// Starts the program and opens a return with the business section on, as opening a file does.
    /// </summary>
    private static (MainWindow Window, IWindowService Service, BusinessTabViewModel Vm, DeclarationClass Decl) Open()
    {
        var (window, service) = TestApp.Start();
        var decl = Decl();
        decl.ContentSet = ContentTypeEnum.Business;
        service.GetMainWindowViewModel().LoadDeclaration(decl, true);
        return (window, service, service.GetBusinessTabViewModel(), decl);
    }

    /// <summary>
    /// Adds an activity and gives each of the four quarters the same income and expense. The
    /// other-cost field is set to four quarters of expense, so that the breakdown equals the year's
    /// expense total.
    /// </summary>
    private static void Add(BusinessTabViewModel vm, int type, decimal quarterIncome, decimal quarterExpense)
    {
        vm.AddBusinessCommand.Execute(null);
        vm.ActivityTypeIndex = type;
        vm.IsActual = true;
        foreach (var q in vm.Quarters)
        {
            q.Income = quarterIncome;
            q.Expense = quarterExpense;
        }
        vm.MiscellaneousCost = quarterExpense * 4;
    }

    /// <summary>
    /// Fails unless the owner has exactly one owned window and that window is of type T.
    /// </summary>
    private static T Dialog<T>(Window owner) where T : Window => Assert.IsType<T>(Assert.Single(owner.OwnedWindows));

    [AvaloniaFact]
    public void Activity_entered_on_the_tab_reaches_the_business_sheet_and_section_1()
    {
        var (_, _, vm, decl) = Open();
        // Four quarters of 250000 income and 50000 expense give the 1000000 and 200000 checked
        // below. The material and other costs, 120000 and 80000, add up to the same 200000.
        Add(vm, 2, 250000, 50000);
        vm.MaterialExpenses = 120000;
        vm.MiscellaneousCost = 80000;
        vm.PatentPaymentSum = 6000;
        vm.ActualPayments = 10000;
        vm.IsDifferentOKTMO = true;
        vm.OKTMO1 = "45301000";
        vm.OKTMO2 = "45302000";
        vm.OKTMO3 = "45303000";
        // как перед просмотром и печатью (LaunchApp)
        vm.SaveBusinessIncome(vm.BusinessIncomeSelectedIndex);

        var ndfl = Export(decl).Element("НДФЛ3")!;
        var p3 = ndfl.Element("ДоходПредпр")!;
        // ДоходИтог is the sum of the quarters, ВычПрофИт is the expense, and УплФактАвИт is the
        // ActualPayments value. Activity index 2 is written as ВидДеят 03.
        Assert.Equal(("1000000.00", "200000.00", "10000"), (Attr(p3, "ДоходИт"), Attr(p3, "ВычПрофИт"), Attr(p3, "УплФактАвИт")));
        var kind = Assert.Single(p3.Elements("РасчВидДеят"));
        Assert.Equal(("03", "1000000.00", "200000.00", "120000.00", "80000.00"),
            (Attr(kind, "ВидДеят"), Attr(kind, "Доход"), Attr(kind, "РасхФакт"), Attr(kind, "РасхФМат"), Attr(kind, "РасхФПроч")));

        var s7 = ndfl.Elements("НалБаза").Single(e => Attr(e, "ВидДоход") == "07");
        // The base is 1000000 − 200000 = 800000, and 13% of it is 104000.
        Assert.Equal("800000.00", Attr(s7.Element("РасчНалБаза"), "НалБаза"));
        Assert.Equal(("104000", "6000"), (Attr(s7.Element("РасчНалПУ"), "Исчисл"), Attr(s7.Element("РасчНалПУ"), "УплПатентЗач")));

        // авансы по 13% с 200 000 за каждый квартал; за год меньше на уплаченный патент
        var r1 = Assert.Single(ndfl.Element("СумНалПу")!.Elements("СумНалПу227"));
        // Each quarter has 250000 − 50000 = 200000 of profit, so each advance is 26000, and each
        // one goes with the OKTMO typed for that period.
        Assert.Equal(("18210102020011000110", "26000", "45301000"), (Attr(r1, "КБК"), Attr(r1, "АвПУКв"), Attr(r1, "ОКТМО_Кв")));
        Assert.Equal(("26000", "45302000"), (Attr(r1, "АвПУУменПг"), Attr(r1, "ОКТМО_Пг")));
        Assert.Equal(("26000", "45303000"), (Attr(r1, "АвПУУмен9м"), Attr(r1, "ОКТМО_9м")));
        // For the year, 104000 − 3 × 26000 − 6000 = 20000. Its OKTMO is none of the three typed on
        // the tab.
        Assert.Equal(("20000", "45382000"), (Attr(r1, "НалПУУменПер"), Attr(r1, "ОКТМО_Пер")));
    }

    [AvaloniaFact]
    public void Saved_return_opens_with_the_same_activities_and_business_fields()
    {
        var (_, service, vm, decl) = Open();
        var main = service.GetMainWindowViewModel();
        // The first activity gives 400000 of income and 40000 of expense. Every field set after
        // the second Add belongs to the second activity.
        Add(vm, 0, 100000, 10000);
        Add(vm, 4, 300000, 30000);
        vm.IsStandart = true;
        vm.Months[2].Income = 7000;
        vm.Months[2].Expense = 700;
        vm.Months[2].IsActive = true;
        vm.TradeTaxSum = 1500;
        vm.AdjustedIncomeSum = 5000;
        vm.AdjustedTaxSum = 650;
        vm.IsKFH = true;
        vm.YearKFHBegin = 2022;
        // SaveFileAsync: текущая деятельность записывается, затем декларация сериализуется
        main.BusinessTabViewModel.SaveBusinessIncome(main.BusinessTabViewModel.BusinessIncomeSelectedIndex);
        // The JSON of the business part is taken before the file is written, so that it can be
        // compared with the reopened return.
        string saved = JsonConvert.SerializeObject(decl.Business, Formatting.Indented);
        string file = WriteDe4(decl);

        // Loading an empty return clears the tab first, so whatever appears afterwards can only
        // have come from the file.
        main.LoadDeclaration(new DeclarationClass(), false);
        Assert.Empty(vm.BusinessIncomes);
        main.DeserializeFileAndLoadAsync(file);
        File.Delete(file);

        Assert.Equal([BusinessTabViewModel.ActivityTypeNames[0], BusinessTabViewModel.ActivityTypeNames[4]], vm.BusinessIncomes);
        // After opening, the first activity is the one shown, so its sums are read here. The
        // second activity is then selected to check its month, trade-tax and KFH fields.
        Assert.Equal((400000m, 40000m), (vm.IncomeSum, vm.ExpenseSum));
        vm.BusinessIncomeSelectedIndex = 1;
        Assert.Equal((true, 7000m, true), (vm.IsStandart, vm.Months[2].Income, vm.Months[2].IsActive));
        Assert.Equal((1500m, true, 2022m), (vm.TradeTaxSum, vm.IsKFH, vm.YearKFHBegin));
        // The reopened activity is saved back before the comparison, so the JSON shows the whole
        // round trip through the tab.
        vm.SaveBusinessIncome(1);
        Assert.Equal(saved, JsonConvert.SerializeObject(Current(main).Business, Formatting.Indented));
    }

    [AvaloniaFact]
    public void Choosing_another_activity_keeps_each_ones_figures_and_delete_shows_the_one_before()
    {
        var (_, service, vm, decl) = Open();
        Add(vm, 0, 100, 10);
        Add(vm, 1, 200, 20);
        Add(vm, 2, 300, 30);
        // The selection is changed on the ListBox itself, so the binding to the view model is
        // exercised as well.
        var list = service.GetBusinessTabView().GetControl<ListBox>("LB_Business");

        list.SelectedIndex = 0;
        Assert.Equal((0, 400m), (vm.ActivityTypeIndex, vm.IncomeSum));
        // Selecting activity 0 stored the figures of the third activity, which was being edited at
        // that moment.
        Assert.Equal(300m, decl.Business.BusinessIncomeList[2].IncomeSumKv1);
        vm.ActivityTypeIndex = 8;
        // Changing the type renames the list entry in place and keeps the same row selected.
        Assert.Equal(BusinessTabViewModel.ActivityTypeNames[8], vm.BusinessIncomes[0]);
        Assert.Equal(0, list.SelectedIndex);

        list.SelectedIndex = 1;
        vm.DeleteBusinessCommand.Execute(null);
        // After deleting row 1, types 8 and 2 remain, stored as Other and Advokat.
        Assert.Equal([ActivityTypeEnum.Other, ActivityTypeEnum.Advokat], decl.Business.BusinessIncomeList.Select(b => b.ActivityType));
        Assert.Equal(2, vm.BusinessIncomes.Count);
        // The row before the deleted one is shown, with its type 8 and its income of 400.
        Assert.Equal((0, 0, 8, 400m), (list.SelectedIndex, vm.BusinessIncomeSelectedIndex, vm.ActivityTypeIndex, vm.IncomeSum));
    }

    [AvaloniaFact]
    public void Expenses_by_norm_are_a_fifth_of_each_period_without_a_breakdown()
    {
        var (_, _, vm, decl) = Open();
        vm.AddBusinessCommand.Execute(null);
        vm.IsActual = true;
        vm.MaterialExpenses = 500;
        // Material expenses are entered before the norm is switched on, so the test shows that
        // switching it on clears them.
        vm.IsNorm = true;
        vm.Quarters[0].Income = 1000.05m;
        vm.Quarters[3].Income = 2000;
        vm.Months[5].Income = 333;

        Assert.Null(vm.MaterialExpenses);
        // The income is 1000.05 + 2000 from the quarters; the month income does not add to it. The
        // expense is a fifth of that, 600.01.
        Assert.Equal((3000.05m, 600.01m), (vm.IncomeSum, vm.ExpenseSum));
        vm.SaveBusinessIncome(0);
        var item = decl.Business.BusinessIncomeList[0];
        // Each period gets a fifth of its own income: 1000.05 gives 200.01, 2000 gives 400 and the
        // month's 333 gives 66.6.
        Assert.Equal((200.01m, 400m, 66.6m, 0m), (item.ExpenseSumKv1, item.ExpenseSumKv4, item.ExpenseByMonth[5], item.MaterialExpenses));
    }

    [AvaloniaFact]
    public void Active_months_of_a_marked_activity_reach_the_standard_deduction()
    {
        var (_, _, vm, decl) = Open();
        decl.IsStandartDeducts = true;
        decl.StandartDeduct.Deduct218 = Deduct218.Is104;
        Add(vm, 0, 100000, 0);
        vm.IsStandart = true;
        for (int m = 0; m < 3; m++)
        {
            vm.Months[m].Income = 30000;
            vm.Months[m].IsActive = true;
        }
        vm.SaveBusinessIncome(0);

        var sv = new SvodSum();
        sv.MakeSvodSum(decl);
        // Three active months all fall in the first quarter, so the year's sum and the first
        // quarter's sum are both 1500.
        Assert.Equal((1500m, 1500m), (sv.svodSumE.SumStandVych2_2, sv.svodSumE.SumST_kv1));
    }

    [AvaloniaTheory]
    [InlineData(0, "Не указаны доходы по виду деятельности «Предпринимательская деятельность»")]
    [InlineData(1, "Сумма материальных расходов, амортизации, выплат работникам и прочих расходов по виду деятельности «Предпринимательская деятельность» должна быть равна сумме расходов")]
    [InlineData(2, "ОКТМО за полугодие должен состоять из 8 или 11 цифр")]
    public async Task Validation_keeps_the_user_on_the_tab_at_the_faulty_activity(int fault, string message)
    {
        var (window, _, vm, _) = Open();
        // The second activity, of type 0, carries the fault, and the first one is selected before
        // validating. For cases 0 and 1 the tab should move to the second activity.
        Add(vm, 1, 1000, 100);
        Add(vm, 0, fault == 0 ? 0 : 1000, 100);
        // An extra 1 in wages makes the breakdown 401, while the expense is 400.
        if (fault == 1)
            vm.LabourPayments = 1;
        vm.IsDifferentOKTMO = true;
        vm.OKTMO1 = vm.OKTMO3 = "45301000";
        vm.OKTMO2 = fault == 2 ? "4530100" : "45301000";
        vm.BusinessIncomeSelectedIndex = 0;

        // The task stays unfinished until the dialog is closed and the dispatcher has run, so it
        // is awaited only afterwards.
        var result = vm.ValidateAndHandle(window.Sender, window.E);
        var dialog = Dialog<ValidateDialogWindow>(window);
        Assert.Equal(message, dialog.GetControl<TextBlock>("TB_Message").Text);
        dialog.Close();
        Dispatcher.UIThread.RunJobs();

        Assert.True(await result);
        Assert.True(window.GetControl<TabItem>("TabItem_Enterprices").IsSelected);
        var brush = fault switch { 0 => vm.ColorIncome, 1 => vm.ColorExpenses, _ => vm.ColorOKTMO2 };
        Assert.NotEqual(Avalonia.Media.Brushes.White, brush);
        // For the OKTMO fault the selection stays on activity 0; the other faults move it to the
        // faulty activity at index 1.
        Assert.Equal(fault == 2 ? 0 : 1, vm.BusinessIncomeSelectedIndex);
    }

    [AvaloniaFact]
    public void Create_new_NextYear_return_starts_the_tab_empty_and_on()
    {
        var (window, service, vm, old) = Open();
        var main = service.GetMainWindowViewModel();
        Add(vm, 0, 1000, 100);
        vm.PatentPaymentSum = 6000;

        main.CreateNew();
        var ask = Dialog<ValidateDialogWindow>(window);
        // The first dialog is answered No before the choice of return type is shown.
        ask.Result = ValidateDialogWindow.ResultEnum.No;
        ask.Close();
        Dispatcher.UIThread.RunJobs();
        // выбор типа — диалог SelectNDFLView, он возвращает тип при закрытии
        Dialog<SelectNDFLView>(window).Close(TypeDeclEnum.NextYear);
        Dispatcher.UIThread.RunJobs();

        var decl = Current(main);
        // A new return object replaces the old one. The old one still holds its single activity,
        // which shows that nothing from it is carried into the new return.
        Assert.NotSame(old, decl);
        Assert.Equal(TypeDeclEnum.NextYear, decl.DeclType);
        Assert.True(window.GetControl<TabItem>("TabItem_Enterprices").IsEnabled);
        Assert.Empty(vm.BusinessIncomes);
        Assert.False(vm.IsIncomeEnabled);
        Assert.Null(vm.PatentPaymentSum);
        Add(vm, 0, 1000, 100);
        Assert.Single(decl.Business.BusinessIncomeList);
        Assert.Single(old.Business.BusinessIncomeList);
    }
}

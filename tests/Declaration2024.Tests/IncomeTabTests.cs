/*
 * Drives the income tab of the program the way a user does, through the tab's commands, the income
 * dialog and the two code pickers, and then checks three things: the payer records in the
 * declaration object, the text lines the tab shows, and the exported XML. Start loads a fresh
 * declaration into the main window and returns the tab view model bound to it. AddPayer and
 * AddIncome build payers and incomes one step at a time. The pickers change the dialog's view
 * model as the user would. Two tests work without a window and read the embedded code lists and a
 * source file directly.
 */
using System.Xml.Linq;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.Threading;
using Declaration2024.ViewModels;
using Declaration2024.ViewModels.DialogViewModels;
using Declaration2024.Views;
using Declaration2024.Views.Dialogs;
using InputClasses;
using Newtonsoft.Json;

namespace Declaration2024.Tests;

/// <summary>
/// Вкладка "Доходы, полученные в РФ" так, как ее собирает программа: App, открытая декларация,
/// команды вкладки, окно дохода и окна выбора кодов дохода и вычета.
/// </summary>
public class IncomeTabTests
{
    /// <summary>
    /// Every test begins here. It loads a new declaration of the given return type into the main
    /// window's view model. The returned tab view model comes from the same service, so edits on
    /// the tab land in the returned declaration object.
    /// </summary>
    private static (MainWindow Window, MainWindowViewModel Main, IncomeTabViewModel Tab, DeclarationClass Decl) Start(TypeDeclEnum type = TypeDeclEnum.Simple)
    {
        var (window, service) = TestApp.Start();
        var decl = Decl(type);
        var main = (MainWindowViewModel)window.DataContext!;
        main.LoadDeclaration(decl, true);
        return (window, main, service.GetIncomeTabViewModel(), decl);
    }

    /// <summary>
    /// The text of the message window shown over owner.
    /// </summary>
    private static string? Message(Window owner) =>
        Owned<ValidateDialogWindow>(owner).FindControl<TextBlock>("TB_Message")!.Text;

    /// <summary>
    /// Chooses code in the income code picker of the income dialog.
    /// </summary>
    private static void PickIncome(Window dialog, FlexIncomeDialogWindowViewModel flex, string code)
    {
        // Open returns the code picker window with its view model. Choosing an item and running
        // OkCommand hands the code back to the income dialog's view model. Single fails the test
        // if the code is missing from the list or listed twice.
        var (_, codes) = Open<IncomeCodesWindow, IncomeCodesViewModel>(dialog, flex.SelectIncomeCommand);
        codes.SelectedItem = codes.IncomeList.Single(i => i.Code == code);
        Run(codes.OkCommand);
    }

    /// <summary>
    /// Works like PickIncome but for the deduction picker. The chosen code becomes the dialog's
    /// deduction, and its cap and norm come with it.
    /// </summary>
    private static void PickDeduction(Window dialog, FlexIncomeDialogWindowViewModel flex, string code)
    {
        var (_, deductions) = Open<DeductionDialogWindow, DeductionViewModel>(dialog, flex.SelectDeductionCommand);
        deductions.SelectedItem = deductions.DeductionList.Single(d => d.Code == code);
        Run(deductions.OkCommand);
    }

    /// <summary>
    /// Adds an income to the list ("13", "15", "0") of the selected payer through the tab and the
    /// income dialog; fill sets what the code leaves to the user.
    /// </summary>
    private static void AddIncome(MainWindow window, IncomeTabViewModel tab, string list, string code, Action<FlexIncomeDialogWindowViewModel> fill)
    {
        // The list name goes along as the command parameter and decides which of the payer's lists
        // receives the income. The code is picked before fill runs, because a later code choice
        // resets the sum, deduction and rate that fill sets.
        var (dialog, flex) = Open<FlexIncomeDialogWindow, FlexIncomeDialogWindowViewModel>(window, tab.AddIncomeCommand, list);
        PickIncome(dialog, flex, code);
        fill(flex);
        Run(flex.OkCommand);
        // A dialog that refused its input stays open. So if it is still visible here, OkCommand
        // rejected what fill set.
        Assert.False(dialog.IsVisible);
    }

    /// <summary>
    /// AddSourseCommand creates an empty payer and selects it. The fields set after it are written
    /// to that new payer. Every payer gets the same 8-digit OKTMO so that OKTMO checks pass.
    /// </summary>
    private static void AddPayer(IncomeTabViewModel tab, string name, string inn, string kpp)
    {
        Run(tab.AddSourseCommand);
        tab.SourseName = name;
        tab.INN = inn;
        tab.KPP = kpp;
        tab.OKTMO = "45382000";
    }

    [AvaloniaFact]
    public void PayerWithSalaryDividendDeductionAndWithheldTaxReachesAppendix1()
    {
        var (window, _, tab, decl) = Start();

        AddPayer(tab, "ПАО Ромашка", "7707083893", "773601001");
        tab.IsPrimaryWork = true;
        // Two salary months of 120 000 each. They export as one rate-13 row of 240 000, and the 31
        // 200 withheld is 13% of 240 000.
        AddIncome(window, tab, "13", "2000", f => { f.Month = 3; f.IncomeSum = 120000; });
        AddIncome(window, tab, "13", "2000", f => { f.Month = 4; f.IncomeSum = 120000; });
        tab.CorpIncomeTaxSum = 31200;
        // The list "15" and a separate withheld sum: 7 500 is 15% of the 50 000.
        AddIncome(window, tab, "15", "1010", f => { f.Month = 6; f.IncomeSum = 50000; });
        tab.CorpIncomeTaxSum15 = 7500;
        // The parameter "1" opens the dialog for a standard deduction with no income code. The
        // result is kept in SSCDeductList.
        var (dialog, flex) = Open<FlexIncomeDialogWindow, FlexIncomeDialogWindowViewModel>(window, tab.AddIncomeCommand, "1");
        PickDeduction(dialog, flex, "126");
        flex.DeductionSum = 2800;
        Run(flex.OkCommand);

        var s = Assert.Single(decl.SourseInfoList);
        Assert.Equal(("ПАО Ромашка", "7707083893", "773601001", "45382000", true, 31200m, 7500m),
            (s.Name, s.INN, s.KPP, s.OKTMO, s.IsPrimaryWork, s.CorpIncomeTaxSum, s.CorpIncomeTaxSum15));
        Assert.Equal([(3, "2000", 120000m), (4, "2000", 120000m)], s.Income13List.Select(i => ((int)i.Month, i.IncomeCod, i.IncomeSum)));
        Assert.Equal((6, "1010", 50000m), s.Income15List.Select(i => ((int)i.Month, i.IncomeCod, i.IncomeSum)).Single());
        Assert.Equal(("126", 2800m), s.SSCDeductList.Select(d => (d.SubtractCod, d.SubtractSum)).Single());
        // Each tab line shows a two-digit month, the code and the sum in the ru-RU format, which
        // uses a no-break space as the thousands separator and a comma for decimals.
        Assert.Equal(["03   2000   120\u00A0000,00", "04   2000   120\u00A0000,00"], tab.Income13Items);
        Assert.Equal("ПАО Ромашка (ИНН 7707083893)", Assert.Single(tab.SourseInfoList));

        // One ДоходИстРФ row is expected for each payer and rate. The tuple takes the income kind,
        // the rate, the income, the withheld tax and the payer's INN and KPP from the nested ИстЮЛ
        // element.
        var rows = Export(decl).Element("НДФЛ3")!.Elements("ДоходИстРФ")
            .Select(r => ((string?)r.Attribute("ВидДоход"), (string?)r.Attribute("Ставка"), (string?)r.Attribute("Доход"),
                (string?)r.Attribute("НалУдерж"), (string?)r.Element("ИстЮЛ")?.Attribute("ИННЮЛ"), (string?)r.Element("ИстЮЛ")?.Attribute("КПП")));
        Assert.Equal([("10", "13", "240000.00", "31200", "7707083893", "773601001"), ("01", "15", "50000.00", "7500", "7707083893", "773601001")], rows);
    }

    [AvaloniaFact]
    public void IncomesEditedAndDeletedComeBackFromTheSavedReturn()
    {
        var (window, main, tab, decl) = Start();
        AddPayer(tab, "ИП Петров", "500100732259", "");
        // This payer is entrepreneur-style: a 12-digit INN and an empty KPP.
        AddIncome(window, tab, "13", "2201", f =>
        {
            f.IncomeSum = 100000;
            // fill receives only the view model. The open income dialog window, which the
            // deduction picker needs as its owner, is therefore looked up as the last
            // FlexIncomeDialogWindow the main window owns.
            PickDeduction(window.OwnedWindows.OfType<FlexIncomeDialogWindow>().Last(), f, "405");
        });
        // Here DeductionCode is set straight on the view model and skips the picker. The saved
        // income keeps the code and the sum as given.
        AddIncome(window, tab, "13", "2010", f => { f.IncomeSum = 30000; f.DeductionCode = "403"; f.DeductionSum = 1000; });
        // The deduction that 405 derives is 20 000, which is 20% of the 100 000 income.
        Assert.Equal(20000m, decl.SourseInfoList[0].Income13List[0].SubtractSum);

        // Editing reopens the author's income with its 20% norm, so the deduction follows the sum.
        tab.Income13Index = 0;
        // EditIncomeCommand opens the income at Income13Index in list "13". After the sum rises to
        // 150 000, the deduction becomes 30 000, still 20%.
        var (_, flex) = Open<FlexIncomeDialogWindow, FlexIncomeDialogWindowViewModel>(window, tab.EditIncomeCommand, "13");
        Assert.Equal(20m, flex.AuthStav);
        flex.IncomeSum = 150000;
        Run(flex.OkCommand);
        tab.Income13Index = 1;
        // Deleting index 1 removes the second income (code 2010), so only the edited income
        // remains.
        Run(tab.DeleteIncomeCommand, "13");
        Assert.Equal(("2201", 150000m, "405", 30000m), decl.SourseInfoList[0].Income13List.Select(i => (i.IncomeCod, i.IncomeSum, i.SubtractCod, i.SubtractSum)).Single());

        // Saved as SaveFileAsync writes the file, then opened as the program opens one.
        tab.SaveSourseInfo(tab.SourseInfoSelectedIndex);
        string file = WriteDe4(decl);
        try
        {
            // Loading an empty declaration clears the tab first. Without that, the assertions
            // after the reload could pass just on the old contents.
            main.LoadDeclaration(new DeclarationClass(), false);
            Assert.Empty(tab.SourseInfoList);
            main.DeserializeFileAndLoadAsync(file);
        }
        finally
        {
            // The temporary file is removed even if loading throws.
            File.Delete(file);
        }
        Assert.Equal(["ИП Петров (ИНН 500100732259)"], tab.SourseInfoList);
        Assert.Equal(0, tab.SourseInfoSelectedIndex);
        // After the reload, the tab line adds the deduction code and its sum to the month, code
        // and income.
        Assert.Equal(["01   2201   150\u00A0000,00   вычет 405: 30\u00A0000,00"], tab.Income13Items);
        Assert.Equal("500100732259", tab.INN);
    }

    [AvaloniaFact]
    public void PayerWithoutInnAndIncomeWithoutCodeAreRefused()
    {
        var (window, _, tab, decl) = Start();
        AddPayer(tab, "ПАО Ромашка", "7707083893", "773601001");
        // This second payer has neither INN nor KPP. The selection then goes back to the first
        // payer, so the error sits on a payer that is not on screen.
        AddPayer(tab, "ООО Бэкон", "", "");
        tab.SourseInfoSelectedIndex = 0;

        // Validate checks every payer, not only the selected one. The message numbers payers from
        // 1.
        Assert.Equal("Не указан ИНН источника выплаты (источник № 2)", tab.Validate());
        // The empty selection event args stand in for a tab switch. ValidateAndHandle shows the
        // message window and waits for it to close before it finishes.
        var handled = tab.ValidateAndHandle(null, new SelectionChangedEventArgs(SelectingItemsControl.SelectionChangedEvent, Array.Empty<object>(), Array.Empty<object>()));
        Owned<ValidateDialogWindow>(window).Close();
        // Running the queued dispatcher jobs lets the code that waits on the message window
        // continue. Only after that is the task complete.
        Dispatcher.UIThread.RunJobs();
        Assert.True(handled.IsCompletedSuccessfully && handled.Result);
        // After a refusal, the faulty payer is selected, its INN field is colored as an error, and
        // the income tab stays selected.
        Assert.Equal(1, tab.SourseInfoSelectedIndex);
        Assert.NotEqual(Brushes.White, tab.ColorINN);
        Assert.True(window.FindControl<TabItem>("TabItem_Income")!.IsSelected);

        // An organisation needs its KPP, every payer its OKTMO.
        tab.INN = "7728168971";
        Assert.StartsWith("КПП источника выплаты", tab.Validate());
        tab.KPP = "772801001";
        tab.OKTMO = "4538";
        Assert.StartsWith("Код ОКТМО", tab.Validate());
        // A 4-digit OKTMO is refused. The 11-digit one passes, as the 8-digit one set in AddPayer
        // did.
        tab.OKTMO = "45382000000";
        Assert.Equal(string.Empty, tab.Validate());

        // The income dialog keeps an income without a code and says why.
        var (dialog, flex) = Open<FlexIncomeDialogWindow, FlexIncomeDialogWindowViewModel>(window, tab.AddIncomeCommand, "13");
        flex.IncomeSum = 1000;
        Run(flex.OkCommand);
        Assert.True(dialog.IsVisible);
        Assert.Equal("Не выбран код дохода", Message(dialog));
        Assert.Empty(decl.SourseInfoList[1].Income13List);
    }

    [AvaloniaFact]
    public void CodePickersListTheCodesOfEachTabAndReturnType()
    {
        var loader = new XmlDataLoader();
        var window = new Window();
        // The view model is built for each filter and return type, and the codes come from its
        // IncomeList. Entries with an empty code are filtered out, so only real codes are
        // compared. The third flag is set only for the filter "30".
        string[] Codes(string filter, TypeDeclEnum type, bool isIT = false) =>
            new IncomeCodesViewModel(loader, "Declaration2024.Res.Incomes.xml", window, filter, true, filter == "30", type, isIT)
                .IncomeList.Select(i => i.Code).Where(c => c != string.Empty).ToArray();

        var resident13 = Codes("13", TypeDeclEnum.Simple);
        Assert.Contains("2000", resident13);
        Assert.Contains("1530", resident13);
        Assert.DoesNotContain("1110", resident13);
        Assert.DoesNotContain("1000", resident13);
        Assert.Contains("1010", Codes("15", TypeDeclEnum.NextYear));
        // With an empty filter, the list must be exactly these ten codes, in this order.
        Assert.Equal(["1110", "1120", "2610", "2620", "2740", "3020", "3022", "3039", "4800", "6024"], Codes("", TypeDeclEnum.Simple));
        var nonResident30 = Codes("30", TypeDeclEnum.NeRez);
        Assert.Contains("2000", nonResident30);
        Assert.Contains("4800", nonResident30);
        Assert.DoesNotContain("1544", nonResident30);
        // For NeRez, the list "13" holds only two codes. With the last flag set, the list "30"
        // keeps only 6015 and the list "13" keeps none.
        Assert.Equal(["1010", "6015"], Codes("13", TypeDeclEnum.NeRez));
        Assert.Equal(["6015"], Codes("30", TypeDeclEnum.NeRez, true));
        Assert.Empty(Codes("13", TypeDeclEnum.NeRez, true));

        // The second argument 1 gives a list that includes codes marked Foreign and codes marked
        // RF, and leaves out 2762.
        var foreign = loader.LoadIncomesFromXml("Declaration2024.Res.Incomes.xml", 1);
        Assert.Contains(foreign, i => i.Code == "1003" && i.Foreign);
        Assert.Contains(foreign, i => i.Code == "1530" && i.HasDeduct && i.RF);
        Assert.DoesNotContain(foreign, i => i.Code == "2762");

        var deductions = new DeductionViewModel(loader, "Declaration2024.Res.DeductionsNA.xml", window).DeductionList;
        // MaxSum is the cap read from the deduction list. 126 is capped at 16 800, and 326 has 0.
        Assert.Equal(16800m, deductions.Single(d => d.Code == "126").MaxSum);
        Assert.Equal(0m, deductions.Single(d => d.Code == "326").MaxSum);
    }

    /// <summary>
    /// Every income code the calculation or the dialog names is listed with a rate, and every code
    /// that needs a deduction, or is free of tax, has its deduction list with the codes read.
    /// </summary>
    [Fact]
    public void CodeListsHoldEveryCodeTheCodeNames()
    {
        var loader = new XmlDataLoader();
        // The raw XML is checked first: each Income element must have a Name that is not empty and
        // a Stav attribute.
        var incomes = XDocument.Load(typeof(XmlDataLoader).Assembly.GetManifestResourceStream("Declaration2024.Res.Incomes.xml")!)
            .Descendants("Income").ToList();
        Assert.All(incomes, i => Assert.False(string.IsNullOrEmpty((string?)i.Attribute("Name")) || i.Attribute("Stav") == null));
        // This scans the source of Common_Func.cs for lines with pattern tokens (" or ") or arrow
        // results (=> "). Those lines are joined with HasDeductCodes and split on double quotes.
        // Only 4-digit numeric tokens are kept. For example, "2000" or "2010" => yields 2000 and
        // 2010.
        var named = string.Join(" ", File.ReadAllLines(Path.Combine(Root, "src/LogicClasses/Common_Func.cs")).Where(l => l.Contains("\" or \"") || l.Contains("=> \""))
            .Concat(IncomeConst.HasDeductCodes))
            .Split('"').Where(c => c.Length == 4 && c.All(char.IsDigit)).Distinct().ToList();
        // This floor makes sure the scan really found the code in that file. Otherwise an empty
        // result would make the Except check below pass with nothing checked.
        Assert.True(named.Count > 150);
        Assert.Empty(named.Except(incomes.Select(i => (string)i.Attribute("Code")!)));

        // Each code that needs a deduction, and each income marked Free="True", must have its own
        // V<code>.xml resource with at least one deduction in it.
        foreach (var code in IncomeConst.HasDeductCodes.Concat(incomes.Where(i => (string?)i.Attribute("Free") == "True").Select(i => (string)i.Attribute("Code")!)))
            Assert.NotEmpty(loader.LoadDeductionsFromXml($"Declaration2024.Res.V{code}.xml"));
        // These pairs tie an income code to a deduction code. GetOneDeduct must find each
        // deduction in its income's list.
        foreach (var (income, deduct) in new[] { ("1530", "201"), ("1530", "218"), ("1531", "219"), ("1544", "233"), ("1545", "226"), ("2010", "406"),
            ("2209", "404"), ("2762", "508"), ("3010", "280"), ("4800", "620"), ("6015", "915"), ("1510", "901"), ("1511", "904"), ("1520", "906"),
            ("1542", "907"), ("1560", "909"), ("1580", "319"), ("4940", "916"), ("2799", "599") })
            Assert.NotNull(XmlDataLoader.GetOneDeduct($"Declaration2024.Res.V{income}.xml", deduct));
        // GetMaxSumAndCode must return the code it was asked for, which shows that each of these
        // deductions is present in DeductionsNA.xml.
        foreach (var code in new[] { "104", "105", "126", "149", "311", "312", "320", "321", "323", "324", "325", "326", "328", "329", "330", "331", "332" })
            Assert.Equal(code, XmlDataLoader.GetMaxSumAndCode("Declaration2024.Res.DeductionsNA.xml", code).Code);
    }

    /// <summary>
    /// Goes five levels up from the test output directory. The result must be the folder that holds
    /// src, because the code-list test reads src/LogicClasses/Common_Func.cs through it.
    /// </summary>
    private static string Root => Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));

    /// <summary>
    /// The income dialog with the code lists: sale of real estate by cadastral value, a deduction
    /// capped by its MaxSum, a loss on securities, a free income and a tax rate of its own.
    /// </summary>
    [AvaloniaFact]
    public void IncomeDialogAppliesTheRulesOfTheChosenCodes()
    {
        var (window, _, tab, decl) = Start();
        AddPayer(tab, "ПАО Ромашка", "7707083893", "773601001");

        // The income is expected to be 7 000 000. That is 70% of the 10 000 000 cadastral price,
        // and it is above the 5 000 000 agreement price. Deduction 901 is then capped at 1 000
        // 000.
        AddIncome(window, tab, "13", "1510", f =>
        {
            f.AgreementPrice = 5000000;
            f.CadastralNumber = "77:01:0001001:1001";
            f.CadastralPrice = 10000000;
            PickDeduction(window.OwnedWindows.OfType<FlexIncomeDialogWindow>().Last(), f, "901");
        });
        // The 80 000 income gets a deduction of only 50 000, the cap of deduction 508.
        AddIncome(window, tab, "13", "2762", f =>
        {
            f.IncomeSum = 80000;
            PickDeduction(window.OwnedWindows.OfType<FlexIncomeDialogWindow>().Last(), f, "508");
        });
        // An income of 0 is accepted for 1530 when it has an expense deduction of 5 000.
        AddIncome(window, tab, "13", "1530", f => { f.IncomeSum = 0; f.DeductionCode = "201"; f.DeductionSum = 5000; });
        // For 2620, the deduction sum equals the income, 3 000, under deduction code 599.
        AddIncome(window, tab, "0", "2620", f => f.IncomeSum = 3000);
        // The chosen rate of 9 is stored on the income. Deduction 620 is kept with the sum 0.
        AddIncome(window, tab, "0", "4800", f => { f.IncomeSum = 1000; f.TaxRate = 9; f.DeductionCode = "620"; });

        var s = decl.SourseInfoList[0];
        Assert.Equal([("1510", 7000000m, "901", 1000000m), ("2762", 80000m, "508", 50000m), ("1530", 0m, "201", 5000m)],
            s.Income13List.Select(i => (i.IncomeCod, i.IncomeSum, i.SubtractCod, i.SubtractSum)));
        Assert.Equal([("2620", 3000m, "599", 3000m, (ushort)0), ("4800", 1000m, "620", 0m, (ushort)9)],
            s.IncomeOtherList.Select(i => (i.IncomeCod, i.IncomeSum, i.SubtractCod, i.SubtractSum, i.TaxRate)));

        // A new income code drops the free tie and the rate of the codes chosen before it; a free
        // code chosen after the sum takes the whole sum.
        AddIncome(window, tab, "13", "2799", f =>
        {
            // The dialog is looked up once and used by all three pickers inside this fill.
            var d = window.OwnedWindows.OfType<FlexIncomeDialogWindow>().Last();
            f.IncomeSum = 10000;
            PickIncome(d, f, "2201");
            PickDeduction(d, f, "405");
            // When 2000 is picked after 2201 and 405, the deduction is dropped. The saved income
            // has no deduction code and a deduction sum of 0.
            PickIncome(d, f, "2000");
            f.IncomeSum = 50000;
        });
        // With the sum already 4 000, picking 2799 afterwards sets the deduction to the whole 4
        // 000.
        AddIncome(window, tab, "13", "2000", f => { f.IncomeSum = 4000; PickIncome(window.OwnedWindows.OfType<FlexIncomeDialogWindow>().Last(), f, "2799"); });
        Assert.Equal(4000m, s.Income13List[4].SubtractSum);
        tab.Income13Index = 4;
        var (edit, free) = Open<FlexIncomeDialogWindow, FlexIncomeDialogWindowViewModel>(window, tab.EditIncomeCommand, "13");
        // When the edit changes the code from 2799 to 2010, the free deduction is dropped. The
        // saved deduction is then the 403 with 1 000 set afterwards.
        PickIncome(edit, free, "2010");
        PickDeduction(edit, free, "403");
        free.DeductionSum = 1000;
        free.IncomeSum = 30000;
        Run(free.OkCommand);
        // Skip(3) starts at the income from the 2799 dialog, which ended as 2000, followed by the
        // edited one.
        Assert.Equal([("2000", 50000m, "", 0m), ("2010", 30000m, "403", 1000m)],
            s.Income13List.Skip(3).Select(i => (i.IncomeCod, i.IncomeSum, i.SubtractCod, i.SubtractSum)));

        // A salary, unlike securities, may not be 0.
        var (dialog, flex) = Open<FlexIncomeDialogWindow, FlexIncomeDialogWindowViewModel>(window, tab.AddIncomeCommand, "13");
        PickIncome(dialog, flex, "2000");
        Run(flex.OkCommand);
        Assert.Equal("Не введена сумма дохода", Message(dialog));
    }

    [AvaloniaFact]
    public void NonResidentGetsThirtyPercentListAndItCompanyCodes()
    {
        // The return type is non-resident, so incomes go to the list "0" and use the non-resident
        // code lists.
        var (window, _, tab, decl) = Start(TypeDeclEnum.NeRez);
        AddPayer(tab, "ООО Софт", "7728168971", "772801001");
        // IsIT is on only while 6015 is added and is turned off before 2000. The code lists tested
        // earlier show the lists differ with this flag.
        tab.IsIT = true;
        AddIncome(window, tab, "0", "6015", f => { f.IncomeSum = 100000; f.DeductionCode = "915"; });
        tab.IsIT = false;
        AddIncome(window, tab, "0", "2000", f => f.IncomeSum = 10000);

        Assert.Equal(["6015", "2000"], decl.SourseInfoList[0].IncomeOtherList.Select(i => i.IncomeCod));
        var rows = Export(decl).Element("НДФЛ3")!.Elements("ДоходИстРФ").Select(r => ((string?)r.Attribute("ВидДоход"), (string?)r.Attribute("Ставка")));
        // One row for each rate: 6015 exports at rate 13 and 2000 at rate 30.
        Assert.Equal([("15", "13"), ("20", "30")], rows);
    }

    [AvaloniaFact]
    public void WarningsNameThePayersWithoutWithheldTaxOrIncomes()
    {
        var (window, _, tab, decl) = Start();
        AddPayer(tab, "ПАО Ромашка", "7707083893", "773601001");
        // Warnings come one at a time. A payer with no income is named first, then a payer with
        // rate-13 income but no withheld sum.
        Assert.Equal("По источнику выплаты «ПАО Ромашка» не указаны доходы", tab.ShowWarning());
        AddIncome(window, tab, "13", "2000", f => f.IncomeSum = 1000);
        Assert.Equal("По источнику выплаты «ПАО Ромашка» не указана сумма налога, удержанная по ставке 13%", tab.ShowWarning());
        // 130 is 13% of the 1 000 income. With it set, there is no warning left.
        tab.CorpIncomeTaxSum = 130;
        Assert.Equal(string.Empty, tab.ShowWarning());

        // Deleting the payer takes its incomes from the declaration and empties the tab.
        tab.FixedPaymentSum = 5000;
        Assert.Equal(5000, decl.FixedPaymentSum);
        Run(tab.DeleteSourseCommand);
        Assert.Empty(decl.SourseInfoList);
        Assert.False(tab.IsSourseEnabled);
        Assert.Empty(tab.Income13Items);
        tab.ClearPage(true);
        Assert.Equal(0, decl.FixedPaymentSum);
    }
}

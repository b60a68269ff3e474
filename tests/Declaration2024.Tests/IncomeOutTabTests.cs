/*
 * Drives the foreign-income tab of a running headless Avalonia app through its source, country,
 * currency, income-code and deduction dialogs. The tests check the tab's fields, the declaration's
 * CurrencyIncomeList and the exported appendix 2 rows. Values typed into the tab are written to
 * the declaration only when SaveIncome runs, when validation starts, or when another income is
 * selected. For that reason the tests save explicitly before reading the declaration or writing a
 * file. Rates are looked up by date in a rate file; a currency the file lacks turns the rate into
 * a field the user fills in.
 */
using System.Windows.Input;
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

namespace Declaration2024.Tests;

/// <summary>
/// Вкладка "Доходы за пределами РФ" через IncomeOutTabViewModel, как его связывает App: источник
/// и страны, валюта и курсы Банка России, код дохода, вычет, КИК, проверка, файл и приложение 2.
/// </summary>
public class IncomeOutTabTests
{
    /// <summary>
    /// The declaration is built and opened first; the main and tab view models are then taken from
    /// the same service, so they act on that declaration.
    /// </summary>
    private static (MainWindow Window, MainWindowViewModel Main, IncomeOutTabViewModel Tab, DeclarationClass Decl) Start()
    {
        var decl = Decl();
        var (window, service) = Open(decl);
        return (window, service.GetMainWindowViewModel(), service.GetIncomeOutTabViewModel(), decl);
    }

    private static void PickCountry(Window owner, ICommand command, string code)
    {
        var (_, oksm) = Open<OKSMDialogWindow, OKSMViewModel>(owner, command);
        // Adding a trailing space to the code matches only the entry that begins with exactly that
        // code. Single throws if none or several entries match, which fails the test.
        oksm.SelectedItem = oksm.ListOKSM.Single(x => x.StartsWith(code + " "));
        Run(oksm.OkCommand);
    }

    private static void PickCurrency(MainWindow window, IncomeOutTabViewModel tab, string code)
    {
        var (_, currency) = Open<CurrencyDialogWindow, CurrencyViewModel>(window, tab.SelectCurrencyCommand);
        currency.SelectedItem = currency.ListCurrency.Single(x => x.StartsWith(code + " "));
        Run(currency.OkCommand);
    }

    private static void PickIncomeCode(MainWindow window, IncomeOutTabViewModel tab, string code)
    {
        var (_, codes) = Open<IncomeCodesWindow, IncomeCodesViewModel>(window, tab.SelectIncomeCodeCommand);
        codes.SelectedItem = codes.IncomeList.Single(i => i.Code == code);
        Run(codes.OkCommand);
    }

    /// <summary>
    /// Adds an income from a source in the USA, credited there, in dollars, with its code.
    /// </summary>
    private static void AddIncome(MainWindow window, IncomeOutTabViewModel tab, string name, string code)
    {
        var (dialog, source) = Open<IncomeSourceDialogWindow, IncomeSourceViewModel>(window, tab.AddSourceCommand);
        source.SourseName = name;
        PickCountry(dialog, source.SelectCountry1Command, "840");
        PickCountry(dialog, source.SelectCountry2Command, "840");
        Run(source.OkCommand);
        // Currency and income code are chosen on the tab after the source dialog closes, so they
        // apply to the new income.
        PickCurrency(window, tab, "840");
        PickIncomeCode(window, tab, code);
    }

    [AvaloniaFact]
    public void DollarDividendWithForeignTaxReachesAppendix2WithTheCreditedTax()
    {
        var (window, _, tab, decl) = Start();

        AddIncome(window, tab, "Apple Inc.", "1010");
        tab.IncomeDate = new DateTime(2024, 3, 15);
        tab.HoldDate = new DateTime(2024, 3, 20);
        tab.IncomeSumForeign = 1000;
        tab.TaxForeign = 100;

        // 1 000 × 91.6359 gives 91 635.90 and 100 × 92.2243 gives 9 222.43; each rate is taken for
        // its own date, one for the income and one for the tax payment.
        Assert.Equal(("Доллар США", 91.6359m, 92.2243m, 91635.90m, 9222.43m), (tab.CurrencyName, tab.IncomeRate, tab.HoldRate, tab.IncomeSumRub, tab.TaxRub));
        Assert.Equal("Apple Inc.   код дохода 1010", Assert.Single(tab.PaySources));
        // Validation writes the income being edited back before it checks.
        Assert.False(tab.ValidateAndHandle(null, null!).Result);
        var c = Assert.Single(decl.CurrencyIncomeList);
        Assert.Equal(("Apple Inc.", "840", "840", "840", "1010", 1000m, 91635.90m, 100m, 9222.43m),
            (c.SourseName, c.CountryCode1, c.CountryCode2, c.CurrencyCode, c.IncomeCod, c.IncomeSum, c.IncomeRoubleSum, c.TaxCurrencySum, c.TaxRoubleSum));

        var row = Assert.Single(Export(decl).Element("НДФЛ3")!.Element("ДоходИстИно")!.Elements("РасчДохНалИно"));
        // The attribute names are read in this order from the single row. In that row the source
        // name comes out upper-cased.
        string?[] attrs = ["ОКСМИст", "НаимИстДох", "КодВалют", "ВидДоход", "ДатаДох", "КурсВалютДох", "ДоходИноРуб", "ДатаУплНал", "КурсВалютНал", "НалУплИноРуб", "НалЗачРФОбщ", "НалогЗачРФОбщ"];
        // 13% of 91 635.90 is 11 913; the 9 222.43 paid abroad is credited, rounded.
        Assert.Equal(["840", "APPLE INC.", "840", "01", "15.03.2024", "91.6359", "91635.90", "20.03.2024", "92.2243", "9222.43", "11913", "9222"],
            attrs.Select(a => (string?)row.Attribute(a!)));
    }

    [AvaloniaFact]
    public void IncomesCopiedEditedAndDeletedComeBackFromTheSavedReturn()
    {
        var (window, main, tab, decl) = Start();
        AddIncome(window, tab, "Apple Inc.", "1010");
        tab.IncomeDate = new DateTime(2024, 3, 15);
        tab.IncomeSumForeign = 1000;

        // The copy is selected; its own date brings its own rate, and going back saves it.
        Run(tab.CopySourceCommand);
        // The copy is added after the original and selected, hence a count of 2 and index 1.
        Assert.Equal((2, 1), (tab.PaySources.Count, tab.SelectedSourceIndex));
        tab.IncomeDate = new DateTime(2024, 10, 1);
        // Selecting index 0 writes the copy back, so 1 000 × 93.2221 = 93 222.10 lands on item 1,
        // while the tab now shows the original's March rate.
        tab.SelectedSourceIndex = 0;
        Assert.Equal((93.2221m, 93222.10m), (decl.CurrencyIncomeList[1].CurrencyExchange, decl.CurrencyIncomeList[1].IncomeRoubleSum));
        Assert.Equal(91.6359m, tab.IncomeRate);
        Run(tab.CopySourceCommand);
        // After a further copy, two deletions leave one income, and its 15 March date shows that
        // it is the original.
        Run(tab.DeleteSourceCommand);
        Assert.Equal((2, 1), (decl.CurrencyQuantity, tab.SelectedSourceIndex));
        Run(tab.DeleteSourceCommand);
        Assert.Equal((1, 0), (decl.CurrencyQuantity, tab.SelectedSourceIndex));
        Assert.Equal(new DateTime(2024, 3, 15), decl.CurrencyIncomeList[0].IncomeGetDate);

        // Saved as SaveFileAsync writes the file, then opened as the program opens one.
        main.IncomeOutTabViewModel.SaveIncome(decl.CurrencyIncomeList[tab.SelectedIndex]);
        string file = WriteDe4(decl);
        try
        {
            // Loading an empty declaration clears the list and disables the income fields, so
            // everything shown afterwards comes from the file.
            main.LoadDeclaration(new DeclarationClass(), false);
            Assert.Empty(tab.PaySources);
            Assert.False(tab.IsIncomeEnabled);
            main.DeserializeFileAndLoadAsync(file);
        }
        finally
        {
            File.Delete(file);
        }
        Assert.Equal(["Apple Inc.   код дохода 1010"], tab.PaySources);
        Assert.Equal((new DateTime(2024, 3, 15), "Доллар США", 91.6359m, 1000m, 91635.90m, true),
            (tab.IncomeDate, tab.CurrencyName, tab.IncomeRate, tab.IncomeSumForeign, tab.IncomeSumRub, tab.IsForeignEnabled));
    }

    [AvaloniaFact]
    public void IncomeWithoutCodeOrSumIsRefusedAndItsFieldMarked()
    {
        var (window, _, tab, decl) = Start();
        AddIncome(window, tab, "Apple Inc.", "1010");
        tab.IncomeSumForeign = 1000;
        var (dialog, source) = Open<IncomeSourceDialogWindow, IncomeSourceViewModel>(window, tab.AddSourceCommand);
        source.SourseName = "Tesla Inc.";
        PickCountry(dialog, source.SelectCountry1Command, "840");
        PickCountry(dialog, source.SelectCountry2Command, "840");
        Run(source.OkCommand);
        // Selecting the first income writes the second one back as it stands, without a code or a
        // sum.
        tab.SelectedSourceIndex = 0;

        // The message counts incomes from 1 and the out index counts from 0, so income № 2 is
        // index 1.
        Assert.Equal("Не выбран код дохода (доход № 2)", tab.Validate(out int index));
        Assert.Equal(1, index);
        tab.SelectedSourceIndex = 1;
        PickCurrency(window, tab, "840");
        PickIncomeCode(window, tab, "1010");
        tab.SelectedSourceIndex = 0;
        // Once the code is chosen, the missing sum is the next message for the same income.
        Assert.Equal("Не указана сумма дохода (доход № 2)", tab.Validate(out _));
        // Securities (kind 03) may have no income, only the expenses.
        decl.CurrencyIncomeList[1].IncomeCod = "1530";
        Assert.Null(tab.Validate(out _));
        decl.CurrencyIncomeList[1].IncomeCod = "1010";

        // The check, as export runs it, selects the tab and the income and marks the sum.
        var check = tab.ValidateAndHandle(null, new SelectionChangedEventArgs(SelectingItemsControl.SelectionChangedEvent, Array.Empty<object>(), Array.Empty<object>()));
        // RunJobs lets the message window open so that it can be closed and its text read.
        Dispatcher.UIThread.RunJobs();
        Assert.Equal("Не указана сумма дохода (доход № 2)", CloseMessage(window));
        Assert.True(check.Result);
        Assert.True(window.FindControl<TabItem>("TabItem_IncomeOut")!.IsSelected);
        Assert.Equal(1, tab.SelectedSourceIndex);
        // The sum field turns #ffcbc8, and typing a sum brings back white.
        Assert.Equal(Color.Parse("#ffcbc8"), ((ISolidColorBrush)tab.IncomeSumBackground).Color);
        tab.IncomeSumForeign = 10;
        Assert.Equal(Brushes.White, tab.IncomeSumBackground);
    }

    [AvaloniaFact]
    public void RatesComeFromTheFileOnTheLatestEarlierDateOrAreEntered()
    {
        var (window, _, tab, decl) = Start();
        AddIncome(window, tab, "Apple Inc.", "1010");
        tab.IncomeSumForeign = 200;

        // 1 January has the rate set for the holidays, Monday 14 October Saturday's.
        Assert.Equal((1m, 89.6883m, true), (tab.IncomeUnits, tab.IncomeRate, tab.IsAutoRate));
        tab.IncomeDate = new DateTime(2024, 10, 14);
        // 200 × 96.0686 = 19 213.72.
        Assert.Equal((96.0686m, 19213.72m), (tab.IncomeRate, tab.IncomeSumRub));
        PickCurrency(window, tab, "156");
        // Changing the currency reloads the rate for the same date.
        Assert.Equal(13.4752m, tab.IncomeRate);

        // A currency the file lacks leaves the rate to the user, here for 100 units.
        PickCurrency(window, tab, "392");
        // With no rate, the rouble sum is null as well, and the rate field becomes editable.
        Assert.Equal(("Иена", (decimal?)null, (decimal?)null, false, true), (tab.CurrencyName, tab.IncomeRate, tab.IncomeSumRub, tab.IsAutoRate, tab.IsRateEnabled));
        tab.IncomeUnits = 100;
        tab.IncomeRate = 61.5m;
        // The rate is per IncomeUnits units: 200 / 100 × 61.5 = 123.
        Assert.Equal(123m, tab.IncomeSumRub);
        tab.IncomeDate = new DateTime(2024, 10, 15);
        // A date change keeps the entered rate because the rate for this currency is not
        // automatic.
        Assert.Equal(61.5m, tab.IncomeRate);
        tab.SaveIncome(decl.CurrencyIncomeList[0]);
        // SaveIncome stores the code, the units and the entered rate on the income.
        Assert.Equal(("392", 100m, 61.5m), (decl.CurrencyIncomeList[0].CurrencyCode, decl.CurrencyIncomeList[0].CurrencyUnits, decl.CurrencyIncomeList[0].CurrencyExchange));
    }

    [AvaloniaFact]
    public void DeductionAndControlledCompanyFieldsFollowTheIncomeCode()
    {
        var (window, _, tab, decl) = Start();
        AddIncome(window, tab, "Villa Nice", "1520");
        // At the default date's rate of 89.6883, seen in the rates test, 5 000 is 448 441.50
        // roubles, which is above the 250 000 cap, so the deduction below is 250 000.
        tab.IncomeSumForeign = 5000;
        Assert.True(tab.IsDeductionCodeEnabled);

        // A property deduction equals the income in roubles, at most its cap, which the key filter
        // reads.
        var (_, deductions) = Open<DeductionDialogWindow, DeductionViewModel>(window, tab.SelectDeductionCommand);
        deductions.SelectedItem = deductions.DeductionList.Single(d => d.Code == "906");
        Run(deductions.OkCommand);
        Assert.Equal(("906", 250000m, 250000m, true), (tab.DeductionCode, tab.DeductionSum, IncomeOutTabViewModel._maxSum, tab.IsDeductionSumEnabled));

        // The profit of a controlled company takes its number and profit method; a new code drops
        // the deduction.
        PickIncomeCode(window, tab, "1000");
        // Picking code 1000 empties and disables the deduction and turns on both
        // controlled-company fields.
        Assert.Equal(("", (decimal?)null, false, true, true), (tab.DeductionCode, tab.DeductionSum, tab.IsDeductionCodeEnabled, tab.IsKikEnabled, tab.IsKikProfitEnabled));
        tab.KikNumber = "АБ 123";
        tab.IsProfitByRussianRules = true;
        tab.TaxKik = 500;
        tab.SaveIncome(decl.CurrencyIncomeList[0]);
        // "АБ 123" has only three digits, so validation refuses it once it has been saved.
        Assert.Equal("Номер КИК должен состоять из двух букв и пяти цифр (доход № 1)", tab.Validate(out _));
        tab.KikNumber = "АБ 12345";
        tab.SaveIncome(decl.CurrencyIncomeList[0]);
        Assert.Null(tab.Validate(out _));
        var row = Export(decl).Element("НДФЛ3")!.Element("ДоходИстИно")!.Element("РасчДохНалИно")!;
        // The export writes the company number with a hyphen in place of the space, and profit
        // method 2 for Russian rules.
        Assert.Equal(("05", "АБ-12345", "2", "500"), ((string?)row.Attribute("ВидДоход"), (string?)row.Attribute("НомерКИК"), (string?)row.Attribute("ПорядПрибКИК"), (string?)row.Attribute("НалИсчКИК")));

        // Other income: its own rate, and no controlled company.
        PickIncomeCode(window, tab, "4800");
        // Code 4800 shows the tax rate field and clears the company number and its tax.
        Assert.Equal((true, false, "", (decimal?)null), (tab.IsTaxRateVisible, tab.IsKikEnabled, tab.KikNumber, tab.TaxKik));
    }
}

/*
 * Builds returns in code, exports them, and checks the figures in the XML: the sheets of tax base
 * per kind of income, the sums due or refundable with their budget codes, the sheets of income
 * sources and deductions, and the refund application. It also checks that SvodSum can be run again
 * on the same return. Sheet finds the tax-base sheet of one kind of income and fails if there is
 * none or more than one. The expected values are traced by hand from the inputs of each test.
 */
using System.Xml.Linq;
using InputClasses;

namespace Declaration2024.Tests;

/// <summary>
/// Расчет и XML декларации так, как их вызывает MainWindowViewModel.UploadXML: MakeSvodSum, затем
/// MakeXML в папку, и чтение записанного файла.
/// </summary>
public class CalculationTests
{
    private static XElement Sheet(XElement doc, string vid) =>
        doc.Element("НДФЛ3")!.Elements("НалБаза").Single(e => (string?)e.Attribute("ВидДоход") == vid);

    [Fact]
    public void ResidentWithMedicalDeductionGetsRefund()
    {
        var decl = Decl();
        // The 1200000 in СумДох is twelve times the 100000, with 156000 withheld. The medical
        // deduction lowers the base to 1100000, which gives 143000 of tax, so 13000 is refundable.
        Employer(decl, 100000, 156000);
        decl.SocialDeduct.MedicalSum = 100000;

        var doc = Export(decl);
        var ndfl = doc.Element("НДФЛ3")!;
        var s10 = Sheet(doc, "10");
        Assert.Equal("1200000.00", Attr(s10.Element("РасчНалБаза"), "СумДох"));
        Assert.Equal("100000.00", Attr(s10.Element("РасчНалБаза"), "СумНалВыч"));
        Assert.Equal("1100000.00", Attr(s10.Element("РасчНалБаза"), "НалБаза"));
        Assert.Equal("143000", Attr(s10.Element("РасчНалПУ"), "Исчисл"));
        Assert.Equal("156000", Attr(s10.Element("РасчНалПУ"), "Удерж"));
        Assert.Equal("13000", Attr(s10.Element("РасчНалПУ"), "ПодлВозв"));
        Assert.Equal("0", Attr(s10.Element("РасчНалПУ"), "ПодлУпл"));

        var r1 = Assert.Single(ndfl.Element("СумНалПу")!.Elements("СумНалПуИскл227"));
        Assert.Equal("18210102010011000110", Attr(r1, "КБК"));
        Assert.Equal("45382000", Attr(r1, "ОКТМО"));
        Assert.Equal("13000", Attr(r1, "ПодлВозв"));

        var p1 = Assert.Single(ndfl.Elements("ДоходИстРФ"));
        Assert.Equal(("10", "13", "1200000.00", "156000"), (Attr(p1, "ВидДоход"), Attr(p1, "Ставка"), Attr(p1, "Доход"), Attr(p1, "НалУдерж")));
        Assert.Equal(("7707083893", "773601001"), (Attr(p1.Element("ИстЮЛ"), "ИННЮЛ"), Attr(p1.Element("ИстЮЛ"), "КПП")));

        var p5 = ndfl.Element("ВычСтандСоц")!;
        Assert.Equal("100000.00", Attr(p5, "ВычСтандСоц"));
        Assert.Equal("100000.00", Attr(p5.Element("РасчВычСоц219.2"), "СумМедУсл"));
        // No refund application is written, because the content flags do not include Account.
        Assert.Null(ndfl.Element("ЗаявРаспДС"));
    }

    [Fact]
    public void SalaryAboveFiveMillionIsTaxedAtFifteenPercentAboveIt()
    {
        var decl = Decl();
        // агент удержал с дохода сверх 5 млн. только 13%, доплата 2% идет по КБК 15%-ной части
        Employer(decl, 5000000m / 12, 650000, 1000000, 130000);

        var doc = Export(decl);
        var s10 = Sheet(doc, "10");
        // The 13% part is 5000000 × 13% = 650000, and the 1000000 above it at 15% gives 150000, so
        // the tax is 800000. Withheld was 650000 + 130000, which leaves 20000 to pay.
        Assert.Equal("6000000.00", Attr(s10.Element("РасчНалБаза"), "НалБаза"));
        Assert.Equal("5000000.00", Attr(s10.Element("РасчНалБаза"), "НалБаза2.1.224"));
        Assert.Equal("1000000.00", Attr(s10.Element("РасчНалБаза"), "НалБаза3.1.224"));
        Assert.Equal("800000", Attr(s10.Element("РасчНалПУ"), "Исчисл"));
        Assert.Equal("20000", Attr(s10.Element("РасчНалПУ"), "ПодлУпл"));

        var r1 = Assert.Single(doc.Element("НДФЛ3")!.Element("СумНалПу")!.Elements("СумНалПуИскл227"));
        Assert.Equal(("18210102080011000110", "20000"), (Attr(r1, "КБК"), Attr(r1, "ПодлУпл")));
        // Each rate gets its own income sheet.
        Assert.Equal(["13", "15"], doc.Element("НДФЛ3")!.Elements("ДоходИстРФ").Select(e => Attr(e, "Ставка")));
    }

    [Fact]
    public void NonResidentIsTaxedAtThirtyPercent()
    {
        var decl = Decl(TypeDeclEnum.NeRez);
        Employer(decl, 100000, 156000);

        var doc = Export(decl);
        Assert.Equal("2", Attr(doc.Element("СвНП")!.Element("НПФЛ3"), "Статус"));
        var s20 = Sheet(doc, "20");
        Assert.Equal("1200000.00", Attr(s20.Element("РасчНалБаза"), "НалБаза"));
        // 30% of 1200000 is 360000; after the 156000 withheld, 204000 remains to pay.
        Assert.Equal("360000", Attr(s20.Element("РасчНалПУ"), "Исчисл"));
        Assert.Equal("204000", Attr(s20.Element("РасчНалПУ"), "ПодлУпл"));
        Assert.Equal("30", Attr(doc.Element("НДФЛ3")!.Element("ДоходИстРФ"), "Ставка"));
        var r1 = Assert.Single(doc.Element("НДФЛ3")!.Element("СумНалПу")!.Elements("СумНалПуИскл227"));
        Assert.Equal(("18210102030011000110", "204000"), (Attr(r1, "КБК"), Attr(r1, "ПодлУпл")));
    }

    [Fact]
    public void PrizeAndLotteryExemptionsOf4000LowerTheirKindsBase()
    {
        var decl = Decl();
        var s = decl.SourseInfoList[decl.AddSourseInfo()];
        (s.Name, s.INN, s.OKTMO) = ("ИП Иванов", "500100732259", "45382000");
        s.IncomeOtherList.Add(new IncomeOther { IncomeCod = "2740", IncomeSum = 50000, SubtractCod = "505", SubtractSum = 4000, TaxRate = 35, HoldSum = 16100 });
        s.Income13List.Add(new Income13 { IncomeCod = "3011", IncomeSum = 100000, SubtractCod = "511", SubtractSum = 4000 });
        s.CorpIncomeTaxSum = 12480;

        var doc = Export(decl);
        // 50000 − 4000 = 46000, and at 35% that is 16100, the amount withheld. 100000 − 4000 =
        // 96000, and at 13% that is 12480, the corporate sum withheld. With both amounts withheld
        // in full, nothing is left to pay.
        foreach (var (vid, baza, nal) in new[] { ("19", "46000.00", "16100"), ("02", "96000.00", "12480") })
        {
            var sheet = Sheet(doc, vid);
            Assert.Equal(("4000.00", baza), (Attr(sheet.Element("РасчНалБаза"), "СумДохНеНал"), Attr(sheet.Element("РасчНалБаза"), "НалБаза")));
            Assert.Equal((nal, "0"), (Attr(sheet.Element("РасчНалПУ"), "Исчисл"), Attr(sheet.Element("РасчНалПУ"), "ПодлУпл")));
        }
    }

    [Fact]
    public void ForeignIncomeOnTheInvestmentAccountCountsInRoubles()
    {
        var decl = Decl();
        var c = decl.CurrencyIncomeList[decl.AddCurrency()];
        (c.IncomeCod, c.CurrencyCode, c.IncomeSum, c.IncomeRoubleSum, c.SubtractCod, c.SubtractSum) = ("1544", "840", 1000, 90000, "225", 60000);

        // Only the rouble sum of 90000 reaches the securities sheet; the sum in foreign currency
        // does not appear.
        var p8 = Assert.Single(Export(decl).Element("НДФЛ3")!.Elements("ДохОперЦБ"));
        Assert.Equal(("07", "90000.00", "60000.00"), (Attr(p8, "ВидОпер"), Attr(p8, "ДохСовОпер"), Attr(p8, "РасхРеалЦБ")));
    }

    [Fact]
    public void CalculatingAgainOnTheSameSumsStartsFromZero()
    {
        var decl = Decl();
        var s = decl.SourseInfoList[decl.AddSourseInfo()];
        (s.Name, s.INN, s.KPP, s.OKTMO, s.CorpIncomeTaxSum) = ("ПАО Ромашка", "7707083893", "773601001", "45382000", 13000);
        s.Income13List.Add(new Income13 { Month = 6, IncomeCod = "1010", IncomeSum = 100000 });
        decl.SocialDeduct.CharitySum = 10000;
        var sv = new LogicClasses.SvodSum();

        // Running it twice still gives 13000 and not 26000, so each run starts its sums from zero.
        sv.MakeSvodSum(decl);
        sv.MakeSvodSum(decl);
        Assert.Equal((13000, 10000), (sv.svodSumPril4.N0_to_1, sv.svodSumPril5.S90_25));
        decl.DeclType = TypeDeclEnum.NeRez;
        sv.MakeSvodSum(decl);
        // For a non-resident the charity deduction drops to 0, so the 10000 from the run before is
        // not kept.
        Assert.Equal(0, sv.svodSumPril5.S90_25);
    }

    [Fact]
    public void NextYearReturnWithBusinessOnlyUsesTheScaleOf2025()
    {
        var decl = Decl(TypeDeclEnum.NextYear);
        var b = decl.Business.BusinessIncomeList[decl.Business.AddBusiness()];
        b.IncomeSum = 3000000;
        b.ExpenseSum = 400000;
        b.IncomeSumKv1 = b.IncomeSumKv2 = b.IncomeSumKv3 = b.IncomeSumKv4 = 750000;
        b.ExpenseSumKv1 = b.ExpenseSumKv2 = b.ExpenseSumKv3 = b.ExpenseSumKv4 = 100000;

        var doc = Export(decl);
        // A NextYear return gets its own period and year attributes.
        Assert.Equal(("86", "2025"), (Attr(doc, "Период"), Attr(doc, "ОтчетГод")));
        var s7 = Assert.Single(doc.Element("НДФЛ3")!.Elements("НалБаза"));
        Assert.Equal("07", Attr(s7, "ВидДоход"));
        Assert.Equal("400000.00", Attr(s7.Element("РасчНалБаза"), "СумНалВыч"));
        Assert.Equal("2600000.00", Attr(s7.Element("РасчНалБаза"), "НалБаза"));
        // 13% с 2,4 млн. и 15% с 200 тыс.
        Assert.Equal("342000", Attr(s7.Element("РасчНалПУ"), "Исчисл"));
        var sum = doc.Element("НДФЛ3")!.Element("СумНалПу")!;
        // Business income gives only the section for business advances; there is no section for
        // other income.
        Assert.Empty(sum.Elements("СумНалПуИскл227"));
        Assert.Equal("18210102020011000110", Attr(sum.Element("СумНалПу227"), "КБК"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RefundApplicationIsWrittenOnlyWhenAsked(bool asked)
    {
        var decl = Decl();
        Employer(decl, 100000, 156000);
        decl.SocialDeduct.MedicalSum = 100000;
        decl.BIK = "044525225";
        decl.AccountType = TypeBankAccount.running;
        decl.AccountNumber = "40817810000000000001";
        if (asked) decl.ContentSet |= ContentTypeEnum.Account;

        var app = Export(decl).Element("НДФЛ3")!.Element("ЗаявРаспДС");
        if (!asked)
        {
            Assert.Null(app);
            return;
        }
        // The amount in the application is the 13000 refund from the medical deduction, and the
        // running account type is written as 02.
        Assert.Equal("13000.00", Attr(app, "Сумма"));
        Assert.Equal(("044525225", "02", "40817810000000000001"),
            (Attr(app!.Element("СвСчБанк"), "БИК"), Attr(app.Element("СвСчБанк"), "ВидСч"), Attr(app.Element("СвСчБанк"), "НомСч")));
    }
}

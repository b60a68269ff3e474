/*
 * Fills a DeclarationClass in every section the tests use, writes it with Newtonsoft.Json as
 * indented text, reads it back and writes it again. Equal text shows that nothing was lost,
 * changed or doubled on the way through a .de4 file. The three checks after that comparison look
 * at one list, one enum and one count directly.
 */
using InputClasses;
using Newtonsoft.Json;

namespace Declaration2024.Tests;

/// <summary>
/// Файл .de4 - это DeclarationClass, сохраненный Newtonsoft.Json так же, как MainWindowViewModel.
/// </summary>
public class DeclarationFileTests
{
    [Fact]
    public void FilledDeclarationComesBackEqualFromDe4Json()
    {
        var decl = new DeclarationClass();
        // Fake() runs before the edits below, so the values set afterwards are the ones the round
        // trip has to keep.
        decl.Fake();
        decl.DeclType = TypeDeclEnum.NeRez;
        decl.AccountType = TypeBankAccount.deposit;

        // AddSourseInfo returns the index of the entry it adds, and that index is used at once to
        // fetch the entry; AddCurrency, AddBusiness and AddConstructionObject below are used the
        // same way.
        var source = decl.SourseInfoList[decl.AddSourseInfo()];
        source.IsPrimaryWork = true;
        source.CorpIncomeTaxSum = 156000;
        source.Income13List.Add(new Income13 { Month = 3, IncomeCod = "2000", IncomeSum = 100000, CadastralNumber = "77:01:0001" });
        source.Income15List.Add(new Income15 { Month = 5, IncomeCod = "1010", IncomeSum = 5000 });
        source.IncomeOtherList.Add(new IncomeOther { IncomeCod = "4800", TaxRate = 35, HoldSum = 70 });
        source.SSCDeductList.Add(new Deduct { SubtractCod = "126", SubtractSum = 16800 });

        var foreign = decl.CurrencyIncomeList[decl.AddCurrency()];
        foreign.CurrencyCode = "840";
        foreign.IncomeGetDate = new DateTime(2024, 6, 10);
        foreign.IncomeSum = 1000.5m;
        foreign.KIKIncomeType = KIKIncomeTypeEnum.FinReport;

        var business = decl.Business.BusinessIncomeList[decl.Business.AddBusiness()];
        business.IncomeByMonth[11] = 42;
        business.StatusByMonth[0] = true;
        decl.ConstructionDeduct.ConstructionObjectsList[decl.ConstructionDeduct.AddConstructionObject()].ObjectName = TypeBuyObjectEnum.Flat;
        decl.SocialDeduct.MedicalSum = 100000;
        decl.SocialDeduct.ChildEducation.Add(new ChildEducationInfo { Name = "Петр", RFSum = 50000 });
        decl.SocialDeduct.PensionPaymentsList.Add(new PensionPayment { INN = "7707083893", PaymentsSum = 12000 });
        decl.StandartDeduct.Deduct218 = Deduct218.Dif;
        decl.StandartDeduct.Mar = Deduct218.Is104;
        decl.StandartDeduct.ChildInfoList.Add(new ChildInfo { Name = "Анна", ChildNum = ChildNum.Third, IsFeb2 = true });
        decl.PastYearSecurities.FissSum = 300;
        decl.InvestmentDeduct.IndividualInvestmentAccountsList.Add(new IndividualInvestmentAccount { InvestmentSum = 400000 });
        decl.LongTermDeduct.NewIndividualInvestmentAccountsList.Add(new IndividualInvestmentAccount { Name = "Брокер" });
        decl.LongTermDeduct.LongTermAgreementsList.Add(new LongTermAgreement { ContractNumber = "Д-1" });

        var text = JsonConvert.SerializeObject(decl, Formatting.Indented);
        var loaded = JsonConvert.DeserializeObject<DeclarationClass>(text)!;

        // Serializing the loaded object with the same settings must give the same text, so a list
        // read into one its constructor already filled would show up here as extra items.
        Assert.Equal(text, JsonConvert.SerializeObject(loaded, Formatting.Indented));
        Assert.Single(loaded.SourseInfoList[0].Income13List);
        Assert.Equal(ChildNum.Third, loaded.StandartDeduct.ChildInfoList[0].ChildNum);
        // LongTermAgreementsQuantity is read on the loaded object and has to agree with the single
        // agreement added above.
        Assert.Equal(1, loaded.LongTermDeduct.LongTermAgreementsQuantity);
    }
}

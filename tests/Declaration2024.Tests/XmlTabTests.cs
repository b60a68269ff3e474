/*
 * Drives the XML certificate tab of a headless Avalonia app through its XmlTabModel and view. Open
 * builds the app on a declaration, turns the XML condition on, selects the tab and drains the
 * dispatcher, then returns the tab's model, window and view. The tests set model properties or
 * view controls and then take one of two paths. Either they export through OkCommand and the
 * folder picker and parse the written file, or they check that validation refuses the export and
 * colours the faulty field.
 */
using System.Text;
using System.Xml.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Threading;
using Declaration2024.ViewModels;

namespace Declaration2024.Tests;

/// <summary>
/// Вкладка "Подготовка справок в XML" через XmlTabModel, как его связывает App: вид справки,
/// проверка полей и выгрузка справки каждого вида.
/// </summary>
public class XmlTabTests
{
    private static (XmlTabModel Model, Views.MainWindow Window, Control View) Open()
    {
        var decl = Decl();
        var (window, service) = TestApp.Open(decl);
        service.GetConditionTabViewModel().IsXMLSprav = true;
        window.FindControl<TabItem>("TabItem_XML")!.IsSelected = true;
        // RunJobs runs the UI work queued by the flag and the tab selection, so bindings have
        // settled before the model and view are returned.
        Dispatcher.UIThread.RunJobs();
        return (service.GetMainWindowViewModel().XmlTabModel, window, service.GetXmlTab());
    }

    /// <summary>
    /// Writes the certificate through the tab's OK and the folder picker, and reads the file back.
    /// </summary>
    private static (string Name, string Head, XElement Root) Export(XmlTabModel vm, Window window)
    {
        // Each export gets its own folder, so the single file found afterwards is the one this
        // export wrote; the finally block deletes it with its contents.
        string dir = NewFolder();
        try
        {
            vm.OkCommand.Execute(null);
            Pick(window, dir);
            // Writing may finish after Pick returns, so the folder is polled until a file appears;
            // Single then fails if more than one was written.
            Until(() => Directory.GetFiles(dir).Length > 0);
            string file = Directory.GetFiles(dir).Single();
            // Only the first 60 bytes are decoded, and as ASCII, which is enough to read the XML
            // declaration and its encoding attribute; the windows-1251 body is left to
            // XDocument.Load.
            string head = Encoding.ASCII.GetString(File.ReadAllBytes(file), 0, 60);
            return (Path.GetFileNameWithoutExtension(file), head, XDocument.Load(file).Root!);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// Sets IsSelf to false so a separate client is described; the values are the ones checked as
    /// ДатаРожд, Имя and СведДок at the end of the first test.
    /// </summary>
    private static void FillClient(XmlTabModel vm)
    {
        vm.IsSelf = false;
        vm.ClientSurName = "Иванова";
        vm.ClientName = "Мария";
        vm.ClientDateOfBirthday = new DateTime(2012, 6, 1);
        vm.ClientCodeDoc = "03";
        vm.ClientSerNumDoc = "IV-МЮ 123456";
        vm.ClientDateDoc = new DateTime(2012, 6, 20);
    }

    [AvaloniaFact]
    public void Each_kind_of_certificate_is_written_in_its_format_with_the_form_data()
    {
        var (vm, window, _) = Open();
        (int Type, string Prefix, string Knd, string Sved, string Payer, string? Client, Action Fill, (string, string)[] Attrs)[] kinds =
        [
            (1, "UT_SVOPLMEDUSL", "1184043", "СведРасхУсл", "НППлатМедУсл", "Пациент",
                () => { vm.Sum1 = 1000.5m; vm.Sum2 = 20000m; FillClient(vm); },
                [("НомерСвед", "17"), ("ПрПациент", "0"), ("СуммаКод1", "1000.50"), ("СуммаКод2", "20000.00")]),
            (2, "UT_SVOPLPENSVZN", "1184046", "СведОплПенсВзн", "НППлатПенсВзн", null,
                () => { vm.AgrName = "нпо-12"; vm.AgrDate = new DateTime(2020, 5, 5); vm.Sum1 = 30000m; },
                [("НомерСвед", "17"), ("ПрУчаст", "1"), ("ДатаДоговор", "05.05.2020"), ("НомерДоговор", "НПО-12"), ("СуммаРасх", "30000.00")]),
            (3, "UT_SPROPLOBUCH", "1151158", "СпрОплОбрУсл", "НППлатОбрУсл", "Обучаемый",
                () => { vm.IsFullTime = false; vm.Sum1 = 48000m; FillClient(vm); },
                [("НомерСправ", "17"), ("ПрФормОбуч", "0"), ("ПрОбуч", "0"), ("СуммаРасх", "48000.00")]),
            (4, "UT_SVOPLSTRVZN", "1184047", "СведОплСтрВзн", "НППлатСтрахВзн", null,
                () => { vm.AgrName = "Ж-7"; vm.AgrDate = new DateTime(2021, 2, 1); vm.AgrType = 3; vm.Sum1 = 12000m; },
                [("НомерСвед", "17"), ("ПрЗастрах", "1"), ("ТипДоговор", "3"), ("ДатаДоговор", "01.02.2021"), ("НомерДоговор", "Ж-7"), ("СуммаРасх", "12000.00")]),
            (5, "UT_SVOPLFIZUSL", "1184045", "СведОплФизУсл", "НППлатФизУсл", null,
                () => { vm.Sum1 = 9000m; },
                [("НомерСвед", "17"), ("ПрКлиент", "1"), ("СуммаРасх", "9000.00")]),
        ];
        // One model serves all five kinds, so the common fields are set again on every pass, while
        // kind-specific fields set by an earlier pass stay.
        foreach (var (type, prefix, knd, sved, payer, client, fill, attrs) in kinds)
        {
            vm.SelectedType = type;
            vm.Num = "17";
            vm.NumberCorr = 1;
            vm.DateSprav = new DateTime(2025, 2, 3);
            // The fitness certificate is issued by an entrepreneur, the others by an organisation.
            bool ip = type == 5;
            vm.IsUL = !ip;
            if (ip)
            {
                (vm.IPSurName, vm.IPName, vm.INN) = ("Петров", "Пётр", "500100732259");
            }
            else
            {
                (vm.ULName, vm.INN, vm.KPP) = ("ООО Ромашка", "7707083893", "773601001");
            }
            vm.DLSurName = "Сидорова";
            vm.DLName = "Анна";
            fill();

            // The expected attributes show how values are written: 1000.5m becomes "1000.50",
            // "нпо-12" becomes "НПО-12", and AgrDate 2020-05-05 becomes "05.05.2020".
            var (name, head, root) = Export(vm, window);
            Assert.Contains("encoding=\"windows-1251\"", head);
            // The file name is the kind prefix, 7701 twice, then the INN alone for an entrepreneur
            // or INN followed by KPP for an organisation.
            Assert.StartsWith(prefix + "_7701_7701_" + (ip ? "500100732259_" : "7707083893773601001_"), name);
            Assert.Equal(name, (string?)root.Attribute("ИдФайл"));
            var doc = root.Element("Документ")!;
            Assert.Equal((knd, "03.02.2025", "7701"), ((string?)doc.Attribute("КНД"), (string?)doc.Attribute("ДатаДок"), (string?)doc.Attribute("КодНО")));
            // Single checks that СвНП holds exactly one provider element, НПИП or НПЮЛ depending
            // on IsUL.
            var provider = doc.Element("СвНП")!.Elements().Single();
            if (ip)
                Assert.Equal(("НПИП", "500100732259", "ПЕТРОВ"), (provider.Name.LocalName, (string?)provider.Attribute("ИННФЛ"), (string?)provider.Element("ФИО")!.Attribute("Фамилия")));
            else
                Assert.Equal(("НПЮЛ", "ООО РОМАШКА", "7707083893", "773601001"), (provider.Name.LocalName, (string?)provider.Attribute("НаимОрг"), (string?)provider.Attribute("ИННЮЛ"), (string?)provider.Attribute("КПП")));
            Assert.Equal("СИДОРОВА", (string?)doc.Element("Подписант")!.Element("ФИО")!.Attribute("Фамилия"));

            var s = doc.Element(sved)!;
            // NumberCorr = 1 comes out as НомКорр "1".
            Assert.Equal("1", (string?)s.Attribute("НомКорр"));
            foreach (var (attr, value) in attrs)
                Assert.Equal(value, (string?)s.Attribute(attr));
            // The taxpayer is the declarant, taken from the return.
            var np = s.Element(payer)!;
            // These values come from the declaration built by Open, not from the tab, which is why
            // they do not change between kinds.
            Assert.Equal(("500100732259", "ИВАНОВ", "ИВАНОВИЧ"), ((string?)np.Attribute("ИНН"), (string?)np.Element("ФИО")!.Attribute("Фамилия"), (string?)np.Element("ФИО")!.Attribute("Отчество")));
            Assert.Null(np.Element("СведДок"));
            // The certificate block holds only the taxpayer, plus the client element for the kinds
            // that name one.
            Assert.Equal(client == null ? 1 : 2, s.Elements().Count());
            if (client != null)
            {
                var c = s.Element(client)!;
                Assert.Null(c.Attribute("ИНН"));
                Assert.Equal(("01.06.2012", "МАРИЯ"), ((string?)c.Attribute("ДатаРожд"), (string?)c.Element("ФИО")!.Attribute("Имя")));
                var d = c.Element("СведДок")!;
                Assert.Equal(("03", "IV-МЮ 123456", "20.06.2012"), ((string?)d.Attribute("КодВидДок"), (string?)d.Attribute("СерНомДок"), (string?)d.Attribute("ДатаДок")));
            }
        }
    }

    [AvaloniaFact]
    public void Export_is_refused_while_a_required_field_is_empty_and_the_field_is_marked()
    {
        var (vm, window, _) = Open();

        // Reports whether OK raised at least one validation dialog, and closes every dialog so the
        // next attempt starts from a clean window.
        bool Refused()
        {
            Run(vm.OkCommand);
            var dialogs = window.OwnedWindows.OfType<ValidateDialogWindow>().ToList();
            foreach (var dialog in dialogs)
                dialog.Close();
            Dispatcher.UIThread.RunJobs();
            return dialogs.Count > 0;
        }
        // A field counts as marked only when its brush is a solid colour equal to #ffcbc8.
        bool Marked(IBrush brush) => brush is ISolidColorBrush b && b.Color == Color.Parse("#ffcbc8");
        void Fill(int type)
        {
            vm.SelectedType = type;
            (vm.Num, vm.ULName, vm.INN, vm.KPP, vm.DLSurName, vm.DLName, vm.Sum1) = ("1", "ООО Ромашка", "7707083893", "773601001", "Сидорова", "Анна", 100m);
        }

        Fill(1);
        (Action Spoil, Func<IBrush> Field, Action Mend)[] cases =
        [
            (() => vm.Num = "", () => vm.ColorNum, () => vm.Num = "1"),
            (() => vm.ULName = " ", () => vm.ColorULName, () => vm.ULName = "ООО Ромашка"),
            (() => vm.INN = "770708389", () => vm.ColorINN, () => vm.INN = "7707083893"),
            (() => vm.KPP = "7736", () => vm.ColorKPP, () => vm.KPP = "773601001"),
            (() => vm.Sum1 = null, () => vm.ColorSum2, () => vm.Sum2 = 5m),
            (() => vm.DLSurName = "", () => vm.ColorDLSurName, () => vm.DLSurName = "Сидорова"),
            (() => vm.NPINN = "500100732250", () => vm.ColorNPINN, () => vm.NPINN = "500100732259"),
            (() => vm.NPCodeDoc = "21", () => vm.ColorNPSerNumDoc, () => vm.NPSerNumDoc = "45 00 000000"),
            (() => vm.IsSelf = false, () => vm.ColorClientSurName, () => FillClient(vm)),
            (() => vm.ClientSerNumDoc = "", () => vm.ColorClientSerNumDoc, () => vm.ClientSerNumDoc = "IV-МЮ 1"),
            (() => { Fill(5); vm.IsUL = false; vm.INN = "500100732259"; }, () => vm.ColorIPSurName, () => vm.IPSurName = "Петров"),
            (() => Fill(4), () => vm.ColorAgrName, () => vm.AgrName = "Ж-7"),
            (() => { }, () => vm.ColorAgrType, () => vm.AgrType = 2),
        ];
        // The cases run in order on one model and each mend leaves its fix in place, so every
        // spoil breaks exactly one thing on an otherwise valid form. A mend need not undo its
        // spoil: clearing Sum1 is fixed by filling Sum2, and the 21 document code by a matching
        // series and number. The INN cases change length, and the taxpayer INN case changes only
        // its last digit. The last case needs no spoil because the AgrType of kind 4 is still
        // empty after AgrName was mended.
        foreach (var (spoil, field, mend) in cases)
        {
            spoil();
            Assert.True(Refused());
            Assert.True(Marked(field()));
            mend();
            // The mark clears as soon as the property changes, without another OK.
            Assert.False(Marked(field()));
        }
        // A complete form passes and goes on to the folder picker, which headless returns empty.
        Assert.False(Refused());
    }

    [AvaloniaFact]
    public void The_kind_chosen_in_the_view_sets_captions_and_fields_and_an_emptied_date_takes_its_minimum()
    {
        var (vm, _, view) = Open();
        // The view holds one ComboBox, and its SelectedIndex equals the model's SelectedType;
        // index 0 leaves EnabledAll false.
        var combo = view.GetLogicalDescendants().OfType<ComboBox>().Single();
        // Single makes each caption appear exactly once in the view, and IsEffectivelyVisible also
        // accounts for hidden parents.
        bool Shown(string text) => view.GetLogicalDescendants().OfType<TextBlock>().Single(t => t.Text == text).IsEffectivelyVisible;
        var fullTime = view.GetLogicalDescendants().OfType<CheckBox>().Single(c => (string?)c.Content == "Очная форма обучения");

        Assert.False(vm.EnabledAll);
        combo.SelectedIndex = 1;
        Assert.Equal((1, "Справка о затратах на", true), (vm.SelectedType, vm.TypeName, vm.EnabledAll));
        Assert.True(Shown("Сумма расходов на оказанные медицинские услуги по коду услуги «2»"));
        Assert.False(Shown("Номер договора") || fullTime.IsEffectivelyVisible);
        combo.SelectedIndex = 3;
        Assert.True(fullTime.IsEffectivelyVisible);
        combo.SelectedIndex = 4;
        Assert.Equal("Справка об уплате", vm.TypeName);
        Assert.True(Shown("Номер договора") && Shown("Тип договора (1, 2 или 3)"));
        Assert.False(Shown("Сумма расходов на оказанные медицинские услуги по коду услуги «2»") || fullTime.IsEffectivelyVisible);

        // DateSprav is first set to a different date so that clearing the picker visibly changes
        // it. Clearing sets the model to 2024-01-01 for the certificate date and 1900-01-01 for
        // the birthday, not to null.
        vm.DateSprav = new DateTime(2025, 3, 1);
        view.FindControl<CalendarDatePicker>("DateSprav")!.SelectedDate = null;
        view.FindControl<CalendarDatePicker>("NPDateOfBirthday")!.SelectedDate = null;
        Assert.Equal((new DateTime(2024, 1, 1), new DateTime(1900, 1, 1)), (vm.DateSprav, vm.NPDateOfBirthday));
    }
}

/*
 * Drives the declarant tab's view model inside a headless main window opened on a given return.
 * The document-kind and country dialogs are answered through their own view models, and the return
 * is then exported to XML. Each test opens its own window with the shared TestApp helpers (Open,
 * Run, Owned, Export). The tab's view model writes into the same DeclarationClass the test passes
 * in, so assertions can compare that object, the view model and the exported Документ element.
 * Validation is driven by calling the tab-switch handler directly and closing any message window
 * it raises.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.Threading;
using Declaration2024.ViewModels.DialogViewModels;
using Declaration2024.Views.Dialogs;
using InputClasses;

namespace Declaration2024.Tests;

/// <summary>
/// Вкладка "Сведения о декларанте" через PersonInfoTabViewModel, как его связывает App: ввод,
/// выбор документа и гражданства, выгрузка в XML и проверка полей.
/// </summary>
public class PersonInfoTabTests
{
    [AvaloniaFact]
    public void Declarant_document_kind_and_citizenship_reach_the_declaration_and_the_XML()
    {
        var decl = new DeclarationClass { InspectionNumber = "7701" };
        var (window, service) = Open(decl);
        var vm = service.GetPersonInfoTabViewModel();

        // Runs a command that opens a dialog over the main window and returns that dialog. Owned
        // demands exactly one window of type T, so each dialog has to be closed (here by its Ok
        // command) before the next one is opened.
        T Dialog<T>(System.Windows.Input.ICommand command) where T : Window
        {
            Run(command);
            return Owned<T>(window);
        }

        vm.SurName = "Сидоров";
        vm.Name = "Пётр";
        vm.Patronymic = "Ильич";
        vm.Phone = "+7 916 000-00-00";
        vm.BirthDate = new DateTime(1990, 5, 17);

        // A document kind with its number, then another kind: the number of the first is dropped.
        var dul = (DULViewModel)Dialog<DULDialogWindow>(vm.SelectDocTypeCommand).DataContext!;
        dul.SelectedIndex = dul.ListDUL.IndexOf("21 Паспорт гражданина Российской Федерации");
        Run(dul.OkCommand);
        // Choosing the passport kind is expected to set the input mask of the series-and-number
        // field, so the mask shows which kind was applied.
        Assert.Equal("99 99 999999", vm.DocMask);
        vm.SerialNum = "45 10 123456";
        dul = (DULViewModel)Dialog<DULDialogWindow>(vm.SelectDocTypeCommand).DataContext!;
        dul.SelectedIndex = dul.ListDUL.IndexOf("07 Военный билет");
        Run(dul.OkCommand);
        // Switching to a second kind clears the saved series and number, so the number typed under
        // the passport mask does not survive into the military card's mask.
        Assert.Equal(("07 Военный билет", "ББ 9999999", ""), (decl.PersonInfo.DocType, vm.DocMask, decl.PersonInfo.SerialNum));
        vm.SerialNum = "АБ 1234567";

        // Citizenship: the closing 999 entry of the countries file is no country and is left out.
        var oksm = (OKSMViewModel)Dialog<OKSMDialogWindow>(vm.SelectCountryCommand).DataContext!;
        Assert.DoesNotContain(oksm.ListOKSM, x => x.StartsWith("999"));
        // The entry is picked by its code prefix; Single fails if no entry, or more than one,
        // starts with that code.
        oksm.SelectedItem = oksm.ListOKSM.Single(x => x.StartsWith("398 "));
        Run(oksm.OkCommand);
        // The dialog's list entry is split into the code kept in the declaration and the name
        // shown on the tab.
        Assert.Equal(("398", "КАЗАХСТАН"), (decl.PersonInfo.CountryCodId, vm.CountryName));

        // Export runs the sums and writes the XML into a temporary folder that it deletes, so this
        // reads what the program itself would write.
        var np = Export(decl).Element("СвНП")!.Element("НПФЛ3")!;
        Assert.Equal("+7 916 000-00-00", (string?)np.Attribute("Тлф"));
        var fio = np.Element("ФИОФЛ")!;
        // The name parts are expected upper-cased in the XML, while the view model keeps them as
        // typed.
        Assert.Equal(("СИДОРОВ", "ПЁТР", "ИЛЬИЧ"), ((string?)fio.Attribute("Фамилия"), (string?)fio.Attribute("Имя"), (string?)fio.Attribute("Отчество")));
        var person = np.Element("СведФЛ")!;
        // The birth date is written day.month.year, and the country as its bare code.
        Assert.Equal(("17.05.1990", "398"), ((string?)person.Attribute("ДатаРожд"), (string?)person.Attribute("ОКСМ")));
        Assert.Equal(("07", "АБ 1234567"), ((string?)person.Element("УдЛичн")!.Attribute("КодВидДок"), (string?)person.Element("УдЛичн")!.Attribute("СерНомДок")));

        // With an INN the XML carries the INN in place of the document block.
        vm.INN = "500100732259";
        np = Export(decl).Element("СвНП")!.Element("НПФЛ3")!;
        Assert.Equal("500100732259", (string?)np.Element("ИННФЛ"));
        // Once an INN is set, the whole СведФЛ block is left out, not only the document inside it.
        Assert.Null(np.Element("СведФЛ"));
    }

    [AvaloniaFact]
    public void Opening_a_return_shows_the_saved_country_name_and_document_mask()
    {
        var decl = new DeclarationClass();
        decl.PersonInfo.Fake();
        decl.PersonInfo.CountryCodId = "112";
        var (_, service) = Open(decl);
        var vm = service.GetPersonInfoTabViewModel();

        // Fake fills the declarant, and loading hands those values to the view model. The country
        // name is looked up from the saved code only, since no name was set.
        Assert.Equal(("Иванов", "500100732259", "БЕЛАРУСЬ"), (vm.SurName, vm.INN, vm.CountryName));
        Assert.Equal(("21 Паспорт гражданина Российской Федерации", "99 99 999999"), (vm.DocType, vm.DocMask));
    }

    [AvaloniaFact]
    public async Task Validation_refuses_a_missing_name_a_wrong_INN_or_a_missing_document_and_marks_the_field()
    {
        var decl = new DeclarationClass();
        decl.PersonInfo.Fake();
        var (window, service) = Open(decl);
        var vm = service.GetPersonInfoTabViewModel();
        // The condition tab is selected first, so that a refused validation can be seen moving the
        // selection back to the declarant tab.
        window.FindControl<TabItem>("ConditionTab")!.IsSelected = true;

        async Task<bool> Validate()
        {
            // An empty selection-changed event is handed to the handler as a tab switch would hand
            // it. The helper reports true only when the handler's task returns true and the
            // handler has also marked the event handled.
            var e = new SelectionChangedEventArgs(SelectingItemsControl.SelectionChangedEvent, Array.Empty<object>(), Array.Empty<object>());
            var task = vm.ValidateAndHandle(null, e);
            // Any message window the handler opens is shown on the dispatcher. The jobs are run
            // and each ValidateDialogWindow is closed before awaiting, so that the handler's task
            // can complete.
            Dispatcher.UIThread.RunJobs();
            foreach (var dialog in window.OwnedWindows.OfType<ValidateDialogWindow>().ToList())
                dialog.Close();
            return await task && e.Handled;
        }
        // A field counts as marked only when its brush is a solid brush of exactly this colour;
        // any other brush type reads as unmarked.
        bool Marked(IBrush brush) => brush is ISolidColorBrush b && b.Color == Color.Parse("#ffcbc8");

        (Action Spoil, Func<IBrush> Field, Action Mend)[] cases =
        [
            (() => vm.SurName = " ", () => vm.ColorSurName, () => vm.SurName = "Иванов"),
            (() => vm.Name = "", () => vm.ColorName, () => vm.Name = "Иван"),
            (() => vm.INN = "50010073225", () => vm.ColorINN, () => vm.INN = "500100732259"),
            (() => vm.INN = "500100732250", () => vm.ColorINN, () => vm.INN = "500100732259"),
            (() => { vm.INN = ""; vm.DocType = ""; }, () => vm.ColorDocType, () => vm.DocType = "21 Паспорт гражданина Российской Федерации"),
            (() => { vm.INN = ""; vm.SerialNum = ""; }, () => vm.ColorSerialNum, () => vm.SerialNum = "45 00 000000"),
        ];
        // Each case spoils one field of a valid return, expects a refusal with that field marked,
        // then mends it. The last two cases clear the INN and never restore it, so the final check
        // runs with an empty INN and a document.
        foreach (var (spoil, field, mend) in cases)
        {
            spoil();
            Assert.True(await Validate());
            Assert.True(Marked(field()));
            // A refusal switches the selection back to the declarant tab, which is why the
            // condition tab is selected again before the next case.
            Assert.True(window.FindControl<TabItem>("PersonInfoTab")!.IsSelected);
            window.FindControl<TabItem>("ConditionTab")!.IsSelected = true;
            mend();
            // Mending the field clears its mark at once, without another validation run.
            Assert.False(Marked(field()));
        }
        // An empty INN with a document is a valid return.
        Assert.False(await Validate());
    }
}

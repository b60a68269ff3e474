/*
 * Works the conditions tab in a running window. It checks that each section switch turns its tab
 * on and off, and that clicking a ticked section which already holds data is refused with a
 * dialog. It also checks that the inspection dialog writes the chosen code into the return, that
 * typed codes are cut down to their digits, and how loading a return sets the filing choice. The
 * tests reach the models through the service returned by Open and find controls by name.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Declaration2024.ViewModels.DialogViewModels;
using Declaration2024.Views.Dialogs;
using InputClasses;

namespace Declaration2024.Tests;

/// <summary>
/// Вкладка "Задание условий" через модели, как их связывает App: переключатели разделов и выбор
/// инспекции.
/// </summary>
public class ConditionTabTests
{
    [AvaloniaFact]
    public void Section_switches_enable_and_disable_their_tabs()
    {
        var (window, service) = Open(new DeclarationClass());
        var vm = service.GetConditionTabViewModel();
        (Action<bool> Set, string Tab)[] sections =
        [
            (v => vm.IsPhysicalFace = v, "TabItem_Income"),
            (v => vm.IsForeignCurrency = v, "TabItem_IncomeOut"),
            (v => vm.IsBusinessActivity = v, "TabItem_Enterprices"),
            (v => vm.IsReturnPayment = v, "TabItem_ReturnPayment"),
            (v => vm.IsXMLSprav = v, "TabItem_XML"),
        ];
        // The tab name is passed as the assert message, so a failure names the section that broke.
        foreach (var (set, tab) in sections)
        {
            set(true);
            Assert.True(window.FindControl<TabItem>(tab)!.IsEnabled, tab);
            set(false);
            Assert.False(window.FindControl<TabItem>(tab)!.IsEnabled, tab);
        }
    }

    [AvaloniaFact]
    public void Unticking_a_section_that_holds_data_is_refused_and_the_box_stays_ticked()
    {
        // Each of the three sections gets one record — a source, a currency income and a business
        // activity — so none of them can be unticked.
        var decl = new DeclarationClass { ContentSet = ContentTypeEnum.Inquiry | ContentTypeEnum.Foreign | ContentTypeEnum.Business };
        decl.AddSourseInfo();
        decl.AddCurrency();
        decl.Business.AddBusiness();
        var (window, service) = Open(decl);
        var vm = service.GetConditionTabViewModel();
        var view = service.GetConditionTabView();
        var boxes = view.GetLogicalDescendants().OfType<CheckBox>().ToList();
        (string Text, Func<bool> Value, string Tab)[] sections =
        [
            ("Доходы, полученные в Российской Федерации", () => vm.IsPhysicalFace, "TabItem_Income"),
            ("Доходы, полученные за пределами Российской Федерации", () => vm.IsForeignCurrency, "TabItem_IncomeOut"),
            ("Доходы от предпринимательской", () => vm.IsBusinessActivity, "TabItem_Enterprices"),
        ];
        foreach (var (text, value, tab) in sections)
        {
            var box = boxes.Single(b => ((string)b.Content!).StartsWith(text));
            Assert.True(box.IsChecked);
            // The click lands 10 pixels in, at mid-height, where the box itself is drawn, and
            // RunJobs lets the handler and its dialog run.
            var point = box.TranslatePoint(new Point(10, box.Bounds.Height / 2), window)!.Value;
            window.MouseDown(point, MouseButton.Left);
            window.MouseUp(point, MouseButton.Left);
            Dispatcher.UIThread.RunJobs();

            Assert.True(box.IsChecked, text);
            Assert.True(value(), text);
            Assert.True(window.FindControl<TabItem>(tab)!.IsEnabled, tab);
        }
        // The refusal dialogs are left open, so there is one for each of the three clicks.
        Assert.Equal(3, window.OwnedWindows.OfType<ValidateDialogWindow>().Count());
    }

    [AvaloniaFact]
    public void Picked_inspection_code_lands_in_the_declaration_and_a_cancel_keeps_it()
    {
        var decl = new DeclarationClass();
        var (window, service) = Open(decl);
        var vm = service.GetConditionTabViewModel();

        // Opens the dialog through the command and returns the model of the single inspections
        // window.
        InspectionDialogViewModel Pick()
        {
            Run(vm.SelectInspectionNumberCommand);
            return (InspectionDialogViewModel)Owned<InspectionsDialogWindow>(window).DataContext!;
        }

        var dialog = Pick();
        // Entries begin with the code and a space, so the prefix picks a single entry.
        dialog.SelectedItem = dialog.InspectionList.Single(x => x.StartsWith("7705 "));
        Run(dialog.OkCommand);
        Assert.Equal("7705", decl.InspectionNumber);
        Assert.Equal("7705", vm.IncpectionNumber);

        dialog = Pick();
        dialog.SelectedItem = dialog.InspectionList[0];
        // Cancel after a different pick leaves the code chosen earlier.
        Run(dialog.CancelCommand);
        Assert.Equal("7705", decl.InspectionNumber);

        // Typed codes keep only their digits, on the screen and in the declaration.
        (vm.IncpectionNumber, vm.OKTMO) = ("77 01", "4538-2000");
        Assert.Equal(("7701", "45382000"), (decl.InspectionNumber, decl.PersonInfo.OKTMO));
    }

    [AvaloniaFact]
    public void A_loaded_personal_return_shows_Lichno_from_another_tab()
    {
        var (window, service) = Open(new DeclarationClass());
        var vm = service.GetConditionTabViewModel();
        // The person-info tab is selected with IsFl on, so the load below runs while another tab
        // is showing.
        vm.IsFl = true;
        window.FindControl<TabItem>("PersonInfoTab")!.IsSelected = true;
        Dispatcher.UIThread.RunJobs();

        var decl = new DeclarationClass();
        vm.LoadToView(decl);
        // A new return shows the personal choice and ends up Personal, whatever was ticked before
        // the load.
        Assert.Equal((true, false, DeclGrantingTypeEnum.Personal), (vm.IsPersonally, vm.IsFl, decl.DeclGrantingType));

        // A return filed through a representative still shows him.
        decl = new DeclarationClass { DeclGrantingType = DeclGrantingTypeEnum.TrustFace };
        vm.LoadToView(decl);
        Assert.Equal((false, true, DeclGrantingTypeEnum.TrustFace), (vm.IsPersonally, vm.IsFl, decl.DeclGrantingType));
    }
}

/*
 * Income tab code-behind: double taps on the lists reach the view model's edit commands, either
 * through a named button's command or directly. Key and paste handlers pass each box's events to
 * ControlHandlers with that field's digit limits.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Declaration2024.Utilities;
using Declaration2024.ViewModels;

namespace Declaration2024;

public partial class IncomeTab : UserControl
{
    public IncomeTab()
    {
        InitializeComponent();
    }

    public void TappedSourse(object? sender, TappedEventArgs e)
    {
        // A missing button or command makes the tap do nothing.
        this.FindControl<Button>("EditSourse")?.Command?.Execute(null);
    }

    /// <summary>
    /// A double click on an income edits it; the list's Tag names the list for the command.
    /// </summary>
    public void TappedIncome(object? sender, TappedEventArgs e)
    {
        // The tap is ignored unless the context is an IncomeTabViewModel and the tapped control's
        // Tag is a string.
        if (DataContext is IncomeTabViewModel vm && sender is Control { Tag: string list })
            vm.EditIncomeCommand.Execute(list);
    }

    private void INN_KeyDown(object? sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericKeyDown(sender!, e, 12);
    }

    private void INN_Paste(object? sender, RoutedEventArgs e)
    {
        ControlHandlers.HandlePasting(sender!, e, ControlHandlers.TypeField.INN);
    }

    private void OKTMO_KeyDown(object? sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericKeyDown(sender!, e, 11);
    }

    private void Tax_KeyDown(object? sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericKeyDown(sender!, e, 13);
    }

    private void Sum_KeyDown(object? sender, KeyEventArgs e)
    {
        // Sums allow 13 digits before the comma, one more than the 12 used on other tabs, plus 2
        // after it.
        ControlHandlers.HandleNumericUpDownKeyDown(sender!, e, 13, 2);
    }
}

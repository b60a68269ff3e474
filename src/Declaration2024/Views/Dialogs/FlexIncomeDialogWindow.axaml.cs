/*
 * Code-behind for the flexible income dialog: each numeric field's key handler passes its own
 * limits to ControlHandlers, and the deduction field also passes a cap read from the view model.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Declaration2024.Utilities;
using Declaration2024.ViewModels.DialogViewModels;

namespace Declaration2024.Views.Dialogs;

public partial class FlexIncomeDialogWindow : Window
{
    public FlexIncomeDialogWindow()
    {
        InitializeComponent();
    }

    private void Sum_KeyDown(object? sender, KeyEventArgs e)
    {
        // The ! only silences the nullable warning; a null sender still goes on to the helper.
        ControlHandlers.HandleNumericUpDownKeyDown(sender!, e, 13, 2);
    }

    private void Month_KeyDown(object? sender, KeyEventArgs e)
    {
        // The month field passes 2 and 12, the same form of call as the rate field's 2 and 99.
        ControlHandlers.HandleNumericKeyDown(sender!, e, 2, 12);
    }

    private void Rate_KeyDown(object? sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericKeyDown(sender!, e, 2, 99);
    }

    /// <summary>
    /// The cap of the chosen deduction (its MaxSum, 0 for none) limits what may be typed.
    /// </summary>
    private void Deduction_KeyDown(object? sender, KeyEventArgs e)
    {
        // MaxSum is static and is read again at each key press, so a newly chosen deduction's cap
        // applies at once.
        ControlHandlers.HandleNumericUpDownKeyDown(sender!, e, 13, 2, FlexIncomeDialogWindowViewModel.MaxSum ?? 0);
    }
}

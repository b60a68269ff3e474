/*
 * Code-behind for the contract dialog: four key handlers differ only in the limits they pass on to
 * ControlHandlers, and the markup picks one for each field.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Declaration2024.Utilities;

namespace Declaration2024.Views.Dialogs;

public partial class AddEditContractDialogWindow : Window
{
    public AddEditContractDialogWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The markup binds these handlers by name, so renaming one means changing the markup as well.
    /// </summary>
    private void W_OnKeyDown_10(object sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericKeyDown(sender, e, 10);
    }

    private void W_OnKeyDown_9(object sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericKeyDown(sender, e, 9);
    }

    private void W_OnKeyDown_12(object sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericKeyDown(sender, e, 12);
    }

    private void W_OnKeyDown_12_2(object sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);
    }
}

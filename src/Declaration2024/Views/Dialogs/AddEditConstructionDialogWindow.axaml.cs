/*
 * Code-behind for the construction dialog: the markup hooks one of two key handlers per field, and
 * each forwards to a shared helper in ControlHandlers.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Declaration2024.Utilities;

namespace Declaration2024.Views.Dialogs;

public partial class AddEditConstructionDialogWindow : Window
{
    public AddEditConstructionDialogWindow()
    {
        InitializeComponent();
    }

    // Суммы расходов
    private void W_OnKeyDown_12_2(object sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);
    }

    // Числитель и знаменатель доли
    private void W_OnKeyDown_9(object sender, KeyEventArgs e)
    {
        // The share fields use the one-limit helper, not the up-down helper that the sums use,
        // with 9 as its only limit.
        ControlHandlers.HandleNumericKeyDown(sender, e, 9);
    }
}

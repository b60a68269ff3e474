/*
 * Code-behind for a dialog whose markup hooks a key handler that forwards to the shared numeric
 * helper.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Declaration2024.Utilities;

namespace Declaration2024.Views.Dialogs;

public partial class AddEditChildEducationSumDialogWindow : Window
{
    public AddEditChildEducationSumDialogWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The markup names this handler, so it must keep this name.
    /// </summary>
    private void W_OnKeyDown_12_2(object sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);
    }
}

/*
 * Dialog code-behind whose only logic is input filtering: each handler passes its text box's key
 * or paste event to ControlHandlers with that field's digit limits, and refused keys are marked
 * handled.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Declaration2024.Utilities;

namespace Declaration2024;

public partial class AddEditLongTermDialogWindow : Window
{
    public AddEditLongTermDialogWindow()
    {
        InitializeComponent();
    }

    private void W_OnKeyDown_10(object sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 10);
    private void W_OnKeyDown_9(object sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 9);
    private void W_OnKeyDown_12(object sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 12);
    /// <summary>
    /// Decimal amount of up to 12 digits before the comma and 2 after; a typed period is checked as
    /// a comma.
    /// </summary>
    private void W_OnKeyDown_12_2(object sender, KeyEventArgs e) => ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);

    /// <summary>
    /// The paste is swallowed and the box gets only the digits of its text with the clipboard
    /// spliced over the selection, cut to 12 for INN or 9 for KPP.
    /// </summary>
    private void INN_Pasting(object sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.INN);
    private void KPP_Pasting(object sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.KPP);
}

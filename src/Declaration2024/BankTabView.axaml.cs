/*
 * Bank tab code-behind that only filters typed keys through ControlHandlers: two digit-count
 * limits and one 12.2 decimal amount.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Declaration2024.Utilities;

namespace Declaration2024;

public partial class BankTabView : UserControl
{
    public BankTabView()
    {
        InitializeComponent();
    }

    // БИК - 9 цифр, номер счета - 20 цифр
    private void W_OnKeyDown_9(object sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericKeyDown(sender, e, 9);
    }

    private void W_OnKeyDown_20(object sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericKeyDown(sender, e, 20);
    }

    /// <summary>
    /// After 123456789012, another digit before the comma is refused because the integer part would
    /// reach 13 digits.
    /// </summary>
    private void W_OnKeyDown_12_2(object sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);
    }
}

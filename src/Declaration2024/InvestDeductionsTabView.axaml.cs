/*
 * Limits amount keys to 12 integer and 2 fractional digits and turns a double tap into an edit.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Declaration2024.Utilities;

namespace Declaration2024;

public partial class InvestDeductionsTabView : UserControl
{
    public InvestDeductionsTabView()
    {
        InitializeComponent();
    }

    private void W_OnKeyDown_12_2(object sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);
    }

    // Изменение при двойном клике
    public void TappedIIS(object? sender, TappedEventArgs e)
    {
        // Nothing runs if the button or its command is absent.
        this.FindControl<Button>("EditIIS")?.Command?.Execute(null);
    }
}

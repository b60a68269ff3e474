/*
 * Code-behind for a tab view that loads its markup and sends key presses from its input fields to
 * shared numeric-input handlers, each handler passing its own fixed digit counts; a tap runs the
 * command of the button named Edit.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Declaration2024.Utilities;

namespace Declaration2024;

public partial class ConstructionDeductionsTabView : UserControl
{
    public ConstructionDeductionsTabView()
    {
        // Loading the markup here must happen before the tap handler, so that the Edit button can
        // be found by name.
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }

    // Имущественный вычет
    private void W_OnKeyDown_8_2(object sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 8, 2);
    }

    private void W_OnKeyDown_8(object sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericKeyDown(sender, e, 8);
    }

    // Символов до запятой, после запятой, и сумма целая.
    private void W_OnKeyDown_7_2_2m(object sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 7, 2, 2_000_000);
    }

    private void W_OnKeyDown_6_300k(object sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericKeyDown(sender, e, 6, 300_000);
    }

    // Изменение при двойном клике
    public void TappedConstruction(object? sender, TappedEventArgs e)
    {
        // Does nothing when no Edit button is found or it has no command, and runs the command
        // with a null parameter.
        this.FindControl<Button>("Edit")?.Command?.Execute(null);
    }
}

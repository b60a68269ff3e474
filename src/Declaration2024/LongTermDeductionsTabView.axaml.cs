/*
 * A double tap on either list runs the command of the matching edit button, found by name; nothing
 * runs if the button or its command is missing.
 */
using Avalonia.Controls;
using Avalonia.Input;

namespace Declaration2024;

public partial class LongTermDeductionsTabView : UserControl
{
    public LongTermDeductionsTabView()
    {
        InitializeComponent();
    }

    // Изменение при двойном клике
    public void TappedIISN(object? sender, TappedEventArgs e)
    {
        this.FindControl<Button>("EditIISN")?.Command?.Execute(null);
    }

    public void TappedLongTerm(object? sender, TappedEventArgs e)
    {
        this.FindControl<Button>("EditLongTerm")?.Command?.Execute(null);
    }
}

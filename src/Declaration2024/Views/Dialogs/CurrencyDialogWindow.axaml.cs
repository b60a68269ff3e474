using Avalonia.Controls;
using Avalonia.Input;

namespace Declaration2024.Views.Dialogs;

public partial class CurrencyDialogWindow : Window
{
    public CurrencyDialogWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// A double click chooses the currency, as the button does.
    /// </summary>
    private void ListBox_DoubleTapped(object? sender, TappedEventArgs e)
    {
        this.FindControl<Button>("BT_Ok")?.Command?.Execute(null);
    }
}

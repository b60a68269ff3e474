using System.Drawing.Printing;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Declaration2024.Views.Dialogs;

/// <summary>
/// Lists the printers and closes with the chosen one's name, or with null on cancel. Without a
/// list (the Windows path of PrintAsync) it shows the printers installed in Windows.
/// </summary>
public partial class PrintWindow : Window
{
    private readonly string[] _printers = [];

    public PrintWindow() : this(OperatingSystem.IsWindows() ? PrinterSettings.InstalledPrinters.Cast<string>().ToArray() : [])
    {
    }

    public PrintWindow(string[] printers)
    {
        InitializeComponent();
        _printers = printers;
        LB_Printers.ItemsSource = _printers;
        LB_Printers.SelectedIndex = _printers.Length > 0 ? 0 : -1;
    }

    private void ButtonPrint_Click(object? sender, RoutedEventArgs e)
    {
        Close(LB_Printers.SelectedItem as string);
    }

    private void ButtonCancel_Click(object? sender, RoutedEventArgs e)
    {
        Close(null);
    }
}

using Avalonia.Controls;

namespace Declaration2024.Views.Dialogs;

public partial class PrintWindow : Window
{
    private readonly string[] _printers = [];

    public PrintWindow()
    {
        InitializeComponent();
    }

    public PrintWindow(string[] printers) : this()
    {
        _printers = printers;
    }
}

using Avalonia.Controls;

namespace Declaration2024.Views.Dialogs;

public partial class IncomeCodesWindow : Window
{
    public IncomeCodesWindow()
    {
        InitializeComponent();
    }
}

using Avalonia.Controls;

namespace Declaration2024;

public partial class BankTabView : UserControl
{
    public BankTabView()
    {
        InitializeComponent();
    }
}

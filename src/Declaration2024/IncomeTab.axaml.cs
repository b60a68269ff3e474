using Avalonia.Controls;

namespace Declaration2024;

public partial class IncomeTab : UserControl
{
    public IncomeTab()
    {
        InitializeComponent();
    }
}

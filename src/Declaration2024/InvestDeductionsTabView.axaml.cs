using Avalonia.Controls;

namespace Declaration2024;

public partial class InvestDeductionsTabView : UserControl
{
    public InvestDeductionsTabView()
    {
        InitializeComponent();
    }
}

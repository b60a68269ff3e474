using Avalonia.Controls;

namespace Declaration2024;

public partial class LongTermDeductionsTabView : UserControl
{
    public LongTermDeductionsTabView()
    {
        InitializeComponent();
    }
}

using Avalonia.Controls;

namespace Declaration2024;

public partial class SocialDeductionsTabView : UserControl
{
    public SocialDeductionsTabView()
    {
        InitializeComponent();
    }
}

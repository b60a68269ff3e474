using Avalonia.Controls;

namespace Declaration2024;

public partial class CBDeductionsTabView : UserControl
{
    public CBDeductionsTabView()
    {
        InitializeComponent();
    }
}

using Avalonia.Controls;

namespace Declaration2024;

public partial class BusinessTabView : UserControl
{
    public BusinessTabView()
    {
        InitializeComponent();
    }
}

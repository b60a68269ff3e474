using Avalonia.Controls;

namespace Declaration2024;

public partial class ConditionTabView : UserControl
{
    public ConditionTabView()
    {
        InitializeComponent();
    }
}

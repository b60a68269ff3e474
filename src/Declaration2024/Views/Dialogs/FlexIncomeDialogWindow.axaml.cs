using Avalonia.Controls;

namespace Declaration2024.Views.Dialogs;

public partial class FlexIncomeDialogWindow : Window
{
    public FlexIncomeDialogWindow()
    {
        InitializeComponent();
    }
}

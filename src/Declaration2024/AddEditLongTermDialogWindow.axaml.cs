using Avalonia.Controls;

namespace Declaration2024;

public partial class AddEditLongTermDialogWindow : Window
{
    public AddEditLongTermDialogWindow()
    {
        InitializeComponent();
    }
}

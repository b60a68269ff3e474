using Avalonia.Controls;

namespace Declaration2024.Views.Dialogs;

public partial class AddEditChildInfo : Window
{
    public AddEditChildInfo()
    {
        InitializeComponent();
    }
}

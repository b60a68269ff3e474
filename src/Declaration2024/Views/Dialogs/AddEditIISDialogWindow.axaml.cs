using Avalonia.Controls;

namespace Declaration2024.Views.Dialogs;

public partial class AddEditIISDialogWindow : Window
{
    public AddEditIISDialogWindow()
    {
        InitializeComponent();
    }
}

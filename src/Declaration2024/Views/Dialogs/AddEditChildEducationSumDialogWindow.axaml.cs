using Avalonia.Controls;

namespace Declaration2024.Views.Dialogs;

public partial class AddEditChildEducationSumDialogWindow : Window
{
    public AddEditChildEducationSumDialogWindow()
    {
        InitializeComponent();
    }
}

using Avalonia.Controls;

namespace Declaration2024.Views.Dialogs;

public partial class AddEditConstructionDialogWindow : Window
{
    public AddEditConstructionDialogWindow()
    {
        InitializeComponent();
    }
}

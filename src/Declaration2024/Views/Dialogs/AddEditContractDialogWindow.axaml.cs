using Avalonia.Controls;

namespace Declaration2024.Views.Dialogs;

public partial class AddEditContractDialogWindow : Window
{
    public AddEditContractDialogWindow()
    {
        InitializeComponent();
    }
}

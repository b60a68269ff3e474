using Avalonia.Controls;

namespace Declaration2024.Views.Dialogs;

public partial class DeductionDialogWindow : Window
{
    public DeductionDialogWindow()
    {
        InitializeComponent();
    }
}

/*
 * Code-behind for the income source dialog; it only loads its markup.
 */
using Avalonia.Controls;

namespace Declaration2024.Views.Dialogs;

public partial class IncomeSourceDialogWindow : Window
{
    public IncomeSourceDialogWindow()
    {
        InitializeComponent();
    }
}

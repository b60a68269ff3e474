/*
 * Code-behind for the identity document dialog; it only loads its markup.
 */
using Avalonia.Controls;

namespace Declaration2024.Views.Dialogs;

public partial class DULDialogWindow : Window
{
    public DULDialogWindow()
    {
        InitializeComponent();
    }
}

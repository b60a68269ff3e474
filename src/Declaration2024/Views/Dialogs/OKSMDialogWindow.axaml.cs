/*
 * Code-behind for the country code dialog; it only loads its markup.
 */
using Avalonia.Controls;

namespace Declaration2024.Views.Dialogs;

public partial class OKSMDialogWindow : Window
{
    public OKSMDialogWindow()
    {
        InitializeComponent();
    }
}

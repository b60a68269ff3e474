/*
 * Code-behind for the about window; it only loads its markup.
 */
using Avalonia.Controls;

namespace Declaration2024.Views.Dialogs;

public partial class AboutWindow : Window
{
    public AboutWindow()
    {
        InitializeComponent();
    }
}

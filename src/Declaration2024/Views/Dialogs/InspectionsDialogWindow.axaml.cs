/*
 * Code-behind for the tax inspections dialog; it only loads its markup.
 */
using Avalonia.Controls;

namespace Declaration2024.Views.Dialogs;

public partial class InspectionsDialogWindow : Window
{
    public InspectionsDialogWindow()
    {
        InitializeComponent();
    }
}

using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Declaration2024.Utilities;

namespace Declaration2024;

public partial class PersonInfoTab : UserControl
{
    public PersonInfoTab()
    {
        InitializeComponent();
    }

    private void W_KeyDown_12(object sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 12);
    private void INN_Pasting(object sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.INN);

    /// <summary>
    /// The mask of the chosen document kind is the box's placeholder text, as on the XML tab; paste and
    /// cut are swallowed so typed keys stay the only way to change the number.
    /// </summary>
    private void NumDoc_KeyDown(object sender, KeyEventArgs e) => ControlHandlers.HandleMaskKeyDown(sender, e, ((TextBox)sender).PlaceholderText);
    private void NumDoc_Paste(object sender, RoutedEventArgs e) => e.Handled = true;
    private void NumDoc_Cut(object sender, RoutedEventArgs e) => e.Handled = true;
}

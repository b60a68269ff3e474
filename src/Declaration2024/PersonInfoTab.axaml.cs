using Avalonia.Controls;

namespace Declaration2024;

public partial class PersonInfoTab : UserControl
{
    public PersonInfoTab()
    {
        InitializeComponent();
    }
}

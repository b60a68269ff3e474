using Avalonia.Controls;

namespace Declaration2024.Views
{
    public partial class MainWindow : Window
    {
    }
}

/*
 * Avalonia user control that loads its XAML markup when constructed and exposes a settable log
 * path.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Declaration2024;
public partial class LogTab : UserControl
{
    public LogTab()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public string LogPath { get; set; }
}

#pragma warning disable IL2070
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Media;

namespace Declaration2024;
public partial class XmlTab : UserControl
{
    /// <summary>
    /// Builds a fresh TextBlock for each item.
    /// </summary>
    public static readonly FuncDataTemplate<object> LineTemplate = new((_, _) =>
    {
        var textBlock = new TextBlock
        {
            Margin = new Thickness(2, 2, 2, 2),
            TextWrapping = TextWrapping.NoWrap
        };
        // A path-less Binding shows the item itself, its DataContext, as text.
        textBlock.Bind(TextBlock.TextProperty, new Binding());
        return textBlock;
    });

    public XmlTab()
    {
        InitializeComponent();
    }
}

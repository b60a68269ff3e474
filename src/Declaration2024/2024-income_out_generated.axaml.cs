using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;

namespace Declaration2024;

public partial class IncomeOutTab : UserControl
{
    private static Control BuildTestTextBlock()
    {
        var textBlock = new TextBlock();
        // Path resolves against the DataContext inherited once the block is attached.
        textBlock.Bind(TextBlock.TextProperty, new Binding("TestText"));

        return textBlock;
    }
}

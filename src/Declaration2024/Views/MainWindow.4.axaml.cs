using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;

namespace Declaration2024.Views;

public partial class MainWindow : Window
{
    /// <summary>
    /// Plain Border with no background or rounding, unlike the deduction cards below.
    /// </summary>
    private static Control CreateDeductionsHeader()
    {
        return CreateHeader(new Border(), "avares://Declaration2024/Assets/Frame 86.png", 40, new Thickness(5), "Вычеты");
    }

    private static Control CreatePropertyHeader()
    {
        // Only the first card has a 15 left margin; the rest use 5, so adjacent cards sit 10
        // apart.
        return CreateHeader(CreateCard(new Thickness(15, 15, 5, 15)), "avares://Declaration2024/Assets/Component 1.png", 30, new Thickness(5), "Имущественный");
    }

    private static Control CreateSocialHeader()
    {
        return CreateHeader(CreateCard(new Thickness(5, 15, 5, 15)), "avares://Declaration2024/Assets/4.png", 34, new Thickness(5), "Социальные");
    }

    private static Control CreateStandardHeader()
    {
        // Right icon margin 0 puts this caption closer to its icon.
        return CreateHeader(CreateCard(new Thickness(5, 15, 5, 15)), "avares://Declaration2024/Assets/Frame 159.png", 28, new Thickness(5, 5, 0, 5), "Стандартные");
    }

    private static Control CreateInvestmentHeader()
    {
        return CreateHeader(CreateCard(new Thickness(5, 15, 5, 15)), "avares://Declaration2024/Assets/3.png", 25, new Thickness(5), "Инвестиционные");
    }

    private static Border CreateCard(Thickness margin)
    {
        return new Border
        {
            CornerRadius = new CornerRadius(20),
            Margin = margin,
            Background = Brushes.White
        };
    }

    /// <summary>
    /// Returns the same Border it was given, now holding an icon and caption side by side; any
    /// existing child is replaced.
    /// </summary>
    private static Border CreateHeader(Border border, string imageUri, double imageSize, Thickness imageMargin, string text)
    {
        var panel = new StackPanel { Orientation = Orientation.Horizontal };
        // AssetLoader.Open throws if the avares URI names no embedded asset, so a renamed or
        // missing image fails here when the header is built, not later at render time.
        panel.Children.Add(new Image
        {
            Source = new Bitmap(AssetLoader.Open(new Uri(imageUri))),
            Width = imageSize,
            Height = imageSize,
            Margin = imageMargin
        });
        panel.Children.Add(new TextBlock
        {
            Text = text,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(5)
        });
        border.Child = panel;
        return border;
    }
}

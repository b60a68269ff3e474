using System;
using System.Drawing.Printing;
using System.Text.Json;
using Avalonia.Controls;
using Avalonia.Controls.Platform;
using Avalonia.Controls.Templates;
using Avalonia.Input.Platform;
using Avalonia.Layout;
using Avalonia.Platform;
using ReactiveUI;
using System.IO;
using Avalonia.Media.Imaging;
using Declaration2024.ViewModels;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;
using MsBox.Avalonia.Models;
using static System.Formats.Asn1.AsnWriter;
using Avalonia;
using Avalonia.Data;
using Declaration2024.Models;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Declaration2024.Views;


public partial class MainWindow : Window
{
    MostPopularNotification? MostPopularNotification;

    /// <summary>
    /// Each template builds fresh controls on every call, because an Avalonia control can have only
    /// one parent and so cannot be shared between headers.
    /// </summary>
    private static readonly FuncTemplate<Control> LongTermAssetsHeaderTemplate =
        new(() => CreateSectionHeader("avares://Declaration2024/Assets/Frame 348.png", 30d, "Долгосрочные", true));

    private static readonly FuncTemplate<Control> SecuritiesHeaderTemplate =
        new(() => CreateSectionHeader("avares://Declaration2024/Assets/2.png", 32d, "ЦБ", true));

    private static readonly FuncTemplate<Control> TaxRefundHeaderTemplate =
        new(() => CreateSectionHeader("avares://Declaration2024/Assets/Icon File.png", 40d, "Возврат налога", false));

    private static readonly FuncTemplate<Control> CertificatesHeaderTemplate =
        new(() => CreateSectionHeader("avares://Declaration2024/Assets/Icon XML.png", 40d, "Подготовка справок", false));

    public MainWindow()
    {
        InitializeComponent();
        MostPopularNotification = new MostPopularNotification();
    }

    /// <summary>
    /// Only rounded headers get the white background, corner radius and outer margin; the others
    /// are a bare Border around the same icon-and-caption row.
    /// </summary>
    private static Control CreateSectionHeader(string imagePath, double imageSize, string text, bool rounded)
    {
        var border = new Border();
        if (rounded)
        {
            border.CornerRadius = new CornerRadius(20);
            border.Margin = new Thickness(5, 15, 5, 15);
            border.Background = new ImmutableSolidColorBrush(Colors.White);
        }

        var panel = new StackPanel
        {
            Orientation = Orientation.Horizontal
        };

        // The asset is opened when a template is built, not at startup, so a wrong path fails only
        // when that header is first shown.
        panel.Children.Add(new Image
        {
            Source = new Bitmap(AssetLoader.Open(new Uri(imagePath))),
            Width = imageSize,
            Height = imageSize,
            Margin = new Thickness(5)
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

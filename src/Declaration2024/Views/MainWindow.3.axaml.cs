using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using System;

namespace Declaration2024.Views
{
    public partial class MainWindow : Window
    {
        private static Control BuildConditionsHeader()
        {
            return CreateSectionHeader("avares://Declaration2024/Assets/Frame 28.png", "Задание условий", true);
        }

        private static Control BuildDeclarantHeader()
        {
            return CreateSectionHeader("avares://Declaration2024/Assets/Frame 38.png", "Сведения о декларанте", false);
        }

        private static Control BuildDomesticIncomeHeader()
        {
            return CreateSectionHeader("avares://Declaration2024/Assets/Frame 62.png", "Доходы, полученные в РФ", false);
        }

        private static Control BuildForeignIncomeHeader()
        {
            return CreateSectionHeader("avares://Declaration2024/Assets/Frame 278.png", "Доходы за пределами РФ", false);
        }

        private static Control BuildEntrepreneursHeader()
        {
            return CreateSectionHeader("avares://Declaration2024/Assets/Frame 65.png", "Предприниматели", false);
        }

        /// <summary>
        /// Each call builds a new control tree, and an Avalonia control can have only one parent,
        /// so one header result cannot be placed in two spots.
        /// </summary>
        private static Control CreateSectionHeader(string iconUri, string title, bool transparentBackground)
        {
            var panel = new StackPanel
            {
                Orientation = Orientation.Horizontal
            };
            // A Transparent brush, unlike the default null background, makes the panel's empty
            // area hit-testable. Only the conditions header asks for this.
            if (transparentBackground)
            {
                panel.Background = Brushes.Transparent;
            }

            // AssetLoader.Open throws if the avares URI names no packed asset, so renaming a file
            // under Assets breaks its header.
            panel.Children.Add(new Image
            {
                Source = new Bitmap(AssetLoader.Open(new Uri(iconUri))),
                Width = 40,
                Height = 40,
                Margin = new Thickness(5)
            });

            var text = new TextBlock
            {
                Text = title,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(5)
            };
            if (transparentBackground)
            {
                text.Background = Brushes.Transparent;
            }
            panel.Children.Add(text);

            return new Border
            {
                Child = panel
            };
        }
    }
}

/*
 * Shows a validation message in a dialog and closes as soon as one of three buttons is clicked,
 * recording the choice in public fields for the caller to read afterwards. Setting IsWarning
 * restyles one button.
 */
using Avalonia.Media;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using System.Diagnostics.CodeAnalysis;


namespace Declaration2024;

public partial class ValidateDialogWindow : Window
{
    private SolidColorBrush _warningBackground = new SolidColorBrush(Color.Parse("#D9F2DD"), 1);
    private SolidColorBrush _warningForeground = new SolidColorBrush(Color.Parse("#267333"), 1);
    public ValidateDialogWindow()
    {
        InitializeComponent();

    }
    public string ValidationMessage
    {
        set
        {
            TB_Message!.Text = value;
        }

    }

    public bool IsWarning
    {
        set
        {
            // Setting false changes nothing, so an earlier true is not undone.
            if (value)
            {
                BT_Warning!.Content = "Продолжить";
                BT_Warning.Background = _warningBackground;
                BT_Warning.Foreground = _warningForeground;
            }
        }
    }



    public enum ResultEnum
    {
        Yes,
        No,
        Cancel
    }
    public bool IsSkipped;
    /// <summary>
    /// If the window closes without a button click, this keeps its default of Yes and IsSkipped
    /// stays false.
    /// </summary>
    public ResultEnum Result;
    private void ButtonFix_Click(object? sender, RoutedEventArgs e)
    {
        IsSkipped = false;
        Result = ResultEnum.Yes;
        Close();
    }
    private void ButtonSkip_Click(object? sender, RoutedEventArgs e)
    {
        IsSkipped = true;
        Result = ResultEnum.No;
        Close();
    }

    private void ButtonCancel_Click(object? sender, RoutedEventArgs e)
    {
        // IsSkipped is left at whatever value it already held.
        Result = ResultEnum.Cancel;
        Close();
    }
}

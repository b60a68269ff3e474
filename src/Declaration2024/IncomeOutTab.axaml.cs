/*
 * Code-behind for a user control that loads its XAML, limits the display ranges of the IncomeDate
 * and HoldDate pickers, and routes key, paste, cut and tap events to shared ControlHandlers
 * helpers or to a button's command. Key handling for the deduction field also reads static state
 * on IncomeOutTabViewModel.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using System;
using Declaration2024.Utilities;
using Declaration2024.ViewModels;
using Avalonia;
using Avalonia.Data;

namespace Declaration2024
{
    public partial class IncomeOutTab : UserControl
    {
        /// <summary>
        /// Date put back into a picker whose selection is cleared.
        /// </summary>
        private DateTime _startDate = new DateTime(2024, 1, 1);

        public IncomeOutTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The FindControl lookups must follow AvaloniaXamlLoader.Load, because the named controls
        /// exist only after loading; a missing control is skipped.
        /// </summary>
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);

            var incomeDate = this.FindControl<CalendarDatePicker>("IncomeDate");
            if (incomeDate != null)
            {
                incomeDate.DisplayDateStart = new DateTime(2024, 1, 1);
                incomeDate.DisplayDateEnd = new DateTime(2024, 12, 31, 23, 59, 59);
            }

            var holdDate = this.FindControl<CalendarDatePicker>("HoldDate");
            if (holdDate != null)
            {
                holdDate.DisplayDateStart = new DateTime(2023, 1, 1);
                holdDate.DisplayDateEnd = new DateTime(2025, 12, 31, 23, 59, 59);
            }
        }

        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            var dp = sender as CalendarDatePicker;

            // Setting SelectedDate raises this event again, but the value is then non-null, so the
            // handler does not loop.
            if (dp != null && dp.SelectedDate == null)
            {
                dp.SelectedDate = _startDate;
            }
        }

        private void W_OnKeyDown(object sender, KeyEventArgs e)
        {
            ControlHandlers.HandleNumericUpDownKeyDown(sender, e);
        }

        private void NumDoc_KeyDown(object sender, KeyEventArgs e)
        {
            // The cast throws if sender is not a TextBox; its Watermark is handed to the mask
            // handler.
            ControlHandlers.HandleMaskKeyDown(sender, e, ((TextBox)sender).Watermark);
        }

        private void NumDoc_Paste(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            e.Handled = true; // параюресь кнопки cut, paste
        }

        private void NumDoc_Cut(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            e.Handled = true; // параюресь кнопки cut, paste
        }

        public void TappedSourse(object sender, Avalonia.Input.TappedEventArgs e)
        {
            // Tapping reuses the EditSourse button's command; nothing runs if the button or its
            // command is absent.
            Button? btn = this.FindControl<Button>("EditSourse");
            btn?.Command?.Execute(null);
        }

        private void W_KeyDown_99(object sender, KeyEventArgs e)
        {
            const int MaxIntValue = 99;

            // Passes a length of 2 and the value 99 to the numeric handler.
            ControlHandlers.HandleNumericKeyDown(sender, e, 2, MaxIntValue);
        }

        private void W_OnKeyDown_Deduct(object sender, KeyEventArgs e)
        {
            // A deduction code of "0" selects the plain numeric handler; otherwise a nonzero
            // _maxSum is passed to the up-down handler, and zero falls back to its defaults.
            if (IncomeOutTabViewModel._codeDeduct == "0")
                ControlHandlers.HandleNumericKeyDown(sender, e, 12, 0);
            else if (IncomeOutTabViewModel._maxSum != 0)
                ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2, IncomeOutTabViewModel._maxSum);
            else
                ControlHandlers.HandleNumericUpDownKeyDown(sender, e);
        }

        private static Control BuildTestTextBlock()
        {
            var textBlock = new TextBlock();
            // The binding resolves TestText against whatever DataContext the TextBlock inherits.
            textBlock.Bind(TextBlock.TextProperty, new Binding("TestText"));

            return textBlock;
        }
    }
}

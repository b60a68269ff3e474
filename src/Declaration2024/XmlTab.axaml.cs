/*
 * Code-behind for a form control: it limits the DateSprav picker's range, forwards key and paste
 * events of its fields to shared ControlHandlers helpers, and refills any cleared date picker with
 * a minimum date chosen by the picker's name. A static template renders list items as single lines
 * of text.
 */
#pragma warning disable IL2070
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Declaration2024.Utilities;
using System;
using Avalonia;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Media;

namespace Declaration2024
{
    public partial class XmlTab : UserControl
    {
        private readonly DateTime _minSpr = new DateTime(2024, 1, 1);
        private readonly DateTime _minBirth = new DateTime(1900, 1, 1);
        private readonly DateTime _minDoc = new DateTime(1990, 1, 1);

        /// <summary>
        /// Static, so one template is shared; it ignores both arguments and builds a fresh
        /// TextBlock for each item.
        /// </summary>
        public static readonly FuncDataTemplate<object> LineTemplate = new((_, _) =>
        {
            var textBlock = new TextBlock
            {
                Margin = new Thickness(2, 2, 2, 2),
                TextWrapping = TextWrapping.NoWrap
            };
            // A Binding with no path binds to the DataContext itself, so each line shows the item
            // object as text.
            textBlock.Bind(TextBlock.TextProperty, new Binding());
            return textBlock;
        });

        public XmlTab()
        {
            InitializeComponent();

            // FindControl yields null when no control of that name exists, so the range is set
            // only if the picker is present.
            var sprDatePicker = this.FindControl<CalendarDatePicker>("DateSprav");
            if (sprDatePicker != null)
            {
                sprDatePicker.DisplayDateStart = new DateTime(2024, 1, 1);
                // The end is the last second of 2028, which keeps all of 31 December selectable.
                sprDatePicker.DisplayDateEnd = new DateTime(2028, 12, 31, 23, 59, 59);
            }
        }

        #region Обработчики событий

        /// <summary>
        /// Each handler passes its own numeric limits to the shared helper; the markup decides
        /// which handler a field uses.
        /// </summary>
        private void W_OnKeyDown_10(object sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 10);
        private void W_KeyDown_3(object sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 3);
        private void W_KeyDown_1(object sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 1, 3);

        private void W_OnKeyDown(object sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 12);
        private void W_OnKeyDown_13_2(object sender, KeyEventArgs e) => ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 13, 2);

        /// <summary>
        /// The box's Watermark is passed as the mask, so the placeholder text also serves as the
        /// input pattern.
        /// </summary>
        private void NumDoc_KeyDown(object sender, KeyEventArgs e) => ControlHandlers.HandleMaskKeyDown(sender, e, ((TextBox)sender).Watermark);

        /// <summary>
        /// Marking paste and cut as handled leaves typing as the only way to change these boxes.
        /// </summary>
        private void NumDoc_Paste(object sender, RoutedEventArgs e) => e.Handled = true;
        private void NumDoc_Cut(object sender, RoutedEventArgs e) => e.Handled = true;

        private void INN_Pasting(object sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.INN);
        private void KPP_Pasting(object sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.KPP);

        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            var picker = sender as CalendarDatePicker;
            // Writing SelectedDate back raises this event again, but the value is then non-null,
            // so it stops after one pass.
            if (picker?.SelectedDate == null)
            {
                // Для каждого пикера устанавливаем минимально допустимую дату
                if (picker.Name == "DateSprav" || picker.Name == "AgrDate")
                {
                    picker.SelectedDate = _minSpr;
                }
                else if (picker.Name == "NPDateOfBirthday" || picker.Name == "ClientDateOfBirthday")
                {
                    picker.SelectedDate = _minBirth;
                }
                else if (picker.Name == "NPDateDoc" || picker.Name == "ClientDateDoc")
                {
                    picker.SelectedDate = _minDoc;
                }
                else
                {
                    // По умолчанию
                    picker.SelectedDate = _minSpr;
                }
            }
        }

        #endregion
    }
}

using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Interactivity;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Declaration2024.Utilities
{
    /// <summary>
    /// Фильтры ввода с клавиатуры и вставки. Клавиша отклоняется (Handled), если текст после её
    /// ввода не подходит под ограничение поля.
    /// </summary>
    public static class ControlHandlers
    {
        public enum TypeField { INN, KPP }

        private static readonly NumberFormatInfo Comma = new() { NumberDecimalSeparator = "," };

        /// <summary>
        /// Целое число не длиннее digits цифр; maxValue 0 означает отсутствие верхнего предела.
        /// </summary>
        public static void HandleNumericKeyDown(object sender, KeyEventArgs e, int digits, int maxValue = 0)
        {
            Filter(e, false, text => text.Length <= digits && text.All(char.IsAsciiDigit)
                && (maxValue == 0 || text.Length == 0 || decimal.Parse(text) <= maxValue));
        }

        /// <summary>
        /// Дробное число: intDigits цифр до запятой и fracDigits после (0 — без ограничения);
        /// maxValue 0 — без верхнего предела.
        /// </summary>
        public static void HandleNumericUpDownKeyDown(object sender, KeyEventArgs e, int intDigits = 0, int fracDigits = 0, decimal maxValue = 0)
        {
            Filter(e, true, text =>
            {
                var parts = text.Split(',');
                return parts.Length <= 2
                    && (intDigits == 0 || parts[0].Length <= intDigits)
                    && (fracDigits == 0 || parts.Length == 1 || parts[1].Length <= fracDigits)
                    && (maxValue == 0 || decimal.TryParse("0" + text, NumberStyles.Number, Comma, out var value) && value <= maxValue);
            });
        }

        /// <summary>
        /// Маска берётся из подсказки поля: 9 — цифра, Б — буква, прочие знаки маски вводятся как
        /// есть и подставляются сами перед следующим набранным символом.
        /// </summary>
        public static void HandleMaskKeyDown(object sender, KeyEventArgs e, string? mask)
        {
            if (string.IsNullOrEmpty(mask) || e.Source is not TextBox box || IsCommand(e))
                return;
            e.Handled = true;
            string text = box.Text ?? string.Empty;
            int caret = Math.Min(box.CaretIndex, text.Length), pos = caret;
            char c = e.KeySymbol![0];
            string fill = string.Empty;
            while (pos < mask.Length && mask[pos] != '9' && mask[pos] != 'Б' && c != mask[pos])
                fill += mask[pos++];
            string next = text[..caret] + fill + c + text[caret..];
            if (next.Length <= mask.Length && next.Select((ch, i) => Fits(ch, mask[i])).All(ok => ok))
            {
                box.Text = next;
                box.CaretIndex = pos + 1;
            }
        }

        /// <summary>
        /// Вставляет из буфера только цифры: не более 12 для ИНН и 9 для КПП.
        /// </summary>
        public static async void HandlePasting(object sender, RoutedEventArgs e, TypeField field)
        {
            if (sender is not TextBox box) return;
            e.Handled = true;
            var clipboard = TopLevel.GetTopLevel(box)?.Clipboard;
            string pasted = clipboard == null ? string.Empty : await clipboard.TryGetTextAsync() ?? string.Empty;
            string text = box.Text ?? string.Empty;
            int start = Math.Min(box.SelectionStart, box.SelectionEnd), end = Math.Max(box.SelectionStart, box.SelectionEnd);
            string digits = Regex.Replace(text[..start] + pasted + text[end..], "[^0-9]", "");
            box.Text = digits[..Math.Min(digits.Length, field == TypeField.INN ? 12 : 9)];
        }

        private static bool Fits(char c, char m) => m == '9' ? char.IsDigit(c) : m == 'Б' ? char.IsLetter(c) : c == m;

        // Editing and navigation keys and shortcuts are never filtered.
        private static bool IsCommand(KeyEventArgs e) =>
            string.IsNullOrEmpty(e.KeySymbol) || e.KeySymbol.Length != 1 || char.IsControl(e.KeySymbol[0])
            || (e.KeyModifiers & (KeyModifiers.Control | KeyModifiers.Alt | KeyModifiers.Meta)) != 0;

        private static void Filter(KeyEventArgs e, bool isDecimal, Func<string, bool> check)
        {
            if (IsCommand(e)) return;
            char c = e.KeySymbol![0];
            if (!char.IsDigit(c) && !(isDecimal && (c == ',' || c == '.')) || e.Source is not TextBox box)
            {
                e.Handled = true;
                return;
            }
            string text = box.Text ?? string.Empty;
            int start = Math.Min(box.SelectionStart, box.SelectionEnd), end = Math.Max(box.SelectionStart, box.SelectionEnd);
            if (start == end) start = end = Math.Min(box.CaretIndex, text.Length);
            string result = (text[..start] + c + text[end..]).Replace('.', ',').Replace(" ", "");
            if (!check(result)) e.Handled = true;
        }
    }
}

using Avalonia.Controls;
using Avalonia.Input;

namespace Declaration2024.Controls
{
    public class DecimalTextBox : TextBox
    {
        /// <summary>
        /// Checks each input chunk on its own, not the whole text; typing "1,5" character by
        /// character tests "1", "," and "5" separately.
        /// </summary>
        protected override void OnTextInput(TextInputEventArgs e)
        {
            // Проверяем, является ли введенный текст корректным числом с десятичной дробью
            base.OnTextInput(e);
            if (!IsValidDecimal(e.Text))
            {
                e.Handled = true; // Блокируем ввод недопустимых символов
            }
        }

        // Метод проверки корректности ввода
        private bool IsValidDecimal(string text)
        {
            // Uses the current culture, so the decimal separator and group sign depend on the
            // machine's locale.
            return decimal.TryParse(text, out _);
        }
    }
}

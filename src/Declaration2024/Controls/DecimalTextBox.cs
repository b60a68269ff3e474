using Avalonia.Controls;
using Avalonia.Input;

namespace Declaration2024.Controls
{
    public class DecimalTextBox : TextBox
    {
        /// <summary>
        /// Checks each input chunk on its own, not the whole text, before the base inserts it;
        /// typing "1,5" character by character tests "1", "," and "5" separately.
        /// </summary>
        protected override void OnTextInput(TextInputEventArgs e)
        {
            // Проверяем, является ли введенный текст корректным числом с десятичной дробью
            if (!IsValidDecimal(e.Text))
            {
                e.Handled = true; // Блокируем ввод недопустимых символов
            }
            base.OnTextInput(e);
        }

        // Метод проверки корректности ввода
        private bool IsValidDecimal(string text)
        {
            // Uses the current culture, so the decimal separator and group sign depend on the
            // machine's locale. A chunk passes when a digit after it makes a number, so the
            // separator or a sign typed alone passes too.
            return decimal.TryParse(text + "0", out _);
        }
    }
}

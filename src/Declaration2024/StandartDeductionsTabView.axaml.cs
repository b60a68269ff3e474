/*
 * Code-behind for a user control: key-down handlers pass fixed numeric arguments, and in two cases
 * an upper limit, to one shared helper, and a tap handler reuses the EditChild button's command.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Declaration2024.Utilities;

namespace Declaration2024

{
  public partial class StandartDeductionsTabView : UserControl

  {
    private void W_OnKeyDown_12_2(object sender, KeyEventArgs e)
    {
      ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);
    }
    private void W_OnKeyDown_4_2(object sender, KeyEventArgs e)
    {
      // The cap here is 6000; the 5_2 handler differs only in its arguments and a 36000 cap.
      int maxValue = 6000;
      ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 4, 2, maxValue);
    }
    private void W_OnKeyDown_5_2(object sender, KeyEventArgs e)
    {
      int maxValue = 36000;
      ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 5, 2, maxValue);
    }
    public void TappedChild(object sender, TappedEventArgs e)
    {
      // Получение элемента кнопки по имени
      var editButton = this.FindControl<Button>("EditChild");

      // Проверка на существование кнопки и её команды
      if (editButton != null && editButton.Command != null)
      {
        // Выполнение команды кнопки
        editButton.Command.Execute(null);
      }
    }
    public StandartDeductionsTabView()
    {
      InitializeComponent();
    }
    /// <summary>
    /// Loads the XAML markup, which must happen before FindControl can locate EditChild.
    /// </summary>
    private void InitializeComponent() => AvaloniaXamlLoader.Load(this);
  }
}

using Avalonia.Controls;
using Avalonia.Input;
using Declaration2024.Utilities;

namespace Declaration2024;

public partial class SocialDeductionsTabView : UserControl
{
    public SocialDeductionsTabView()
    {
        InitializeComponent();
    }

    // Суммы расходов: символов до запятой и после запятой
    private void W_OnKeyDown_12_2(object sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);
    }

    // Возвращенный налог, сумма целая
    private void W_OnKeyDown_12(object sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericKeyDown(sender, e, 12);
    }

    // Изменение при двойном клике: те же команды, что у кнопок EditChild и EditContract
    private void TappedChild(object? sender, TappedEventArgs e)
    {
        this.FindControl<Button>("EditChild")?.Command?.Execute(null);
    }

    private void TappedContract(object? sender, TappedEventArgs e)
    {
        this.FindControl<Button>("EditContract")?.Command?.Execute(null);
    }
}

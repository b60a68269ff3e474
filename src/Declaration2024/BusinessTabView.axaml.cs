using Avalonia.Controls;
using Avalonia.Input;
using Declaration2024.Utilities;

namespace Declaration2024;

public partial class BusinessTabView : UserControl
{
    public BusinessTabView()
    {
        InitializeComponent();
    }

    // Суммы: 12 знаков до запятой и 2 после.
    private void W_OnKeyDown_12_2(object? sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericUpDownKeyDown(sender!, e, 12, 2);
    }

    // ОКТМО: до 11 цифр.
    private void W_OnKeyDown_OKTMO(object? sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericKeyDown(sender!, e, 11);
    }

    private void W_OnKeyDown_Year(object? sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericKeyDown(sender!, e, 4);
    }

    // Изменение при двойном клике
    public void TappedBusiness(object? sender, TappedEventArgs e)
    {
        // Finds the button by its XAML Name "EditBusiness" and runs its command.
        this.FindControl<Button>("EditBusiness")?.Command?.Execute(null);
    }
}

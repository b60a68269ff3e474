using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Declaration2024.Utilities;
using Declaration2024.ViewModels;

namespace Declaration2024;

public partial class ConditionTabView : UserControl
{
    public ConditionTabView()
    {
        InitializeComponent();
    }

    // Digits only: 4 for the inspection code, 11 for OKTMO, 3 for the correction number.
    private void W_KeyDown_4(object sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 4);
    private void W_KeyDown_11(object sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 11);
    private void W_KeyDown_3(object sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 3);

    /// <summary>
    /// The view model refuses to switch these sections off while they hold data and keeps its
    /// value; the click has already unticked the box, so the box is set back to that value.
    /// </summary>
    private void PhysicalFace_Click(object? sender, RoutedEventArgs e) => Keep(sender, ((ConditionTabViewModel)DataContext!).IsPhysicalFace);
    private void ForeignCurrency_Click(object? sender, RoutedEventArgs e) => Keep(sender, ((ConditionTabViewModel)DataContext!).IsForeignCurrency);
    private void BusinessActivity_Click(object? sender, RoutedEventArgs e) => Keep(sender, ((ConditionTabViewModel)DataContext!).IsBusinessActivity);

    private static void Keep(object? sender, bool value) => ((CheckBox)sender!).SetCurrentValue(ToggleButton.IsCheckedProperty, value);
}

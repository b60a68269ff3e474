using System.Text.Json;
using System.Xml.XPath;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Themes.Fluent;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Newtonsoft.Json;
using Avalonia.Threading;
using static Declaration2024.Utilities.MyUtilities;
using ReactiveUI;
using System.Reactive;
using System.Windows.Input;
using Avalonia.Data;
using System.Xml.Serialization;
using Avalonia.Controls.Templates;
using Avalonia.Controls.ApplicationLifetimes;
using Declaration2024.Models;
using Declaration2024.Utilities;
using Declaration2024.ViewModels;
using Nalichie;
using Microsoft.Extensions.DependencyInjection;

namespace Declaration2024

{
  public class StandartDeductionsTabView : UserControl

  {
    internal Button EditChild;
    internal RadioButton RB_1;
    internal RadioButton RB_2;
    internal RadioButton RB_3;
    internal RadioButton RB_4;
    /// <summary>
    /// Selected index per month: 0 is no deduction, 1 is code 104, 2 is code 105.
    /// </summary>
    internal ComboBox Jan;
    internal ComboBox Feb;
    internal ComboBox Mar;
    internal ComboBox Apr;
    internal ComboBox May;
    internal ComboBox Jun;
    internal ComboBox Jul;
    internal ComboBox Aug;
    internal ComboBox Sep;
    internal ComboBox Oct;
    internal ComboBox Nov;
    internal ComboBox Dec;

    private void W_OnKeyDown_12_2(object sender, KeyEventArgs e)
    {
      ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);
    }
    private void W_OnKeyDown_4_2(object sender, KeyEventArgs e)
    {
      int maxValue = 6000;
      ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 4, 2, maxValue);
    }
    private void W_OnKeyDown_5_2(object sender, KeyEventArgs e)
    {
      int maxValue = 36000;
      ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 5, 2, maxValue);
    }
    /// <summary>
    /// Double-tapping a child in the list runs the same command as the EditChild button. The lookup
    /// is by the XAML Name "EditChild", so renaming the button stops double-tap editing. Nothing
    /// happens if the button or its command is missing.
    /// </summary>
    public void TappedChild(object sender, TappedEventArgs e)
    {
      // Получение элемента кнопки по имени
      var EditButton = this.FindControl<Button>("EditChild");

      // Проверка на существование кнопки и её команды
      if (EditButton != null && EditButton.Command != null)
      {
        // Выполнение команды кнопки
        EditButton.Command.Execute(null);
      }
    }
    public StandartDeductionsTabView()
    {
      InitializeComponent();
    }
    private void InitializeComponent() => AvaloniaXamlLoader.Load(this);
    /// <summary>
    /// Fills the fields from the XAML names. A field stays null if the name scope or the named
    /// control is not found.
    /// </summary>
    public void InitializeComponent(bool loadXaml = true)
    {
      if (loadXaml)
        AvaloniaXamlLoader.Load((object) this);
      this.EditChild = this.FindNameScope()?.Find<Button>("EditChild");
      this.RB_1 = this.FindNameScope()?.Find<RadioButton>("RB_1");
      this.RB_2 = this.FindNameScope()?.Find<RadioButton>("RB_2");
      this.RB_3 = this.FindNameScope()?.Find<RadioButton>("RB_3");
      this.RB_4 = this.FindNameScope()?.Find<RadioButton>("RB_4");
      this.Jan = this.FindNameScope()?.Find<ComboBox>("Jan");
      this.Feb = this.FindNameScope()?.Find<ComboBox>("Feb");
      this.Mar = this.FindNameScope()?.Find<ComboBox>("Mar");
      this.Apr = this.FindNameScope()?.Find<ComboBox>("Apr");
      this.May = this.FindNameScope()?.Find<ComboBox>("May");
      this.Jun = this.FindNameScope()?.Find<ComboBox>("Jun");
      this.Jul = this.FindNameScope()?.Find<ComboBox>("Jul");
      this.Aug = this.FindNameScope()?.Find<ComboBox>("Aug");
      this.Sep = this.FindNameScope()?.Find<ComboBox>("Sep");
      this.Oct = this.FindNameScope()?.Find<ComboBox>("Oct");
      this.Nov = this.FindNameScope()?.Find<ComboBox>("Nov");
      this.Dec = this.FindNameScope()?.Find<ComboBox>("Dec");
    }
  }
}

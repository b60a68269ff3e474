using Avalonia.Controls;
using Avalonia.Interactivity;
using Declaration2024.Services;
using InputClasses;

namespace Declaration2024.Views.Dialogs;

/// <summary>
/// Asks for the type of a new return and closes with it as a TypeDeclEnum; the current return's
/// type is chosen at first.
/// </summary>
public partial class SelectNDFLView : Window
{
    private readonly IService _service;

    public SelectNDFLView(IService service)
    {
        _service = service;
        InitializeComponent();
        switch (_service.GetCurrentDeclarationClass().DeclType)
        {
            case TypeDeclEnum.NeRez:
                RB_NeRez.IsChecked = true;
                break;
            case TypeDeclEnum.NextYear:
                RB_NextYear.IsChecked = true;
                break;
            default:
                RB_Simple.IsChecked = true;
                break;
        }
    }

    private void ButtonOk_Click(object? sender, RoutedEventArgs e)
    {
        if (RB_NeRez.IsChecked == true)
            Close(TypeDeclEnum.NeRez);
        else if (RB_NextYear.IsChecked == true)
            Close(TypeDeclEnum.NextYear);
        else
            Close(TypeDeclEnum.Simple);
    }
}

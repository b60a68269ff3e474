using Avalonia.Controls;
using Declaration2024.Services;

namespace Declaration2024.Views.Dialogs;

public partial class SelectNDFLView : Window
{
    private readonly IService _service;

    public SelectNDFLView(IService service)
    {
        _service = service;
        InitializeComponent();
    }
}

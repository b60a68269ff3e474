using System.Formats.Tar;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Data.Core.Plugins;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Declaration2024.Models;
using Declaration2024.ViewModels;
using DynamicData;
using Tmds.DBus.Protocol;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace Declaration2024;

public partial class IncomeOutTab : UserControl
{
    public IncomeOutTab()
    {
        // Must run first: named controls and the XAML event handlers are hooked up only after this
        // call.
        InitializeComponent();


    }
}

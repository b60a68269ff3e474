using Avalonia.Controls;
using InputClasses;
using ReactiveUI;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// Adds or edits a child for the standard deductions; returns a ChildInfo.
    /// </summary>
    public class AddEditChildInfoViewModel : ReactiveObject
    {
        private readonly Window _window;
        private readonly string? _name;
        private readonly ChildInfo? _item;

        public AddEditChildInfoViewModel(Window window, string name)
        {
            _window = window;
            _name = name;
        }

        public AddEditChildInfoViewModel(Window window, ChildInfo item)
        {
            _window = window;
            _item = item;
        }
    }
}

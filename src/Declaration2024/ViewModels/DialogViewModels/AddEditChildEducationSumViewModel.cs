using Avalonia.Controls;
using InputClasses;
using ReactiveUI;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// Adds or edits a child's education expenses; returns a ChildEducationInfo.
    /// </summary>
    public class AddEditChildEducationSumViewModel : ReactiveObject
    {
        private readonly Window _window;
        private readonly string? _name;
        private readonly ChildEducationInfo? _item;

        public AddEditChildEducationSumViewModel(Window window, string name)
        {
            _window = window;
            _name = name;
        }

        public AddEditChildEducationSumViewModel(Window window, ChildEducationInfo item)
        {
            _window = window;
            _item = item;
        }
    }
}

using Avalonia.Controls;
using InputClasses;
using ReactiveUI;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// Adds or edits a long-term savings agreement; returns a LongTermAgreement.
    /// </summary>
    public class AddEditLongTermViewModel : ReactiveObject
    {
        private readonly Window _window;
        private readonly LongTermAgreement? _item;

        public AddEditLongTermViewModel(Window window)
        {
            _window = window;
        }

        public AddEditLongTermViewModel(Window window, LongTermAgreement item)
        {
            _window = window;
            _item = item;
        }
    }
}

using Avalonia.Controls;
using ReactiveUI;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// View model of the contacts window.
    /// </summary>
    public class AboutViewModel : ReactiveObject
    {
        private readonly Window _window;

        public AboutViewModel(Window window)
        {
            _window = window;
        }
    }
}

using Avalonia.Controls;
using ReactiveUI;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// Picker of the identity document kind over the list in resourceName.
    /// </summary>
    public class DULViewModel : ReactiveObject
    {
        private readonly XmlDataLoader _xmlDataLoader;
        private readonly string _resourceName;
        private readonly Window _window;

        public DULViewModel(XmlDataLoader xmlDataLoader, string resourceName, Window window)
        {
            _xmlDataLoader = xmlDataLoader;
            _resourceName = resourceName;
            _window = window;
        }
    }
}

using Avalonia.Controls;
using ReactiveUI;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// Picker of a deduction code over the list in resourceName; returns a DeductionXML.
    /// </summary>
    public class DeductionViewModel : ReactiveObject
    {
        private readonly XmlDataLoader _xmlDataLoader;
        private readonly string _resourceName;
        private readonly Window _window;

        public DeductionViewModel(XmlDataLoader xmlDataLoader, string resourceName, Window window)
        {
            _xmlDataLoader = xmlDataLoader;
            _resourceName = resourceName;
            _window = window;
        }
    }
}

using System.Reflection;
using System.Windows.Input;
using Avalonia.Controls;
using ReactiveUI;

namespace Declaration2024.ViewModels.DialogViewModels
{
    /// <summary>
    /// View model of the contacts window: the program's name and version, and a button that
    /// closes the window.
    /// </summary>
    public class AboutViewModel : ReactiveObject
    {
        private readonly Window _window;

        public AboutViewModel(Window window)
        {
            _window = window;
            CloseCommand = ReactiveCommand.Create(() => _window.Close());
        }

        public string ProgramName => "Декларация 2024";

        /// <summary>
        /// The assembly's version as the project file gives it, without the build's source
        /// revision.
        /// </summary>
        public string Version => typeof(AboutViewModel).Assembly
            .GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Split('+')[0] ?? "";

        public ICommand CloseCommand { get; }
    }
}

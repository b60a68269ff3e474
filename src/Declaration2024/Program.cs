using Avalonia;
using ReactiveUI.Avalonia;
using System;

namespace Declaration2024
{
    public class Program
    {
        /// <summary>
        /// The arguments reach App.OnFrameworkInitializationCompleted as the classic desktop lifetime's Args.
        /// </summary>
        [STAThread]
        public static void Main(string[] args) => BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);

        public static AppBuilder BuildAvaloniaApp()
            => AppBuilder.Configure<App>()
                .UsePlatformDetect()
                .UseReactiveUI(_ => { })
                .LogToTrace();
    }
}

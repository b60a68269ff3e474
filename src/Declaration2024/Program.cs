using Avalonia;
using ReactiveUI.Avalonia;
using System;

namespace Declaration2024
{
    public class Program
    {
        /// <summary>
        /// The arguments reach App.OnStartup through the classic desktop lifetime.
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

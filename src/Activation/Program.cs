using System;
using System.Threading.Tasks;
using Avalonia;

namespace Activation
{
    /// <summary>Uygulamanın başlangıç noktası.</summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args) => BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);

        public static AppBuilder BuildAvaloniaApp()
            => AppBuilder.Configure<DesktopApp>().UsePlatformDetect().LogToTrace();

        /// <summary>Yakalanmamış hataları standart hata akışına yazar.</summary>
        public static void RegisterGlobalExceptionHandlers()
        {
            AppDomain.CurrentDomain.UnhandledException += (_, e) => Console.Error.WriteLine(e.ExceptionObject);
            TaskScheduler.UnobservedTaskException += (_, e) =>
            {
                Console.Error.WriteLine(e.Exception);
                e.SetObserved();
            };
        }
    }
}

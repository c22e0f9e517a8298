using System;
using Avalonia.Controls;
using Avalonia.Threading;
using Licensing;

namespace Activation
{
    /// <summary>
    /// Ana pencere. Açıldığında lisans geçerli değilse etkinleştirme penceresini üstünde gösterir.
    /// </summary>
    public class MainWindow : Window
    {
        /// <summary>Yeniden deneme zamanlayıcısı; DesktopApp durdurup başlatır, olmayabilir.</summary>
        internal DispatcherTimer? retryTimer;

        public MainWindow()
        {
            Opened += OnOpened;
        }

        private async void OnOpened(object? sender, EventArgs e)
        {
            try
            {
                if (!LicenseClient.IsLicenseValid())
                    await new ActivationWindow().ShowDialog(this);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Çıkıştan önce zamanlayıcıyı durdurur.</summary>
        public void PrepareForExit() => retryTimer?.Stop();
    }
}

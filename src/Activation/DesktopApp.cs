/*
 * Runs the desktop application's startup and lifetime. Startup registers global exception
 * handlers, builds a hidden tray icon and starts a Windows-only thread that waits on a named
 * event. It then deletes files matching four StringTable patterns in the program folder on Windows
 * and creates the main window. A tray click, the Open item and each signal on the named event all
 * go to ShowMainWindow, which creates a main window if none exists and brings it forward. The Exit
 * item closes the window, logs out and shuts down. The static helpers find the running instance
 * through Application.Current and do nothing when there is none.
 */
using System;
using System.IO;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Threading;
using System.Threading;
using App.Resources;
using Licensing;

namespace Activation
{
    /// <summary>
    /// Avalonia uygulamasının giriş noktası. <see cref="Initialize"/> → <see cref="OnFrameworkInitializationCompleted"/>.
    /// </summary>
    public class DesktopApp : Avalonia.Application
    {
        /// <summary>Bildirim alanı ikonu; kapalıyken görünmez.</summary>
        private Avalonia.Controls.TrayIcon? trayIcon;

        /// <inheritdoc />
        public override void Initialize() => AvaloniaXamlLoader.Load(this);

        /// <inheritdoc />
        public override void OnFrameworkInitializationCompleted()
        {
            Program.RegisterGlobalExceptionHandlers();

            // The tray icon is built before the listener starts, so an early signal finds trayIcon
            // set; the listener also recreates the icon if it is missing.
            this.CreateTrayIcon();

            this.StartActivationListener();

            if (this.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                try
                {
                    if (OperatingSystem.IsWindows())
                    {
                        var sBase = AppContext.BaseDirectory;
                        // Each delete has its own try, so a file that cannot be deleted does not
                        // stop the rest; the outer catch covers a failing GetFiles.
                        foreach (var file in Directory.GetFiles(sBase, StringTable.GetString337()))
                            try
                            {
                                File.Delete(file);
                            }
                            catch
                            {
                                /* dosya kilitli olabilir */
                            }

                        foreach (var file in Directory.GetFiles(sBase, StringTable.GetString338()))
                            try
                            {
                                File.Delete(file);
                            }
                            catch
                            {
                                /* dosya kilitli olabilir */
                            }

                        foreach (var file in Directory.GetFiles(sBase, StringTable.GetString339()))
                            try
                            {
                                File.Delete(file);
                            }
                            catch
                            {
                                /* dosya kilitli olabilir */
                            }

                        foreach (var file in Directory.GetFiles(sBase, StringTable.GetString340()))
                            try
                            {
                                File.Delete(file);
                            }
                            catch
                            {
                                /* dosya kilitli olabilir */
                            }
                    }
                }
                catch (Exception)
                {
                    // Sessiz geç.
                }

                // A main window is assigned only under the classic desktop lifetime; other
                // lifetimes get no window here.
                desktop.MainWindow = new MainWindow();
            }

            base.OnFrameworkInitializationCompleted();
        }

        /// <summary>
        /// Sağ alt bildirim alanı ikonunu oluşturur ve aktif <see cref="Avalonia.Controls.TrayIcons"/> koleksiyonuna enjekte eder.
        /// </summary>
        private void CreateTrayIcon()
        {
            var icon = new Avalonia.Controls.TrayIcon
            {
                Icon = LoadTrayIcon(),
                ToolTipText = StringTable.GetString341(),
                IsVisible = false // Başlangıçta gizlidir.
            };

            // A click on the icon and the Open menu item both lead to ShowMainWindow.
            icon.Clicked += (_, _) => this.ShowMainWindow();

            var menu = new Avalonia.Controls.NativeMenu();
            var openItem = new Avalonia.Controls.NativeMenuItem(StringTable.GetString342());
            openItem.Click += (_, _) => this.ShowMainWindow();
            menu.Add(openItem);
            var exitItem = new Avalonia.Controls.NativeMenuItem(StringTable.GetString343());
            exitItem.Click += (_, _) => this.ExitApplication();
            menu.Add(exitItem);
            icon.Menu = menu;

            this.trayIcon = icon;

            // The icon is attached to the application through the TrayIcon.Icons attached
            // property. Each call sets a new collection, which replaces any icons set before.
            var collection = new Avalonia.Controls.TrayIcons();
            collection.Add(icon);
            this.SetValue(Avalonia.Controls.TrayIcon.IconsProperty, collection);
        }

        /// <summary>Bildirim alanı ikonunu göster/gizle.</summary>
        public static void SetTrayIconVisible(bool visible)
        {
            // Does nothing when the current application is not a DesktopApp or the icon has not
            // been created yet.
            if (Current is DesktopApp uyg && uyg.trayIcon is { } icon)
                icon.IsVisible = visible;
        }

        /// <summary>Tepsi ikonunu uygulama kaynağından yükler; yüklenemezse null döner.</summary>
        private static WindowIcon? LoadTrayIcon()
        {
            try
            {
                // The asset URI comes from StringTable. Any failure to open or read it leaves the
                // tray icon without an image instead of stopping startup.
                using var akis = AssetLoader.Open(new Uri(StringTable.GetString344()));
                return new WindowIcon(akis);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Adlandırılmış auto-reset olayını dinler; sinyal gelince UI thread'inde ana pencereyi gösterir.</summary>
        private void StartActivationListener()
        {
            if (!OperatingSystem.IsWindows()) return;

            EventWaitHandle activationEvent;
            try
            {
                // The named event is opened if another process already created it, or otherwise
                // created non-signaled; if this throws, the method returns without starting a
                // listener.
                activationEvent = new EventWaitHandle(false, EventResetMode.AutoReset, StringTable.GetString345());
            }
            catch (Exception)
            {
                return;
            }

            // With AutoReset, each Set from another process releases one WaitOne and the event
            // resets itself, so one signal brings the window forward once.
            var listener = new Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        activationEvent.WaitOne();
                    }
                    catch (Exception)
                    {
                        // A failing wait ends the loop, and with it the thread, for good.
                        break;
                    }

                    try
                    {
                        // The window work is posted to the UI thread because Avalonia controls
                        // must be used from that thread, not from this listener thread.
                        Dispatcher.UIThread.Post(() =>
                        {
                            // The tray icon is recreated here, on the UI thread, if it was never
                            // created.
                            if (this.trayIcon == null)
                            {
                                this.CreateTrayIcon();
                            }

                            this.ShowMainWindow();
                        });
                    }
                    catch (Exception)
                    {
                        break;
                    }
                }
            })
            {
                // As a background thread it does not keep the process alive after Shutdown.
                IsBackground = true,
                Name = StringTable.GetString346()
            };
            listener.Start();
        }

        /// <summary>
        /// Returns null when no application is running or its lifetime is not the classic desktop
        /// kind; callers treat null as nothing to do.
        /// </summary>
        private static IClassicDesktopStyleApplicationLifetime? GetDesktopLifetime() => Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;

        /// <summary>Ana pencereyi kapatır, oturumu kapatır ve uygulamayı sonlandırır.</summary>
        private void ExitApplication()
        {
            IClassicDesktopStyleApplicationLifetime? lifetime = GetDesktopLifetime();

            // Without a classic desktop lifetime nothing happens, not even logout.
            if (lifetime == null) return;

            if (lifetime.MainWindow is MainWindow anaPencere)
            {
                anaPencere.PrepareForExit();

                anaPencere.Close();
            }

            try
            {
                // Logout gets 1500 as its timeout and any exception from it is swallowed, so
                // Shutdown below always runs once a lifetime exists.
                AccountSession.LogoutWithTimeout(1500);
            }
            catch
            {
            }

            lifetime.Shutdown();
        }

        /// <summary>Ana pencereyi gösterir; yoksa yenisini oluşturur.
        /// UI thread dışından <c>Dispatcher.UIThread.Post</c> içinden çağırın.</summary>
        private void ShowMainWindow()
        {
            IClassicDesktopStyleApplicationLifetime? lifetime = GetDesktopLifetime();

            if (lifetime == null) return;

            Avalonia.Controls.Window? anaPencere = lifetime.MainWindow;

            if (anaPencere == null)
            {
                // A new MainWindow is created when the lifetime holds none, so the Open item and
                // the activation signal always have a window to show.
                lifetime.MainWindow = new MainWindow();
                anaPencere = lifetime.MainWindow;
            }

            ActivateWindow(anaPencere);
        }

        /// <summary>Pencereyi görünür yapar ve öne getirir.</summary>
        public static void ActivateWindow(Avalonia.Controls.Window pencere)
        {
            try
            {
                // A hidden window is shown before its state and focus are changed.
                if (pencere.IsVisible == false)
                {
                    pencere.Show();
                }

                if (pencere.WindowState == WindowState.Minimized)
                {
                    pencere.WindowState = WindowState.Normal;
                }

                try
                {
                    // Setting Topmost on and then straight off raises the window above others
                    // without leaving it pinned on top; a failure here is ignored so activation
                    // still goes ahead.
                    pencere.Topmost = true;

                    pencere.Topmost = false;
                }
                catch (Exception)
                {
                }

                // Activate and Focus come last, once the window is visible and no longer
                // minimized.
                pencere.Activate();

                pencere.Focus();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Ana penceredeki zamanlayıcıyı durdurur.</summary>
        public static void StopMonitoring()
        {
            try
            {
                var lifetime = GetDesktopLifetime();
                if (lifetime == null) return;
                // The null-conditional call makes this do nothing when the window has no
                // retryTimer; StartMonitoring does the same with Start.
                if (lifetime.MainWindow is MainWindow window) window.retryTimer?.Stop();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Ana penceredeki zamanlayıcıyı yeniden başlatır.</summary>
        public static void StartMonitoring()
        {
            try
            {
                var lifetime = GetDesktopLifetime();
                if (lifetime == null) return;
                if (lifetime.MainWindow is MainWindow window) window.retryTimer?.Start();
            }
            catch (Exception)
            {
            }
        }
    }
}

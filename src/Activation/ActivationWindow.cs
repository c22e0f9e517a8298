/*
 * Drives the activation window in one of two layouts, chosen once at construction. When
 * LicenseClient reports an endpoint, it shows the account panel with a user field, a masked secret
 * field and a login/logout toggle. Otherwise it shows the key panel, where a key is pasted or
 * imported from a file. Both paths read state through LicenseClient.CheckLicense, write a coloured
 * message via SetStatus and fill the details border through ShowDetails. A successful login,
 * logout or key activation passes a status dictionary to Complete, which publishes it as Result,
 * raises Completed and closes the window shortly after.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using App.Resources;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Licensing;

namespace Activation;

public partial class ActivationWindow : Window
{
    /// <summary>
    /// Only picks which header string the endpoint layout shows; the key layout never reads it.
    /// </summary>
    public enum ActivationMode
    {
        Primary = 0,
        Secondary = 1
    }

    /// <summary>
    /// Fixed in the constructor; SetStatus, UpdateToggleButton and LoadAccountDetails all branch on
    /// it, so the layout never switches while the window is open.
    /// </summary>
    private readonly bool _hasEndpoint;
    private readonly ActivationMode _mode;

    /// <summary>
    /// Raised from Complete after Result is assigned, so handlers can read it; exceptions thrown by
    /// handlers are swallowed and the close still happens.
    /// </summary>
    public event Action? Completed;

    /// <summary>
    /// Stays null unless Complete runs; closing with Escape leaves it unset.
    /// </summary>
    public Dictionary<string, object>? Result { get; private set; }

    /// <summary>
    /// Set true by Complete and false when Escape closes the window; nothing in this class reads
    /// it.
    /// </summary>
    public bool IsBusy { get; private set; }

    public ActivationWindow(ActivationMode mode = ActivationMode.Primary)
    {
        _mode = mode;
        // Must run before any named control below is touched.
        InitializeComponent();
        _hasEndpoint = LicenseClient.HasEndpoint();
        if (_hasEndpoint)
        {
            HeaderText.Text = _mode == ActivationMode.Secondary ? StringTable.StringAt1277() : StringTable.StringAt1276();
            LicensedPanel.IsVisible = false;
            ActivationPanel.IsVisible = true;
            // Prefills the user field from the saved session, trying a second key when the first
            // gives an empty string; any failure while loading the session is ignored so the
            // window still opens.
            try
            {
                var session = AccountSession.LoadSession();
                var user = LicenseClient.ToSafeString(session.GetValueOrDefault(StringTable.StringAt1278()));
                if (user.Length == 0)
                    user = LicenseClient.ToSafeString(session.GetValueOrDefault(StringTable.GetCachedString768()));
                if (user.Length > 0)
                    KeyInput.Text = user;
            }
            catch (Exception)
            {
            }
            UpdateToggleButton();
            // Focus is moved to the user field only once the window has been opened.
            Opened += OnOpened;
            ShowAccountStatus();
            LoadAccountDetails();
            // Returning here keeps the two layouts exclusive; the key panel and its offline status
            // are never set up on the endpoint path.
            return;
        }
        ActivationPanel.IsVisible = false;
        LicensedPanel.IsVisible = true;
        ShowOfflineStatus();
        LoadOfflineDetails();
    }

    /// <summary>
    /// Reports the locally checked licence in the key panel's status text. When CheckLicense
    /// throws, the fallback carries the one status that the final check skips, so nothing is shown
    /// at all.
    /// </summary>
    private void ShowOfflineStatus()
    {
        Dictionary<string, object> info;
        try
        {
            info = LicenseClient.CheckLicense();
        }
        catch (Exception)
        {
            info = new Dictionary<string, object>
            {
                [StringTable.GetString174()] = StringTable.GetString284(),
                [StringTable.GetCachedString765()] = StringTable.GetString18()
            };
        }
        var status = LicenseClient.ToSafeString(info.GetValueOrDefault(StringTable.GetString174()));
        // For this status the text grows by an optional days part and, only when the quota
        // converts to a number above zero, a quota part; a quota of 0 or a missing entry adds
        // nothing.
        if (status == StringTable.GetCachedString788())
        {
            var text = StringTable.StringAt1279();
            if (info.GetValueOrDefault(StringTable.GetCachedString790()) is { } days)
                text += $"{StringTable.GetString562()}{days}{StringTable.GetCachedString779()}";
            var quota = info.GetValueOrDefault(StringTable.GetCachedString768());
            if (quota != null && LicenseClient.ConvertToLong(quota) > 0)
                text += $"{StringTable.GetString626()}{LicenseClient.ConvertToLong(quota)}{StringTable.StringAt1280()}";
            text += StringTable.StringAt1281();
            SetStatus(text, StringTable.GetCachedString748());
            return;
        }
        // Any other status, except the exception fallback's, shows the dictionary's message in the
        // colour used for failed activations.
        if (status != StringTable.GetString284())
            SetStatus(LicenseClient.ToSafeString(info.GetValueOrDefault(StringTable.GetCachedString765())), StringTable.GetCachedString784());
    }

    /// <summary>
    /// With no session a fixed prompt is shown and CheckLicense is not called.
    /// </summary>
    private void ShowAccountStatus()
    {
        if (!AccountSession.IsLoggedIn())
        {
            SetStatus(StringTable.StringAt1282(), StringTable.GetCachedString760());
            return;
        }
        Dictionary<string, object> info;
        try
        {
            info = LicenseClient.CheckLicense();
        }
        catch (Exception)
        {
            // Unlike the offline path, this fallback carries its own message, so a CheckLicense
            // failure is reported in the failure colour instead of hidden.
            info = new Dictionary<string, object>
            {
                [StringTable.GetString174()] = StringTable.GetCachedString799(),
                [StringTable.GetCachedString765()] = StringTable.StringAt1283()
            };
        }
        if (LicenseClient.ToSafeString(info.GetValueOrDefault(StringTable.GetString174())) == StringTable.GetCachedString788())
        {
            // An empty message is replaced by a default, and a non-empty detail entry is appended
            // after a separator string.
            var message = LicenseClient.ToSafeString(info.GetValueOrDefault(StringTable.GetCachedString765()));
            if (message.Length == 0)
                message = StringTable.StringAt1284();
            var detail = LicenseClient.ToSafeString(info.GetValueOrDefault(StringTable.StringAt1285()));
            if (detail.Length > 0)
                message = message + StringTable.StringAt1286() + detail;
            SetStatus(message, StringTable.GetCachedString748());
            return;
        }
        SetStatus(LicenseClient.ToSafeString(info.GetValueOrDefault(StringTable.GetCachedString765())), StringTable.GetCachedString784());
    }

    /// <summary>
    /// Writes to the status block of the active layout. The colour string goes through Color.Parse,
    /// which throws on text it cannot parse.
    /// </summary>
    private void SetStatus(string text, string color)
    {
        var target = _hasEndpoint ? StatusTextLicensed : StatusTextUnlicensed;
        target.Text = text;
        target.Foreground = new SolidColorBrush(Color.Parse(color), 1d);
    }

    private void ClearStatus()
    {
        // Empties the active status text and resets its colour.
        SetStatus(StringTable.GetString18(), StringTable.GetCachedString760());
    }

    /// <summary>
    /// IsBusy and Result are set before Completed fires so listeners see the final state; the close
    /// waits 600 ms on the UI dispatcher, leaving the message visible briefly.
    /// </summary>
    private void Complete(Dictionary<string, object> status)
    {
        IsBusy = true;
        Result = status;
        try
        {
            Completed?.Invoke();
        }
        catch (Exception)
        {
        }
        DispatcherTimer.RunOnce(CloseSafely, TimeSpan.FromMilliseconds(600));
    }

    private void CloseSafely()
    {
        // Any exception from Close is swallowed, since the timer may fire after Escape has already
        // closed the window.
        try
        {
            Close();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Works as logout when a session exists; otherwise logs in with the trimmed user, the
    /// untrimmed secret and the formatted device id.
    /// </summary>
    private void OnToggleClick(object? sender, RoutedEventArgs e)
    {
        if (AccountSession.IsLoggedIn())
        {
            OnLogoutClick(sender, e);
            return;
        }
        var user = (KeyInput.Text ?? StringTable.GetString18()).Trim();
        var secret = SecondaryInput.Text ?? StringTable.GetString18();
        var (ok, message) = AccountSession.Activate(user, secret, LicenseClient.GetFormattedDeviceId());
        SetStatus(message, ok ? StringTable.GetCachedString748() : StringTable.GetCachedString784());
        // On failure the secret is cleared and refocused for another try, and the window stays
        // open.
        if (!ok)
        {
            SecondaryInput.Text = StringTable.GetString18();
            SecondaryInput.Focus();
            return;
        }
        // The secret is cleared on success too; UpdateToggleButton then hides the login panel and
        // details are reloaded before completing.
        SecondaryInput.Text = StringTable.GetString18();
        UpdateToggleButton();
        LoadAccountDetails();
        Dictionary<string, object> info;
        try
        {
            info = LicenseClient.CheckLicense();
        }
        catch (Exception)
        {
            // If the check fails after a successful login, the result still carries the success
            // status, with the login message.
            info = new Dictionary<string, object>
            {
                [StringTable.GetString174()] = StringTable.GetCachedString788(),
                [StringTable.GetCachedString765()] = message
            };
        }
        Complete(info);
    }

    private void OnLogoutClick(object? sender, RoutedEventArgs e)
    {
        // After logout, LoadAccountDetails finds no session and hides the details border before
        // the post-logout state is completed.
        AccountSession.Logout();
        UpdateToggleButton();
        LoadAccountDetails();
        SetStatus(StringTable.StringAt1287(), StringTable.GetCachedString745());
        Dictionary<string, object> info;
        try
        {
            info = LicenseClient.CheckLicense();
        }
        catch (Exception)
        {
            info = new Dictionary<string, object>
            {
                [StringTable.GetString174()] = StringTable.GetString284(),
                [StringTable.GetCachedString765()] = StringTable.StringAt1288()
            };
        }
        Complete(info);
    }

    private void OnActivateKeyClick(object? sender, RoutedEventArgs e)
    {
        // The trimmed key text goes to ActivateLicense; on failure only the message is shown and
        // the window stays open.
        var (ok, message) = LicenseClient.ActivateLicense((KeyBox.Text ?? StringTable.GetString18()).Trim());
        SetStatus(message, ok ? StringTable.GetCachedString748() : StringTable.GetCachedString784());
        if (!ok)
            return;
        Dictionary<string, object> info;
        try
        {
            info = LicenseClient.CheckLicense();
        }
        catch (Exception)
        {
            // A failed check after a successful activation still completes with the success status
            // and the activation message.
            info = new Dictionary<string, object>
            {
                [StringTable.GetString174()] = StringTable.GetCachedString788(),
                [StringTable.GetCachedString765()] = message
            };
        }
        Complete(info);
    }

    /// <summary>
    /// As an async void handler, it catches every exception inside and shows it as a status message
    /// instead of letting it escape to the dispatcher.
    /// </summary>
    private async void OnImportKeyFileClick(object? sender, RoutedEventArgs e)
    {
        try
        {
            var storage = TopLevel.GetTopLevel(this)?.StorageProvider;
            if (storage == null)
                return;
            var files = await storage.OpenFilePickerAsync(new FilePickerOpenOptions
            {
                Title = StringTable.GetText1737(),
                AllowMultiple = false,
                FileTypeFilter = new[]
                {
                    new FilePickerFileType(StringTable.StringAt1322()) { Patterns = new[] { StringTable.GetText1738() } },
                    new FilePickerFileType(StringTable.GetText1739()) { Patterns = new[] { StringTable.GetText1740() } },
                    FilePickerFileTypes.All
                }
            });
            // Cancelling the picker gives null or an empty list and leaves the key box unchanged.
            if (files == null || files.Count <= 0)
                return;
            var path = files[0].TryGetLocalPath();
            // Files that TryGetLocalPath cannot map to a local path are ignored without a message.
            if (string.IsNullOrEmpty(path))
                return;
            string content;
            try
            {
                content = File.ReadAllText(path, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                SetStatus(StringTable.GetText1741() + ex.Message, StringTable.GetCachedString784());
                return;
            }
            // The trimmed content only fills the key box; activation still waits for the activate
            // button.
            KeyBox.Text = content.Trim();
            SetStatus(StringTable.GetText1742() + path, StringTable.GetCachedString760());
        }
        catch (Exception ex)
        {
            SetStatus(StringTable.GetText1741() + ex.Message, StringTable.GetCachedString784());
        }
    }

    private void OnWindowKeyDown(object? sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape)
        {
            // Closes without Result, so Completed is never raised on this path.
            IsBusy = false;
            Close();
            e.Handled = true;
        }
    }

    private void OnKeyInputKeyDown(object? sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            // Enter in the user field only moves focus to the secret field.
            SecondaryInput.Focus();
            e.Handled = true;
        }
    }

    private void OnSecondaryInputKeyDown(object? sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            // Enter submits only while logged out, so it can never trigger a logout.
            if (!AccountSession.IsLoggedIn())
                OnToggleClick(sender, e);
            e.Handled = true;
        }
    }

    private void OnKeyBoxKeyDown(object? sender, KeyEventArgs e)
    {
        // Any key press in the key box clears the previous message, including a failed activation.
        ClearStatus();
    }

    private void UpdateToggleButton()
    {
        var loggedIn = AccountSession.IsLoggedIn();
        // The login panel is visible only on the endpoint layout while logged out.
        ActivationPanel.IsVisible = _hasEndpoint && !loggedIn;
        ToggleButton.Content = loggedIn ? StringTable.StringAt1290() : StringTable.StringAt1289();
        // Both style classes are removed before one is added, so the button never carries both.
        ToggleButton.Classes.Remove(StringTable.GetString353());
        ToggleButton.Classes.Remove(StringTable.GetString356());
        ToggleButton.Classes.Add(loggedIn ? StringTable.GetString356() : StringTable.GetString353());
    }

    private void ShowDetails(string ownerName, Dictionary<string, object> info)
    {
        try
        {
            // The owner falls back to the session's entry, then to a placeholder string.
            var owner = ownerName.Length > 0
                ? ownerName
                : LicenseClient.ToSafeString(AccountSession.LoadSession().GetValueOrDefault(StringTable.GetCachedString768()));
            OwnerText.Text = owner.Length > 0 ? owner : StringTable.StringAt1291();
            // Numeric entries go through ConvertToLong, and zero or negative values show the
            // placeholder.
            var timestamp = LicenseClient.ConvertToLong(info.GetValueOrDefault(StringTable.StringAt1292()));
            QuotaText.Text = timestamp > 0 ? LicenseClient.FormatUnixTime(timestamp) : StringTable.StringAt1291();
            var expiry = LicenseClient.ConvertToLong(info.GetValueOrDefault(StringTable.GetCachedString791()));
            var days = LicenseClient.ConvertToLong(info.GetValueOrDefault(StringTable.GetCachedString790()));
            // Days falls back to a second key only when the first converts to 0.
            if (days == 0)
                days = LicenseClient.ConvertToLong(info.GetValueOrDefault(StringTable.StringAt1293()));
            // A non-positive expiry shows only the placeholder, whatever days holds; a positive
            // expiry with days 12 gets the formatted date plus the days part, and with days 0 just
            // the date.
            ExpiryText.Text = expiry <= 0
                ? StringTable.StringAt1291()
                : LicenseClient.FormatUnixTime(expiry) + (days <= 0 ? StringTable.GetString18() : $"{StringTable.GetString626()}{days}{StringTable.GetCachedString779()}");
            var limit = LicenseClient.ConvertToLong(info.GetValueOrDefault(StringTable.StringAt1294()));
            var used = LicenseClient.ConvertToLong(info.GetValueOrDefault(StringTable.StringAt1295()));
            // Usage appears only when limit is above zero; used 2 and limit 5 give 2, the
            // separator string, then 5.
            var showUsage = limit > 0;
            UsageLabel.IsVisible = showUsage;
            UsageText.IsVisible = showUsage;
            if (showUsage)
                UsageText.Text = $"{used}{StringTable.GetCachedString1058()}{limit}";
            DetailsBorder.IsVisible = true;
        }
        catch (Exception)
        {
            // Any failure hides the whole details border rather than showing partial values.
            DetailsBorder.IsVisible = false;
        }
    }

    private void LoadOfflineDetails()
    {
        try
        {
            var info = LicenseClient.CheckLicense();
            // Details are shown only for the success status from CheckLicense; any other status or
            // exception hides them.
            if (LicenseClient.ToSafeString(info.GetValueOrDefault(StringTable.GetString174())) != StringTable.GetCachedString788())
            {
                DetailsBorder.IsVisible = false;
                return;
            }
            ShowDetails(LicenseClient.ToSafeString(info.GetValueOrDefault(StringTable.GetCachedString767())), info);
            // Hidden after ShowDetails because it may have turned the usage rows on.
            UsageLabel.IsVisible = false;
            UsageText.IsVisible = false;
        }
        catch (Exception)
        {
            DetailsBorder.IsVisible = false;
        }
    }

    private void LoadAccountDetails()
    {
        try
        {
            // Details come from the subscription dictionary that GetDevices returns, and only on
            // the endpoint layout with an active session.
            if (!_hasEndpoint || !AccountSession.IsLoggedIn())
            {
                DetailsBorder.IsVisible = false;
                return;
            }
            var (ok, _, _, subscription) = AccountSession.GetDevices();
            if (!ok)
            {
                DetailsBorder.IsVisible = false;
                return;
            }
            ShowDetails(LicenseClient.ToSafeString(subscription.GetValueOrDefault(StringTable.GetCachedString767())), subscription);
        }
        catch (Exception)
        {
            DetailsBorder.IsVisible = false;
        }
    }

    private void OnOpened(object? sender, EventArgs e)
    {
        // Runs once when the window is shown, so typing starts in the user field.
        KeyInput.Focus();
    }
}

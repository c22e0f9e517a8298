/*
 * Signs the user in against the server and keeps the resulting token and account details in a JSON
 * file that later calls read back. Activate posts the credentials through PostRequest and on
 * success writes the returned token, plan, expiry and counts via WriteLocal. FetchSubscription,
 * RefreshSession, GetDevices, UpdateProfile, RenameDevice and both logouts read the token back
 * through LoadSession and send it in their POST bodies. PostRequest reduces every exchange to a
 * status, code, message and data tuple, so callers only compare the status string. RefreshSession
 * merges fresh server values into the stored record, and it or either logout may delete the file.
 */
using System;
using System.Collections.Generic;
using App.Resources;

namespace Licensing;

public static class AccountSession
{
    public const int SchemaVersion = 6;
    public const string SessionFileName = "hesap.json";
    public const string OfflineMessage = "İnternet bağlantısı gerekli — hesap doğrulaması sunucu üzerinden yapılıyor.";

    /// <summary>
    /// Reports only whether LicenseClient has an endpoint, not whether a session file exists.
    /// IsLoggedIn, Activate, RefreshSession and both logouts check it, but GetDevices,
    /// UpdateProfile, RenameDevice and FetchSubscription do not.
    /// </summary>
    public static bool HasSession() => LicenseClient.HasEndpoint();

    /// <summary>
    /// The path is LicenseClient.HomeDirectory joined with two StringTable segments. WriteLocal
    /// creates the parent directory on demand, so the folder need not exist before the first
    /// successful Activate.
    /// </summary>
    public static string SessionFilePath()
        => System.IO.Path.Combine(
            LicenseClient.HomeDirectory,
            StringTable.GetString328(),
            StringTable.CachedString1433());

    /// <summary>
    /// Any failure, such as a missing file, an unreadable file or a parse exception, yields null.
    /// LoadSession turns that null into an empty dictionary, so callers only ever see a missing
    /// token.
    /// </summary>
    private static Dictionary<string, object>? ReadLocal()
    {
        try
        {
            return JsonCodec.Parse(System.IO.File.ReadAllText(SessionFilePath(), System.Text.Encoding.UTF8));
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// All exceptions are swallowed, so callers cannot tell whether the record reached disk.
    /// Activate still reports success even if this write fails.
    /// </summary>
    private static void WriteLocal(Dictionary<string, object> kayit)
    {
        try
        {
            string path = SessionFilePath();
            // The path always ends in a file segment, so GetDirectoryName has a parent to return;
            // the null-forgiving operator relies on that.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path)!);
            // UTF8Encoding(false) writes the JSON without a byte-order mark.
            System.IO.File.WriteAllText(path, JsonCodec.Serialize(kayit), new System.Text.UTF8Encoding(false));
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// File.Delete does not throw when the file is already absent, and any other I/O error is
    /// swallowed, so logout paths can call this unconditionally.
    /// </summary>
    private static void DeleteLocal()
    {
        try
        {
            System.IO.File.Delete(SessionFilePath());
        }
        catch (Exception)
        {
        }
    }

    public static bool IsLoggedIn()
    {
        if (!HasSession())
        {
            return false;
        }

        // Only a non-empty string counts. A token stored as any other JSON type fails the `as
        // string` test and reads as logged out, even though CurrentToken would accept it via
        // ToSafeString. No server call is made here.
        string? token = ReadLocal()?.GetValueOrDefault(StringTable.GetString429()) as string;
        return token != null && token.Length > 0;
    }

    /// <summary>
    /// Returns a fresh dictionary on every call, so changes a caller makes are lost unless it
    /// passes the dictionary to WriteLocal, as RefreshSession does.
    /// </summary>
    public static Dictionary<string, object> LoadSession()
        => ReadLocal() ?? new Dictionary<string, object>();

    /// <summary>
    /// Builds the URL from the server override, a fixed segment and path, then classifies the
    /// reply. A transport failure gives status GetString11 with the transport error as code. A
    /// reply of 400 or above that carries a message gives status CachedString1438. Anything below
    /// 400 gives status GetString10, with the code defaulting to GetString115. For example, a 403
    /// reply with message text but no code field yields (CachedString1438, CachedString1439, that
    /// text, data).
    /// </summary>
    internal static (string Status, string? Code, string Message, Dictionary<string, object> Data) PostRequest(
        string path,
        Dictionary<string, object> govde)
    {
        var (network, error, _, data, httpCode) = LicenseClient.PostJson(
            LicenseClient.GetServerOverride() + StringTable.CachedString1434() + path,
            govde,
            StringTable.CachedString1435());

        if (network != StringTable.StringAt1356())
        {
            // This transport error is the only one whose message includes the HTTP code, built as
            // prefix + httpCode + suffix.
            if (error == StringTable.StringAt1349())
            {
                return (StringTable.GetString11(), StringTable.StringAt1349(), StringTable.CachedString1436() + httpCode + StringTable.GetString142(), new Dictionary<string, object>());
            }

            return (StringTable.GetString11(), error, StringTable.CachedString1435(), new Dictionary<string, object>());
        }

        string message = LicenseClient.ToSafeString(data.GetValueOrDefault(StringTable.GetCachedString765()));
        if (httpCode >= 400)
        {
            if (message.Length > 0)
            {
                string errorCode = LicenseClient.ToSafeString(data.GetValueOrDefault(StringTable.CachedString1437()));
                return (StringTable.CachedString1438(), errorCode.Length == 0 ? StringTable.CachedString1439() : errorCode, message, data);
            }

            // An error reply without a message is reported like a transport failure (status
            // GetString11). RefreshSession therefore returns GetCachedString799 for it and keeps
            // the session file.
            return (StringTable.GetString11(), StringTable.StringAt1349(), StringTable.CachedString1436() + httpCode + StringTable.GetString142(), new Dictionary<string, object>());
        }

        string resultCode = LicenseClient.ToSafeString(data.GetValueOrDefault(StringTable.CachedString1437()));
        return (StringTable.GetString10(), resultCode.Length == 0 ? StringTable.GetString115() : resultCode, message, data);
    }

    /// <summary>
    /// Both the status and a truthy data[GetString10()] are required. A 2xx reply whose body lacks
    /// that flag is treated as a failed sign-in.
    /// </summary>
    public static (bool Ok, string Message) Activate(string user, string password, string? label = null)
    {
        try
        {
            if (!HasSession())
            {
                return (false, StringTable.CachedString1440());
            }

            // A null user becomes GetString18 before trimming, so "  " and null both fail the
            // length check below. The password is not trimmed.
            user = (user ?? StringTable.GetString18()).Trim();
            if (user.Length == 0 || string.IsNullOrEmpty(password))
            {
                return (false, StringTable.CachedString1441());
            }

            // The trimmed user is sent under both StringAt1278 and GetCachedString768, together
            // with the password, the label (GetString18 if null) and the app version.
            var (status, _, message, data) = PostRequest(
                StringTable.CachedString1442(),
                new Dictionary<string, object> { [StringTable.StringAt1278()] = user, [StringTable.GetCachedString768()] = user, [StringTable.CachedString1443()] = password, [StringTable.StringAt1344()] = label ?? StringTable.GetString18(), [StringTable.StringAt1353()] = SelfUpdater.GetAppVersion() });
            if (status != StringTable.GetString10() || !LicenseClient.IsTruthy(data.GetValueOrDefault(StringTable.GetString10())))
            {
                return (false, message.Length == 0 ? StringTable.CachedString1444() : message);
            }

            string displayName = LicenseClient.ToSafeString(data.GetValueOrDefault(StringTable.GetCachedString768()));
            string login = LicenseClient.ToSafeString(data.GetValueOrDefault(StringTable.StringAt1278()));
            long deviceCount = LicenseClient.ConvertToLong(data.GetValueOrDefault(StringTable.CachedString1445()));

            // The record always starts with StringAt1343 = 1. The display name falls back to the
            // typed user when the server sends none. Remaining days are read from StringAt1293 but
            // stored under GetCachedString790, the key RefreshSession later reads.
            var kayit = new Dictionary<string, object> { [StringTable.StringAt1343()] = 1L };
            kayit[StringTable.GetCachedString768()] = displayName.Length == 0 ? user : displayName;
            kayit[StringTable.StringAt1278()] = login;
            kayit[StringTable.GetString429()] = LicenseClient.ToSafeString(data.GetValueOrDefault(StringTable.GetString429()));
            kayit[StringTable.GetCachedString767()] = LicenseClient.ToSafeString(data.GetValueOrDefault(StringTable.GetCachedString767()));
            kayit[StringTable.GetCachedString791()] = LicenseClient.ConvertToLong(data.GetValueOrDefault(StringTable.GetCachedString791()));
            // A missing or zero device count is stored as 1, so a later RefreshSession fallback
            // never sees 0 from this path.
            kayit[StringTable.CachedString1445()] = deviceCount == 0L ? 1L : deviceCount;
            kayit[StringTable.GetCachedString790()] = LicenseClient.ConvertToLong(data.GetValueOrDefault(StringTable.StringAt1293()));
            // Milliseconds divided by 1000.0 and cast to long truncate to whole seconds; for
            // example, 12,345,678 ms becomes 12,345.678 and then 12,345.
            kayit[StringTable.CachedString1442()] = (long)(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0);
            WriteLocal(kayit);

            // The success text is built from the record just written, not straight from data. It
            // uses the plan when non-empty and otherwise the display name, followed by the stored
            // remaining-days number.
            string plan = LicenseClient.ToSafeString(kayit[StringTable.GetCachedString767()]);
            string result = StringTable.CachedString1446()
                + (plan.Length == 0 ? LicenseClient.ToSafeString(kayit[StringTable.GetCachedString768()]) : plan)
                + StringTable.GetString383()
                + LicenseClient.ConvertToLong(kayit[StringTable.GetCachedString790()])
                + StringTable.CachedString1447();
            if (LicenseClient.IsTruthy(data.GetValueOrDefault(StringTable.CachedString1448())))
            {
                result += StringTable.CachedString1449();
            }

            return (true, result);
        }
        catch (Exception ex)
        {
            // Any exception, including ones from the network layer, is turned into a false result,
            // so callers never need their own try.
            return (false, StringTable.CachedString1450() + ex.Message);
        }
    }

    /// <summary>
    /// Without a token this returns a synthetic CachedString1438 status with code CachedString1451,
    /// which MapErrorCode maps to CachedString1460. HasSession is not checked here.
    /// </summary>
    public static (string Status, string? Code, string Message, Dictionary<string, object> Data) FetchSubscription()
    {
        string? token = LoadSession().GetValueOrDefault(StringTable.GetString429()) as string;
        if (token == null || token.Length == 0)
        {
            return (StringTable.CachedString1438(), StringTable.CachedString1451(), StringTable.StringAt1288(), new Dictionary<string, object>());
        }

        return PostRequest(
            StringTable.CachedString1452(),
            new Dictionary<string, object> { [StringTable.GetString429()] = token, [StringTable.StringAt1353()] = SelfUpdater.GetAppVersion() });
    }

    /// <summary>
    /// The server result is ignored, and every exception is swallowed. DeleteLocal sits outside the
    /// try, so the file is removed even when the server call fails, though only after PostJson
    /// returns.
    /// </summary>
    public static void Logout()
    {
        try
        {
            string? token = LoadSession().GetValueOrDefault(StringTable.GetString429()) as string;
            if (token != null && token.Length > 0 && HasSession())
            {
                try
                {
                    PostRequest(
                        StringTable.CachedString1453(),
                        new Dictionary<string, object> { [StringTable.GetString429()] = token });
                }
                catch (Exception)
                {
                }
            }
        }
        catch (Exception)
        {
        }

        DeleteLocal();
    }

    /// <summary>
    /// The token is captured first and the file deleted before any network call, so local sign-out
    /// never waits on the server. The request then runs on the thread pool, and the caller waits at
    /// most bekleMs milliseconds, 1500 by default.
    /// </summary>
    public static void LogoutWithTimeout(int bekleMs = 1500)
    {
        string? token = null;
        try
        {
            string? stored = LoadSession().GetValueOrDefault(StringTable.GetString429()) as string;
            if (stored != null && stored.Length > 0 && HasSession())
            {
                token = stored;
            }
        }
        catch (Exception)
        {
        }

        // This must come after the token read above; swapping the two would leave no token to
        // send.
        DeleteLocal();
        if (token == null)
        {
            return;
        }

        try
        {
            // Wait returns false on timeout, and that result is ignored. The request keeps running
            // in the background after this method returns. A negative bekleMs other than -1 makes
            // Wait throw, and the outer catch swallows it.
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    PostRequest(
                        StringTable.CachedString1453(),
                        new Dictionary<string, object> { [StringTable.GetString429()] = token });
                }
                catch (Exception)
                {
                }
            }).Wait(bekleMs);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Always returns a dictionary with a state under GetString174 and a message under
    /// GetCachedString765. A missing token gives GetString284. A missing endpoint or a transport
    /// failure gives GetCachedString799. Other outcomes are described below.
    /// </summary>
    public static Dictionary<string, object> RefreshSession()
    {
        try
        {
            var local = LoadSession();
            string? token = local.GetValueOrDefault(StringTable.GetString429()) as string;
            if (token == null || token.Length == 0)
            {
                return new Dictionary<string, object> { [StringTable.GetString174()] = StringTable.GetString284(), [StringTable.GetCachedString765()] = StringTable.CachedString1454() };
            }

            if (!HasSession())
            {
                return new Dictionary<string, object> { [StringTable.GetString174()] = StringTable.GetCachedString799(), [StringTable.GetCachedString765()] = StringTable.CachedString1455() };
            }

            var (status, code, message, data) = FetchSubscription();
            if (status == StringTable.GetString11())
            {
                return new Dictionary<string, object> { [StringTable.GetString174()] = StringTable.GetCachedString799(), [StringTable.GetCachedString765()] = message };
            }

            if (status == StringTable.GetString10())
            {
                object? active = data.GetValueOrDefault(StringTable.GetCachedString788());
                // A missing or non-bool value counts as active. Only an explicit false skips the
                // merge and falls through to MapErrorCode with the code PostRequest gave.
                if (!(active is bool isActive) || isActive)
                {
                    object? remaining = data.GetValueOrDefault(StringTable.StringAt1293());
                    // Remaining days take the server value whenever the key is present, even 0.
                    // Expiry, plan and device count fall back to the stored value when the
                    // server's is not truthy or, for the plan, empty. Device count ends at 1 if
                    // neither source is truthy.
                    long remainingDays = remaining != null
                        ? LicenseClient.ConvertToLong(remaining)
                        : LicenseClient.ConvertToLong(local.GetValueOrDefault(StringTable.GetCachedString790()));
                    object? expiry = data.GetValueOrDefault(StringTable.GetCachedString791());
                    long expiresAt = LicenseClient.IsTruthy(expiry)
                        ? LicenseClient.ConvertToLong(expiry)
                        : LicenseClient.ConvertToLong(local.GetValueOrDefault(StringTable.GetCachedString791()));
                    object? plan = data.GetValueOrDefault(StringTable.GetCachedString767());
                    string planName = LicenseClient.ToSafeString(plan).Length > 0
                        ? LicenseClient.ToSafeString(plan)
                        : LicenseClient.ToSafeString(local.GetValueOrDefault(StringTable.GetCachedString767()));
                    object? devices = data.GetValueOrDefault(StringTable.CachedString1445());
                    long deviceCount = LicenseClient.IsTruthy(devices)
                        ? LicenseClient.ConvertToLong(devices)
                        : LicenseClient.IsTruthy(local.GetValueOrDefault(StringTable.CachedString1445()))
                            ? LicenseClient.ConvertToLong(local.GetValueOrDefault(StringTable.CachedString1445()))
                            : 1L;

                    // These writes go into the record loaded at the start, so the token, display
                    // name and other stored fields are preserved when it is saved.
                    local[StringTable.GetCachedString790()] = remainingDays;
                    local[StringTable.GetCachedString791()] = expiresAt;
                    local[StringTable.GetCachedString767()] = planName;
                    local[StringTable.CachedString1445()] = deviceCount;
                    WriteLocal(local);

                    // A missing or zero seat count is reported as 1, matching the device-count
                    // rule in Activate.
                    long seats = LicenseClient.ConvertToLong(data.GetValueOrDefault(StringTable.CachedString1456()));
                    var result = new Dictionary<string, object> { [StringTable.GetString174()] = StringTable.GetCachedString788() };
                    result[StringTable.GetCachedString765()] = StringTable.CachedString1457()
                        + LicenseClient.ToSafeString(local.GetValueOrDefault(StringTable.GetCachedString768()))
                        + StringTable.CachedString1458()
                        + remainingDays
                        + StringTable.CachedString1447();
                    result[StringTable.GetCachedString791()] = expiresAt;
                    result[StringTable.GetCachedString767()] = planName;
                    result[StringTable.GetCachedString790()] = remainingDays;
                    // In the result, the device count sits under GetCachedString768 and the
                    // display name under StringAt1285, unlike the file, where GetCachedString768
                    // holds the display name.
                    result[StringTable.GetCachedString768()] = deviceCount;
                    result[StringTable.StringAt1285()] = LicenseClient.ToSafeString(local.GetValueOrDefault(StringTable.GetCachedString768()));
                    result[StringTable.CachedString1459()] = seats == 0L ? 1L : seats;
                    return result;
                }
            }

            // The file is deleted only for status CachedString1438 (a server error reply with a
            // message) whose mapped state is CachedString1460 or CachedString1461. An inactive
            // reply has status GetString10 and never deletes it.
            string state = MapErrorCode(code);
            if (status == StringTable.CachedString1438()
                && (state == StringTable.CachedString1460() || state == StringTable.CachedString1461()))
            {
                DeleteLocal();
            }

            return new Dictionary<string, object> { [StringTable.GetString174()] = state, [StringTable.GetCachedString765()] = message.Length == 0 ? StringTable.CachedString1462() : message };
        }
        catch (Exception ex)
        {
            // Any exception, including one from WriteLocal's callers or the network layer, is
            // reported with the same state as a network failure.
            return new Dictionary<string, object> { [StringTable.GetString174()] = StringTable.GetCachedString799(), [StringTable.GetCachedString765()] = StringTable.CachedString1463() + ex.Message };
        }
    }

    /// <summary>
    /// Unlike IsLoggedIn, this converts a non-string stored token through ToSafeString instead of
    /// treating it as missing.
    /// </summary>
    private static string CurrentToken()
        => LicenseClient.ToSafeString(LoadSession().GetValueOrDefault(StringTable.GetString429()));

    /// <summary>
    /// The action under CachedString1466 selects the operation on the shared CachedString1465
    /// endpoint. Devices are read from data[CachedString1465]; a missing or non-list value gives an
    /// empty list, and non-dictionary entries are skipped.
    /// </summary>
    public static (bool Ok, string Message, List<Dictionary<string, object>> Devices, Dictionary<string, object> Data) GetDevices()
    {
        string token = CurrentToken();
        if (token.Length == 0)
        {
            return (false, StringTable.CachedString1464(), new List<Dictionary<string, object>>(), new Dictionary<string, object>());
        }

        var (status, _, message, data) = PostRequest(
            StringTable.CachedString1465(),
            new Dictionary<string, object> { [StringTable.CachedString1466()] = StringTable.CachedString1467(), [StringTable.GetString429()] = token });
        var devices = new List<Dictionary<string, object>>();
        if (status == StringTable.GetString10())
        {
            if (data.GetValueOrDefault(StringTable.CachedString1465()) is List<object> items)
            {
                foreach (object item in items)
                {
                    if (item is Dictionary<string, object> device)
                    {
                        devices.Add(device);
                    }
                }
            }
        }

        // Ok is true only for status GetString10. Data is returned even on failure so callers can
        // inspect the error body.
        return (status == StringTable.GetString10(), message.Length == 0 ? StringTable.CachedString1468() : message, devices, data);
    }

    /// <summary>
    /// Sends all three fields every time, with nulls replaced by GetString18. The local record is
    /// not updated, so the stored display name stays unchanged until the next Activate.
    /// </summary>
    public static (bool Ok, string Message) UpdateProfile(string displayName, string login, string password)
    {
        string token = CurrentToken();
        if (token.Length == 0)
        {
            return (false, StringTable.CachedString1469());
        }

        var (status, _, message, _) = PostRequest(
            StringTable.CachedString1465(),
            new Dictionary<string, object>
            {
                [StringTable.CachedString1466()] = StringTable.CachedString1470(),
                [StringTable.GetString429()] = token,
                [StringTable.GetCachedString768()] = displayName ?? StringTable.GetString18(),
                [StringTable.StringAt1278()] = login ?? StringTable.GetString18(),
                [StringTable.CachedString1443()] = password ?? StringTable.GetString18(),
            });
        if (status == StringTable.GetString10())
        {
            return (true, StringTable.CachedString1471());
        }

        return (false, message.Length == 0 ? StringTable.CachedString1472() : message);
    }

    /// <summary>
    /// Uses the same endpoint as UpdateProfile with action CachedString1474, and sends the new name
    /// under the key UpdateProfile uses for the display name.
    /// </summary>
    public static (bool Ok, string Message) RenameDevice(string name)
    {
        string token = CurrentToken();
        if (token.Length == 0)
        {
            return (false, StringTable.CachedString1473());
        }

        var (status, _, message, _) = PostRequest(
            StringTable.CachedString1465(),
            new Dictionary<string, object>
            {
                [StringTable.CachedString1466()] = StringTable.CachedString1474(),
                [StringTable.GetString429()] = token,
                [StringTable.GetCachedString768()] = name ?? StringTable.GetString18(),
            });
        if (status == StringTable.GetString10())
        {
            return (true, StringTable.CachedString1475());
        }

        return (false, message.Length == 0 ? StringTable.CachedString1476() : message);
    }

    /// <summary>
    /// Collapses server codes into four states, each accepting two spellings where listed; null or
    /// unknown codes map to CachedString1479. For example, CachedString1451 maps to
    /// CachedString1460, one of the two states for which RefreshSession deletes the session file.
    /// </summary>
    internal static string MapErrorCode(string? code)
    {
        if (code == StringTable.CachedString1448())
        {
            return StringTable.CachedString1448();
        }

        if (code == StringTable.CachedString1451() || code == StringTable.CachedString1460())
        {
            return StringTable.CachedString1460();
        }

        if (code == StringTable.CachedString1477() || code == StringTable.CachedString1478())
        {
            return StringTable.CachedString1478();
        }

        if (code == StringTable.GetString359() || code == StringTable.CachedString1461())
        {
            return StringTable.CachedString1461();
        }

        return StringTable.CachedString1479();
    }
}

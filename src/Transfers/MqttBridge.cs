/*
 * Holds the settings and callbacks for one transfer worker and runs GonderWorker on a background
 * thread. Stopping is cooperative: Stop only sets a flag that IsStopRequested exposes.
 * ReportStatus passes status text to RaiseError only while the bridge is neither connected nor
 * stopping. Any exception that escapes the worker marks the bridge disconnected and is reported
 * with a table prefix, and nothing restarts the worker.
 */
using System;
using System.IO;
using System.Threading;
using App.Text;

namespace Transfers;

public sealed partial class MqttBridge
{
    private readonly string _clientId;
    private readonly string _label;
    private readonly int _port;
    private bool _connected;
    private bool _iptal;
    private readonly bool _autoStart;
    private readonly string _prefix;
    private bool _started;
    private readonly PacketHandler _handler;
    private readonly Action<long, long>? _onProgress;
    private readonly Action? _onDone;
    private readonly Action<string>? _onError;
    private readonly Func<int>? _bekleyen;

    public string GetClientId() => _clientId;

    public string GetLabel() => _label;

    public int GetPort() => _port;

    public bool IsConnected() => _connected;

    private void SetConnected(bool value) => _connected = value;

    public bool IsStopRequested() => _iptal;

    private void SetStopRequested(bool value) => _iptal = value;

    public bool GetAutoStart() => _autoStart;

    public string GetPrefix() => _prefix;

    public bool IsStarted() => _started;

    private void SetStarted(bool value) => _started = value;

    public MqttBridge(
        string clientId, PacketHandler handler,
        Action<long, long>? onProgress = null,
        Action? onDone = null, Action<string>? onError = null,
        int port = 1, Func<int>? bekleyen = null,
        string label = "", bool autoStart = false, string prefix = "")
    {
        _clientId = clientId;
        // A null label or prefix is replaced by the table default, so these getters do not return
        // null.
        _label = label ?? StringTable.GetEntry14();
        _autoStart = autoStart;
        _prefix = prefix ?? StringTable.GetEntry14();
        _handler = handler;
        _onProgress = onProgress;
        _onDone = onDone;
        _onError = onError;
        _port = port;
        _bekleyen = bekleyen;
    }

    public void StartWorker()
    {
        // A background thread does not keep the process alive; each call starts another worker.
        var t = new Thread(WorkerEntry) { IsBackground = true, Name = StringTable.GetEntry28() };
        t.Start();
    }

    public void Stop() => SetStopRequested(true);

    public void ReportStatus(string message)
    {
        if (!IsConnected() && !IsStopRequested())
            RaiseError(message);
    }

    private void WorkerEntry()
    {
        try
        {
            GonderWorker();
        }
        catch (Exception ex)
        {
            SetConnected(false);
            RaiseError(StringTable.GetEntry30() + ex.Message);
        }
    }

    private static int ReadFully(Stream stream, byte[] buffer)
    {
        // Reads until the buffer is full or the stream ends; a 10-byte buffer read as 4 then 6
        // bytes returns 10, while 4 bytes then end of stream returns 4.
        int total = 0;
        while (total < buffer.Length)
        {
            int read = stream.Read(buffer, total, buffer.Length - total);
            // A zero read means end of stream, so the short count tells the caller the data ran
            // out.
            if (read <= 0)
                break;
            total += read;
        }
        return total;
    }

    public delegate int? PacketHandler(byte kind, byte[] data, bool last, int? offset);
}

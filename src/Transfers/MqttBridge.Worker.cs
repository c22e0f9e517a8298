using System;
using System.IO;
using System.Threading;

namespace Transfers;

public sealed partial class MqttBridge
{
    /// <summary>Bir seferde okunup gönderilen parça boyutu.</summary>
    public const int ChunkSize = 64 * 1024;

    /// <summary>Bekleyen paket sayısı bunu aşarken yeni parça gönderilmez.</summary>
    public const int MaxPending = 32;

    private void RaiseError(string message) => _onError?.Invoke(message);

    /// <summary>
    /// Kurucunun ilk argümanındaki dosyayı parça parça işleyiciye verir; bitince onDone çağrılır.
    /// </summary>
    private void GonderWorker()
    {
        SetStarted(true);
        using var stream = new FileStream(_clientId, FileMode.Open, FileAccess.Read, FileShare.Read);
        long total = stream.Length;
        long sent = 0;
        var buffer = new byte[ChunkSize];
        do
        {
            while (_bekleyen != null && _bekleyen() > MaxPending && !IsStopRequested())
                Thread.Sleep(5);
            if (IsStopRequested()) return;
            int read = ReadFully(stream, buffer);
            bool last = sent + read >= total;
            if (_handler((byte)_port, buffer[..read], last, (int)sent) == null)
                throw new IOException(_clientId);
            sent += read;
            _onProgress?.Invoke(sent, total);
        } while (sent < total);
        SetConnected(true);
        _onDone?.Invoke();
    }
}

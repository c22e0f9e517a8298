using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;

namespace App.RemoteAssist;

/// <summary>
/// TCP tunnel to a relay, in FrameIo's wire format: the resume header with the session id goes
/// out, the relay's ack header must carry the same id back, then length-prefixed frames flow both
/// ways. One writer sends queued frames, control frames ahead of data frames.
/// </summary>
public sealed class TunnelConnection : IDisposable
{
    /// <summary>Data frames queued past this count make the tunnel backpressured; TrySend refuses them.</summary>
    public const int MaxQueuedData = 256;

    private readonly IPEndPoint _remote;
    private readonly byte[] _sessionId;
    private readonly List<Action> _onConnected = new();
    private readonly List<Action> _onDisconnected = new();
    private readonly List<Action<byte[]>> _onData = new();
    private readonly ConcurrentQueue<byte[]> _control = new();
    private readonly ConcurrentQueue<byte[]> _data = new();
    private readonly SemaphoreSlim _queued = new(0);
    private readonly CancellationTokenSource _cts = new();
    private TcpClient? _client;
    private volatile bool _connected;
    private int _ended;

    public TunnelConnection(IPEndPoint remote, byte[] sessionId)
    {
        _remote = remote;
        _sessionId = sessionId;
    }

    public void AddConnectedHandler(Action handler) => _onConnected.Add(handler);
    public void AddDisconnectedHandler(Action handler) => _onDisconnected.Add(handler);
    public void AddDataHandler(Action<byte[]> handler) => _onData.Add(handler);

    public bool IsConnected() => _connected;
    public IPEndPoint GetRemoteEndPoint() => _remote;
    public bool IsBackpressured() => _data.Count > MaxQueuedData;

    public void Start() => _ = RunAsync();

    public bool TrySend(byte[] data, bool control)
    {
        if (!_connected || (!control && IsBackpressured()))
            return false;
        (control ? _control : _data).Enqueue(data);
        _queued.Release();
        return true;
    }

    private async Task RunAsync()
    {
        var ct = _cts.Token;
        try
        {
            var client = new TcpClient { NoDelay = true };
            _client = client;
            await client.ConnectAsync(_remote, ct).ConfigureAwait(false);
            var stream = client.GetStream();
            await stream.WriteAsync(FrameIo.MakeResumeHeader(_sessionId), ct).ConfigureAwait(false);
            var header = new byte[FrameIo.HeaderSize];
            await FrameIo.ReadExactAsync(stream, header, ct).ConfigureAwait(false);
            var id = FrameIo.ParseAckHeader(header);
            if (id == null || !id.AsSpan().SequenceEqual(_sessionId))
                throw new IOException(nameof(FrameIo.ParseAckHeader));
            _connected = true;
            foreach (var handler in _onConnected)
                handler();
            _ = WriteLoopAsync(stream, ct);
            // Ends only by an exception: the end of the stream, an error or Dispose's cancellation.
            while (true)
            {
                var frame = await FrameIo.ReadFramedAsync(stream, ct).ConfigureAwait(false);
                foreach (var handler in _onData)
                    handler(frame);
            }
        }
        catch (Exception)
        {
        }
        End();
    }

    private async Task WriteLoopAsync(Stream stream, CancellationToken ct)
    {
        try
        {
            while (!ct.IsCancellationRequested)
            {
                await _queued.WaitAsync(ct).ConfigureAwait(false);
                if (_control.TryDequeue(out var frame) || _data.TryDequeue(out frame))
                    await FrameIo.WriteFramedAsync(stream, frame, ct).ConfigureAwait(false);
            }
        }
        catch (Exception)
        {
            End();
        }
    }

    /// <summary>Runs once: not connected, both loops stopped, disconnected handlers called.</summary>
    private void End()
    {
        if (Interlocked.Exchange(ref _ended, 1) != 0)
            return;
        _connected = false;
        _cts.Cancel();
        try { _client?.Dispose(); } catch (Exception) { }
        foreach (var handler in _onDisconnected)
            handler();
    }

    public void Dispose() => End();
}

// Stand-in for the relay server that PeerChannel's tunnel talks to (the real host can't be had).
// It listens on 127.0.0.1, answers each connection's resume header with an ack header of the same
// session id, and forwards every frame to the other connections of that id.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using App.RemoteAssist;

namespace Relay;

public sealed class RelayServer : IDisposable
{
    private readonly TcpListener _listener;
    private readonly ConcurrentDictionary<Stream, string> _sessions = new();
    private readonly CancellationTokenSource _cts = new();

    public RelayServer(int port)
    {
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
        _ = AcceptLoopAsync();
    }

    public IPEndPoint EndPoint => (IPEndPoint)_listener.LocalEndpoint;

    public static void Main(string[] args)
    {
        using var relay = new RelayServer(args.Length > 0 ? int.Parse(args[0]) : 0);
        Console.WriteLine($"relay listening on {relay.EndPoint}");
        Thread.Sleep(Timeout.Infinite);
    }

    private async Task AcceptLoopAsync()
    {
        while (!_cts.IsCancellationRequested)
        {
            TcpClient client;
            try { client = await _listener.AcceptTcpClientAsync(_cts.Token); }
            catch (Exception) { return; }
            _ = ServeAsync(client);
        }
    }

    private async Task ServeAsync(TcpClient client)
    {
        using var _ = client;
        var stream = client.GetStream();
        var ct = _cts.Token;
        try
        {
            var header = new byte[FrameIo.HeaderSize];
            await FrameIo.ReadExactAsync(stream, header, ct);
            var id = FrameIo.ParseResumeHeader(header);
            if (id == null) return;
            var key = Convert.ToHexString(id);
            _sessions[stream] = key;
            await stream.WriteAsync(FrameIo.MakeAckHeader(id), ct);
            while (true)
            {
                var frame = await FrameIo.ReadFramedAsync(stream, ct);
                foreach (var (other, otherKey) in _sessions)
                {
                    if (other == stream || otherKey != key) continue;
                    lock (other) FrameIo.WriteFramedAsync(other, frame, ct).GetAwaiter().GetResult();
                }
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            _sessions.TryRemove(stream, out string? _);
        }
    }

    public void Dispose()
    {
        _cts.Cancel();
        _listener.Stop();
        foreach (var stream in _sessions.Keys) stream.Dispose();
    }
}

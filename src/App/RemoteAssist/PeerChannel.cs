using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using App.Resources;

namespace App.RemoteAssist;

/// <summary>
/// UDP channel with per-peer SecureChannel state, fragment reassembly, acks and retransmission. A
/// send goes through the tunnel when one is connected to the destination, and through the socket
/// otherwise.
/// </summary>
public sealed class PeerChannel : IRelayChannel
{
    private const int DefaultMaxAttempts = 8;
    private const int InitialRetryMs = 350;
    private const int FragmentMaxAgeSeconds = 6;
    private const int MaxDatagramSize = 65535;
    private const byte AckType = 24;

    /// <summary>
    /// _sync guards _peers, _reassemblers, _pending and _sequence. _stats is guarded by locking on
    /// itself.
    /// </summary>
    private readonly System.Threading.Lock _sync = new();
    private readonly TrafficStats _stats = new();
    private readonly Dictionary<IPEndPoint, PeerState> _peers = new();
    private readonly Dictionary<IPEndPoint, FragmentReassembler> _reassemblers = new();
    private readonly Dictionary<int, PendingPacket> _pending = new();
    private SecureChannel? _processor;
    private int _sequence;
    private long _lastPrune;
    private volatile TunnelConnection? _tunnel;

    public PeerChannel(Socket socket, Action<byte, byte[], IPEndPoint>? receiveHandler, Action<string, object>? olay = null)
    {
        Socket = socket;
        ReceiveHandler = receiveHandler;
        StatusNotifier = olay;
        // Sequence numbers are 16-bit and start at a random value.
        _sequence = Random.Shared.Next(0, 65536);
    }

    public Socket Socket { get; }

    public SecureChannel? Processor
    {
        get => _processor;
        set
        {
            // A non-null value only replaces the fallback processor. Null also drops all peer and
            // reassembly state and disposes the tunnel.
            _processor = value;
            if (value != null)
                return;
            lock (_sync)
            {
                _peers.Clear();
                _reassemblers.Clear();
            }
            var tunnel = _tunnel;
            _tunnel = null;
            try
            {
                tunnel?.Dispose();
            }
            catch (Exception)
            {
            }
        }
    }

    public IPEndPoint? RemoteEndPoint { get; set; }
    public Action<byte, byte[], IPEndPoint>? ReceiveHandler { get; set; }
    public Action<string, object>? StatusNotifier { get; }
    public Action<byte[], IPEndPoint>? RawReceiveHandler { get; set; }
    public bool IsRunning { get; private set; }
    public Action<IPEndPoint, IPEndPoint>? EndPointChanged { get; set; }

    public TrafficStats GetStats() => _stats;

    public void Start()
    {
        if (IsRunning) return;
        // A finite timeout lets ReceiveLoop wake and see IsRunning turn false. Timeouts just loop.
        if (Socket.ReceiveTimeout == 0) Socket.ReceiveTimeout = 500;

        IsRunning = true;
        new System.Threading.Thread(ReceiveLoop) { IsBackground = true, Name = TextResources.Text72() }.Start();
        new System.Threading.Thread(RetransmitLoop) { IsBackground = true, Name = TextResources.Text73() }.Start();
    }

    public void Stop()
    {
        // Clearing IsRunning first makes both loops exit on their next pass. Closing the socket
        // ends a blocked receive.
        IsRunning = false;
        lock (_sync)
        {
            _pending.Clear();
            _peers.Clear();
            _reassemblers.Clear();
        }
        var tunnel = _tunnel;
        _tunnel = null;
        try
        {
            tunnel?.Dispose();
        }
        catch (Exception)
        {
        }
        try
        {
            Socket.Close();
        }
        catch (SocketException)
        {
        }
    }

    /// <summary>
    /// Registers the processor for this endpoint and also makes it the default processor and the
    /// remote endpoint.
    /// </summary>
    public void BindPeer(IPEndPoint? endPoint, SecureChannel? processor)
    {
        if (endPoint == null || processor == null)
            return;
        lock (_sync)
        {
            if (!_peers.TryGetValue(endPoint, out var state))
                _peers[endPoint] = state = new PeerState();
            state.Processor = processor;
        }
        _processor = processor;
        RemoteEndPoint = endPoint;
    }

    /// <summary>
    /// Forgets an endpoint: its peer and reassembly state, the tunnel if it points there, and the
    /// default processor if it was the current remote. Pending packets for it stay queued until
    /// acked or abandoned.
    /// </summary>
    public void UnbindPeer(IPEndPoint? endPoint)
    {
        if (endPoint == null)
            return;
        lock (_sync)
        {
            _peers.Remove(endPoint);
            _reassemblers.Remove(endPoint);
        }
        var tunnel = _tunnel;
        if (tunnel != null && tunnel.GetRemoteEndPoint().Equals(endPoint))
        {
            _tunnel = null;
            try
            {
                tunnel.Dispose();
            }
            catch (Exception)
            {
            }
        }
        if (RemoteEndPoint != null && RemoteEndPoint.Equals(endPoint))
        {
            _processor = null;
            RemoteEndPoint = null;
        }
    }

    public void BeginSession(IPEndPoint? peer, byte[]? key)
    {
        // Tunnel keys must be exactly 16 bytes. Anything else leaves the current tunnel in place.
        if (peer == null || key == null || key.Length != 16)
            return;
        var tunnel = new TunnelConnection(peer, key);
        tunnel.AddConnectedHandler(() =>
        {
            try
            {
                StatusNotifier?.Invoke(TextResources.Text82(), peer.ToString());
            }
            catch (Exception)
            {
            }
        });
        tunnel.AddDisconnectedHandler(() =>
        {
            try
            {
                StatusNotifier?.Invoke(TextResources.Text83(), peer.ToString());
            }
            catch (Exception)
            {
            }
        });
        // Tunnel data is counted as received and takes the same path as socket datagrams.
        tunnel.AddDataHandler((byte[] data) =>
        {
            try
            {
                lock (_stats)
                {
                    _stats.PacketsReceived++;
                    _stats.BytesReceived += data.Length;
                }
                HandlePacket(data, peer);
            }
            catch (Exception)
            {
            }
        });
        // The new tunnel is published before the old one is disposed. GetActiveTunnel only routes
        // through it once it reports connected.
        var previous = _tunnel;
        _tunnel = tunnel;
        try
        {
            previous?.Dispose();
        }
        catch (Exception)
        {
        }
        tunnel.Start();
    }

    private TunnelConnection? GetActiveTunnel(IPEndPoint? endPoint)
    {
        var tunnel = _tunnel;
        // Only a connected tunnel whose remote matches the destination is used. Anything else
        // falls back to the socket.
        if (tunnel == null || !tunnel.IsConnected() || endPoint == null || !tunnel.GetRemoteEndPoint().Equals(endPoint))
            return null;
        return tunnel;
    }

    private SecureChannel? FindProcessor(IPEndPoint endPoint)
    {
        lock (_sync)
        {
            if (_peers.TryGetValue(endPoint, out var state))
                return state.Processor;
            // With no bound peers, the default processor serves any endpoint. Once any peer is
            // bound, unknown endpoints get none.
            return _peers.Count == 0 ? _processor : null;
        }
    }

    private FragmentReassembler GetReassembler(IPEndPoint endPoint)
    {
        lock (_sync)
        {
            if (!_reassemblers.TryGetValue(endPoint, out var reassembler))
                _reassemblers[endPoint] = reassembler = new FragmentReassembler();
            return reassembler;
        }
    }

    /// <summary>
    /// Moves a known peer's state, reassembler and pending destinations to a new address after an
    /// authenticated packet arrives from it.
    /// </summary>
    private void MigratePeer(IPEndPoint from, IPEndPoint to)
    {
        lock (_sync)
        {
            if (!_peers.Remove(from, out var state))
                return;
            _peers[to] = state;
            if (_reassemblers.Remove(from, out var reassembler))
                _reassemblers[to] = reassembler;
            foreach (var pending in _pending.Values)
            {
                if (pending.Destination.Equals(from))
                    pending.Destination = to;
            }
        }
        if (RemoteEndPoint != null && RemoteEndPoint.Equals(from))
            RemoteEndPoint = to;
        try
        {
            EndPointChanged?.Invoke(from, to);
        }
        catch (Exception)
        {
        }
    }

    public void SendMessage(byte type, byte[] payload, IPEndPoint? destination)
    {
        if (destination == null)
            return;
        // Flags 0: sent without sealing or fragmentation.
        Transmit(PacketFraming.WrapWithHeader(type, payload, 0), destination, false);
    }

    /// <summary>
    /// Control types are 17 and 23–27, including the ack type 24. They are never suppressed under
    /// backpressure and go to the tunnel as control traffic.
    /// </summary>
    private static bool IsControlType(byte type) => type == 17 || (type >= 23 && type <= 27);

    public int? SendReliable(byte type, byte[] payload, bool reliable = false, IPEndPoint? addr = null, int? maxAttempts = null)
    {
        addr ??= RemoteEndPoint;
        if (addr == null)
            return null;
        var control = IsControlType(type);
        var processor = FindProcessor(addr);
        // With no processor for this endpoint, the message is sent unsealed and unfragmented. No
        // sequence is returned, even if reliable was requested.
        if (processor == null)
        {
            Transmit(PacketFraming.WrapWithHeader(type, payload, 0), addr, false);
            return null;
        }
        // Best-effort data is dropped and counted as Suppressed while the tunnel reports
        // backpressure.
        if (!reliable && !control)
        {
            var tunnel = GetActiveTunnel(addr);
            if (tunnel != null && tunnel.IsBackpressured())
            {
                lock (_stats)
                {
                    _stats.Suppressed++;
                }
                return null;
            }
        }

        int sequence;
        lock (_sync)
        {
            // Wraps at 16 bits and skips 0, so 65535 is followed by 1. Acks are fragmented with
            // sequence 0.
            var next = (_sequence + 1) & 0xFFFF;
            if (next == 0)
                next = 1;
            _sequence = next;
            sequence = next;
        }

        // Flag 2 asks the receiver to send an ack.
        var flags = reliable ? (byte)2 : (byte)0;
        var fragments = PacketFraming.Fragment(payload, sequence)
            .Select(fragment => processor.Seal(type, flags, fragment))
            .ToList();

        // Sealed fragments are stored and resent byte for byte, before the first send so that an
        // early ack finds them. The first retry is due InitialRetryMs after the send.
        if (reliable)
        {
            var pending = new PendingPacket
            {
                Fragments = fragments,
                Destination = addr,
                MessageType = type,
                Attempts = 0,
                IntervalMs = InitialRetryMs,
                NextResendTick = Environment.TickCount64 + InitialRetryMs,
                MaxAttempts = maxAttempts ?? DefaultMaxAttempts,
            };
            lock (_sync)
            {
                _pending[sequence] = pending;
            }
        }
        foreach (var datagram in fragments)
            Transmit(datagram, addr, control);
        // Only reliable sends return a sequence, so callers can match the ack.
        if (!reliable)
            return null;
        return sequence;
    }

    public int PendingCount()
    {
        lock (_sync)
        {
            return _pending.Count;
        }
    }

    public void ClearReassembly(IPEndPoint? endPoint = null)
    {
        lock (_sync)
        {
            if (endPoint == null)
            {
                foreach (var reassembler in _reassemblers.Values)
                    reassembler.Clear();
                return;
            }
            if (_reassemblers.TryGetValue(endPoint, out var existing))
                existing.Clear();
        }
    }

    public void SendDatagram(byte[] data, IPEndPoint? destination)
    {
        if (destination == null)
            return;
        try
        {
            Socket.SendTo(data, destination);
            lock (_stats)
            {
                _stats.PacketsSent++;
                _stats.BytesSent += data.Length;
            }
        }
        catch (SocketException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
    }

    /// <summary>
    /// Only datagrams that actually left are counted. A send the tunnel refuses is dropped, not
    /// retried over the socket.
    /// </summary>
    private void Transmit(byte[] data, IPEndPoint destination, bool control = false)
    {
        var tunnel = GetActiveTunnel(destination);
        if (tunnel != null)
        {
            if (tunnel.TrySend(data, control))
            {
                lock (_stats)
                {
                    _stats.PacketsSent += 1L;
                    _stats.BytesSent += data.Length;
                }
            }
            return;
        }
        try
        {
            Socket.SendTo(data, destination);
            lock (_stats)
            {
                _stats.PacketsSent += 1L;
                _stats.BytesSent += data.Length;
            }
        }
        catch (SocketException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
    }

    private void ReceiveLoop()
    {
        // 65535 covers the largest UDP datagram. Each receive is copied out because this buffer is
        // reused.
        var buffer = new byte[MaxDatagramSize];
        while (IsRunning)
        {
            byte[] data;
            EndPoint sender = new IPEndPoint(IPAddress.Any, 0);
            try
            {
                var count = Socket.ReceiveFrom(buffer, ref sender);
                data = buffer.AsSpan(0, count).ToArray();
            }
            catch (SocketException ex) when (ex.SocketErrorCode == SocketError.TimedOut)
            {
                continue;
            }
            catch (SocketException)
            {
                // Any other socket error, or a disposed socket, ends the loop.
                break;
            }
            catch (ObjectDisposedException)
            {
                break;
            }
            lock (_stats)
            {
                _stats.PacketsReceived++;
                _stats.BytesReceived += data.Length;
            }
            try
            {
                // Handler exceptions are swallowed so one bad packet does not stop receiving.
                HandlePacket(data, (IPEndPoint)sender);
            }
            catch (Exception)
            {
            }
        }
    }

    private void HandlePacket(byte[] packet, IPEndPoint source)
    {
        var header = PacketFraming.ReadHeader(packet);
        // Data without a valid header goes to RawReceiveHandler unchanged.
        if (!header.HasValue)
        {
            RawReceiveHandler?.Invoke(packet, source);
            return;
        }
        var (type, flags, prefix, counter, body) = header.Value;
        // Flag 1 marks a sealed packet. Unflagged packets are delivered as received.
        if ((flags & 1) != 0)
        {
            SecureChannel? processor = null;
            IPEndPoint? previous = null;
            byte[]? plain = null;
            lock (_sync)
            {
                if (_peers.TryGetValue(source, out var state))
                {
                    processor = state.Processor;
                    plain = processor.Open(type, flags, prefix, counter, body);
                }
                else if (_peers.Count == 0)
                {
                    processor = _processor;
                    plain = processor?.Open(type, flags, prefix, counter, body);
                }
                else
                {
                    // For an unknown source, each bound peer's processor is tried. The first that
                    // opens the packet identifies the peer, which then moves to this address.
                    foreach (var (endPoint, peer) in _peers)
                    {
                        var opened = peer.Processor.Open(type, flags, prefix, counter, body);
                        if (opened != null)
                        {
                            processor = peer.Processor;
                            previous = endPoint;
                            plain = opened;
                            break;
                        }
                    }
                }
            }
            // A null result from Open means the packet was not accepted, so it is dropped.
            if (processor == null || plain == null)
                return;
            if (previous != null)
                MigratePeer(previous, source);
            else
                RemoteEndPoint = source;

            var fragment = PacketFraming.ReadFragmentHeader(plain);
            if (!fragment.HasValue)
                return;
            var (sequence, index, count, _, fragmentBody) = fragment.Value;
            var message = GetReassembler(source).AddFragment(type, sequence, index, count, fragmentBody);
            if (!message.HasValue)
                return;
            var (messageType, payload) = message.Value;
            // An ack carries the acked sequence as 4 big-endian bytes. It clears that pending
            // entry and is neither delivered nor acked.
            if (messageType == AckType)
            {
                if (payload.Length >= 4)
                {
                    var acked = BinaryPrimitives.ReadUInt32BigEndian(payload.AsSpan(0, 4));
                    lock (_sync)
                    {
                        _pending.Remove((int)acked);
                    }
                }
                return;
            }
            // The ack is sent as control traffic before the message is delivered.
            if ((flags & 2) != 0)
            {
                var ack = new byte[4];
                BinaryPrimitives.WriteUInt32BigEndian(ack, (uint)sequence);
                var ackFragment = PacketFraming.Fragment(ack, 0)[0];
                Transmit(processor.Seal(AckType, 0, ackFragment), source, true);
            }
            ReceiveHandler?.Invoke(messageType, payload, source);
            return;
        }
        ReceiveHandler?.Invoke(type, body, source);
    }

    private void RetransmitLoop()
    {
        while (IsRunning)
        {
            var now = Environment.TickCount64;
            var due = new List<(int Sequence, PendingPacket Packet)>();
            lock (_sync)
            {
                foreach (var (sequence, packet) in _pending)
                {
                    // Due packets are collected under the lock and resent outside it.
                    if (now >= packet.NextResendTick)
                        due.Add((sequence, packet));
                }
            }
            foreach (var (sequence, packet) in due)
            {
                // After MaxAttempts resends (default 8) the packet is dropped, counted as
                // Abandoned, and reported with its sequence and type.
                if (packet.Attempts >= packet.MaxAttempts)
                {
                    lock (_sync)
                    {
                        _pending.Remove(sequence);
                    }
                    lock (_stats)
                    {
                        _stats.Abandoned++;
                    }
                    StatusNotifier?.Invoke(TextResources.Text74(), (sequence, packet.MessageType));
                }
                else
                {
                    foreach (var fragment in packet.Fragments)
                        Transmit(fragment, packet.Destination, IsControlType(packet.MessageType));
                    packet.Attempts++;
                    // Interval grows ×1.6, capped at 2500 ms. Gaps between sends: 350, 560, 896,
                    // 1433, 2292, then 2500.
                    packet.IntervalMs = (int)Math.Min(packet.IntervalMs * 1.6, 2500d);
                    packet.NextResendTick = Environment.TickCount64 + packet.IntervalMs;
                }
            }
            // About once a second, partial messages older than FragmentMaxAgeSeconds are pruned.
            if (now - _lastPrune > 1000L)
            {
                _lastPrune = now;
                List<FragmentReassembler> reassemblers;
                lock (_sync)
                {
                    reassemblers = _reassemblers.Values.ToList();
                }
                foreach (var reassembler in reassemblers)
                    reassembler.PruneExpired(FragmentMaxAgeSeconds);
            }
            // The 50 ms tick limits how precisely retries follow their due time.
            System.Threading.Thread.Sleep(50);
        }
    }

    private sealed class PeerState
    {
        public SecureChannel Processor = null!;
        public FragmentReassembler Tracker = new();
    }

    private sealed class PendingPacket
    {
        public IPEndPoint Destination = null!;
        public byte MessageType;
        public int Attempts;
        public int IntervalMs;
        public long NextResendTick;
        public int MaxAttempts;
        public List<byte[]> Fragments = new();
    }
}

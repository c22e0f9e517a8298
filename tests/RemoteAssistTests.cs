using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using App.RemoteAssist;
using Relay;
using Xunit;

namespace Tests;

public class RemoteAssistTests
{
    [Fact]
    public void CodeUtils_GeneratesGroupsAndValidatesCodes()
    {
        Assert.Matches("^[0-9]{9}$", CodeUtils.GenerateCode());
        Assert.Matches("^[0-9]{4}$", CodeUtils.GenerateShortCode());
        Assert.Matches("^[0-9]{12}$", CodeUtils.GenerateLongCode());
        Assert.Equal("123 456 789", CodeUtils.FormatGrouped("12-34 56789 0"));
        Assert.True(CodeUtils.IsNineDigits("123-456-789"));
        Assert.False(CodeUtils.IsNineDigits("1234567890"));
        Assert.True(CodeUtils.IsValidCode(" 1234 "));
        Assert.True(CodeUtils.IsValidCode("Masa01"));
        Assert.False(CodeUtils.IsValidCode("12 34"));
        Assert.False(CodeUtils.IsValidCode("<script>"));
        Assert.False(CodeUtils.IsValidCode(null));
        Assert.Equal("abc1234567890123", CodeUtils.SanitizeName("a-b c!1234567890123456"));
    }

    [Fact]
    public void KeyExchange_BothSidesReachTheSameKeysAndProofsDiffer()
    {
        var client = KeyExchange.GenerateKeyPair();
        var host = KeyExchange.GenerateKeyPair();
        var salt = new byte[16];
        var clientKeys = KeyExchange.DeriveKeySet(KeyExchange.DeriveSharedSecret(client, host.GetPublicKey()), salt, "123456789");
        var hostKeys = KeyExchange.DeriveKeySet(KeyExchange.DeriveSharedSecret(host, client.GetPublicKey()), salt, "123456789");
        Assert.Equal(clientKeys.FirstKey, hostKeys.FirstKey);
        Assert.Equal(clientKeys.SecondSalt, hostKeys.SecondSalt);
        Assert.Equal(32, clientKeys.FirstKey.Length);
        Assert.Equal(4, clientKeys.FirstSalt.Length);
        Assert.NotEqual(clientKeys.FirstKey, clientKeys.SecondKey);
        var otherCode = KeyExchange.DeriveKeySet(KeyExchange.DeriveSharedSecret(host, client.GetPublicKey()), salt, "987654321");
        Assert.NotEqual(clientKeys.FirstKey, otherCode.FirstKey);

        byte[] first = { 1, 2 }, second = { 3, 4 };
        var proofs = new[]
        {
            KeyExchange.ComputeClientProof("s", first),
            KeyExchange.ComputeHostProof("s", first, second),
            KeyExchange.ComputeClientOkProof("s", first, second),
        };
        Assert.Equal(3, proofs.Select(Convert.ToHexString).Distinct().Count());
    }

    [Fact]
    public void PacketFraming_FragmentsHeadersAndJsonWithBody()
    {
        var payload = Enumerable.Range(0, 2500).Select(i => (byte)i).ToArray();
        var fragments = PacketFraming.Fragment(payload, 7);
        Assert.Equal(3, fragments.Count);
        var last = PacketFraming.ReadFragmentHeader(fragments[2])!.Value;
        Assert.Equal((7, 2, 3, 2500), (last.msgType, last.seq, last.total, last.totalLen));
        Assert.Equal(160, last.data.Length);
        Assert.Equal(payload, fragments.SelectMany(f => PacketFraming.ReadFragmentHeader(f)!.Value.data).ToArray());

        var frame = PacketFraming.WrapWithHeader(5, new byte[] { 9 }, 2);
        var header = PacketFraming.ReadHeader(frame)!.Value;
        Assert.Equal((5, 2, 0UL), (header.msgType, header.flags, header.counter));
        Assert.Equal(new byte[] { 9 }, header.rest);
        frame[0] = 0;
        Assert.Null(PacketFraming.ReadHeader(frame));

        var packed = PacketFraming.PackJsonWithBody(new Dictionary<string, object> { ["a"] = "x" }, new byte[] { 1, 2, 3 });
        var (json, body) = PacketFraming.UnpackJsonWithBody(packed)!.Value;
        Assert.Equal("x", json["a"].GetString());
        Assert.Equal(new byte[] { 1, 2, 3 }, body);
        Assert.Null(PacketFraming.UnpackJsonWithBody(new byte[] { 0, 50, 1 }));
    }

    private static (SecureChannel Client, SecureChannel Host) Pair()
    {
        var a = KeyExchange.GenerateKeyPair();
        var b = KeyExchange.GenerateKeyPair();
        var keys = KeyExchange.DeriveKeySet(KeyExchange.DeriveSharedSecret(a, b.GetPublicKey()), new byte[8], "1234");
        return (new SecureChannel(keys.FirstKey, keys.FirstSalt, keys.SecondKey, keys.SecondSalt),
            new SecureChannel(keys.SecondKey, keys.SecondSalt, keys.FirstKey, keys.FirstSalt));
    }

    private static byte[]? Open(SecureChannel channel, byte[] packet)
    {
        var (type, flags, prefix, counter, rest) = PacketFraming.ReadHeader(packet)!.Value;
        return channel.Open(type, flags, prefix, counter, rest);
    }

    [Fact]
    public void SecureChannel_OpensSealedOnceAndRejectsReplayTamperForeignAndCounterZero()
    {
        var (client, host) = Pair();
        var sealedPacket = client.Seal(3, 0, new byte[] { 1, 2, 3 });
        Assert.Equal(new byte[] { 1, 2, 3 }, Open(host, sealedPacket));
        Assert.Null(Open(host, sealedPacket));

        var tampered = client.Seal(3, 0, new byte[] { 1, 2, 3 });
        tampered[^1] ^= 1;
        Assert.Null(Open(host, tampered));

        var (foreign, _) = Pair();
        Assert.Null(Open(host, foreign.Seal(3, 0, new byte[] { 1 })));

        var (type, flags, prefix, _, rest) = PacketFraming.ReadHeader(client.Seal(3, 0, new byte[] { 1 }))!.Value;
        Assert.Null(host.Open(type, flags, prefix, 0, rest));
        Assert.Null(host.Open(type, 0, prefix, 5, rest));

        var (sender, receiver) = Pair();
        var first = sender.Seal(3, 0, new byte[] { 1 });
        Assert.NotNull(Open(receiver, first));
        for (int i = 0; i < PacketFraming.ReplayWindowSize; i++)
            Assert.NotNull(Open(receiver, sender.Seal(3, 0, new byte[] { 1 })));
        Assert.Null(Open(receiver, first));
    }

    [Fact]
    public void FragmentReassembler_JoinsOutOfOrderRestartsOnMismatchAndPrunes()
    {
        var reassembler = new FragmentReassembler();
        Assert.Null(reassembler.AddFragment(1, 10, 1, 2, new byte[] { 2 }));
        var joined = reassembler.AddFragment(1, 10, 0, 2, new byte[] { 1 })!.Value;
        Assert.Equal((byte)1, joined.kind);
        Assert.Equal(new byte[] { 1, 2 }, joined.data);
        Assert.Equal(0, reassembler.PendingCount());

        Assert.Null(reassembler.AddFragment(1, 11, 0, 2, new byte[] { 1 }));
        Assert.Null(reassembler.AddFragment(2, 11, 1, 2, new byte[] { 2 }));
        Assert.Null(reassembler.AddFragment(2, 11, 5, 2, new byte[] { 2 }));
        var restarted = reassembler.AddFragment(2, 11, 0, 2, new byte[] { 3 })!.Value;
        Assert.Equal((byte)2, restarted.kind);
        Assert.Equal(new byte[] { 3, 2 }, restarted.data);

        reassembler.AddFragment(1, 12, 0, 2, new byte[] { 1 });
        Thread.Sleep(30);
        reassembler.PruneExpired(0.01);
        Assert.Equal(0, reassembler.PendingCount());
    }

    [Fact]
    public async Task FrameIo_HeadersAndFramesRoundTripAndBadLengthsAreRefused()
    {
        var id = FrameIo.NewNonce();
        Assert.Equal(id, FrameIo.ParseResumeHeader(FrameIo.MakeResumeHeader(id)));
        Assert.Equal(id, FrameIo.ParseAckHeader(FrameIo.MakeAckHeader(id)));
        Assert.Null(FrameIo.ParseAckHeader(FrameIo.MakeResumeHeader(id)));
        Assert.Throws<ArgumentException>(() => FrameIo.MakeResumeHeader(new byte[3]));

        var stream = new MemoryStream();
        await FrameIo.WriteFramedAsync(stream, new byte[] { 4, 5 }, default);
        stream.Position = 0;
        Assert.Equal(new byte[] { 4, 5 }, await FrameIo.ReadFramedAsync(stream, default));
        Assert.Throws<ArgumentException>(() => FrameIo.PrefixLength(Array.Empty<byte>()));
        await Assert.ThrowsAsync<IOException>(() => FrameIo.ReadFramedAsync(new MemoryStream(new byte[] { 0, 1, 0, 0 }), default));
        await Assert.ThrowsAsync<EndOfStreamException>(() => FrameIo.ReadFramedAsync(new MemoryStream(new byte[] { 0, 0, 0, 9, 1 }), default));
    }

    [Fact]
    public void FileExplorer_ListsFoldersFirstWithSizesAndReportsMissingFolder()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllBytes(Path.Combine(dir, "a.txt"), new byte[5]);
        Directory.CreateDirectory(Path.Combine(dir, "z"));

        var listing = FileExplorer.ListDirectory(dir);
        Assert.True(listing.Succeeded);
        Assert.Equal(new[] { "z", "a.txt" }, listing.Entries.Select(e => e.Name));
        Assert.True(listing.Entries[0].Discoverable);
        Assert.Equal(5, listing.Entries[1].SentAt);

        var missing = FileExplorer.ListDirectory(Path.Combine(dir, "yok"));
        Assert.False(missing.Succeeded);
        Assert.Empty(missing.Entries);
        Assert.False(string.IsNullOrEmpty(missing.Error));
    }

    private sealed class Node : IDisposable
    {
        public readonly PeerChannel Channel;
        public readonly List<byte[]> Received = new();
        public readonly List<object> Status = new();

        public Node()
        {
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            Channel = new PeerChannel(socket, (type, payload, _) => { lock (Received) Received.Add(payload); },
                (_, value) => { lock (Status) Status.Add(value); });
        }

        public IPEndPoint EndPoint => (IPEndPoint)Channel.Socket.LocalEndPoint!;

        public void Dispose() => Channel.Stop();
    }

    private static void WaitFor(Func<bool> condition, int timeoutMs = 10000)
    {
        var deadline = Environment.TickCount64 + timeoutMs;
        while (!condition() && Environment.TickCount64 < deadline)
            Thread.Sleep(20);
        Assert.True(condition());
    }

    private static void SendOnceAndAck(Node a, Node b, IPEndPoint to)
    {
        var payload = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
        Assert.NotNull(a.Channel.SendReliable(5, payload, true, to));
        WaitFor(() => a.Channel.PendingCount() == 0);
        Thread.Sleep(400);
        lock (b.Received)
            Assert.Equal(payload, Assert.Single(b.Received));
    }

    [Fact]
    public void PeerChannel_ReliableMessageArrivesOnceAndIsAcked()
    {
        using Node a = new(), b = new();
        var (client, host) = Pair();
        a.Channel.BindPeer(b.EndPoint, client);
        b.Channel.BindPeer(a.EndPoint, host);
        a.Channel.Start();
        b.Channel.Start();
        SendOnceAndAck(a, b, b.EndPoint);
    }

    [Fact]
    public void PeerChannel_SendToSilentPeerIsAbandoned()
    {
        using Node a = new(), silent = new();
        var (client, _) = Pair();
        a.Channel.BindPeer(silent.EndPoint, client);
        a.Channel.Start();
        a.Channel.SendReliable(5, new byte[] { 1 }, true, silent.EndPoint, 2);
        WaitFor(() => { lock (a.Status) return a.Status.Count == 1; });
        Assert.Equal(1, a.Channel.GetStats().Abandoned);
        Assert.Equal(0, a.Channel.PendingCount());
        Assert.Equal(5, Assert.IsType<ValueTuple<int, byte>>(a.Status[0]).Item2);
    }

    [Fact]
    public void PeerChannel_ReliableMessageGoesThroughTheRelayTunnel()
    {
        using var relay = new RelayServer(0);
        using Node a = new(), b = new();
        var (client, host) = Pair();
        var sessionKey = FrameIo.NewNonce();
        foreach (var (node, channel) in new[] { (a, client), (b, host) })
        {
            node.Channel.BindPeer(relay.EndPoint, channel);
            node.Channel.BeginSession(relay.EndPoint, sessionKey);
            node.Channel.Start();
            WaitFor(() => { lock (node.Status) return node.Status.Count == 1; });
        }
        SendOnceAndAck(a, b, relay.EndPoint);
        Assert.True(b.Channel.GetStats().PacketsReceived >= 3);
    }
}

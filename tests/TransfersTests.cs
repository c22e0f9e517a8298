using System.Net;
using System.Net.Sockets;
using System.Text;
using App.Streaming;
using App.Transfers;
using MQTTnet;
using MQTTnet.Server;
using Transfers;
using Xunit;

namespace Tests;

public class TransfersTests
{
    private sealed class Requests
    {
        public readonly List<(int File, long Offset, int Length)> Items = new();
        public void Add(int file, long offset, int length) { lock (Items) Items.Add((file, offset, length)); }
    }

    [Fact]
    public void ReadAheadCache_WaitsForLateChunkAndRequestsAheadInPieces()
    {
        var requests = new Requests();
        var cache = new ReadAheadCache(3, "film.mkv", 2 * ReadAheadCache.ReadAheadBytes, "", requests.Add);
        _ = Task.Delay(150).ContinueWith(_ => cache.AddChunk(0, Encoding.ASCII.GetBytes("hello world")));

        var buffer = new byte[5];
        Assert.Equal(5, cache.ReadAt(0, buffer, 5, 5000));
        Assert.Equal("hello", Encoding.ASCII.GetString(buffer));
        Assert.Equal(new long[] { 0, 262144, 524288, 786432 }, requests.Items.Take(4).Select(r => r.Offset));
        Assert.All(requests.Items.Take(4), r => Assert.Equal((3, ReadAheadCache.ReadChunkBytes), (r.File, r.Length)));
    }

    [Fact]
    public void ReadAheadCache_RewindDropsTheCacheAndCloseWakesTheReader()
    {
        var requests = new Requests();
        var cache = new ReadAheadCache(0, "f", 64L * 1024 * 1024, "", requests.Add);
        cache.AddChunk(0, new byte[ReadAheadCache.ReadChunkBytes]);
        cache.AddChunk(10L * 1024 * 1024, new byte[16]);
        Assert.Equal(16, cache.ReadAt(10L * 1024 * 1024, new byte[16], 16, 1000));
        cache.AddChunk(10L * 1024 * 1024 + 16, new byte[16]);
        Assert.Equal(0, cache.ReadAt(0, new byte[4], 4, 0));
        Assert.Contains(requests.Items, r => r.Offset == 0);

        var reader = Task.Run(() => cache.ReadAt(0, new byte[4], 4, 20000));
        Thread.Sleep(100);
        cache.Close();
        Assert.True(reader.Wait(2000));
        Assert.Equal(0, reader.Result);
        Assert.True(cache.IsDisposed);
    }

    [Fact]
    public void PendingTransferTable_ClaimsOnceAndExpiresByClock()
    {
        long now = 1000;
        var table = new PendingTransferTable(() => now);
        table.Register("111", new[] { new FileEntry { Name = "a" } });
        table.Register("222", Array.Empty<FileEntry>());
        Assert.Equal(ClaimResult.Claimed, table.Claim("111", "alici"));
        Assert.Equal(ClaimResult.AlreadyClaimed, table.Claim("111"));
        Assert.Equal(ClaimResult.NotFound, table.Claim("333"));

        now = 5999;
        Assert.Empty(table.TakeExpired());
        now = 6000;
        Assert.Equal("222", Assert.Single(table.TakeExpired()).Kod);
        Assert.Equal(ClaimResult.NotFound, table.Claim("222"));
    }

    [Fact]
    public void ItemLookup_MatchesTrimmedPathIgnoringCase()
    {
        var items = new[] { new ReadAheadCache(0, "/tmp/Film.mkv", 1, "", (_, _, _) => { }) };
        Assert.True(ItemLookup.Contains(items, "  /TMP/film.MKV "));
        Assert.False(ItemLookup.Contains(items, "/tmp/other"));
        Assert.False(ItemLookup.Contains(items, "   "));
        Assert.False(ItemLookup.Contains(items, new string('a', 261)));
    }

    [Fact]
    public void FileTableWriter_WritesLayoutFlagsSplitSizeAndCutName()
    {
        var table = FileTableWriter.BuildTable(new List<(string, long)> { ("a.txt", 5), (new string('n', 300), 5L << 30) });
        Assert.Equal(4 + 2 * FileTableWriter.RecordSize, table.Length);
        Assert.Equal(2u, BitConverter.ToUInt32(table, 0));
        var second = table.AsSpan(4 + FileTableWriter.RecordSize, FileTableWriter.RecordSize).ToArray();
        Assert.Equal(0x80000044u, BitConverter.ToUInt32(second, 0));
        Assert.Equal(128u, BitConverter.ToUInt32(second, 36));
        Assert.Equal(1u, BitConverter.ToUInt32(second, 64));
        Assert.Equal(1073741824u, BitConverter.ToUInt32(second, 68));
        Assert.Equal(new string('n', 259) + "\0", Encoding.Unicode.GetString(second, 72, 520));
        Assert.Equal("a.txt", Encoding.Unicode.GetString(table, 4 + 72, 10));
    }

    [Fact]
    public void JsonPayload_ReadsObjectsNumbersListsAndAppliesItsRules()
    {
        var d = JsonPayload.ParseObject(Encoding.UTF8.GetBytes("{\"n\":7,\"f\":2.5,\"l\":[1,\"x\",{\"k\":true}],\"s\":\"false\",\"z\":0}"))!;
        Assert.Equal(7L, d["n"]);
        var list = Assert.IsType<List<object?>>(d["l"]);
        Assert.Equal(true, Assert.IsType<Dictionary<string, object?>>(list[2])["k"]);
        Assert.Equal(2, JsonPayload.GetLong(d, "f"));
        Assert.Equal(0, JsonPayload.GetLong(d, "yok"));
        Assert.True(JsonPayload.GetBool(d, "s"));
        Assert.False(JsonPayload.GetBool(d, "z"));
        Assert.Null(JsonPayload.ParseObject("[1]"));
        Assert.Null(JsonPayload.ParseObject("{bozuk"));
    }

    internal static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    [Fact]
    public async Task DiscoveryClient_ConnectsPublishesCallAndDisconnects()
    {
        var port = FreePort();
        var options = new MqttServerOptionsBuilder().WithDefaultEndpoint().WithDefaultEndpointPort(port)
            .WithDefaultEndpointBoundIPAddress(IPAddress.Loopback).Build();
        using var broker = new MqttServerFactory().CreateMqttServer(options);
        await broker.StartAsync();

        using var subscriber = new MqttClientFactory().CreateMqttClient();
        var received = new TaskCompletionSource<(string Topic, string Json)>();
        subscriber.ApplicationMessageReceivedAsync += e =>
        {
            if (e.ApplicationMessage.Topic.EndsWith("peer-42"))
                received.TrySetResult((e.ApplicationMessage.Topic, e.ApplicationMessage.ConvertPayloadToString()));
            return Task.CompletedTask;
        };
        await subscriber.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", port).Build());
        await subscriber.SubscribeAsync("#");

        var client = new DiscoveryClient("node-1234", _ => { }, _ => { }, null);
        Assert.True(client.Connect("127.0.0.1", port));
        Assert.True(client.IsConnected());
        client.PublishCall("peer-42", new Dictionary<string, object?> { ["k"] = "123", ["n"] = 5L });
        var message = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
        var payload = JsonPayload.ParseObject(message.Json)!;
        Assert.Equal("123", payload["k"]);
        Assert.Equal(5L, payload["n"]);

        client.Disconnect();
        Assert.False(client.IsConnected());
        Assert.False(new DiscoveryClient("node-5678", _ => { }, _ => { }, null).Connect("127.0.0.1", FreePort()));
    }

    private static string TempFile(int size)
    {
        var path = Path.GetTempFileName();
        File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)(i * 31)).ToArray());
        return path;
    }

    [Fact]
    public void MqttBridge_SendsTheFileInChunksWithProgressAndDone()
    {
        var path = TempFile(2 * MqttBridge.ChunkSize + 100);
        var chunks = new List<(byte Kind, byte[] Data, bool Last, int? Offset)>();
        var progress = new List<(long, long)>();
        var done = new ManualResetEventSlim();
        var bridge = new MqttBridge(path, (kind, data, last, offset) => { chunks.Add((kind, data, last, offset)); return 0; },
            (sent, total) => progress.Add((sent, total)), done.Set, port: 9, bekleyen: () => 0);
        bridge.StartWorker();
        Assert.True(done.Wait(10000));

        Assert.Equal(File.ReadAllBytes(path), chunks.SelectMany(c => c.Data).ToArray());
        Assert.Equal(new int?[] { 0, MqttBridge.ChunkSize, 2 * MqttBridge.ChunkSize }, chunks.Select(c => c.Offset));
        Assert.Equal(new[] { false, false, true }, chunks.Select(c => c.Last));
        Assert.All(chunks, c => Assert.Equal(9, c.Kind));
        Assert.Equal((new FileInfo(path).Length, new FileInfo(path).Length), progress[^1]);
        Assert.True(bridge.IsStarted());
        Assert.True(bridge.IsConnected());
    }

    [Fact]
    public void MqttBridge_FailedSendEndsInError()
    {
        var error = new TaskCompletionSource<string>();
        var doneCalled = false;
        var bridge = new MqttBridge(TempFile(10), (_, _, _, _) => null, onDone: () => doneCalled = true, onError: e => error.TrySetResult(e));
        bridge.StartWorker();
        Assert.True(error.Task.Wait(10000));
        Assert.False(doneCalled);
        Assert.False(bridge.IsConnected());
    }
}

/*
 * Connects to an MQTT broker, routes incoming JSON messages on node-specific topics to the call
 * and answer callbacks, and publishes calls, answers and periodic heartbeats. A connection is made
 * by _dene, whose event handlers keep the connected flag current and start _reconnect after a
 * disconnect unless _stop is set. After a successful reconnect the two incoming node topics are
 * subscribed again, because clean sessions lose subscriptions. _checkId listens on the heartbeat
 * topic to detect another node using the same id, relying on _onMessage to fill _lastHb. The
 * static helpers build and read lists of [address, port] pairs exchanged in payloads.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.Text;
using MQTTnet;
using System.Buffers;
using MQTTnet.Protocol;

namespace Transfers;

/// <summary>
/// MQTT bağlantı yöneticisi: çağrı/cevap mesajları, heartbeat ve yeniden bağlanma.
/// </summary>
public sealed partial class DiscoveryClient
{
    /// <summary>
    /// Current node id, used in subscribed, published and heartbeat topic names; _checkId can
    /// replace it, so code reads it through GetNodeId each time instead of keeping a copy.
    /// </summary>
    private string _nodeId;
    /// <summary>
    /// Optional source of a fresh node id; without it, a duplicate id found by _checkId is kept.
    /// </summary>
    private readonly Func<string>? _idFactory;
    private readonly Action<Dictionary<string, object?>> _onCall;
    private readonly Action<Dictionary<string, object?>> _onAnswer;
    private readonly Action<string>? _status;
    private bool _connected;

    private IMqttClient? _client;
    /// <summary>
    /// Signal that ends the heartbeat thread; setting it also cuts short the ten-second wait
    /// between beats.
    /// </summary>
    private ManualResetEventSlim? _hbStop;
    /// <summary>
    /// Read by the disconnect handler and on every _reconnect iteration, which run on other threads
    /// than the caller that sets it.
    /// </summary>
    private volatile bool _stop;
    /// <summary>
    /// Latest heartbeat payload for this node id, written by _onMessage and polled by _checkId.
    /// </summary>
    private Dictionary<string, object?>? _lastHb;
    private string? _lastBrokerHost;
    private int _lastBrokerPort;
    private volatile bool _reconnecting;

    public string GetNodeId() => _nodeId;

    private void SetNodeId(string value) => _nodeId = value;

    public Func<string>? IdFactory => _idFactory;

    public Action<Dictionary<string, object?>> OnCall => _onCall;

    public Action<Dictionary<string, object?>> OnAnswer => _onAnswer;

    public Action<string>? GetErrorHandler() => _status;

    public string? Address { get; private set; }

    public bool IsConnected() => _connected;

    private void SetConnected(bool value) => _connected = value;

    public DiscoveryClient(string nodeId,
        Action<Dictionary<string, object?>> onCall,
        Action<Dictionary<string, object?>> onAnswer, Action<string>? status,
        Func<string>? idFactory = null)
    {
        _nodeId = nodeId;
        SetNodeId(nodeId);
        _onCall = onCall;
        _onAnswer = onAnswer;
        _status = status;
        _idFactory = idFactory;
    }

    /// <summary>
    /// Bağlanmayı dener. Başarısız olursa exception yutulur, false döner.
    /// </summary>
    private bool _dene(string host, int port)
    {
        // Any failure, including the five-second timeout, ends as false, so a caller cannot tell a
        // refused connection from a bad host name.
        try
        {
            var client = new MqttClientFactory().CreateMqttClient();
            // Adds the first eight characters of a formatted new Guid, so two instances with the
            // same node id still get different broker client ids.
            var cid = StringTable.GetEntry37() + GetNodeId() + StringTable.GetEntry40() + Guid.NewGuid().ToString(StringTable.GetEntry41()).Substring(0, 8);

            // Connected/disconnected durumunu takip et
            client.ConnectedAsync += e =>
            {
                // Fires on both connect and reconnect, which lets _dene and _reconnect check
                // IsConnected right after awaiting.
                SetConnected(true);
                _reconnecting = false;
                return Task.CompletedTask;
            };
            client.DisconnectedAsync += e =>
            {
                SetConnected(false);
                // The reconnect loop runs in the background without being awaited, so this handler
                // returns at once.
                if (!_stop) _ = _reconnect(host, port);
                return Task.CompletedTask;
            };

            client.ApplicationMessageReceivedAsync += e =>
            {
                _onMessage(e.ApplicationMessage);
                return Task.CompletedTask;
            };

            var opts = new MqttClientOptionsBuilder()
                .WithTcpServer(host, port)
                .WithClientId(cid)
                .WithCleanSession(true)
                .Build();
            // The attempt is cancelled after five seconds; the token source is disposed in finally
            // on every path.
            var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
            try
            {
                client.ConnectAsync(opts, cts.Token).GetAwaiter().GetResult();
                // Relies on the ConnectedAsync handler having set the flag already; if not, the
                // client is disposed and the attempt counts as failed.
                if (!IsConnected())
                {
                    try { client.Dispose(); } catch { }
                    return false;
                }
                // Stored only on success, so a failed attempt leaves any earlier client in
                // _client.
                _client = client;
                _lastBrokerHost = host;
                _lastBrokerPort = port;
                return true;
            }
            catch (Exception)
            {
                try { client.Dispose(); } catch { }
                // Rethrown to the outer catch, which turns it into false after the client has been
                // disposed.
                throw;
            }
            finally
            {
                cts.Dispose();
            }
        }
        catch (Exception)
        {
            return false;
        }
    }

    private async Task _reconnect(string host, int port)
    {
        // Up to 300 tries three seconds apart, about fifteen minutes in total, ending early once
        // connected or stopped.
        for (int i = 0; i < 300 && !_stop && !IsConnected(); i++)
        {
            try
            {
                await Task.Delay(3000).ConfigureAwait(false);
            }
            catch (Exception) { return; }
            // Rechecked because the flags may have changed during the delay.
            if (_stop || IsConnected()) return;  // zaten bağlıysak çık
            try
            {
                // Reuses the existing client so its event handlers stay attached; with no client
                // nothing is tried and the loop only waits.
                var cl = _client;
                if (cl != null)
                {
                    // Doğrudan reconnect dene
                    await cl.ReconnectAsync().ConfigureAwait(false);
                    if (IsConnected())
                    {
                        // The current node id is read here, so a changed id is what gets
                        // resubscribed.
                        _subTopic(StringTable.GetEntry35() + GetNodeId());
                        _subTopic(StringTable.GetEntry36() + GetNodeId());
                    }
                }
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// Aynı kimlikle yakın zamanda heartbeat gönderen başka bir cihaz varsa yeni kimlik üretir.
    /// </summary>
    private void _checkId()
    {
        // Each round listens on the heartbeat topic of the current id; a fresh heartbeat means the
        // id is taken, so a new id is drawn and checked in the next round, at most five rounds.
        for (int attempt = 0; attempt < 5; attempt++)
        {
            var topic = StringTable.GetEntry42() + GetNodeId();
            // Cleared before subscribing so a heartbeat from an earlier round is not taken as a
            // new one.
            _lastHb = null;
            try
            {
                _subTopic(topic);
            }
            catch (Exception)
            {
                // Without a working subscription the check stops and the current id is kept.
                break;
            }
            // Waits up to 1.2 seconds, polling every 50 ms, for _onMessage to store a heartbeat.
            var deadline = Environment.TickCount64 + 1200;
            while (Environment.TickCount64 < deadline && _lastHb == null)
                Thread.Sleep(50);
            var hb = _lastHb;
            try { _unsubTopic(topic); } catch (Exception) { }

            // The timestamp may be a double, long or int depending on how the JSON number was
            // parsed; any other type counts as 0.
            double seen = 0;
            if (hb != null && hb.TryGetValue(StringTable.GetEntry43(), out var tv))
            {
                seen = tv switch
                {
                    double dv => dv,
                    long lv => lv,
                    int iv => iv,
                    _ => 0d
                };
            }
            // The id is kept when no heartbeat came or its stamp is 25 seconds old or older; for
            // example, a stamp 10 seconds old gives 10 < 25, so a new id is generated.
            if (!(seen > 0 && UnixSeconds() - seen < 25)) return;
            if (IdFactory == null) return;
            // After the fifth round a newly generated id is kept without being checked.
            SetNodeId(IdFactory());
        }
    }

    private void _onMessage(MqttApplicationMessage msg)
    {
        // The payload sequence is copied into one array; anything that is not a JSON object is
        // ignored.
        var p = JsonPayload.ParseObject(msg.Payload.ToArray());
        if (p == null) return;
        var t = msg.Topic;
        var pfx = StringTable.GetEntry44();
        // Only topics under the shared prefix are handled, and the remainder decides which handler
        // runs.
        if (!t.StartsWith(pfx, StringComparison.Ordinal)) return;
        var sfx = t.Substring(pfx.Length);

        // After the matched kind, a fixed number of characters is skipped and the rest must equal
        // the current node id, so messages for other ids are dropped.
        if (sfx.StartsWith(StringTable.GetEntry45(), StringComparison.Ordinal) && sfx.Substring(5) == GetNodeId())
        {
            // The callback runs synchronously before the receive handler returns.
            OnCall(p);
            return;
        }
        if (sfx.StartsWith(StringTable.GetEntry46(), StringComparison.Ordinal) && sfx.Substring(7) == GetNodeId())
        {
            OnAnswer(p);
            return;
        }
        // Heartbeat topic
        if (sfx.StartsWith(StringTable.GetEntry47(), StringComparison.Ordinal) && sfx.Substring(7) == GetNodeId())
            _lastHb = p;
    }

    /// <summary>
    /// The topic is the call prefix plus the target node id h, the same shape each node subscribes
    /// to for its own id.
    /// </summary>
    public void PublishCall(string h, Dictionary<string, object?> payload) => _pub(StringTable.GetEntry35() + h, payload, false);
    public void PublishAnswer(string h, Dictionary<string, object?> payload) => _pub(StringTable.GetEntry36() + h, payload, false);

    /// <summary>
    /// Subscribes synchronously at QoS 0, so messages can be lost and are not redelivered; does
    /// nothing while no client exists.
    /// </summary>
    private void _subTopic(string topic)
    {
        var client = _client;
        if (client == null) return;
        var opts = new MqttClientSubscribeOptionsBuilder()
            .WithTopicFilter(f => f.WithTopic(topic).WithQualityOfServiceLevel(MqttQualityOfServiceLevel.AtMostOnce))
            .Build();
        client.SubscribeAsync(opts, CancellationToken.None).GetAwaiter().GetResult();
    }

    private void _unsubTopic(string topic)
    {
        var client = _client;
        if (client == null) return;
        var opts = new MqttClientUnsubscribeOptionsBuilder().WithTopicFilter(topic).Build();
        client.UnsubscribeAsync(opts, CancellationToken.None).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Starts a background thread that publishes a heartbeat stamped with the current time for the
    /// current node id, then waits ten seconds or until the signal is set.
    /// </summary>
    private void _beat()
    {
        var signal = new ManualResetEventSlim(false);
        // Each call creates a new signal, and an earlier thread keeps waiting on its own.
        _hbStop = signal;
        new Thread(() =>
        {
            while (!signal.IsSet)
            {
                // Publish errors are swallowed so a broken connection does not end the loop; the
                // node id is read on every beat, so a changed id is used at once.
                try { _pub(StringTable.GetEntry42() + GetNodeId(), new Dictionary<string, object?> { [StringTable.GetEntry43()] = UnixSeconds(), [StringTable.GetEntry139()] = 1 }, true); } catch { }
                signal.Wait(10000);
            }
        })
        { IsBackground = true, Name = StringTable.GetEntry49() }.Start();
    }

    /// <summary>
    /// Dividing milliseconds by 1000.0 keeps the fraction: 12345 ms gives 12.345.
    /// </summary>
    private static double UnixSeconds() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;

    /// <summary>
    /// Karşı cihaz bilgisinden olası LAN endpointlerini oluştur.
    /// </summary>
    public static List<IPEndPoint> ParseEndpoints(Dictionary<string, object?> payload)
    {
        // Candidates are gathered in order (the single pair, then the pair list, then two table
        // addresses with the separate port), and duplicates are removed keeping the first
        // occurrence.
        var list = new List<IPEndPoint>();

        long port = 0;
        // A missing or non-numeric port gives 0, which skips the table addresses below.
        if (payload.TryGetValue(StringTable.GetEntry50(), out var pptVal)) port = _toLong(pptVal);

        // Arrays parsed by JsonPayload arrive as List<object>; a pair must have exactly two items,
        // address then port.
        if (payload.TryGetValue(StringTable.GetEntry51(), out var piVal) && piVal is List<object> piList && piList.Count == 2)
        {
            var ip = piList[0] as string;
            if (ip != null && ip.Length > 0 && IPAddress.TryParse(ip, out var parsed))
            {
                // The IPEndPoint constructor rejects ports outside 0 to 65535 with an exception
                // that reaches the caller.
                var ep = new IPEndPoint(parsed, (int)_toLong(piList[1]));
                list.Add(ep);
            }
        }

        if (payload.TryGetValue(StringTable.GetEntry52(), out var ipsVal) && ipsVal is List<object> list2)
        {
            foreach (var row in list2)
            {
                // Malformed rows are skipped instead of failing the whole list.
                if (row is not List<object> item || item.Count != 2)
                    continue;
                var ipStr = item[0] as string;
                if (ipStr is { Length: > 0 } && IPAddress.TryParse(ipStr, out var parsed))
                {
                    list.Add(new IPEndPoint(parsed, (int)_toLong(item[1])));
                }
            }
        }

        if (port > 0)
        {
            list.Add(new IPEndPoint(IPAddress.Parse(StringTable.GetEntry53()), (int)port));
            list.Add(new IPEndPoint(IPAddress.Parse(StringTable.GetEntry54()), (int)port));
        }

        // Tekilleştir
        var seen = new List<IPEndPoint>();
        // IPEndPoint compares address and port, so the same pair listed twice keeps one entry,
        // while the same address with another port stays.
        foreach (var ep in list)
        {
            if (!seen.Contains(ep)) seen.Add(ep);
        }
        return seen;
    }

    /// <summary>
    /// Doubles round half to even, so 2.5 gives 2 and 3.5 gives 4; non-numeric values give 0.
    /// </summary>
    private static long _toLong(object? v) => v switch
    {
        long lv => lv,
        double dv => (long)Math.Round(dv),
        int iv => iv,
        _ => 0
    };

    /// <summary>
    /// Yerel IPv4 adreslerinden aday listesi türet.
    /// </summary>
    public static List<List<object>> GetLocalAddresses(int port)
    {
        // Starts with one table entry, so the result is never empty even when both lookups fail.
        var ip = new List<string> { StringTable.GetEntry54() };
        try
        {
            // Connecting a UDP socket sends no packet but makes the system pick the local address
            // of the outgoing route, which is then read back.
            using var s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            s.Connect(StringTable.GetEntry55(), 80);
            var my = ((IPEndPoint)s.LocalEndPoint!).Address.ToString();
            if (my.Length > 0 && !ip.Contains(my)) ip.Add(my);
        }
        catch { }
        try
        {
            // Adds the host's other IPv4 addresses from DNS, skipping duplicates and addresses
            // that start with the table prefix.
            foreach (var addr in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (addr.AddressFamily != AddressFamily.InterNetwork) continue;
                var pt = addr.ToString();
                if (pt.Length > 0 && !ip.Contains(pt) && !pt.StartsWith(StringTable.GetEntry56())) ip.Add(pt);
            }
        }
        catch { }
        // Pairs each address with the same port in the [address, port] shape that ParseEndpoints
        // reads.
        return ip.Select(i => new List<object> { i, port }).ToList();
    }
}

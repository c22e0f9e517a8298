using System.Text.Json;
using App.Text;
using MQTTnet;
using MQTTnet.Protocol;

namespace Transfers;

public sealed partial class DiscoveryClient
{
    /// <summary>
    /// Broker'a bağlanır, kimlik çakışmasını denetler, çağrı/cevap konularına abone olur ve
    /// heartbeat'i başlatır. Bağlanamazsa false döner.
    /// </summary>
    public bool Connect(string host, int port)
    {
        _stop = false;
        if (!_dene(host, port)) return false;
        _checkId();
        _subTopic(StringTable.GetEntry35() + GetNodeId());
        _subTopic(StringTable.GetEntry36() + GetNodeId());
        _beat();
        return true;
    }

    /// <summary>Heartbeat'i durdurur, bağlantıyı kapatır; yeniden bağlanma denenmez.</summary>
    public void Disconnect()
    {
        _stop = true;
        _hbStop?.Set();
        var client = _client;
        _client = null;
        if (client == null) return;
        try { client.DisconnectAsync().GetAwaiter().GetResult(); } catch (Exception) { }
        client.Dispose();
        SetConnected(false);
    }

    private void _pub(string topic, Dictionary<string, object?> payload, bool retain)
    {
        var client = _client;
        if (client == null) return;
        var msg = new MqttApplicationMessageBuilder()
            .WithTopic(topic)
            .WithPayload(JsonSerializer.SerializeToUtf8Bytes(payload))
            .WithQualityOfServiceLevel(MqttQualityOfServiceLevel.AtMostOnce)
            .WithRetainFlag(retain)
            .Build();
        client.PublishAsync(msg, CancellationToken.None).GetAwaiter().GetResult();
    }
}

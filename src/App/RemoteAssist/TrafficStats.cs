namespace App.RemoteAssist;

/// <summary>
/// Callers lock the instance itself while updating these counters.
/// </summary>
public sealed class TrafficStats
{
    public long PacketsSent;
    public long PacketsReceived;
    public long BytesSent;
    public long BytesReceived;
    public long Abandoned;
    public long Suppressed;
}

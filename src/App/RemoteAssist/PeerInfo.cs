namespace App.RemoteAssist;

/// <summary>
/// One entry of a remote listing; FileExplorer reuses these fields for files (see there).
/// </summary>
public sealed class PeerInfo
{
    public string Name { get; set; } = "";
    public bool Discoverable { get; set; }
    public long SentAt { get; set; }
    public long ReceivedAt { get; set; }
}

public sealed class PeerListResponse
{
    public bool Succeeded { get; set; }
    public List<PeerInfo> Entries { get; set; } = new();
    public string? Error { get; set; }
}

/// <summary>
/// A channel that can carry its traffic through a relay tunnel (PeerChannel).
/// </summary>
public interface IRelayChannel
{
}

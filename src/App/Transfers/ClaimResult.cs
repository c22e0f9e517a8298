namespace App.Transfers;

/// <summary><see cref="PendingTransferTable.Claim"/> sonucu.</summary>
public enum ClaimResult
{
    Claimed,
    AlreadyClaimed,
    NotFound,
}

/*
 * Stores connection settings in private fields behind getter and setter pairs that keep values
 * exactly as given, with no range checks, so unset values stay zero or false and negative numbers
 * are kept.
 */
namespace Transfers;

public sealed class ConnectionOptions
{
    private int _retryDelay;
    private int _maxRetries;
    private int _timeoutSeconds;
    private bool _enabled;

    public int GetRetryDelay() => _retryDelay;

    public void SetRetryDelay(int value) => _retryDelay = value;

    public int GetMaxRetries() => _maxRetries;

    public void SetMaxRetries(int value) => _maxRetries = value;

    public int GetTimeoutSeconds() => _timeoutSeconds;

    public void SetTimeoutSeconds(int value) => _timeoutSeconds = value;

    public bool IsEnabled() => _enabled;

    public void SetEnabled(bool value) => _enabled = value;
}

/*
 * Declares a contract for handling dictionary messages, resetting, and receiving text
 * notifications.
 */
namespace Transfers;

public interface IMessageHandler
{
    void Handle(Dictionary<string, object> msg);
    void Reset();
    void Notify(string message);
}

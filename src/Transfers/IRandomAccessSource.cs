/*
 * Declares a named byte source with a length, read from any position into a buffer.
 */
namespace Transfers;

public interface IRandomAccessSource
{
    string Name { get; }
    long Length { get; }
    int Read(long position, byte[] buffer, int offset, int count);
    void Close();
    bool CanRead { get; }
}

/*
 * Contract for request parameters that supply a single string Path.
 */
namespace Galvezo.Network.CacheServer
{
    public interface IRequestParameter
    {
        string Path { get; }
    }
}

/*
 * Byte-array serializer contract; the class constraint restricts Deserialize to reference types.
 */
namespace Galvezo.Network.MsgPack
{
    public interface ISerializer
    {
        byte[] Serialize(object obj);
        T Deserialize<T>(byte[] data) where T : class;
    }
}

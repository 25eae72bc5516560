/*
 * Typed accessors for one decoded value; UnboxArray yields child values as further IDecoded,
 * allowing nested structures.
 */
namespace SolteRex {
    /// <summary>
    /// デコード済みの値。MsgPackDecoded が実装する。
    /// </summary>
    public interface IDecoded {
        bool UnboxBool();
        byte UnboxByte();
        int UnboxInt();
        long UnboxLong();
        float UnboxFloat();
        string UnboxString();
        uint UnboxUInt();
        IDecoded[] UnboxArray();
    }
}

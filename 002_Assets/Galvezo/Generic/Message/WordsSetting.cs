/*
 * Serializable struct holding an int size beside a uint array; it does not enforce that size
 * matches the array length.
 */
namespace Galvezo.Generic.Message
{
    [System.Serializable]
    public struct WordsSetting
    {
        public int size;
        public uint[] words;
    }
}

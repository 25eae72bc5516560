/*
 * IDeserializer turns a JSON string into T. ISettingHolder has a Key, checks loading per id, adds
 * named JSON bodies and clears.
 */
namespace Galvezo.Generic
{
    public interface IDeserializer<T>
    {
        T Deserialize(string json);
    }

    public interface ISettingHolder
    {
        string Key { get; }
        bool IsLoaded(string id);
        void Add(string jsonName, string body);
        void Clear();
    }
}

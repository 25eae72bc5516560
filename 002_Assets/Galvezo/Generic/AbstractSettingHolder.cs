/*
 * Defines the base for named setting caches that are filled from text bodies. Each holder pairs a
 * Key with a deserializer. A loader calls Add with a body, and the holder deserializes it into
 * Cache. IsLoaded reports whether data is present, and Clear drops it. Subclasses differ in the
 * shape of the cache: a single object, a list or a dictionary.
 */
namespace Galvezo.Generic
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Cache starts null here; the list and dictionary variants replace it with an empty collection
    /// in their own constructors, which run after this one.
    /// </summary>
    public abstract class AbstractSettingHolder<CacheType, DeserilizeType> : ISettingHolder
        where CacheType : class, new()
    {
        public string Key { private set; get; }
        protected CacheType Cache;
        protected IDeserializer<DeserilizeType> deserializer;

        public AbstractSettingHolder(string key, IDeserializer<DeserilizeType> deserializer)
        {
            this.Key = key;
            this.deserializer = deserializer;
            this.Cache = null;
        }

        public virtual void Clear()
        {
            this.Cache = null;
        }

        /// <summary>
        /// Base rule: loaded means a cache object exists; the path argument is not used here.
        /// </summary>
        public virtual bool IsLoaded(string assetBundlePath)
        {
            return this.Cache != null;
        }

        public abstract void Add(string assetBundlePath, string body);
    }

    public abstract class AbstractSingleSettingHolder<CacheType> : AbstractSettingHolder<CacheType, CacheType>
        where CacheType : class, new()
    {
        public AbstractSingleSettingHolder(string key, IDeserializer<CacheType> deserializer) : base(key, deserializer)
        {
        }
        
        public override void Add(string _, string body)
        {
            // Each Add replaces the previous object, and the path is ignored.
            this.Cache = deserializer.Deserialize(body);
        }
    }
    
    public abstract class AbstractListSettingHolder<Type> : AbstractSettingHolder<List<Type>, List<Type>>
    {
        public AbstractListSettingHolder(string key, IDeserializer<List<Type>> deserializer) : base(key, deserializer)
        {
            this.Cache = new List<Type>();
        }

        /// <summary>
        /// Empties the list in place rather than nulling it, so IsLoaded relies on the count.
        /// </summary>
        public override void Clear()
        {
            this.Cache.Clear();
        }

        public override bool IsLoaded(string _)
        {
            // A list that was loaded but deserialized to zero items still counts as not loaded.
            return this.Cache.Count != 0;
        }

        public override void Add(string _, string body)
        {
            // Replaces the whole list instead of appending to it.
            this.Cache = deserializer.Deserialize(body);
        }
    }

    /// <summary>
    /// Leaves Add abstract because the deserialized type can differ from the dictionary and must be
    /// converted by the subclass.
    /// </summary>
    public abstract class AbstractKeyValueSettingHolder<Key, Value, DeserializeType> : AbstractSettingHolder<Dictionary<Key, Value>, DeserializeType>
    {
        public AbstractKeyValueSettingHolder(string key, IDeserializer<DeserializeType> deserializer) : base(key, deserializer)
        {
            this.Cache = new Dictionary<Key, Value>();
        }

        public override void Clear()
        {
            this.Cache.Clear();
        }

        public override bool IsLoaded(string _)
        {
            return this.Cache.Count != 0;
        }
    }

    /// <summary>
    /// Variant where the deserializer produces the dictionary itself, so Add can store its result
    /// directly.
    /// </summary>
    public abstract class AbstractKeyValueSettingHolder<Key, Value> : AbstractKeyValueSettingHolder<Key, Value, Dictionary<Key, Value>>
    {
        public AbstractKeyValueSettingHolder(string key, IDeserializer<Dictionary<Key, Value>> deserializer) : base(key, deserializer)
        {
            this.Cache = new Dictionary<Key, Value>();
        }
        
        public override void Add(string _, string body)
        {
            this.Cache = deserializer.Deserialize(body);
        }
    }
}

/*
 * Converts objects to and from MessagePack maps by reflection, using only properties marked with
 * SerializeInfoAttribute, whose Key becomes the map key. Serialize writes a map header counting
 * the included properties, then a key and value for each, picking a writer by the declared
 * property type: nullable, primitive, string, enum, generic collection or nested object.
 * Deserialize reads a map header, creates the target with its parameterless constructor and fills
 * properties whose Key matches, skipping unknown keys. Enums travel as snake_case names.
 */
using System;
using System.Linq;
using MsgPack;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Galvezo.Network.MsgPack {
  public class MsgPackSerializer {
    public MsgPackSerializer() {
      
    }

    /// <summary>
    /// obj must not be null; the root is always written as a map, empty when no marked property
    /// qualifies.
    /// </summary>
    public static byte[] Serialize(object obj) {
      MemoryStream stream = new MemoryStream();
      Packer packer = Packer.Create(stream);

      Serialize(packer, obj);

      return stream.ToArray();
    }

    static void Serialize(Packer packer, object obj) {
      // The first pass counts entries so the map header is right before any key is written; it
      // must agree with the second pass.
      PropertyInfo[] properties = obj.GetType().GetProperties();
      int count = 0;
      foreach (PropertyInfo prop in properties) {
        object[] attrs = prop.GetCustomAttributes(typeof(SerializeInfoAttribute), true);
        // A property with the attribute counts unless it is Optional and currently null, e.g.
        // three marked properties with one optional null give a header of 2.
        bool skip = attrs.Length > 0 ? true : false;
        foreach (object attr in attrs) {
          if ((attr as SerializeInfoAttribute).Optional && prop.GetGetMethod().Invoke(obj, null) == null) {
            skip = false;
          }
        }
        count += skip ? 1 : 0;
      }

      if (count == 0) {
        packer.PackMapHeader(0);
        return;
      }

      packer.PackMapHeader(count);
      foreach (PropertyInfo prop in properties) {
        object[] attrs = prop.GetCustomAttributes(typeof(SerializeInfoAttribute), true);
          
        foreach (object attr in attrs) {
          SerializeInfoAttribute serializeAttr = attr as SerializeInfoAttribute;
          Type type = prop.GetGetMethod().ReturnType;
          object value = prop.GetGetMethod().Invoke(obj, null);

          // Optional nulls are left out, matching the count; non-optional nulls still get a key.
          if (serializeAttr.Optional && value == null) {
            continue;
          }

          packer.PackString(serializeAttr.Key);
          Serialize(packer, type, value);
        }
      }
    }

    /// <summary>
    /// Nullable&lt;T&gt; is tested first because int? is not primitive, and before the generic
    /// writer since Nullable&lt;T&gt; is itself generic and would throw there.
    /// </summary>
    static void Serialize(Packer packer, Type type, object value) {
      if (SerializeNullableType(packer, type, value)) {
       return;
      } 

      if (SerializePrimitive(packer, type, value)) {
        return;
      } 
      
      if (SerializeString(packer, type, value)) {
        return;
      } 
      
      if (SerializeEnumeration(packer, type, value)) {
        return;
      } 
      
      if (SerializeGenericType(packer, type, value)) {
        return;
      }

      SerializeObject(packer, type, value);
    }
    
    static bool SerializeNullableType(Packer packer, Type type, object value) {
      bool is_nullable_type = Nullable.GetUnderlyingType(type) != null;
      if (!is_nullable_type) {
        return false;
      }

      // Only these five nullable types are handled; any other Nullable<T> throws.
      if (type == typeof(ulong?)) {
        packer.Pack((ulong?)value);
      } else if (type == typeof(long?)) {
        packer.Pack((long?)value);
      } else if (type == typeof(int?)) {
        packer.Pack((int?)value);
      } else if (type == typeof(bool?)) {
        packer.Pack((bool?)value);
      } else if (type == typeof(float?)) {
        packer.Pack((float?)value);
      } else {
        throw new Exception("can't serialize this type[" + type.Name + "]");
      }

      return true;
    }

    static bool SerializePrimitive(Packer packer, Type type, object value) {
      // Other primitives such as short, byte or double throw here instead of reaching the object
      // writer.
      if (!type.IsPrimitive) {
        return false;
      }

      if (type == typeof(ulong)) {
        packer.Pack((ulong)value);
      } else if (type == typeof(long)) {
        packer.Pack((long)value);
      } else if (type == typeof(int)) {
        packer.Pack((int)value);
      } else if (type == typeof(bool)) {
        packer.Pack((bool)value);
      } else if (type == typeof(float)) {
        packer.Pack((float)value);
      } else {
        throw new Exception("can't serialize this type[" + type.Name + "]");
      }
      
      return true;
    }

    static bool SerializeString(Packer packer, Type type, object value) {
      if (type != typeof(string)) {
        return false;
      }
      
      packer.PackString((string)value);
      return true;
    }
    
    static bool SerializeEnumeration(Packer packer, Type type, object value) {
      if (!type.IsEnum) {
        return false;
      }
      // Enum names become snake_case strings, e.g. FooBar becomes "foo_bar"; Deserialize reverses
      // this with Camelize.
      packer.PackString(value.ToString().ToSnakeCaseFromCamelCase());

      return true;
    }

    static bool SerializeGenericType(Packer packer, Type type, object value) {
      if (!type.IsGenericType) {
        return false;
      }

      // A null list or dictionary becomes nil, which DeserializeGenericType reads back as null.
      if (value == null) {
        packer.PackNull();
        return true;
      }

      // Items use the declared element type, not their runtime type, to pick a writer.
      if (value is IList) {
        IList list = (IList)value;
        Type[] generic_types = type.GetGenericArguments();
        packer.PackArrayHeader(list.Count);

        foreach (object item in list) {
          Serialize(packer, generic_types[0], item);
        }

        return true;
      } else if (value is IDictionary) {
        IDictionary collection = (IDictionary)value;
        Type[] generic_types = type.GetGenericArguments();
        packer.PackMapHeader(collection.Count);

        // Values are fetched through the runtime type's Item indexer; keys and values use the
        // first and second generic arguments.
        PropertyInfo item_property = value.GetType().GetProperty("Item");
        foreach (var key in collection.Keys) {
          var item_value = item_property.GetValue(value, new object[] { key });
          Serialize(packer, generic_types[0], key);
          Serialize(packer, generic_types[1], item_value);
        }

        return true;
      }
      throw new Exception("can't serialize this type[" + type.Name + "]");
    }

    static bool SerializeObject(Packer packer, Type type, object value) {
      if (value == null) {
        // A non-null nested object is written as its own map, from its runtime type's marked
        // properties.
        packer.PackNull();
      } else {
        Serialize(packer, value);
      }
      return true;
    }

    public static T Deserialize<T>(byte[] data) where T : class {
      MemoryStream stream = new MemoryStream(data);
      return Deserialize<T>(stream);
    }

    public static T Deserialize<T>(Stream stream) where T : class {
      // An empty stream yields null instead of an exception.
      if (stream.Length <= 0) {
        return null;
      }

      Unpacker unpacker = Unpacker.Create(stream);
      return (T)DeserializeObject(unpacker, typeof(T));
    }

    public static object DeserializeObject(Unpacker unpacker, Type type) {
      if (!unpacker.Read()) {
        throw new Exception("can't deserialize this type[" + type.Name + "]");
      }

      if (unpacker.LastReadData.IsNil) {
        return null;
      }

      // Keys absent from the data leave their properties at default values, since the object
      // exists before entries are read.
      object instance = Activator.CreateInstance(type);

      // The value just read is taken as the map header's entry count.
      long mapCount = unpacker.LastReadData.AsInt64();
      if (mapCount <= 0) {
        return instance;
      }
      
      for (var i = 0L; i < mapCount; ++i) {
        string key;
        unpacker.ReadString(out key);

        PropertyInfo property = instance.GetType().GetProperties()
          .FirstOrDefault(prop => prop.GetCustomAttributes(typeof(SerializeInfoAttribute), true).Cast<SerializeInfoAttribute>()
          .Any(serializeInfo => serializeInfo.Key == key));
        
        if (property == null) {
          // Skipping the value of an unknown key keeps the next read aligned on the following key,
          // so extra fields in the data are tolerated.
          unpacker.Skip();
          continue;
        }

        Type propertyType = property.GetGetMethod().ReturnType;
        // The declared property type picks the reader, mirroring how Serialize picked the writer.
        property.GetSetMethod().Invoke(instance, new object[] { Deserialize(unpacker, propertyType) });
      }
      
      return instance;
    }
    
    static object Deserialize(Unpacker unpacker, Type type) {
      if (type == typeof(ulong)) {
        ulong value;
        unpacker.ReadUInt64(out value);
        return value;
      }

      if (type == typeof(long)) {
        long value;
        unpacker.ReadInt64(out value);
        return value;
      }

      if (type == typeof(int)) {
        int value;
        unpacker.ReadInt32(out value);
        return value;
      }

      // Plain floats are read via ReadDouble and narrowed, while float? uses ReadNullableSingle.
      if (type == typeof(float)) {
        double value;
        unpacker.ReadDouble(out value);
        return (float)value;
      }

      if (type == typeof(bool)) {
        bool value;
        unpacker.ReadBoolean(out value);
        return value;
      }

      if (type == typeof(string)) {
        string value;
        unpacker.ReadString(out value);
        return value;
      }
      
      if (type == typeof(ulong?)) {
        ulong? value;
        unpacker.ReadNullableUInt64(out value);
        return value;
      }

      if (type == typeof(long?)) {
        long? value;
        unpacker.ReadNullableInt64(out value);
        return value;
      }

      if (type == typeof(int?)) {
        int? value;
        unpacker.ReadNullableInt32(out value);
        return value;
      }

      if (type == typeof(float?)) {
        float? value;
        unpacker.ReadNullableSingle(out value);
        return value;
      }

      if (type == typeof(bool?)) {
        bool? value;
        unpacker.ReadNullableBoolean(out value);
        return value;
      }

      if (type.IsEnum) {
        string value;
        unpacker.ReadString(out value);

        // The wire name is turned back into a member name, e.g. "foo_bar" to "FooBar"; an unknown
        // name makes Enum.Parse throw.
        return Enum.Parse(type, value.Camelize());
      }

      if (type.IsGenericType) {
        return DeserializeGenericType(unpacker, type);
      }

      return DeserializeObject(unpacker, type);
    }

    static object DeserializeGenericType(Unpacker unpacker, Type type) {
      if (!type.IsGenericType) {
        throw new Exception("can't deserialize this type[" + type.Name + "]");
      }

      // This reads the collection header itself, so callers must not read it beforehand.
      if (!unpacker.Read()) {
        throw new Exception("can't deserialize this type[" + type.Name + "]");
      }

      if (unpacker.LastReadData.IsNil) {
        return null;
      }

      object collection = Activator.CreateInstance(type);
      if (collection is IList) {
        IList list = (IList)collection;
        long count = unpacker.LastReadData.AsInt64();

        for (long i = 0; i < count; ++i) {
          // Elements are read in order with the first generic argument, as many as the array
          // header gives.
          list.Add(Deserialize(unpacker, type.GetGenericArguments().First()));
        }
        return collection;

      } else if (collection is IDictionary) {
        IDictionary dic = (IDictionary)collection;
        Type[] generic_types = type.GetGenericArguments();
        long count = unpacker.LastReadData.AsInt64();

        for (long i = 0; i < count; ++i) {
          object key = Deserialize(unpacker, generic_types[0]);
          object value = Deserialize(unpacker, generic_types[1]);

          // Add throws on a duplicate key, so repeated keys in the data fail for Dictionary
          // targets.
          dic.Add(key, value);
        }
        return collection;
      }

      throw new Exception("can't deserialize this type[" + type.Name + "]");
    }
  }

  /// <summary>
  /// Key names the map entry and Optional lets a null value be left out when writing; the
  /// one-argument constructor leaves Optional false.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  public class SerializeInfoAttribute : Attribute {
    public SerializeInfoAttribute(string key) {
      this.Key = key;
    }

    public SerializeInfoAttribute(string key, bool optional) {
      this.Key = key;
      this.Optional = optional;
    }

    public string Key { private set; get; }
    public string Method { private set; get; }
    public bool Optional { private set; get; }
  }
}

#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Linq;

using System.Diagnostics.CodeAnalysis;

namespace draderex.DMS.ProFx
{
  /// <summary>
  /// Simple serialization class
  /// </summary>
  public static class SimpleSerializer
  {
    /// <summary>
    /// Type object
    /// </summary>
    public const string SerializeTypeObject = "o";

    /// <summary>
    /// Type String
    /// </summary>
    public const string SerializeTypeString = "s";

    /// <summary>
    /// Type Array
    /// </summary>
    public const string SerializeTypeArray = "a";

    /// <summary>
    /// Serializes an array of objects
    /// </summary>
    /// <param name="values">Objects</param>
    /// <returns>Serialized string</returns>
    public static string SerializeArray(object[] values)
    {
      if (values == null)
      {
        throw new ArgumentNullException("values");
      }

      string content = "";
      foreach (object value in values)
      {
        content += Serialize(value);
      }
      // Format is type:count:content:. The count is the element count, not the character length.
      // Two strings "a" and "bc" give "a:2:s:1:a:s:2:bc::".
      return string.Format("{0}:{1}:{2}:", SerializeTypeArray, values.Length, content);
    }

    /// <summary>
    /// Serializes the Key-Value pairs of the dictionary
    /// </summary>
    /// <param name="dictionary">Dictionary to be serialized</param>
    /// <returns>Serialized string</returns>
    public static string SerializeObjectDictionary(Dictionary<string, object> dictionary)
    {
      if (dictionary == null)
      {
        throw new ArgumentNullException("dictionary");
      }

      string content = "";
      foreach (KeyValuePair<string, object> kvp in dictionary)
      {
        // Each entry is written as a serialized key followed by its serialized value, so the count
        // header counts pairs. This is the order Deserialize reads them in.
        content += SerializeString(kvp.Key);
        content += Serialize(kvp.Value);
      }
      // An empty dictionary gives "o:0::".
      return string.Format("{0}:{1}:{2}:", SerializeTypeObject, dictionary.Count, content);
    }

        /// <summary>
        /// Serializes the Key-Value pairs of the dictionary
        /// </summary>
        /// <param name="dictionary">Dictionary to be serialized</param>
        /// <returns>Serialized string</returns>
        public static string SerializeStringDictionary(Dictionary<string, string> dictionary)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException("dictionary");
            }

            string content = "";
            foreach (KeyValuePair<string, string> kvp in dictionary)
            {
                content += SerializeString(kvp.Key);
                content += SerializeString(kvp.Value);
            }
            return string.Format("{0}:{1}:{2}:", SerializeTypeObject, dictionary.Count, content);
        }

        /// <summary>
        /// Serializes a string
        /// </summary>
        /// <param name="value">String to be serialized</param>
        /// <returns>Serialized string</returns>
        public static string SerializeString(string value)
    {
      string content = value ?? "";
      // The length prefix counts UTF-16 chars of content, matching the Substring read in
      // Deserialize. "abc" gives "s:3:abc:".
      return string.Format("{0}:{1}:{2}:", SerializeTypeString, content.Length, content);
    }

    /// <summary>
    /// Gets the type of the serialization that is allowed
    /// </summary>
    /// <param name="value">Object to be serialized</param>
    /// <param name="dynamicObject">Object that should be deserialized</param>
    /// <returns>Allowed type of serialization</returns>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    [SuppressMessage("Microsoft.Design", "CA1007:UseGenericsWhereAppropriate")]
    [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
    public static string GetSerializeTypeByObject(object value, out object dynamicObject)
    {
      // prevent null entries
      if (value == null)
      {
        // Null is reported as a string type so that it serializes as an empty string, "s:0::".
        // Deserializing it returns "", not null.
        dynamicObject = value;
        return SerializeTypeString;
      }

      // directly pass on strings
      if (value.GetType() == typeof(string))
      {
        dynamicObject = value;
        return SerializeTypeString;
      }

      // recognize string dictionaries
      if (value is Dictionary<string, string>)
      {
        dynamicObject = value;
        return SerializeTypeObject;
      }
      
      // try if it can be converted to a dictionary
      try
      {
        dynamicObject = value;
        // Runtime conversion through dynamic; if value is not convertible to Dictionary<string,
        // object>, an exception is thrown and the array attempt below runs.
        dynamicObject = (Dictionary<string, object>)(dynamic)dynamicObject;
        return SerializeTypeObject;
      }
      catch
      {
        // try if it can be converted as array
        try
        {
          dynamicObject = value;
          // Same fallback approach for object[]; anything that fails both casts and is not a list
          // ends up serialized through ToString.
          dynamicObject = (object[])(dynamic)dynamicObject;
          return SerializeTypeArray;
        }
        catch
        {
          // lists and typed arrays are copied into an object array
          System.Collections.IList list = value as System.Collections.IList;
          if (list != null)
          {
            dynamicObject = list.Cast<object>().ToArray();
            return SerializeTypeArray;
          }
          // if it can't be converted as an object or array, convert it as a string
          dynamicObject = value;
          return SerializeTypeString;
        }
      }
    }

    /// <summary>
    /// Serializes an object value
    /// </summary>
    /// <param name="value">Object to be serialized</param>
    /// <returns>Serialized string</returns>
    public static string Serialize(object value)
    {
      object dynamicValue;
      string type = GetSerializeTypeByObject(value, out dynamicValue);
      switch (type)
      {
        case SerializeTypeObject: // Dictionary<string, object>
          // SerializeStringDictionary writes the same "o" header as object dictionaries, so both
          // read back as Dictionary<string, object>.
          if (dynamicValue is Dictionary<string, string>)
          {
            return SerializeStringDictionary((dynamic)dynamicValue);
          }
          else
          {
            return SerializeObjectDictionary((dynamic)dynamicValue);
          }
        case SerializeTypeArray: // object[]
          return SerializeArray((dynamic)dynamicValue);
        default: // string
          return SerializeString(dynamicValue == null ? null : dynamicValue.ToString());
      }
    }

    /// <summary>
    /// Extracts the type of string, number of elements and its position in the string
    /// </summary>
    /// <param name="content"></param>
    /// <param name="position"></param>
    /// <param name="serializeType">type of serialization</param>
    /// <param name="count">number of elements contained by this serialized data structure (string, dictionary or array)</param>
    internal static void ExtractTypeLength(string content, ref int position, out string serializeType, out int count)
    {
      int oldPosition = position;
      // The header is the text up to the first ':' (type) and the text up to the next ':' (count),
      // both counted from position.
      int indexOfLenSeperator = content.IndexOf(':', oldPosition);
      // Check for TypeSeperator
      if (indexOfLenSeperator < 0)
      {
        throw new ArgumentException(string.Format("Length seperator not found at index {0}.", position));
      }

      int indexOfDataSeperator = content.IndexOf(':', indexOfLenSeperator + 1);
      // Check for DataSeperator
      if (indexOfDataSeperator < 0)
      {
        throw new ArgumentException(string.Format("Data seperator not found at index {0}.", position));
      }

      string parsedSerializeType = content.Substring(oldPosition, indexOfLenSeperator - oldPosition);
      List<string> knownTypes = new List<string>() {
        SimpleSerializer.SerializeTypeObject, // Dictionary<string, object>
        SimpleSerializer.SerializeTypeString, // string
        SimpleSerializer.SerializeTypeArray // object[]
      };
      // Check if type is known
      if (!knownTypes.Contains(parsedSerializeType))
      {
        throw new ArgumentException(string.Format("Unsupported type '{1}' at index {0}.", oldPosition, parsedSerializeType));
      }
      serializeType = parsedSerializeType;

      string parsedLength = content.Substring(indexOfLenSeperator + 1, indexOfDataSeperator - indexOfLenSeperator - 1);
      try
      {
        // int.Parse accepts signs and surrounding whitespace. A negative count yields an empty
        // loop for arrays and objects, and makes Substring throw for strings.
        count = int.Parse(parsedLength);
      }
      catch(Exception ex)
      {
        throw new ArgumentException(string.Format("Unsupported length '{1}' at index {0}.", indexOfLenSeperator + 1, parsedLength),ex);
      }

      // Advances the caller's position past the header only when the type and the count both
      // parsed.
      position = indexOfDataSeperator + 1;
    }

    /// <summary>
    /// Deserialize the passed string to an object.
    /// </summary>
    /// <param name="content">Serialized object</param>
    /// <returns>Deserialized object</returns>
    public static object Deserialize(string content)
    {
      int position = 0;
      // Starts at the beginning of the content; any text after the first complete element is not
      // read.
      return Deserialize(content, ref position);
    }

    /// <summary>
    /// Deserialize the passed string to an object from the position passed
    /// </summary>
    /// <param name="content">Serialized object</param>
    /// <param name="position">Position within the string</param>
    /// <returns>Deserialized object</returns>
    [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
    public static object Deserialize(string content, ref int position)
    {
      object returnValue = null;
      string serializeType;
      int count;

      // extracts the serialize type and the element count of the serialized data structure
      ExtractTypeLength(content, ref position, out serializeType, out count);

      // depending on the type of the serialized data structure returns the deserialized object structure
      switch (serializeType)
      {
        case SerializeTypeString:
          // The count is a character count, so the string body is taken by length rather than by
          // scanning for ':'; this lets a body contain colons. "s:3:a:b:" yields "a:b".
          returnValue = content.Substring(position, count);
          position += count;          
          break;
        case SerializeTypeArray:
          // Arrays come back as List<object>, not object[], so callers should not cast the result
          // to an array.
          List<object> returnList = new List<object>();
          // for each element found in the serialized array appends the deserialized element
          for (int i = 0; i < count; i++)
          {
            returnList.Add(Deserialize(content, ref position));
          }
          returnValue = returnList;
          break;
        case SerializeTypeObject:
          Dictionary<string, object> returnDictionary = new Dictionary<string, object>();
          // for each element found in the serialized dictionary:
          // deserializes its key and its object value and appends key-value pair to the resulting dictionary
          for (int i = 0; i < count; i++)
          {
            string key = (string)Deserialize(content, ref position);
            object value = Deserialize(content, ref position);
            // The indexer is used instead of Add, so duplicate keys overwrite instead of throwing.
            returnDictionary[key] = value;
          }
          returnValue = returnDictionary;          
          break;
        default:
          throw new ArgumentException(string.Format("Unsupported serialize type {0}.", serializeType));
      }

      // after deserializing was successful, a termination sign ':' is required
      if (content.Substring(position, 1) != ":")
      {
        throw new ArgumentException(string.Format("Index {0} does not contain end tag", position));
      }
      position = position + 1;

      return returnValue;
    }
  }
}

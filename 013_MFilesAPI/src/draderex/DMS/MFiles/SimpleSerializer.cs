/*
 * Converts strings, nulls, arrays, lists and string-keyed dictionaries to and from a
 * length-prefixed text form that writes each value as type:length:data: with a one-letter type.
 * Serialize picks the type through GetSerializeTypeByObject and calls the matching writer, which
 * recurses into Serialize for nested values. Deserialize reads each header with ExtractTypeLength
 * and walks the same tree by advancing a shared position index. Because lengths are explicit, the
 * data may itself contain colons. Reading back does not restore every type: null returns as an
 * empty string, arrays as List<object> and both dictionary kinds as Dictionary<string, object>.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace draderex.DMS.MFiles
{
	/// <summary>
	/// Simple serializer. Simple types only. 
	/// </summary>
	public static class SimpleSerializer
	{
		/// <summary>
		/// Extended serialization format.
		/// </summary>
		public const string SerializeTypeObject = "o";
		/// <summary>
		/// Simple string serialization.
		/// </summary>
		public const string SerializeTypeString = "s";
		/// <summary>
		/// Simple array serialization.
		/// </summary>
		public const string SerializeTypeArray = "a";
		/// <summary>
		/// Serializes unlimited number of simple objects (string, null).
		/// </summary>
		/// <param name="values"></param>
		/// <returns></returns>
		public static string SerializeArray(object[] values)
		{
			if(values == null)
			{
				throw new ArgumentNullException("values");
			}
			var combinedContent = "";
			foreach(var value in values)
			{
				combinedContent += Serialize(value);
			}
			// The count is the number of elements, not characters, so the reader knows how many
			// nested values to parse; for example { "ab", null } gives "a:2:s:2:ab:s:0:::".
			return string.Format("{0}:{1}:{2}:", SerializeTypeArray, values.Length, combinedContent);
		}
		/// <summary>
		/// Serializes unlimited number of objects.
		/// </summary>
		/// <param name="dictionary"></param>
		/// <returns></returns>
		public static string SerializeObjectDictionary(Dictionary<string, object> dictionary)
		{
			if(dictionary == null)
			{
				throw new ArgumentNullException("dictionary");
			}
			var combinedContent = "";
			foreach(var pair in dictionary)
			{
				// Each pair is written as two consecutive values, the key always as a string,
				// which is the order Deserialize reads them back in.
				combinedContent += SerializeString(pair.Key);
				combinedContent += Serialize(pair.Value);
			}
			return string.Format("{0}:{1}:{2}:", SerializeTypeObject, dictionary.Count, combinedContent);
		}
		/// <summary>
		/// Serializes unlimited number of string key-value pairs.
		/// </summary>
		/// <param name="dictionary"></param>
		/// <returns></returns>
		public static string SerializeStringDictionary(Dictionary<string, string> dictionary)
		{
			if(dictionary == null)
			{
				throw new ArgumentNullException("dictionary");
			}
			var combinedContent = "";
			foreach(var pair in dictionary)
			{
				combinedContent += SerializeString(pair.Key);
				combinedContent += SerializeString(pair.Value);
			}
			// Uses the same "o" tag as object dictionaries, so the reader cannot tell the two
			// apart and returns both as Dictionary<string, object>.
			return string.Format("{0}:{1}:{2}:", SerializeTypeObject, dictionary.Count, combinedContent);
		}
		/// <summary>
		/// Serializes string.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string SerializeString(string value)
		{
			// Null is written as an empty string, "s:0::", so it cannot be told apart from ""
			// after a round trip.
			var stringValue = value ?? "";
			// The length is the string's Length in UTF-16 characters, matching the Substring count
			// used by Deserialize.
			return string.Format("{0}:{1}:{2}:", SerializeTypeString, stringValue.Length, stringValue);
		}
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1007:UseGenericsWhereAppropriate")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
		public static string GetSerializeTypeByObject(object value, out object dynamicObject)
		{
			if(value == null)
			{
				dynamicObject = value;
				return SerializeTypeString;
			}
			if(value.GetType() == typeof(string))
			{
				dynamicObject = value;
				return SerializeTypeString;
			}
			// Checked before the dynamic cast below, so string dictionaries keep their own type
			// and Serialize can send them to SerializeStringDictionary.
			if(value is Dictionary<string, string>)
			{
				dynamicObject = value;
				return SerializeTypeObject;
			}
			try
			{
				dynamicObject = value;
				// The dynamic cast succeeds only when the value really is a Dictionary<string,
				// object>; otherwise the binder throws and the catch moves on to the array checks.
				dynamicObject = (Dictionary<string, object>)(dynamic)dynamicObject;
				return SerializeTypeObject;
			}
			catch
			{
				try
				{
					dynamicObject = value;
					// Only a real object[] converts here. Other lists are copied into an object
					// array below; anything else falls through to the string fallback.
					dynamicObject = (object[])(dynamic)dynamicObject;
					return SerializeTypeArray;
				}
				catch
				{
					// Any other IList, such as a List<string> or an int[], is copied element by
					// element into an object[] so that SerializeArray can take it.
					System.Collections.IList list = value as System.Collections.IList;
					if(list != null)
					{
						dynamicObject = list.Cast<object>().ToArray();
						return SerializeTypeArray;
					}
					// Everything else, including numbers and other dictionary types, is sent on
					// unchanged and written through ToString; for example 42 becomes "s:2:42:".
					dynamicObject = value;
					return SerializeTypeString;
				}
			}
		}
		public static string Serialize(object value)
		{
			dynamic dynamicValue = null;
			string valueType = GetSerializeTypeByObject(value, out dynamicValue);
			if(valueType == SerializeTypeObject)
			{
				if(dynamicValue is Dictionary<string, string>)
				{
					// dynamicValue is dynamic, so the overload is chosen at runtime from the
					// object's real type.
					return SerializeStringDictionary(dynamicValue);
				}
				return SerializeObjectDictionary(dynamicValue);
			}
			if(valueType == SerializeTypeArray)
			{
				return SerializeArray(dynamicValue);
			}
			// Reached for strings, null and the fallback types; the null-conditional call turns
			// null into a null string, which SerializeString writes as empty.
			return SerializeString(dynamicValue?.ToString());
		}
		internal static void ExtractTypeLength(string content, ref int position, out string serializeType, out int count)
		{
			var startIndex = position;
			// The header is "type:count:", so two colons are needed; the first ends the type and
			// the second ends the count.
			var seperatorIndex = content.IndexOf(':', startIndex);
			if(seperatorIndex < 0)
			{
				throw new ArgumentException(string.Format("Length seperator not found at index {0}.", position));
			}
			var dataIndex = content.IndexOf(':', seperatorIndex + 1);
			if(dataIndex < 0)
			{
				throw new ArgumentException(string.Format("Data seperator not found at index {0}.", position));
			}
			var typeString = content.Substring(startIndex, seperatorIndex - startIndex);
			var validTypes = new string[] { SerializeTypeObject, SerializeTypeString, SerializeTypeArray };
			if(!validTypes.Contains(typeString))
			{
				throw new ArgumentException(string.Format("Unsupported type '{1}' at index {0}.", startIndex, typeString));
			}
			serializeType = typeString;
			// For "s:12:..." this takes "12". int.Parse uses the current culture, and any parse
			// failure is rethrown as ArgumentException with the original as inner exception.
			var lenghtString = content.Substring(seperatorIndex + 1, dataIndex - (seperatorIndex + 1));
			try
			{
				count = int.Parse(lenghtString);
			}
			catch(Exception exception)
			{
				throw new ArgumentException(string.Format("Unsupported length '{1}' at index {0}.", seperatorIndex + 1, lenghtString), exception);
			}
			// Leaves position on the first character of the data, which is where Deserialize
			// continues reading.
			position = dataIndex + 1;
		}
		public static object Deserialize(string content)
		{
			int position = 0;
			return Deserialize(content, ref position);
		}
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
		public static object Deserialize(
			string content,
			ref int position)
		{
			object result = null;
			string serializeType;
			int count;
			// Advances position past the header, so each case below starts at its own data.
			ExtractTypeLength(content, ref position, out serializeType, out count);
			switch(serializeType)
			{
				case SerializeTypeString:
					// Takes exactly count characters, so colons inside the text are read as data.
					// A count running past the end makes Substring throw.
					result = content.Substring(position, count);
					position += count;
					break;
				case SerializeTypeArray:
					var list = new List<object>();
					for(var iterator = 0; iterator < count; iterator++)
					{
						// Each element recurses with the shared position, so after the loop
						// position sits just past the last element's closing colon.
						list.Add(Deserialize(content, ref position));
					}
					result = (object)list;
					break;
				case SerializeTypeObject:
					var dictionary = new Dictionary<string, object>();
					for(var iterator = 0; iterator < count; iterator++)
					{
						// The key must be a string entry; a nested array or object in key position
						// fails this cast.
						var key = (string)Deserialize(content, ref position);
						var value = Deserialize(content, ref position);
						// The indexer is used rather than Add, so a repeated key keeps the last
						// value instead of throwing.
						dictionary[key] = value;
					}
					result = (object)dictionary;
					break;
				default:
					throw new ArgumentException(string.Format("Unsupported serialize type {0}.", serializeType));
			}
			// Every value ends with a colon after its data, which checks that count matched the
			// data. If content ends here, Substring throws ArgumentOutOfRangeException, which is
			// still an ArgumentException.
			if(content.Substring(position, 1) != ":")
			{
				throw new ArgumentException(string.Format("Index {0} does not contain end tag", position));
			}
			position++;
			return result;
		}
	}
}

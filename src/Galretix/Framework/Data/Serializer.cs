using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace Galretix.Framework.Data
{
	// Saves [Serializable] objects as bytes (BinaryFormatter) or as Base64 text of those bytes.
	public static class Serializer
	{
		public static string SerializeToString(object obj)
		{
			return Convert.ToBase64String(SerializeToByte(obj));
		}

		public static T DeserializeFromString<T>(string text)
		{
			try
			{
				return DeserializeFromByte<T>(Convert.FromBase64String(text));
			}
			catch (Exception e)
			{
				Debug.LogWarning("[Serializer] Not Base64 text: " + e.Message);
				return default(T);
			}
		}

		public static byte[] SerializeToByte(object obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, obj);
				return stream.ToArray();
			}
		}

		// Returns default (null) for bytes that do not hold a T.
		public static T DeserializeFromByte<T>(byte[] bytes)
		{
			try
			{
				using (MemoryStream stream = new MemoryStream(bytes))
					return (T)new BinaryFormatter().Deserialize(stream);
			}
			catch (Exception e)
			{
				Debug.LogWarning("[Serializer] Cannot read " + typeof(T).Name + ": " + e.Message);
				return default(T);
			}
		}
	}
}

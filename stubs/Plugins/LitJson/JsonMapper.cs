// Stand-in for LitJson.JsonMapper (LitJson): writes an object graph as JSON (public fields, lists and arrays, registered exporters).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace LitJson
{
	public static class JsonMapper
	{
		static readonly Dictionary<Type, Action<object, JsonWriter>> exporters = new Dictionary<Type, Action<object, JsonWriter>>();

		// From now on a value of exactly type T is written by exporter.
		public static void RegisterExporter<T>(Action<T, JsonWriter> exporter)
		{
			exporters[typeof(T)] = (o, w) => exporter((T)o, w);
		}

		public static string ToJson(object obj)
		{
			JsonWriter writer = new JsonWriter();
			Write(obj, writer);
			return writer.ToString();
		}

		static void Write(object o, JsonWriter writer)
		{
			var w = writer.w;
			Action<object, JsonWriter> exporter;
			if (o == null) w.WriteNullValue();
			else if (exporters.TryGetValue(o.GetType(), out exporter)) exporter(o, writer);
			else if (o is string s) w.WriteStringValue(s);
			else if (o is bool b) w.WriteBooleanValue(b);
			else if (o is double d) w.WriteNumberValue(d);
			else if (o is float f) w.WriteNumberValue(f);
			else if (o is Enum || o.GetType().IsPrimitive) w.WriteNumberValue(Convert.ToInt64(o));
			else if (o is IEnumerable list)
			{
				w.WriteStartArray();
				foreach (object item in list) Write(item, writer);
				w.WriteEndArray();
			}
			else
			{
				w.WriteStartObject();
				// Only public fields are written here; LitJson also writes public properties.
				foreach (FieldInfo field in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					w.WritePropertyName(field.Name);
					Write(field.GetValue(o), writer);
				}
				w.WriteEndObject();
			}
		}
	}
}

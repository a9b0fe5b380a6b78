// Stand-in for LitJson.JsonWriter (LitJson): writes JSON tokens through System.Text.Json's Utf8JsonWriter.
using System.IO;
using System.Text;
using System.Text.Json;

namespace LitJson
{
	public class JsonWriter
	{
		readonly MemoryStream buffer = new MemoryStream();
		internal readonly Utf8JsonWriter w;

		/// <summary>
		/// Unlike LitJson, whose JsonWriter constructors are public, this one is internal.
		/// </summary>
		internal JsonWriter() { w = new Utf8JsonWriter(buffer); }

		public void WriteObjectStart() { w.WriteStartObject(); }
		public void WriteObjectEnd() { w.WriteEndObject(); }
		public void WritePropertyName(string name) { w.WritePropertyName(name); }
		public void Write(int value) { w.WriteNumberValue(value); }

		public override string ToString()
		{
			w.Flush();
			return Encoding.UTF8.GetString(buffer.ToArray());
		}
	}
}

// Stand-in for UnityEngine.WWWForm (Unity engine): fields and files of a form, encoded as a multipart/form-data body (`data`) with its Content-Type (`headers`).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly string boundary = Guid.NewGuid().ToString("N");
		readonly MemoryStream parts = new MemoryStream();

		public void AddField(string fieldName, string value)
		{
			AddPart("name=\"" + fieldName + "\"", "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(value));
		}

		/// <summary>
		/// Unity's AddBinaryData also takes an optional file name and MIME type. This one always
		/// uses fieldName plus ".dat" and application/octet-stream.
		/// </summary>
		public void AddBinaryData(string fieldName, byte[] contents)
		{
			AddPart("name=\"" + fieldName + "\"; filename=\"" + fieldName + ".dat\"", "application/octet-stream", contents);
		}

		void AddPart(string disposition, string type, byte[] contents)
		{
			Write("--" + boundary + "\r\nContent-Disposition: form-data; " + disposition + "\r\nContent-Type: " + type + "\r\n\r\n");
			parts.Write(contents, 0, contents.Length);
			Write("\r\n");
		}

		void Write(string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s);
			parts.Write(b, 0, b.Length);
		}

		public byte[] data
		{
			get
			{
				byte[] end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
				byte[] all = new byte[parts.Length + end.Length];
				Array.Copy(parts.ToArray(), all, parts.Length);
				Array.Copy(end, 0, all, parts.Length, end.Length);
				return all;
			}
		}

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "multipart/form-data; boundary=\"" + boundary + "\"" } }; }
		}
	}
}

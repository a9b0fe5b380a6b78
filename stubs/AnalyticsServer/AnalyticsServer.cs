// Stand-in for the game's local analytics server (its PHP pages, outside this repository): GET <path>/index.php?service=SetValue&name=N&value=V
// keeps a row and answers {"message":"Success"}; GET <path>/show.php answers the rows, [{"name":N,"value":V},...]. The rows are kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

static class AnalyticsServer
{
	static int Main(string[] args)
	{
		string port = null, data = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--port") port = args[i + 1];
			else if (args[i] == "--data") data = args[i + 1];
		}
		if (port == null || data == null)
		{
			Console.Error.WriteLine("usage: AnalyticsServer --port N --data DIR");
			return 2;
		}
		string file = Path.Combine(Directory.CreateDirectory(data).FullName, "rows.json");
		var rows = File.Exists(file) ? JsonSerializer.Deserialize<List<Dictionary<string, string>>>(File.ReadAllText(file)) : new List<Dictionary<string, string>>();
		var listener = new HttpListener();
		listener.Prefixes.Add("http://localhost:" + port + "/");
		listener.Start();
		Console.WriteLine("[AnalyticsServer] listening on http://localhost:" + port + "/, " + rows.Count + " row(s) in " + file);
		while (true)
		{
			HttpListenerContext c = listener.GetContext();
			var q = c.Request.QueryString;
			string page = Path.GetFileName(c.Request.Url.AbsolutePath);
			if (page == "show.php")
				Answer(c, 200, JsonSerializer.Serialize(rows));
			else if (page != "index.php")
				Answer(c, 404, Message("No page " + c.Request.Url.AbsolutePath));
			else if (q["service"] != "SetValue" || q["name"] == null || q["value"] == null)
				Answer(c, 400, Message("Expected service=SetValue with a name and a value"));
			else
			{
				rows.Add(new Dictionary<string, string> { { "name", q["name"] }, { "value", q["value"] } });
				File.WriteAllText(file, JsonSerializer.Serialize(rows));
				Console.WriteLine("[AnalyticsServer] row " + rows.Count + " from " + q["name"]);
				Answer(c, 200, Message("Success"));
			}
		}
	}

	static string Message(string text) => JsonSerializer.Serialize(new Dictionary<string, string> { { "message", text } });

	static void Answer(HttpListenerContext c, int status, string json)
	{
		byte[] body = Encoding.UTF8.GetBytes(json);
		c.Response.StatusCode = status;
		c.Response.ContentType = "application/json";
		c.Response.OutputStream.Write(body, 0, body.Length);
		c.Response.Close();
	}
}

// Stand-in for the game's PHP site: answers its pages from rows kept in memory and serves the files under www/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public class GameServer
{
	static readonly string[] JsonPages = { "UserData", "UserMissions", "UserStats", "MaxProgress" };

	readonly Dictionary<string, Dictionary<string, string>> rows = new Dictionary<string, Dictionary<string, string>>();
	readonly Dictionary<string, string> userIds = new Dictionary<string, string>();
	int lastId;
	TcpListener listener;

	public int Port { get; private set; }
	public string WwwRoot { get; private set; }

	// Port 0 takes a free port; Port tells which once started.
	public GameServer(int port = 0, string wwwRoot = null)
	{
		Port = port;
		WwwRoot = wwwRoot ?? Path.Combine(AppContext.BaseDirectory, "www");
	}

	public static void Main(string[] args)
	{
		string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		GameServer server = new GameServer(string.IsNullOrEmpty(setting) ? 8085 : int.Parse(setting));
		server.Start();
		Console.WriteLine("Game server stand-in on http://127.0.0.1:" + server.Port + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start()
	{
		listener = new TcpListener(IPAddress.Loopback, Port);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		Task.Run(AcceptLoop);
	}

	public void Stop()
	{
		listener.Stop();
	}

	async Task AcceptLoop()
	{
		while (true)
		{
			TcpClient client;
			try { client = await listener.AcceptTcpClientAsync(); }
			catch (Exception) { return; }
			_ = Task.Run(() => Serve(client));
		}
	}

	void Serve(TcpClient client)
	{
		using (client)
		{
			Stream stream = new BufferedStream(client.GetStream());
			string[] head = ReadHead(stream).Split("\r\n");
			string[] requestLine = head[0].Split(' ');
			if (requestLine.Length < 2)
				return;
			int length = 0;
			foreach (string header in head.Skip(1))
				if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
					length = int.Parse(header.Substring(15).Trim());
			byte[] body = new byte[length];
			int read = 0;
			while (read < length)
			{
				int n = stream.Read(body, read, length - read);
				if (n == 0)
					break;
				read += n;
			}

			// A request through a proxy names the whole URL; one sent here directly names only the path.
			string target = requestLine[1];
			Uri uri = new Uri(target.Contains("://") ? target : "http://localhost" + target);
			Dictionary<string, string> fields = ParseForm(uri.Query.TrimStart('?'));
			foreach (KeyValuePair<string, string> field in ParseForm(Encoding.UTF8.GetString(body)))
				fields[field.Key] = field.Value;

			string type = "text/html; charset=utf-8";
			byte[] answer = null;
			string path = Uri.UnescapeDataString(uri.AbsolutePath);
			string page = path.Substring(path.LastIndexOf('/') + 1);
			if (page.EndsWith(".php"))
			{
				string text = Page(page.Substring(0, page.Length - 4), fields);
				if (text != null)
					answer = Encoding.UTF8.GetBytes(text);
			}
			else
			{
				string file = Path.Combine(WwwRoot, path.TrimStart('/'));
				if (File.Exists(file))
				{
					answer = File.ReadAllBytes(file);
					type = ContentType(file);
				}
			}

			string status = answer != null ? "200 OK" : "404 Not Found";
			answer = answer ?? new byte[0];
			byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type
				+ "\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(response, 0, response.Length);
			stream.Write(answer, 0, answer.Length);
			stream.Flush();
		}
	}

	string Page(string name, Dictionary<string, string> fields)
	{
		lock (rows)
		{
			string fbId = fields.GetValueOrDefault("fb_id", "");
			if (name == "TestConnection")
				return "OK";
			if (name == "GetUserID")
				return userIds.GetValueOrDefault(fbId, "FAIL");
			if (name == "InsertUserID")
			{
				lastId++;
				userIds[fbId] = lastId.ToString();
				return userIds[fbId];
			}

			string verb = new[] { "Get", "Insert", "Update" }.FirstOrDefault(name.StartsWith);
			if (verb == null)
				return null;
			string table = name.Substring(verb.Length);
			string key = table + "|" + fields.GetValueOrDefault("id", "") + "|" + fields.GetValueOrDefault("world", "");
			Dictionary<string, string> values = fields
				.Where(f => !f.Key.StartsWith("db_") && f.Key != "id" && f.Key != "world")
				.ToDictionary(f => f.Key, f => f.Value);
			Dictionary<string, string> row;
			rows.TryGetValue(key, out row);

			if (verb == "Insert")
			{
				rows[key] = values;
				return "OK";
			}
			if (verb == "Update")
			{
				if (row == null)
					return "FAIL";
				foreach (KeyValuePair<string, string> value in values)
					row[value.Key] = value.Value;
				return "OK";
			}
			if (row == null)
				return "null";
			if (JsonPages.Contains(table))
				return JsonSerializer.Serialize(row);
			return row.Values.FirstOrDefault() ?? "";
		}
	}

	static string ReadHead(Stream stream)
	{
		StringBuilder head = new StringBuilder();
		int b;
		while ((b = stream.ReadByte()) != -1)
		{
			head.Append((char)b);
			if (head.Length >= 4 && head.ToString(head.Length - 4, 4) == "\r\n\r\n")
				return head.ToString(0, head.Length - 4);
		}
		return head.ToString();
	}

	static Dictionary<string, string> ParseForm(string text)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] parts = pair.Split('=', 2);
			fields[Decode(parts[0])] = parts.Length > 1 ? Decode(parts[1]) : "";
		}
		return fields;
	}

	static string Decode(string text)
	{
		return Uri.UnescapeDataString(text.Replace('+', ' '));
	}

	static string ContentType(string file)
	{
		switch (Path.GetExtension(file).ToLowerInvariant())
		{
			case ".png": return "image/png";
			case ".jpg": return "image/jpeg";
			case ".json": return "application/json";
			case ".txt": return "text/plain; charset=utf-8";
			default: return "application/octet-stream";
		}
	}
}

// Stand-in services (the game's server and the Graph API of the sign-in service): each on 127.0.0.1 at a free port, what they are told kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class StandInServices
{
	static readonly object gate = new object();
	public static GameServerStandIn GameServer { get; private set; }
	public static GraphStandIn Graph { get; private set; }

	/// <summary>What the services are told: the game server's users and inboxes, the Graph's posted scores.</summary>
	public class Kept
	{
		public Dictionary<string, AliceUserGamePlayData> users = new Dictionary<string, AliceUserGamePlayData>();
		public Dictionary<string, List<AliceInboxItem>> inboxes = new Dictionary<string, List<AliceInboxItem>>();
		public Dictionary<string, int> scores = new Dictionary<string, int>();
	}
	internal static Kept Data = new Kept();

	// The file that keeps Data across launches: SERVICES_DATA_FILE, default services.json beside the program.
	static string DataFile {
		get { return Environment.GetEnvironmentVariable("SERVICES_DATA_FILE") ?? Path.Combine(AppContext.BaseDirectory, "services.json"); }
	}

	internal static void Save()
	{
		File.WriteAllText(DataFile, JSONHelper.ToJsonString(Data));
	}

	/// <summary>
	/// Starts both servers once, with what the data file kept, and points the settings WELRELIO_SERVER_URL and FACEBOOK_GRAPH_URL at
	/// them; call it before anything touches the Facebook type, which reads its address once.
	/// </summary>
	public static void Start()
	{
		lock (gate) {
			if (GameServer != null) {
				return;
			}
			if (File.Exists(DataFile)) {
				Data = JSONHelper.ToJsonObject<Kept>(File.ReadAllText(DataFile));
			}
			GraphStandIn graph = new GraphStandIn();
			graph.Start();
			GameServerStandIn game = new GameServerStandIn();
			game.Start();
			Environment.SetEnvironmentVariable("WELRELIO_SERVER_URL", game.Url);
			Environment.SetEnvironmentVariable("FACEBOOK_GRAPH_URL", graph.Url);
			Graph = graph;
			GameServer = game;
		}
	}
}

/// <summary>
/// An HttpListener served on a background thread, one request at a time under the lock gate, which both
/// servers share; what a POST changes is saved. Answer gives a string (text or JSON), bytes (an image) or null (404); an exception gives 400.
/// </summary>
public abstract class LoopbackServer
{
	protected static readonly object gate = new object();
	HttpListener listener;
	public string Url { get; private set; }

	/// <summary>Test hook: while set, every request gets 503 (a server that does not answer).</summary>
	public bool Silent;

	protected abstract object Answer(HttpListenerRequest request, string path, string body);

	internal void Start()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port;
		listener = new HttpListener();
		listener.Prefixes.Add(Url + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true, Name = GetType().Name }.Start();
	}

	void Serve()
	{
		while (true) {
			HttpListenerContext context;
			try {
				context = listener.GetContext();
			} catch (Exception) {
				return;
			}
			Reply(context);
		}
	}

	void Reply(HttpListenerContext context)
	{
		HttpListenerResponse response = context.Response;
		byte[] bytes = new byte[0];
		try {
			string body;
			using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) {
				body = reader.ReadToEnd();
			}
			object answer = null;
			lock (gate) {
				response.StatusCode = Silent ? 503 : 404;
				if (!Silent) {
					answer = Answer(context.Request, context.Request.Url.AbsolutePath, body);
					if (context.Request.HttpMethod == "POST") {
						StandInServices.Save();
					}
				}
			}
			if (answer is byte[]) {
				bytes = (byte[])answer;
				response.ContentType = "image/png";
			} else if (answer != null) {
				bytes = Encoding.UTF8.GetBytes((string)answer);
				response.ContentType = "application/json; charset=utf-8";
			}
			if (answer != null) {
				response.StatusCode = 200;
			}
		} catch (Exception e) {
			response.StatusCode = 400;
			bytes = Encoding.UTF8.GetBytes(e.Message);
		}
		try {
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		} catch (Exception) {
		}
	}
}

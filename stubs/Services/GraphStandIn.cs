// Stand-in for the Graph API of the sign-in service (not rebuilt): the player, friends, scores and blank pictures of graph.json, with the posted scores kept (StandInServices.Data).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;

public class GraphStandIn : LoopbackServer
{
	const int PageSize = 3;
	static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

	class Person
	{
		public string id, name, gender;
		public int score;
		public bool installed = true, silhouette;
	}

	class GraphData
	{
		public Person player;
		public List<Person> friends;
	}

	GraphData data;

	public GraphStandIn()
	{
		Load();
	}

	public string PlayerId { get { return data.player.id; } }

	/// <summary>Test hook: the kept score of the player or a friend.</summary>
	public int Score(string userId)
	{
		lock (gate) {
			return Everyone().First(p => p.id == userId).score;
		}
	}

	/// <summary>Test hook: lists a friend once more at the end, as a later page can repeat a friend already sent.</summary>
	public void RepeatFriend(string userId)
	{
		lock (gate) {
			data.friends.Add(data.friends.First(p => p.id == userId));
		}
	}

	/// <summary>Test hook: forgets the posted scores, in the data file too (the scores of graph.json again), and answers normally again.</summary>
	public void Clear()
	{
		lock (gate) {
			StandInServices.Data.scores.Clear();
			StandInServices.Save();
			Load();
			Silent = false;
		}
	}

	// graph.json, with the posted scores over it.
	void Load()
	{
		string file = Path.Combine(Path.GetDirectoryName(typeof(GraphStandIn).Assembly.Location), "graph.json");
		data = JsonSerializer.Deserialize<GraphData>(File.ReadAllText(file), new JsonSerializerOptions() { IncludeFields = true });
		foreach (Person p in Everyone()) {
			int score;
			if (StandInServices.Data.scores.TryGetValue(p.id, out score)) {
				p.score = score;
			}
		}
	}

	IEnumerable<Person> Everyone()
	{
		return new[] { data.player }.Concat(data.friends);
	}

	protected override object Answer(HttpListenerRequest request, string path, string body)
	{
		if (path.StartsWith("/picture/")) {
			return Everyone().Any(p => "/picture/" + p.id == path) ? BlankPng : null;
		}
		if (string.IsNullOrEmpty(request.QueryString["access_token"])) {
			throw new ArgumentException("no access token");
		}
		if (path == "/me" && request.HttpMethod == "GET") {
			return User(data.player).ToJsonString();
		}
		if (path == "/me/friends" && request.HttpMethod == "GET") {
			return Page(request, data.friends.Select(User));
		}
		if (path == "/" + Facebook.FacebookAppID + "/scores" && request.HttpMethod == "GET") {
			return Page(request, Everyone().Where(p => p.installed).OrderByDescending(p => p.score).Select(p => (JsonNode)new JsonObject() {
				["user"] = new JsonObject() { ["id"] = p.id, ["name"] = p.name },
				["score"] = p.score,
			}));
		}
		if (path == "/me/scores" && request.HttpMethod == "POST") {
			string score = body.Split('&').Select(WebUtility.UrlDecode).First(f => f.StartsWith("score=")).Substring(6);
			StandInServices.Data.scores[data.player.id] = data.player.score = int.Parse(score);
			return "true";
		}
		return null;
	}

	JsonNode User(Person p)
	{
		return new JsonObject() {
			["id"] = p.id,
			["name"] = p.name,
			["gender"] = p.gender,
			["picture"] = new JsonObject() {
				["data"] = new JsonObject() { ["url"] = Url + "/picture/" + p.id, ["is_silhouette"] = p.silhouette },
			},
		};
	}

	// One page of PageSize entries from ?offset=; paging.next points back here while more remain.
	string Page(HttpListenerRequest request, IEnumerable<JsonNode> all)
	{
		List<JsonNode> list = all.ToList();
		int offset = int.Parse(request.QueryString["offset"] ?? "0");
		JsonObject page = new JsonObject() { ["data"] = new JsonArray(list.Skip(offset).Take(PageSize).ToArray()) };
		if (offset + PageSize < list.Count) {
			page["paging"] = new JsonObject() {
				["next"] = string.Format("{0}{1}?offset={2}&access_token={3}", Url, request.Url.AbsolutePath, offset + PageSize, Uri.EscapeDataString(request.QueryString["access_token"])),
			};
		}
		return page.ToJsonString();
	}
}

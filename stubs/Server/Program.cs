// Stand-in for the site's server. It serves the Plates pages, the built app and the npm
// libraries on 127.0.0.1; keeps each user's records by topic in memory and in records.json in the
// data folder; refuses writes from a visitor who is not signed in with a login error; signs a user
// in by name and e-mail with no password; "sends" mail by writing it into the outbox folder; and
// records pings in pings.log. Settings: --Port, --Data (the data folder, from the checkout), --Root
// (the checkout, by default the one that it was built in).
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.FileProviders;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var config = builder.Configuration;
var root = Path.GetFullPath(config["Root"] ?? Path.Combine(AppContext.BaseDirectory, "../../../../.."));
var data = Path.GetFullPath(config["Data"] ?? "data", root);
var port = config["Port"] ?? "5080";
Directory.CreateDirectory(Path.Combine(data, "outbox"));
var app = builder.Build();

var store = new Store(Path.Combine(data, "records.json"));
var sessions = new Dictionary<string, Visitor>();
var gate = new object();

// Every browser gets a session cookie on its first request; its visitor id stands until sign-in.
Visitor VisitorOf(HttpContext http)
{
    lock (gate)
    {
        var key = http.Request.Cookies["plates"];
        if (key == null || !sessions.ContainsKey(key))
        {
            key = Guid.NewGuid().ToString("N");
            sessions[key] = new Visitor { Id = "V" + key[..10] };
            http.Response.Cookies.Append("plates", key, new CookieOptions { HttpOnly = true, SameSite = SameSiteMode.Strict });
        }
        return sessions[key];
    }
}

object UserAnswer(Visitor v) => new { masterId = v.MasterId, userName = v.Name, email = v.Email, loggedIn = v.Name != null };

app.Use(async (http, next) =>
{
    VisitorOf(http);
    await next();
});

app.UseDefaultFiles(new DefaultFilesOptions { FileProvider = new PhysicalFileProvider(Path.Combine(root, "src/wwwroot")) });
foreach (var (path, folder) in new[] { ("", "src/wwwroot"), ("", "src/bin/Debug/net10.0/wwwroot"), ("/lib", "node_modules") })
    app.UseStaticFiles(new StaticFileOptions
    {
        RequestPath = path,
        FileProvider = new PhysicalFileProvider(Path.Combine(root, folder)),
        ServeUnknownFileTypes = true,
    });
app.MapGet("/binding.js", () => Results.File(Path.Combine(root, "stubs/Browser/binding.js"), "text/javascript"));

app.MapPost("/api/user", (HttpContext http) => UserAnswer(VisitorOf(http)));

app.MapPost("/api/login", (HttpContext http, JsonObject body) =>
{
    var v = VisitorOf(http);
    var name = ((string)body["name"] ?? "").Trim();
    if (name.Length > 0)
    {
        v.Name = name;
        v.Email = ((string)body["email"] ?? "").Trim();
    }
    return UserAnswer(v);
});

app.MapPost("/api/logout", (HttpContext http) =>
{
    var v = VisitorOf(http);
    v.Name = v.Email = null;
    return UserAnswer(v);
});

app.MapPost("/api/ping", (HttpContext http, JsonObject body) =>
{
    lock (gate)
        File.AppendAllText(Path.Combine(data, "pings.log"), $"{VisitorOf(http).MasterId}\t{body["project"]}\t{body["event"]}\n");
    return new { result = 1 };
});

app.MapPost("/api/mail", (HttpContext http, JsonObject body) =>
{
    var v = VisitorOf(http);
    if (v.Name == null)
        return Results.Json(new { error = "login" });
    var file = Path.Combine(data, "outbox", $"{DateTime.UtcNow:yyyyMMddHHmmssfff}-{Guid.NewGuid():N}.json");
    File.WriteAllText(file, body.ToJsonString());
    return Results.Json(new { result = 1 });
});

app.MapPost("/api/transact", (HttpContext http, JsonObject body) =>
{
    var v = VisitorOf(http);
    var topic = (string)body["topic"];
    switch ((string)body["transact"])
    {
        case "select":
            var record = store.Get(v.MasterId, topic);
            return Results.Json(new JsonObject { ["result"] = record?.Id ?? 0, ["thing"] = record == null ? null : JsonNode.Parse(record.Thing) });
        case "insert":
        case "update":
            if (v.Name == null)
                return Results.Json(new { error = "login" });
            return Results.Json(new { result = store.Put(v.MasterId, topic, body["thing"].ToJsonString()) });
        case "deleteTests":
            return Results.Json(new { result = store.DeleteUser((string)body["userId"]) });
        default:
            return Results.Json(new { error = "unknown transaction" });
    }
});

app.Run($"http://127.0.0.1:{port}");

class Visitor
{
    public string Id;
    public string Name;
    public string Email;
    public string MasterId => Name ?? Id;
}

class Record
{
    public int Id { get; set; }
    public string Thing { get; set; }
}

/// <summary>Each user's records by topic, written through to one JSON file.</summary>
class Store
{
    private readonly string _file;
    private readonly Dictionary<string, Dictionary<string, Record>> _users;
    private int _lastId;

    public Store(string file)
    {
        _file = file;
        _users = File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, Record>>>(File.ReadAllText(file))
            : new Dictionary<string, Dictionary<string, Record>>();
        _lastId = _users.Values.SelectMany(u => u.Values).Select(r => r.Id).DefaultIfEmpty(0).Max();
    }

    public Record Get(string user, string topic)
    {
        lock (this)
            return _users.TryGetValue(user, out var topics) && topics.TryGetValue(topic, out var r) ? r : null;
    }

    public int Put(string user, string topic, string thing)
    {
        lock (this)
        {
            if (!_users.TryGetValue(user, out var topics))
                _users[user] = topics = new Dictionary<string, Record>();
            if (!topics.TryGetValue(topic, out var r))
                topics[topic] = r = new Record { Id = ++_lastId };
            r.Thing = thing;
            Save();
            return r.Id;
        }
    }

    public int DeleteUser(string user)
    {
        lock (this)
        {
            if (user == null || !_users.Remove(user, out var topics))
                return 0;
            Save();
            return topics.Count;
        }
    }

    private void Save() => File.WriteAllText(_file, JsonSerializer.Serialize(_users));
}

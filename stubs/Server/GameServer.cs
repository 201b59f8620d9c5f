// Stand-in for the game's server (memory only), not the real server.
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class GameServer : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly string basePath;
    private readonly object gate = new object();
    private readonly Dictionary<string, (string First, string Last)> names = new Dictionary<string, (string, string)>();
    private readonly HashSet<string> players = new HashSet<string>();
    private readonly Dictionary<string, string> storage = new Dictionary<string, string>();
    private readonly Dictionary<string, long> best = new Dictionary<string, long>();
    private readonly HashSet<(string Sender, string Receiver)> invites = new HashSet<(string, string)>();
    private readonly Dictionary<string, int> bonuses = new Dictionary<string, int>();
    private readonly List<Gift> gifts = new List<Gift>();
    private readonly Dictionary<(string Sender, string Receiver), long> lastGift = new Dictionary<(string, string), long>();
    private readonly Dictionary<string, (string Name, long Score)> scores = new Dictionary<string, (string, long)>();
    private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    private int nextGiftId = 1;
    private Task loop;

    private class Gift
    {
        public string Id, Sender, Receiver;
        public long Time;
    }

    public GameServer(string prefix, string socialPath = null)
    {
        listener.Prefixes.Add(prefix);
        var host = prefix.Replace("://+", "://localhost").Replace("://*", "://localhost");
        basePath = new Uri(host).AbsolutePath.TrimEnd('/');
        LoadSocial(socialPath ?? Path.Combine(AppContext.BaseDirectory, "social.json"));
    }

    private void LoadSocial(string path)
    {
        if (!File.Exists(path)) return;
        using var doc = JsonDocument.Parse(File.ReadAllText(path));
        if (!doc.RootElement.TryGetProperty("people", out var people)) return;
        foreach (var p in people.EnumerateArray())
        {
            var id = Str(p, "id");
            if (id != "") names[id] = (Str(p, "first_name"), Str(p, "last_name"));
        }
    }

    private static string Str(JsonElement e, string key) =>
        e.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";

    public void Start()
    {
        listener.Start();
        loop = Task.Run(Listen);
    }

    public void Stop()
    {
        if (!listener.IsListening) return;
        listener.Stop();
        try { loop?.Wait(2000); } catch (AggregateException) { }
    }

    public void Dispose()
    {
        Stop();
        listener.Close();
    }

    private async Task Listen()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Serve(ctx));
        }
    }

    private void Serve(HttpListenerContext ctx)
    {
        try
        {
            var form = Parse(ctx.Request.Url.Query.TrimStart('?'));
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                form.AddRange(Parse(reader.ReadToEnd()));
            var path = ctx.Request.Url.AbsolutePath;
            if (basePath.Length > 0 && path.StartsWith(basePath, StringComparison.Ordinal)) path = path.Substring(basePath.Length);
            if (path.Length > 1) path = path.TrimEnd('/');
            Dictionary<string, object> answer;
            lock (gate) answer = Handle(path, form);
            var code = 200;
            if (answer == null)
            {
                code = 404;
                answer = new Dictionary<string, object> { ["status"] = "failed" };
            }
            var bytes = JsonSerializer.SerializeToUtf8Bytes(answer, JsonOptions);
            ctx.Response.StatusCode = code;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
        catch (Exception)
        {
            try { ctx.Response.Abort(); } catch (Exception) { }
        }
    }

    private static List<KeyValuePair<string, string>> Parse(string text)
    {
        var list = new List<KeyValuePair<string, string>>();
        foreach (var part in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            var i = part.IndexOf('=');
            var key = i < 0 ? part : part.Substring(0, i);
            var value = i < 0 ? "" : part.Substring(i + 1);
            list.Add(new KeyValuePair<string, string>(Decode(key), Decode(value)));
        }
        return list;
    }

    private static string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

    private static string One(List<KeyValuePair<string, string>> form, string key) =>
        form.Where(p => p.Key == key).Select(p => p.Value).FirstOrDefault() ?? "";

    private static List<string> Many(List<KeyValuePair<string, string>> form, string key) =>
        form.Where(p => p.Key == key).Select(p => p.Value).Distinct().ToList();

    private static long Num(string s) => long.TryParse(s.Trim(), out var n) ? n : 0;

    private static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    private static Dictionary<string, object> Ok(object data = null, string status = "succeeded")
    {
        var answer = new Dictionary<string, object> { ["status"] = status };
        if (data != null) answer["data"] = data;
        return answer;
    }

    private Dictionary<string, string> Row(string id, long amount)
    {
        names.TryGetValue(id, out var n);
        return new Dictionary<string, string>
        {
            ["id"] = id, ["first_name"] = n.First ?? "", ["last_name"] = n.Last ?? "", ["amount"] = amount.ToString()
        };
    }

    private Dictionary<string, object> Handle(string path, List<KeyValuePair<string, string>> f)
    {
        switch (path)
        {
            case "/user/add":
            {
                var fbid = One(f, "fbid");
                if (players.Add(fbid))
                    foreach (var inv in invites.Where(i => i.Receiver == fbid))
                        bonuses[inv.Sender] = bonuses.GetValueOrDefault(inv.Sender) + 1;
                return Ok();
            }
            case "/util/timestamp":
                return Ok(Now());
            case "/storage/load":
            {
                if (!storage.TryGetValue(One(f, "fbid"), out var data))
                    return new Dictionary<string, object> { ["status"] = "succeeded", ["num_rows"] = 0 };
                return new Dictionary<string, object> { ["status"] = "succeeded", ["num_rows"] = 1, ["data"] = data };
            }
            case "/storage/save":
                storage[One(f, "fbid")] = One(f, "data");
                return Ok();
            case "/storage/remove":
                storage.Remove(One(f, "fbid"));
                return Ok();
            case "/leaderboard/submit":
            {
                var fbid = One(f, "fbid");
                var amount = Num(One(f, "amount"));
                if (!best.TryGetValue(fbid, out var old) || amount > old) best[fbid] = amount;
                return Ok();
            }
            case "/leaderboard/get":
            {
                var friends = Many(f, "friends[]");
                var limit = (int)Num(One(f, "limit"));
                var rows = players.Where(p => friends.Count == 0 || friends.Contains(p))
                    .Select(p => (Id: p, Amount: best.GetValueOrDefault(p)))
                    .OrderByDescending(r => r.Amount).ThenBy(r => r.Id, StringComparer.Ordinal)
                    .Select(r => Row(r.Id, r.Amount));
                if (limit > 0) rows = rows.Take(limit);
                return Ok(rows.ToList());
            }
            case "/invite/get":
            {
                var fbid = One(f, "fbid");
                return Ok(Many(f, "friends[]")
                    .Where(id => !players.Contains(id) && id != fbid && !invites.Contains((fbid, id)))
                    .Select(id => Row(id, 0)).ToList());
            }
            case "/invite/send":
                invites.Add((One(f, "sender"), One(f, "receiver")));
                return Ok("");
            case "/projector/getbonus":
            {
                var fbid = One(f, "fbid");
                if (bonuses.GetValueOrDefault(fbid) <= 0) return Ok("false");
                bonuses[fbid]--;
                return Ok("true");
            }
            case "/gift/send":
            {
                var pair = (One(f, "sender"), One(f, "receiver"));
                var now = Now();
                if (lastGift.TryGetValue(pair, out var last) && now - last < 86400)
                    return Ok((86400 - (now - last)).ToString(), "waiting");
                lastGift[pair] = now;
                gifts.Add(new Gift { Id = (nextGiftId++).ToString(), Sender = pair.Item1, Receiver = pair.Item2, Time = now });
                return Ok("");
            }
            case "/gift/get":
            {
                var fbid = One(f, "fbid");
                return Ok(gifts.Where(g => g.Receiver == fbid)
                    .Select(g => new Dictionary<string, string> { ["id"] = g.Id, ["sender"] = g.Sender }).ToList());
            }
            case "/gift/accept":
                return gifts.RemoveAll(g => g.Id == One(f, "id")) > 0 ? Ok("") : Ok("", "failed");
            case "/getscore":
            {
                var ids = Many(f, "fbid[]");
                var limit = (int)Num(One(f, "limit"));
                var rows = scores.Where(s => ids.Count == 0 || ids.Contains(s.Key))
                    .OrderByDescending(s => s.Value.Score).ThenBy(s => s.Key, StringComparer.Ordinal)
                    .Select(s => new Dictionary<string, string>
                    {
                        ["fbid"] = s.Key, ["name"] = s.Value.Name, ["score"] = s.Value.Score.ToString()
                    });
                if (limit > 0) rows = rows.Take(limit);
                return Ok(rows.ToList());
            }
            case "/submitscore":
            {
                var fbid = One(f, "fbid");
                var score = Num(One(f, "score"));
                if (scores.TryGetValue(fbid, out var old) && old.Score > score) score = old.Score;
                scores[fbid] = (One(f, "name"), score);
                return Ok();
            }
            default:
                return null;
        }
    }
}

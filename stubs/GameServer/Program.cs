// Stands in for the game's web server: server time, user ids and names, and the online ranking.
// The users and their best scores are kept in a file (GAME_SERVER_DATA), loaded at start. The protocol is in README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

class User
{
    public string name;
    public int score;
    public string date = "";
    public long scoreOrder; // when the best score came, for ties
}

static class Program
{
    const int RankLimit = 100;

    static string secret;
    static string dataFile;
    static readonly JsonSerializerOptions withFields = new JsonSerializerOptions { IncludeFields = true };
    static Dictionary<int, User> users = new Dictionary<int, User>();
    static long scoreCount;

    static void Main()
    {
        string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8765";
        secret = Environment.GetEnvironmentVariable("GAME_SECRET_KEY") ?? "local-secret";
        dataFile = Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? Path.Combine(AppContext.BaseDirectory, "players.json");
        if (File.Exists(dataFile)) {
            users = JsonSerializer.Deserialize<Dictionary<int, User>>(File.ReadAllText(dataFile), withFields);
            scoreCount = users.Values.Select(u => u.scoreOrder).DefaultIfEmpty().Max();
        }
        string prefix = "http://127.0.0.1:" + port + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Console.WriteLine("listening on " + prefix);
        // one request at a time
        while (true) {
            HttpListenerContext context = listener.GetContext();
            int status = 200;
            string body;
            try {
                body = Handle(context.Request);
            } catch (RequestError e) {
                status = e.status;
                body = e.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = body.StartsWith("{") ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static string Handle(HttpListenerRequest request)
    {
        var query = request.QueryString;
        switch (request.Url.AbsolutePath) {
            case "/current_time": {
                string userId = Value(query, "user_id");
                CheckHash(query, userId + secret + userId);
                FindUser(userId);
                return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            }
            case "/create_user": {
                string userName = Value(query, "user_name");
                CheckHash(query, userName + secret + userName);
                int id = users.Count + 1;
                users[id] = new User { name = userName };
                Save();
                return id.ToString();
            }
            case "/change_user_name": {
                string userId = Value(query, "user_id"), userName = Value(query, "user_name");
                CheckHash(query, userId + userName + secret + userId);
                FindUser(userId).name = userName;
                Save();
                return "OK";
            }
            case "/add_score": {
                string userId = Value(query, "user_id"), score = Value(query, "score"), date = Value(query, "date");
                CheckHash(query, userId + score + date + secret + userId);
                int newScore = Number(score);
                User user = FindUser(userId);
                if (newScore > user.score) {
                    user.score = newScore;
                    user.date = date;
                    user.scoreOrder = ++scoreCount;
                    Save();
                }
                return "OK";
            }
            case "/online_ranking": {
                string userId = Value(query, "user_id"), offset = Value(query, "order_offset");
                CheckHash(query, userId + offset + secret + userId);
                int orderOffset = Number(offset);
                User user = FindUser(userId);
                List<User> ranked = users.Values.Where(u => u.score > 0).OrderByDescending(u => u.score).ThenBy(u => u.scoreOrder).ToList();
                int position = user.score > 0 ? ranked.IndexOf(user) + 1 : 0;
                var rows = new List<object> {
                    new { my_position = position <= RankLimit ? position : 0, rank_limit = RankLimit, name = user.name, score = user.score, date = user.date }
                };
                foreach (User u in ranked.Skip(orderOffset).Take(RankLimit)) {
                    rows.Add(new { name = u.name, score = u.score, date = u.date });
                }
                return JsonSerializer.Serialize(new { result_data = rows });
            }
        }
        throw new RequestError(404, "Not found");
    }

    static void Save()
    {
        File.WriteAllText(dataFile, JsonSerializer.Serialize(users, withFields));
    }

    static string Value(System.Collections.Specialized.NameValueCollection query, string key)
    {
        return query[key] ?? throw new RequestError(400, "Missing " + key);
    }

    static int Number(string value)
    {
        int number;
        if (!int.TryParse(value, out number) || number < 0) {
            throw new RequestError(400, "Bad number " + value);
        }
        return number;
    }

    static void CheckHash(System.Collections.Specialized.NameValueCollection query, string text)
    {
        string hash = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
        if (query["hash"] != hash) {
            throw new RequestError(403, "Wrong hash");
        }
    }

    static User FindUser(string userId)
    {
        User user;
        if (!users.TryGetValue(Number(userId), out user)) {
            throw new RequestError(404, "Unknown user " + userId);
        }
        return user;
    }
}

class RequestError : Exception
{
    public int status;

    public RequestError(int status, string message) : base(message)
    {
        this.status = status;
    }
}

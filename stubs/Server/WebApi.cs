// Stand-in for the game's web API (leaderboard and split tests), written for this project: an HTTP
// server on 127.0.0.1 that keeps users, points and weekly boards in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace Server
{
    /// <summary>
    /// Answers leaderboard/v1/UserData, DeleteUser, Ranks and &lt;project&gt;/v1/AbTests from the
    /// parameters (query or form body) and the client_session header, and counts each batch of
    /// tracking events posted to analytics/v1/Events, refusing one it can't read. A week
    /// starts every weekSeconds from Monday 1970-01-05 00:00 UTC (with 7 days: each Monday).
    /// </summary>
    public class WebApi
    {
        public const int WeekSeconds = 7 * 24 * 60 * 60;
        const long FirstMonday = 4 * 24 * 60 * 60;
        /// <summary> Magic given for last week's ranks 1, 2, 3...; lower ranks get none. </summary>
        static readonly int[] RewardByRank = { 10, 5, 3, 1, 1, 1, 1, 1, 1, 1 };
        /// <summary> Split tests: test name, variant reference and the values the variant sets. </summary>
        static readonly (string test, string reference, Dictionary<string, int> values)[] Variants =
        {
            ("online_users", "online_users_A", new Dictionary<string, int> { { "min_online_users", 1300 }, { "max_online_users", 2400 } }),
            ("online_users", "online_users_B", new Dictionary<string, int> { { "min_online_users", 900 }, { "max_online_users", 1800 } }),
        };

        class User
        {
            public string name = "";
            public string fbid = "0";
            public int country;
        }

        class Score
        {
            public int points;
            public long reachedAt;
            public int lastSeenRank;
            public bool rewardSent;
        }

        /// <summary> Seconds since 1970; tests may move it. </summary>
        public Func<long> now = () => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        readonly int weekSeconds;
        readonly object gate = new object();
        /// <summary> By "game|session". </summary>
        readonly Dictionary<string, User> users = new Dictionary<string, User>();
        /// <summary> By "game|type|week", then by session. </summary>
        readonly Dictionary<string, Dictionary<string, Score>> boards = new Dictionary<string, Dictionary<string, Score>>();
        long scoreCount;
        HttpListener listener;

        public WebApi(int weekSeconds = WeekSeconds)
        {
            this.weekSeconds = weekSeconds;
        }

        public void Start(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            HttpListener serving = listener;
            new Thread(() => Serve(serving)) { IsBackground = true }.Start();
        }

        /// <summary> Stops answering; the users and boards are kept for a later Start. </summary>
        public void Stop()
        {
            listener.Close();
        }

        void Serve(HttpListener serving)
        {
            while (serving.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = serving.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            NameValueCollection form = HttpUtility.ParseQueryString(context.Request.Url.Query);
            using (StreamReader reader = new StreamReader(context.Request.InputStream))
            {
                form.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
            }
            string session = context.Request.Headers["client_session"];
            string route = context.Request.Url.AbsolutePath.Trim('/');
            string[] path = route.Split('/');
            int status = 200;
            object reply;
            lock (gate)
            {
                if (session == null || form["game"] == null && path[0] == "leaderboard")
                {
                    status = 400;
                    reply = new { status = "error", message = "client_session header and game parameter needed" };
                }
                else
                {
                    switch (route)
                    {
                        case "leaderboard/v1/UserData":
                            UpdateUser(GetUser(form["game"], session), form);
                            reply = new { status = "ok" };
                            break;
                        case "leaderboard/v1/DeleteUser":
                            DeleteUser(form["game"], session);
                            reply = new { status = "ok" };
                            break;
                        case "leaderboard/v1/Ranks":
                            reply = Ranks(form, session);
                            break;
                        case "analytics/v1/Events":
                            int count = CountEvents(form["events"]);
                            if (count < 0)
                            {
                                status = 400;
                                reply = new { status = "error", message = "events must be a JSON array" };
                            }
                            else
                            {
                                Console.WriteLine("analytics: a batch of " + count + " events");
                                reply = new { status = "ok" };
                            }
                            break;
                        default:
                            if (path.Length == 3 && path[1] == "v1" && path[2] == "AbTests")
                            {
                                reply = AbTests(form, session);
                            }
                            else
                            {
                                status = 404;
                                reply = new { status = "error", message = "unknown path " + context.Request.Url.AbsolutePath };
                            }
                            break;
                    }
                }
            }
            Console.WriteLine(context.Request.Url.AbsolutePath + " " + session + " -> " + status);
            byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary> The number of events in a batch (a JSON array), or -1 for one that can't be read. </summary>
        static int CountEvents(string events)
        {
            try
            {
                using (JsonDocument batch = JsonDocument.Parse(events ?? ""))
                {
                    return batch.RootElement.ValueKind == JsonValueKind.Array ? batch.RootElement.GetArrayLength() : -1;
                }
            }
            catch (JsonException)
            {
                return -1;
            }
        }

        static T GetOrAdd<T>(Dictionary<string, T> dictionary, string key) where T : new()
        {
            T value;
            if (!dictionary.TryGetValue(key, out value))
            {
                value = new T();
                dictionary[key] = value;
            }
            return value;
        }

        User GetUser(string game, string session)
        {
            return GetOrAdd(users, game + "|" + session);
        }

        static void UpdateUser(User user, NameValueCollection form)
        {
            user.name = form["name"] ?? user.name;
            user.fbid = form["fbid"] ?? user.fbid;
            int.TryParse(form["country"] ?? user.country.ToString(), out user.country);
        }

        void DeleteUser(string game, string session)
        {
            users.Remove(game + "|" + session);
            foreach (KeyValuePair<string, Dictionary<string, Score>> board in boards)
            {
                if (board.Key.StartsWith(game + "|"))
                {
                    board.Value.Remove(session);
                }
            }
        }

        Dictionary<string, Score> Board(string game, string type, long week)
        {
            return GetOrAdd(boards, game + "|" + type + "|" + week);
        }

        /// <summary> Users with points, most first; on equal points the one who got there first. </summary>
        static List<KeyValuePair<string, Score>> Ranked(Dictionary<string, Score> board)
        {
            return board.Where(e => e.Value.points > 0).OrderByDescending(e => e.Value.points).ThenBy(e => e.Value.reachedAt).ToList();
        }

        /// <summary>
        /// Adds the points sent to the caller's week, then answers the caller's rows (two above and
        /// two below; the top three when the caller has no points), the week's version and reset
        /// time, and the caller's last week. Last week's reward is sent once.
        /// </summary>
        object Ranks(NameValueCollection form, string session)
        {
            string game = form["game"];
            string type = form["type"] ?? "global_weekly";
            int points;
            int.TryParse(form["points"], out points);
            if (!users.ContainsKey(game + "|" + session))
            {
                UpdateUser(GetUser(game, session), form);
            }

            long time = now();
            long week = (time - FirstMonday) / weekSeconds;
            Dictionary<string, Score> board = Board(game, type, week);
            if (points > 0)
            {
                Score score = GetOrAdd(board, session);
                score.points += points;
                score.reachedAt = ++scoreCount;
            }

            List<KeyValuePair<string, Score>> ranked = Ranked(board);
            int mine = ranked.FindIndex(e => e.Key == session);
            List<object> players = new List<object>();
            for (int i = Math.Max(0, mine - 2); i < Math.Min(ranked.Count, Math.Max(mine, 0) + 3); i++)
            {
                User user = GetUser(game, ranked[i].Key);
                players.Add(new { fbid = user.fbid, name = user.name, rank = i + 1, oldRank = ranked[i].Value.lastSeenRank, points = ranked[i].Value.points, isMe = i == mine, country = user.country });
            }
            if (mine >= 0)
            {
                ranked[mine].Value.lastSeenRank = mine + 1;
            }

            List<KeyValuePair<string, Score>> lastWeek = Ranked(Board(game, type, week - 1));
            int last = lastWeek.FindIndex(e => e.Key == session);
            int reward = 0;
            if (last >= 0 && !lastWeek[last].Value.rewardSent)
            {
                reward = last < RewardByRank.Length ? RewardByRank[last] : 0;
                lastWeek[last].Value.rewardSent = true;
            }
            return new
            {
                data = new
                {
                    players = players,
                    version_payload = new { reset_at = FirstMonday + (week + 1) * weekSeconds - time, version = week },
                    last_version = new { rank = last + 1, points = last >= 0 ? lastWeek[last].Value.points : 0, reward = reward, version = week - 1 }
                }
            };
        }

        /// <summary>
        /// Puts the user (by fbid, else by session) in one variant of each test, by a hash of the id
        /// and the test name, and answers the variants' references and values.
        /// </summary>
        object AbTests(NameValueCollection form, string session)
        {
            string id = form["fbid"] != null && form["fbid"] != "0" ? form["fbid"] : session;
            List<string> references = new List<string>();
            Dictionary<string, int> values = new Dictionary<string, int>();
            foreach (var test in Variants.GroupBy(v => v.test))
            {
                var variants = test.ToList();
                var variant = variants[(int)(Hash(id + "/" + test.Key) % (uint)variants.Count)];
                references.Add(variant.reference);
                foreach (KeyValuePair<string, int> value in variant.values)
                {
                    values[value.Key] = value.Value;
                }
            }
            return new { data = new { references = references, values = values } };
        }

        static uint Hash(string text)
        {
            uint hash = 2166136261;
            foreach (char c in text)
            {
                hash = (hash ^ c) * 16777619;
            }
            return hash;
        }
    }
}

// Stand-in for the challenge kit's game server and its client library (Client, the request queue,
// Request, ZENVINIARequests): a plain in-memory server in the same process. It holds only what the
// player's own requests put in (battles the player started, scores the player reported); no other
// players exist. Replies carry empty arrays, never null. A request is answered a short while after
// it is sent, as over a network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace ZENVINIA
{
    public class Request
    {
        public enum Type
        {
            GetGlobalHighscores,
            GetFriendsHighscores,
            GetGlobalRankings,
            GetFriendsRankings
        }

        public Type type;
        public ZENVINIAAction RequestSent;
        /// <summary>What the server does with the request and how the reply is handed back.</summary>
        public Action<ZENVINIAServer> Answer;
    }

    /// <summary>
    /// Requests wait here and go out one at a time, in order.
    /// </summary>
    public class RequestQueue
    {
        readonly Queue<Request> pending = new Queue<Request>();
        readonly Client client;
        bool sending;

        public RequestQueue(Client client)
        {
            this.client = client;
        }

        public void Add(Request request)
        {
            pending.Enqueue(request);
            if (!sending)
            {
                sending = true;
                client.StartCoroutine(SendAll());
            }
        }

        IEnumerator SendAll()
        {
            while (pending.Count > 0)
            {
                Request request = pending.Dequeue();
                if (request.RequestSent != null)
                    request.RequestSent();
                yield return new WaitForSecondsRealtime(Client.latency);
                request.Answer(client.server);
            }
            sending = false;
        }
    }

    /// <summary>
    /// The server's storage: battles and best scores, keyed by the player who put them in.
    /// </summary>
    public class ZENVINIAServer
    {
        class Score
        {
            public string playerId;
            public string name;
            public string country;
            public string category;
            public int score;
        }

        readonly List<Battle> battles = new List<Battle>();
        readonly List<Score> scores = new List<Score>();
        int nextBattleId = 1;

        public Battle[] Battles(string playerId)
        {
            return battles.Where(b => b.playerId == playerId).ToArray();
        }

        public void StartRandomBattle(string playerId, string category)
        {
            battles.Add(new Battle { battleId = (nextBattleId++).ToString(), playerId = playerId, category = category, isRandom = true });
        }

        public void CancelBattle(string playerId, string battleId)
        {
            battles.RemoveAll(b => b.playerId == playerId && b.battleId == battleId);
        }

        /// <summary>Keeps the best score of each player in each category.</summary>
        public void ReportScore(string playerId, string name, string country, string category, int score)
        {
            Score s = scores.FirstOrDefault(x => x.playerId == playerId && x.category == category);
            if (s == null)
            {
                s = new Score { playerId = playerId, category = category };
                scores.Add(s);
            }
            s.name = name;
            s.country = country;
            s.score = Math.Max(s.score, score);
        }

        /// <summary>
        /// Best scores of a category, highest first, ranked from 1; country or players narrow it
        /// when given.
        /// </summary>
        public Ranking[] Highscores(string category, string country, ICollection<string> players)
        {
            Ranking[] list = scores.Where(s => s.category == category
                                              && (country == null || s.country == country)
                                              && (players == null || players.Contains(s.playerId)))
                                   .OrderByDescending(s => s.score)
                                   .Select(s => new Ranking { playerId = s.playerId, name = s.name, country = s.country, score = s.score })
                                   .ToArray();
            for (int i = 0; i < list.Length; i++)
                list[i].realRank = i + 1;
            return list;
        }
    }

    /// <summary>
    /// The client library's connection to the server: logs the player in at start, then sends the
    /// queued requests one at a time.
    /// </summary>
    public class Client : MonoBehaviour
    {
        static Client instance;

        /// <summary>The client placed in the scene; found when asked for before its Awake.</summary>
        public static Client Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<Client>();
                return instance;
            }
        }

        /// <summary>Seconds between sending a request and its reply.</summary>
        public const float latency = 0.25f;

        public event ZENVINIAAction GotBattlesInfo;

        public bool playerDataSet;
        public bool connectedToServer;
        RequestQueue queue;

        public RequestQueue requestQueue
        {
            get
            {
                if (queue == null)
                    queue = new RequestQueue(this);
                return queue;
            }
        }

        public string playerId;
        public string playerName;
        public string country;

        internal readonly ZENVINIAServer server = new ZENVINIAServer();

        void Awake()
        {
            instance = this;
            connectedToServer = true;
            // The player's own account on the server, kept on the device.
            playerId = PlayerPrefs.GetString("ZENVINIAPlayerId", "");
            if (string.IsNullOrEmpty(playerId))
            {
                playerId = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString("ZENVINIAPlayerId", playerId);
            }
            playerName = PlayerPrefs.GetString("ZENVINIAPlayerName", "You");
            country = RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }

        void Start()
        {
            Request login = new Request();
            login.Answer = s =>
            {
                playerDataSet = true;
                GotBattles(s.Battles(playerId));
            };
            requestQueue.Add(login);
        }

        void GotBattles(Battle[] battles)
        {
            PlayerProfile.currentBattles = battles;
            if (GotBattlesInfo != null)
                GotBattlesInfo();
        }

        public void RefreshBattlesRequest()
        {
            requestQueue.Add(new Request { Answer = s => GotBattles(s.Battles(playerId)) });
        }

        public void PlayRandomBattleRequest()
        {
            string category = ZENVINIAManager.Instance.checkedCategory;
            requestQueue.Add(new Request
            {
                Answer = s =>
                {
                    s.StartRandomBattle(playerId, category);
                    GotBattles(s.Battles(playerId));
                }
            });
        }

        public void CancelBattleRequest(Battle battle)
        {
            requestQueue.Add(new Request
            {
                Answer = s =>
                {
                    s.CancelBattle(playerId, battle.battleId);
                    GotBattles(s.Battles(playerId));
                }
            });
        }
    }

    /// <summary>
    /// Builds the requests of the kit's server API; each reply goes to the given callback.
    /// </summary>
    public static class ZENVINIARequests
    {
        /// <summary>The board of scores reported with no category.</summary>
        public const string defaultCategory = "open";

        static Client client
        {
            get { return Client.Instance; }
        }

        static Ranking UserRanking(Ranking[] list)
        {
            return list.FirstOrDefault(r => r.playerId == client.playerId);
        }

        static Ranking[] Page(Ranking[] list, int top, int? from)
        {
            int skip = from.HasValue ? Math.Max(from.Value - 1, 0) : 0;
            return list.Skip(skip).Take(top).ToArray();
        }

        public static Request ReportHighscore(int score, string category)
        {
            string c = category ?? defaultCategory;
            return new Request
            {
                Answer = s => s.ReportScore(client.playerId, client.playerName, client.country, c, score)
            };
        }

        /// <summary>
        /// Reply: the page of the board, the player's own entry (or null), the board's size, the
        /// seconds until the weekly reset and the week number.
        /// </summary>
        public static Request GetGlobalHighscores(Action<Ranking[], Ranking, int, int?, int?> callback, string category, int top, int? from)
        {
            return new Request
            {
                type = Request.Type.GetGlobalHighscores,
                Answer = s =>
                {
                    Ranking[] all = s.Highscores(category ?? defaultCategory, null, null);
                    DateTime now = DateTime.UtcNow;
                    int daysToMonday = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
                    DateTime reset = now.Date.AddDays(daysToMonday == 0 ? 7 : daysToMonday);
                    callback(Page(all, top, from), UserRanking(all), all.Length, (int)(reset - now).TotalSeconds, ISOWeek.GetWeekOfYear(now));
                }
            };
        }

        public static Request GetCountryHighscores(Action<Ranking[], Ranking> callback, string category)
        {
            return new Request
            {
                Answer = s =>
                {
                    Ranking[] all = s.Highscores(category ?? defaultCategory, client.country, null);
                    callback(all, UserRanking(all));
                }
            };
        }

        /// <summary>
        /// The player and the player's friends; the player has no friends on this server, as no
        /// Facebook login ever succeeds.
        /// </summary>
        public static Request GetFriendsHighscores(Action<Ranking[], Ranking> callback, string category)
        {
            return new Request
            {
                type = Request.Type.GetFriendsHighscores,
                Answer = s =>
                {
                    Ranking[] all = s.Highscores(category ?? defaultCategory, null, new[] { client.playerId });
                    callback(all, UserRanking(all));
                }
            };
        }

        /// <summary>
        /// Rankings are earned by winning battles; no battle is ever finished against another
        /// player here, so nobody is ranked.
        /// </summary>
        public static Request GetGlobalRankings(Action<Ranking[], Ranking, int?> callback, int top, int? from, string period)
        {
            return new Request { type = Request.Type.GetGlobalRankings, Answer = s => callback(new Ranking[0], null, null) };
        }

        public static Request GetFriendsRankings(Action<Ranking[], Ranking> callback)
        {
            return new Request { type = Request.Type.GetFriendsRankings, Answer = s => callback(new Ranking[0], null) };
        }
    }
}

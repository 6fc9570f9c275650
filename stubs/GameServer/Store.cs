// Stands in for the game server's database and Handler.ashx actions: users, props, feedback,
// network-game joins, game logs, ranks and exchange codes, kept in memory for the process's life.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace GameServer
{
    class Store
    {
        class User
        {
            public int Id, Coins, Points, Sex, Tickets, HeadId;
            public string Name, Pass, Nick;
            public Dictionary<int, int> Props = new Dictionary<int, int>();
        }

        class Robot
        {
            public int Id, HeadId, BestMs, Golds, Points;
            public string Name, Nick;
        }

        class GameLog
        {
            public int UserId, Rank, Ms, GameType;
        }

        const int NewCoins = 100, NewPoints = 10000, CjCost = 10;
        // Points for ranks 1-3 of a network race, by game type 1-3 (the room's entry points).
        static readonly int[] RankPoints = { 300, 200, 100, 800, 500, 300, 3000, 2000, 1000 };
        static readonly string[] Codes = { "MOTO2026A", "MOTO2026B", "MOTO2026C", "MOTO2026D", "MOTO2026E" };

        // The lottery's prizes, index 1-11 (the card sprites UI_CJ_1..11): props 1-4 (speed, small missile,
        // big missile, mine) once or three times, or points.
        static readonly int[,] Prizes = { { 1, 1, 0 }, { 2, 1, 0 }, { 3, 1, 0 }, { 4, 1, 0 }, { 1, 3, 0 }, { 2, 3, 0 },
                                          { 3, 3, 0 }, { 4, 3, 0 }, { 0, 0, 500 }, { 0, 0, 2000 }, { 0, 0, 10000 } };

        // The robot riders getrobots picks from; they are also the virtual players of getvirtualrank.
        static readonly Robot[] Robots = {
            new Robot { Id = 900001, Name = "robot01", Nick = "风驰电掣", HeadId = 0, BestMs = 95230, Golds = 12, Points = 168000 },
            new Robot { Id = 900002, Name = "robot02", Nick = "摩托小王子", HeadId = 1, BestMs = 98410, Golds = 9, Points = 125000 },
            new Robot { Id = 900003, Name = "robot03", Nick = "赛道狂人", HeadId = 2, BestMs = 101870, Golds = 7, Points = 98000 },
            new Robot { Id = 900004, Name = "robot04", Nick = "极速飞侠", HeadId = 3, BestMs = 104560, Golds = 5, Points = 76000 },
            new Robot { Id = 900005, Name = "robot05", Nick = "夜行者", HeadId = 4, BestMs = 108900, Golds = 3, Points = 52000 },
            new Robot { Id = 900006, Name = "robot06", Nick = "闪电侠", HeadId = 5, BestMs = 112340, Golds = 2, Points = 41000 },
            new Robot { Id = 900007, Name = "robot07", Nick = "追风少年", HeadId = 0, BestMs = 115020, Golds = 2, Points = 33000 },
            new Robot { Id = 900008, Name = "robot08", Nick = "飙车达人", HeadId = 1, BestMs = 118760, Golds = 1, Points = 27000 },
            new Robot { Id = 900009, Name = "robot09", Nick = "铁骑", HeadId = 2, BestMs = 121450, Golds = 1, Points = 19000 },
            new Robot { Id = 900010, Name = "robot10", Nick = "疾风骑士", HeadId = 3, BestMs = 126880, Golds = 0, Points = 12000 },
        };

        readonly object gate = new object();
        readonly List<User> users = new List<User>();
        readonly List<GameLog> logs = new List<GameLog>();
        readonly HashSet<string> usedCodes = new HashSet<string>();
        readonly List<int> propPrices, netMotoPrices;

        public Store(string configDir)
        {
            propPrices = ReadInts(Path.Combine(configDir, "PropsConfig.xml"), "price");
            netMotoPrices = ReadInts(Path.Combine(configDir, "MotoConfig_Net.xml"), "trainingmark");
        }

        static List<int> ReadInts(string file, string attribute)
        {
            var doc = new XmlDocument();
            doc.Load(file);
            var list = new List<int>();
            foreach (XmlElement node in doc.DocumentElement.ChildNodes)
                list.Add(int.Parse(node.Attributes[attribute].Value));
            return list;
        }

        public string Handle(string action, Dictionary<string, string> form)
        {
            string F(string name) => form.TryGetValue(name, out string v) ? v : string.Empty;
            int N(string name) => int.TryParse(F(name), out int v) ? v : -1;
            lock (gate)
            {
                User user;
                string refused;
                switch (action)
                {
                    case "login":
                        user = Find(F("username"));
                        return user == null ? "1" : user.Pass == F("pass") ? "0" : "2";

                    case "quicklogin":
                    {
                        string name;
                        do name = "moto" + Random.Shared.Next(100000, 1000000); while (Find(name) != null);
                        user = new User { Id = users.Count + 1, Name = name, Nick = name, Pass = Random.Shared.Next(100000, 1000000).ToString(), Coins = NewCoins, Points = NewPoints };
                        users.Add(user);
                        return user.Name + "|" + user.Pass;
                    }

                    case "getpass":
                        return Find(F("username"))?.Pass ?? string.Empty;

                    case "getuserinfo":
                        user = Find(F("username"));
                        if (user == null) return "用户不存在！";
                        return string.Join("|", user.Id, user.Nick, user.Coins, user.Points, user.Sex, user.Tickets, user.HeadId, 100000 + user.Id);

                    case "getpropinfo":
                        user = users.Find(u => u.Id == N("userid"));
                        if (user == null) return string.Empty;
                        return string.Join("|", user.Props.Where(p => p.Value > 0).OrderBy(p => p.Key).Select(p => p.Key + "," + p.Value));

                    case "edithead":
                        if ((refused = Check(F("username"), F("pass"), out user)) != null) return refused;
                        if (N("newid") < 0) return "头像编号不正确！";
                        user.HeadId = N("newid");
                        return "success";

                    case "editnick":
                    {
                        if ((refused = Check(F("username"), F("pass"), out user)) != null) return refused;
                        string nick = F("newnick").Trim();
                        if (nick.Length == 0) return "昵称不能为空！";
                        if (nick.IndexOfAny(new[] { ',', '|' }) >= 0) return "昵称不能包含“,”或“|”！";
                        user.Nick = nick;
                        return "success";
                    }

                    case "editpass":
                        user = Find(F("username"));
                        if (user == null) return "用户不存在！";
                        if (user.Pass != F("oldpwd")) return "原密码不正确！";
                        if (F("newpwd").Length == 0) return "新密码不能为空！";
                        user.Pass = F("newpwd");
                        return "success";

                    case "feedback":
                        if ((refused = Check(F("username"), F("pass"), out user)) != null) return refused;
                        if (F("content").Trim().Length == 0) return "反馈内容不能为空！";
                        return "success";

                    case "joinnetgame":
                        if ((refused = Check(F("username"), F("pass"), out user)) != null) return refused;
                        if (N("gametype") < 1 || N("gametype") > 3) return "比赛类型不正确！";
                        return "success";

                    case "getrobots":
                        return string.Join("|", Robots.OrderBy(r => Random.Shared.Next()).Take(6).Select(r => r.Id + "," + r.Name + "," + r.Nick + "," + r.HeadId));

                    case "getvirtualrank":
                        switch (N("type"))
                        {
                            case 1: return string.Join("|", Robots.OrderBy(r => r.BestMs).Take(5).Select(r => r.Nick + "," + r.BestMs));
                            case 2: return string.Join("|", Robots.OrderByDescending(r => r.Golds).Take(5).Select(r => r.Nick + "," + r.Golds));
                            case 3: return string.Join("|", Robots.OrderByDescending(r => r.Points).Take(5).Select(r => r.Nick + "," + r.Points));
                        }
                        return "排行榜类型不正确！";

                    case "getrank":
                    {
                        int type = N("ranktype");
                        if (type < 1 || type > 3) return "排行榜类型不正确！";
                        var ranked = users.Where(u => type == 3 || Mark(u, type) > 0);
                        var ordered = type == 1 ? ranked.OrderBy(u => Mark(u, 1)) : ranked.OrderByDescending(u => Mark(u, type));
                        return string.Join("|", ordered.ThenBy(u => u.Id).Take(5).Select(u => u.Id + "," + u.Nick + "," + Mark(u, type)));
                    }

                    case "getmyrank":
                        user = users.Find(u => u.Id == N("userid"));
                        if (user == null) return "用户不存在！";
                        if (N("ranktype") < 1 || N("ranktype") > 3) return "排行榜类型不正确！";
                        return Mark(user, N("ranktype")).ToString();

                    case "cj":
                    {
                        if ((refused = Check(F("username"), F("pass"), out user)) != null) return refused;
                        if (user.Coins < CjCost) return "金币不足，请先充值！";
                        user.Coins -= CjCost;
                        int prize = Random.Shared.Next(1, 12);
                        if (Prizes[prize - 1, 0] > 0) AddProp(user, Prizes[prize - 1, 0], Prizes[prize - 1, 1]);
                        user.Points += Prizes[prize - 1, 2];
                        return prize.ToString();
                    }

                    case "exchange":
                        if ((refused = Check(F("username"), F("pass"), out user)) != null) return refused;
                        if (N("money") < 1) return "兑换金币数不正确！";
                        if (user.Coins < N("money")) return "金币不足，请先充值！";
                        user.Coins -= N("money");
                        user.Points += 1000 * N("money");
                        return "success";

                    case "buyprop":
                    {
                        if ((refused = Check(F("username"), F("pass"), out user)) != null) return refused;
                        int propid = N("propid"), num = N("num");
                        if (num < 1) return "购买数量不正确！";
                        int price;
                        if (propid >= 1 && propid <= propPrices.Count) price = propPrices[propid - 1] * num;
                        else if (propid >= 11 && propid - 10 < netMotoPrices.Count) price = netMotoPrices[propid - 10] * num;
                        else return "道具不存在！";
                        if (propid > 10 && Count(user, propid) > 0) return "您已拥有该摩托车！";
                        if (user.Points < price) return "积分不足，请在商城内兑换足够积分！";
                        user.Points -= price;
                        AddProp(user, propid, propid > 10 ? 1 : num);
                        return "success";
                    }

                    case "useprop":
                        if ((refused = Check(F("username"), F("pass"), out user)) != null) return refused;
                        if (Count(user, N("propid")) < 1) return "您没有该道具！";
                        user.Props[N("propid")]--;
                        return "success";

                    case "updategamelog":
                    {
                        int type = N("gametype");
                        var entries = new List<GameLog>();
                        foreach (string entry in F("gamelog").Split('|', StringSplitOptions.RemoveEmptyEntries))
                        {
                            string[] parts = entry.Split(',');
                            if (parts.Length != 3 || !int.TryParse(parts[0], out int id) || !int.TryParse(parts[1], out int rank) || !int.TryParse(parts[2], out int ms))
                                return "游戏记录格式不正确！";
                            entries.Add(new GameLog { UserId = id, Rank = rank, Ms = ms, GameType = type });
                        }
                        if (entries.Count == 0) return "游戏记录格式不正确！";
                        logs.AddRange(entries);
                        foreach (GameLog log in entries)
                        {
                            user = users.Find(u => u.Id == log.UserId);
                            if (user != null && type >= 1 && type <= 3 && log.Rank >= 1 && log.Rank <= 3)
                                user.Points += RankPoints[(type - 1) * 3 + log.Rank - 1];
                        }
                        return "success";
                    }

                    case "verifycode":
                    {
                        string code = F("code").Trim().ToUpperInvariant();
                        if (Array.IndexOf(Codes, code) < 0) return "兑换码不存在！";
                        if (!usedCodes.Add(code)) return "该兑换码已被使用！";
                        return "success";
                    }

                    default:
                        return "未知的请求：" + action;
                }
            }
        }

        User Find(string name) => users.Find(u => u.Name == name);

        string Check(string name, string pass, out User user)
        {
            user = Find(name);
            if (user == null) return "用户不存在！";
            return user.Pass == pass ? null : "密码错误！";
        }

        static int Count(User user, int propid) => user.Props.TryGetValue(propid, out int n) ? n : 0;

        static void AddProp(User user, int propid, int num) => user.Props[propid] = Count(user, propid) + num;

        // Rank marks: 1 best time in ms from the game logs (0 without one), 2 first places, 3 points.
        int Mark(User user, int type)
        {
            var mine = logs.Where(l => l.UserId == user.Id);
            switch (type)
            {
                case 1: return mine.Where(l => l.Ms > 0).Select(l => l.Ms).DefaultIfEmpty(0).Min();
                case 2: return mine.Count(l => l.Rank == 1);
                default: return user.Points;
            }
        }
    }
}

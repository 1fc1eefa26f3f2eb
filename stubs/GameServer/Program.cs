// Stand-in for the game's web server (save sync, PVP, time, avatars), users kept in memory.
// Usage: GameServer PORT [PVP_VERSION] [PVP_OPEN(1|0)]; listens on http://127.0.0.1:PORT/; exits when stdin closes or on Ctrl+C.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        private sealed class User
        {
            public string Data;
            public string PvpData;
            public bool Blocked;
            public Dictionary<string, string> Profile;
            public int Battles;
        }

        private static readonly Dictionary<string, User> users = new Dictionary<string, User>();
        private static string pvpVersion = "1.0";
        private static int pvpOpen = 1;
        private static int nextProfileId = 1;
        private static byte[] png;

        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: GameServer PORT [PVP_VERSION] [PVP_OPEN(1|0)]");
                return 2;
            }
            if (args.Length > 1)
            {
                pvpVersion = args[1];
            }
            if (args.Length > 2)
            {
                pvpOpen = args[2] == "0" ? 0 : 1;
            }
            png = BlankPng(64, 64);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/ (PVP version " + pvpVersion + ", open " + pvpOpen + ")");
            Console.CancelKeyPress += (s, e) => Environment.Exit(0);
            new Thread(() =>
            {
                while (Console.In.ReadLine() != null)
                {
                }
                Environment.Exit(0);
            }) { IsBackground = true }.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                    try
                    {
                        Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes("error"));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            Dictionary<string, string> fields = ParseFields(request.Url.Query.TrimStart('?'));
            if (request.HasEntityBody)
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    foreach (var pair in ParseFields(reader.ReadToEnd()))
                    {
                        fields[pair.Key] = pair.Value;
                    }
                }
            }
            int status = 200;
            string type = "text/plain; charset=utf-8";
            byte[] body;
            if (path.Equals("/FrontierWar/SaveDataUser.php", StringComparison.OrdinalIgnoreCase))
            {
                body = Text(SaveDataUser(fields));
            }
            else if (path.Equals("/FrontierWar/PVPController.php", StringComparison.OrdinalIgnoreCase))
            {
                body = Text(PvpController(fields, request.Url.Authority));
            }
            else if (path == "/now")
            {
                body = Text(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            }
            else if (path.StartsWith("/avatar/", StringComparison.Ordinal) || path.EndsWith("/picture", StringComparison.Ordinal))
            {
                type = "image/png";
                body = png;
            }
            else
            {
                status = 404;
                body = Text("unknown route");
            }
            Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " " + Describe(fields) + "-> " + status + " (" + body.Length + " bytes)");
            Reply(context, status, type, body);
        }

        private static string Describe(Dictionary<string, string> fields)
        {
            var shown = new List<string>();
            foreach (var pair in fields)
            {
                shown.Add(pair.Key == "DataJson" ? "DataJson(" + pair.Value.Length + " chars)" : pair.Value.Length == 0 || pair.Key == pair.Value ? pair.Key : pair.Key + "=" + pair.Value);
            }
            return shown.Count > 0 ? "[" + string.Join(" ", shown) + "] " : string.Empty;
        }

        private static string SaveDataUser(Dictionary<string, string> f)
        {
            string id = Get(f, "userID");
            User user;
            if (f.ContainsKey("GetUserData"))
            {
                return users.TryGetValue(id, out user) && user.Data != null ? user.Data : "0";
            }
            if (id.Length == 0)
            {
                return "0";
            }
            user = GetOrAdd(id);
            if (f.ContainsKey("CreateUserData") || f.ContainsKey("SetUserData"))
            {
                user.Data = Get(f, "DataJson");
                return "1";
            }
            if (f.ContainsKey("SetUserDataPVP"))
            {
                user.PvpData = Get(f, "DataJson");
                return "1";
            }
            if (f.ContainsKey("BlockUser"))
            {
                user.Blocked = true;
                if (user.Profile != null)
                {
                    user.Profile["isBlock"] = "1";
                }
                return "1";
            }
            return "0";
        }

        private static string PvpController(Dictionary<string, string> f, string authority)
        {
            string id = Get(f, "userID");
            User user;
            if (f.ContainsKey("GetVersion"))
            {
                return JsonSerializer.Serialize(new Dictionary<string, object>
                {
                    ["IOSVersion"] = pvpVersion,
                    ["AndroidVersion"] = pvpVersion,
                    ["isOpen"] = pvpOpen,
                    ["Message"] = pvpOpen == 1 ? "PVP is open" : "PVP is closed for maintenance, please come back later!"
                });
            }
            if (f.ContainsKey("GetUserPVP"))
            {
                return users.TryGetValue(id, out user) && user.Profile != null ? JsonSerializer.Serialize(user.Profile) : "0";
            }
            if (id.Length == 0)
            {
                return "0";
            }
            if (f.ContainsKey("SetFormationPVP"))
            {
                user = GetOrAdd(id);
                if (user.Profile == null)
                {
                    int n = nextProfileId++;
                    user.Profile = new Dictionary<string, string>
                    {
                        ["id"] = n.ToString(CultureInfo.InvariantCulture),
                        ["rank"] = n.ToString(CultureInfo.InvariantCulture),
                        ["idUser"] = id,
                        ["name"] = id,
                        ["avatar"] = "http://" + authority + "/avatar/" + Uri.EscapeDataString(id) + ".png",
                        ["country"] = string.Empty,
                        ["pvpHistory"] = string.Empty,
                        ["rankReward"] = "0",
                        ["isReward"] = "0",
                        ["timeZone"] = string.Empty,
                        ["competitor"] = string.Empty,
                        ["energy"] = "0",
                        ["isBoss"] = "0"
                    };
                }
                user.Profile["power"] = Get(f, "power");
                user.Profile["teamFormation"] = Get(f, "DataJson");
                user.Profile["infoPlayer"] = user.PvpData ?? string.Empty;
                user.Profile["version"] = Get(f, "VersionData");
                user.Profile["isBlock"] = user.Blocked ? "1" : "0";
                return "1";
            }
            if (f.ContainsKey("MakeBattle"))
            {
                if (!users.TryGetValue(id, out user) || user.Profile == null)
                {
                    return "0";
                }
                user.Battles++;
                user.Profile["pvpHistory"] = user.Battles.ToString(CultureInfo.InvariantCulture);
                return "1";
            }
            return "0";
        }

        private static User GetOrAdd(string id)
        {
            User user;
            if (!users.TryGetValue(id, out user))
            {
                user = new User();
                users[id] = user;
            }
            return user;
        }

        private static string Get(Dictionary<string, string> f, string key)
        {
            string value;
            return f.TryGetValue(key, out value) ? value : string.Empty;
        }

        private static Dictionary<string, string> ParseFields(string text)
        {
            var result = new Dictionary<string, string>();
            foreach (string part in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = part.IndexOf('=');
                string key = Uri.UnescapeDataString((eq < 0 ? part : part.Substring(0, eq)).Replace('+', ' '));
                result[key] = eq < 0 ? string.Empty : Uri.UnescapeDataString(part.Substring(eq + 1).Replace('+', ' '));
            }
            return result;
        }

        private static byte[] Text(string s)
        {
            return Encoding.UTF8.GetBytes(s);
        }

        private static void Reply(HttpListenerContext context, int status, string type, byte[] body)
        {
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        // A blank (white, opaque) RGBA PNG.
        private static byte[] BlankPng(int width, int height)
        {
            var raw = new byte[height * (width * 4 + 1)];
            for (int y = 0; y < height; y++)
            {
                for (int i = 1; i <= width * 4; i++)
                {
                    raw[y * (width * 4 + 1) + i] = 255;
                }
            }
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }
            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            var file = new MemoryStream();
            file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            WriteChunk(file, "IHDR", header);
            WriteChunk(file, "IDAT", pixels.ToArray());
            WriteChunk(file, "IEND", new byte[0]);
            return file.ToArray();
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var buffer = new byte[12 + data.Length];
            WriteBigEndian(buffer, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, buffer, 4);
            Array.Copy(data, 0, buffer, 8, data.Length);
            WriteBigEndian(buffer, 8 + data.Length, Crc32(buffer, 4, 4 + data.Length));
            s.Write(buffer, 0, buffer.Length);
        }

        private static void WriteBigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static uint Crc32(byte[] data, int offset, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }
    }
}

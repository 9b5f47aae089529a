// Stand-in for the game's web server: answers the paths the game's scripts call (connectivity ping,
// time, user IDs, daily and contract boards and uploads, replays, share images) on 127.0.0.1, from
// what was uploaded to it while it runs. Every host the game names arrives here (GAME_SERVER).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServer
{
	public class Server
	{
		class Row { public string userid, username, replay, equipmentCards; public int score, chest; }

		readonly Dictionary<string, List<Row>> boards = new Dictionary<string, List<Row>>();
		readonly Dictionary<string, string> replays = new Dictionary<string, string>();
		int lastID;
		HttpListener listener;

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8099;
			new Server().Start(port);
			Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + "/");
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start(int port)
		{
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(Loop) { IsBackground = true }.Start();
		}

		public void Stop() { listener.Close(); }

		void Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); } catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Reply(ctx));
			}
		}

		void Reply(HttpListenerContext ctx)
		{
			byte[] body;
			int status = 200;
			try
			{
				var req = ctx.Request;
				NameValueCollection q = req.QueryString;
				if (req.HttpMethod == "POST")
					using (var r = new StreamReader(req.InputStream, Encoding.UTF8)) q = HttpUtility.ParseQueryString(r.ReadToEnd());
				string text;
				lock (boards) text = Answer(req.Url.AbsolutePath, q);
				if (text == null) { status = 404; text = "not found"; }
				body = text == "png" ? Png() : Encoding.UTF8.GetBytes(text);
				if (text == "png") ctx.Response.ContentType = "image/png";
			}
			catch (Exception ex) { status = 500; body = Encoding.UTF8.GetBytes(ex.Message); }
			ctx.Response.StatusCode = status;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}

		// The body for a path and its parameters (query or form); null for a path the game never calls.
		string Answer(string path, NameValueCollection q)
		{
			switch (path)
			{
				case "/": return "ok";
				case "/time.php": return DateTime.UtcNow.ToString("ddMMyyyyHHmmss", CultureInfo.InvariantCulture);
				case "/Matchagon/Daily/getID.php": return (++lastID).ToString();
				case "/CardThief/Daily/uploadDailyScoreWithReplay.php": Upload("daily/" + Day(q["date"]), q); return "ok";
				case "/CardThief/Daily/getDailyScoresWithReplay.php": return Daily(Board("daily/" + Day(q)));
				case "/CardThief/Daily/getUserScore.php":
					var mine = Board("daily/" + Day(q)).Where(r => r.Item2.userid == q["id"]).ToList();
					return mine.Count == 0 ? "empty" : Daily(mine);
				case "/CardThief/contracts/uploadContractScoreWithReplay.php": Upload("contract/" + Day(q["date"]) + "/" + q["thiefid"], q); return "ok";
				case "/CardThief/contracts/getHighscores.php":
					var rows = Board("contract/" + Day(q) + "/" + q["thiefid"]);
					return JsonSerializer.Serialize(new { contractData = new { players = rows.Count, contractHighscores = rows.Select(r => new {
						userid = int.Parse(r.Item2.userid), r.Item2.username, r.Item2.score, r.Item2.chest, rank = r.Item1, r.Item2.replay, r.Item2.equipmentCards }) } });
				case "/CardThief/replay/getReplay.php": return replays.TryGetValue(q["replayID"] ?? "", out var replay) ? replay : null;
				case "/CardThief/twitter/index.php":
				case "/CardThief/twitterDaily/index.php":
				case "/CardThief/twitterContract/index.php": return "png";
			}
			return null;
		}

		static string Day(NameValueCollection q) => Day(q["year"] + "-" + q["month"] + "-" + q["day"]);

		static string Day(string ymd) => string.Join("-", ymd.Split('-').Select(int.Parse));

		// A player's later upload to a board replaces their row; the replay is kept under a new ID.
		void Upload(string board, NameValueCollection f)
		{
			if (!boards.TryGetValue(board, out var list)) boards[board] = list = new List<Row>();
			string replay = "empty";
			if (!string.IsNullOrEmpty(f["replay"])) { replay = "r" + (replays.Count + 1); replays[replay] = f["replay"]; }
			list.RemoveAll(r => r.userid == f["userid"]);
			list.Add(new Row { userid = f["userid"], username = f["username"], score = int.Parse(f["score"]), chest = int.Parse(f["chest"]),
				replay = replay, equipmentCards = f["equipmentCards"] ?? "" });
		}

		// The board's rows by treasure, then chest, each with its rank.
		List<Tuple<int, Row>> Board(string board)
		{
			boards.TryGetValue(board, out var list);
			return (list ?? new List<Row>()).OrderByDescending(r => r.score).ThenByDescending(r => r.chest)
				.Select((r, i) => Tuple.Create(i + 1, r)).ToList();
		}

		static string Daily(List<Tuple<int, Row>> rows) => JsonSerializer.Serialize(new { dailyHighscores = rows.Select(r => new {
			rank = r.Item1, userID = r.Item2.userid, r.Item2.username, dailyScore = r.Item2.score, dailyChest = r.Item2.chest, replayID = r.Item2.replay }) });

		// A small share image: a 64x32 PNG of one colour.
		static byte[] Png()
		{
			const int w = 64, h = 32;
			var raw = new MemoryStream();
			for (int y = 0; y < h; y++) { raw.WriteByte(0); for (int x = 0; x < w; x++) raw.Write(new byte[] { 40, 30, 60 }); }
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw.ToArray());
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
			Chunk(png, "IHDR", BigEndian(w).Concat(BigEndian(h)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

		static void Chunk(Stream s, string type, byte[] data)
		{
			var td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1; }
			s.Write(BigEndian(data.Length));
			s.Write(td);
			s.Write(BigEndian((int)~crc));
		}
	}
}

// Plain stand-in for the game server: a small HTTP/1.1 server on 127.0.0.1 that answers the game's encrypted
// POSTs (form field "Data") from what it was sent before in this run, kept in memory only. It also answers the
// Facebook graph addresses the game fetches (Host graph.facebook.com) from the Facebook stand-in's settings.
// The shared secret is the code's constant, or the setting GAME_SERVER_SECRET.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using DataContracts;
using ServiceStack.Text;

/// <summary>
/// Accepts loopback connections on a background thread and serves each one on the thread pool: it
/// reads the request head up to the blank line, then reads a body of Content-Length bytes, routes
/// the request, and writes a single response with Connection: close, giving 500 when routing throws
/// and 404 when it returns null. Requests for the graph host get a blank PNG for picture paths, and
/// for friends paths they get the configured friend list, but only when the id matches the
/// configured user. Any other POST carries a JSON envelope in its Data field, which is opened with
/// a key derived from its salt; the request is answered under a lock on Players, and the reply is
/// sealed with a fresh salt and IV. Answer looks up the player by GUID, then Facebook ID, email and
/// local GUID; only CreatePlayer and GetPlayerGUID go on without a match. Start must run before
/// Stop, which ends the accept loop.
/// </summary>
public class GameServer {
	public static string Secret = Environment.GetEnvironmentVariable("GAME_SERVER_SECRET") ?? "YOUR_SHARED_SECRET";

	public class Player {
		public int ID;
		public SendData Info = new SendData();
		public List<Consumable> Consumables;
		public List<Unlockable> Unlockables;
		public int? Coins;
		public List<FacebookFriend> FacebookFriends = new List<FacebookFriend>();
		public List<FriendList> EmailFriends = new List<FriendList>();
	}

	public class Game {
		public RetrieveChallenge Challenge;
		public Player Sender;
		public string ReceivingUserEmail;
	}

	public readonly List<Player> Players = new List<Player>();
	public readonly List<Game> Games = new List<Game>();
	public int Port { get; private set; }
	TcpListener listener;

	/// <summary>Starts listening on 127.0.0.1 (a free port when 0) and returns the port.</summary>
	public int Start(int port = 0) {
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		new Thread(() => {
			try { while (true) { TcpClient c = listener.AcceptTcpClient(); ThreadPool.QueueUserWorkItem(_ => Serve(c)); } }
			catch (SocketException) { }
		}) { IsBackground = true }.Start();
		return Port;
	}

	public void Stop() {
		listener.Stop();
	}

	void Serve(TcpClient client) {
		using (client) {
			NetworkStream s = client.GetStream();
			var head = new List<byte>();
			while (head.Count < 4 || head[^1] != '\n' || head[^3] != '\n') {
				int b = s.ReadByte();
				if (b < 0) return;
				head.Add((byte)b);
			}
			string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
			string[] request = lines[0].Split(' ');
			var headers = lines.Skip(1).Where(l => l.Contains(':')).ToDictionary(l => l[..l.IndexOf(':')].Trim().ToLowerInvariant(), l => l[(l.IndexOf(':') + 1)..].Trim());
			byte[] body = new byte[headers.TryGetValue("content-length", out string len) ? int.Parse(len) : 0];
			s.ReadExactly(body);
			string type = "text/plain";
			byte[] answer;
			int status = 200;
			try { answer = Route(request[0], headers.GetValueOrDefault("host", ""), request[1], Encoding.UTF8.GetString(body), ref type); }
			catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); answer = new byte[0]; status = 500; }
			if (answer == null) { answer = new byte[0]; status = 404; }
			s.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {status} {(status == 200 ? "OK" : "Error")}\r\nContent-Type: {type}\r\nContent-Length: {answer.Length}\r\nConnection: close\r\n\r\n"));
			s.Write(answer);
		}
	}

	byte[] Route(string method, string host, string target, string body, ref string type) {
		if (host.StartsWith("graph.facebook.com", StringComparison.OrdinalIgnoreCase)) {
			string[] path = target.Split('?')[0].Trim('/').Split('/');
			if (path.Length == 2 && path[1] == "picture") { type = "image/png"; return BlankPng; }
			if (path.Length != 2 || path[1] != "friends") return null;
			type = "application/json";
			var friends = path[0] == FacebookAndroid.userId ? FacebookAndroid.friendList.Select(f => new FacebookFriend { id = f[0], name = f[1] }).ToList() : new List<FacebookFriend>();
			return Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(new FacebookFriendListData { data = friends }));
		}
		if (method != "POST") return null;
		string data = body.Split('&').Select(f => f.Split('=', 2)).Where(f => f[0] == "Data").Select(f => WebUtility.UrlDecode(f[1])).FirstOrDefault();
		if (data == null) return null;
		var ed = JsonSerializer.DeserializeFromString<EncryptedData>(data);
		var sd = JsonSerializer.DeserializeFromString<SendData>(Encoding.UTF8.GetString(Open(ed.Salt, ed.Payload)));
		ReturnData rd;
		lock (Players) rd = Answer(sd);
		var reply = new EncryptedData { Salt = RandomNumberGenerator.GetBytes(10) };
		reply.Payload = Seal(reply.Salt, Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(rd)));
		return Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(reply));
	}

	static ReturnData Reply(ErrorType e, string s = "") {
		return new ReturnData { ErrType = e, ReturnString = s };
	}

	/// <summary>True when a is a real identity ("0", "-1" and empty mean none) equal to b.</summary>
	static bool Same(string a, string b) {
		return !string.IsNullOrEmpty(a) && a != "0" && a != "-1" && a == b;
	}

	Player Find(SendData sd) {
		return Players.FirstOrDefault(p => Same(sd.PlayerGUID, p.Info.PlayerGUID)) ?? Players.FirstOrDefault(p => Same(sd.FacebookID, p.Info.FacebookID))
			?? Players.FirstOrDefault(p => Same(sd.Email, p.Info.Email)) ?? Players.FirstOrDefault(p => Same(sd.LocalGUID, p.Info.LocalGUID));
	}

	ReturnData Answer(SendData sd) {
		Player p = Find(sd);
		if (p != null && !string.IsNullOrEmpty(sd.PushID)) { p.Info.PushID = sd.PushID; p.Info.PushOS = sd.PushOS; }
		switch (sd.RequestType) {
		case RequestType.CreatePlayer:
			bool known = p != null;
			if (!known) { p = new Player { ID = Players.Count + 1 }; p.Info.PlayerGUID = Guid.NewGuid().ToString(); Players.Add(p); }
			p.Info.LocalGUID = sd.LocalGUID;
			Update(p, sd);
			return Reply(known ? ErrorType.PlayerUpdated : ErrorType.Success, p.Info.PlayerGUID);
		case RequestType.GetPlayerGUID:
			return p == null ? Reply(ErrorType.FacebookIDNotFound) : Reply(ErrorType.Success, JsonSerializer.SerializeToString(p.Info));
		}
		if (p == null) return Reply(ErrorType.Failure);
		switch (sd.RequestType) {
		case RequestType.UpdatePlayer:
			Update(p, sd);
			return Reply(ErrorType.Success, p.Info.PlayerGUID);
		case RequestType.CreateChallenge:
			var cc = JsonSerializer.DeserializeFromString<CreateChallenge>(sd.Payload);
			var game = new Game { Sender = p, ReceivingUserEmail = cc.ReceivingUserEmail, Challenge = new RetrieveChallenge {
				GameID = Games.Count + 1, PlayerID = p.ID, PlayerScore = cc.SenderScore, CoinsToWinner = cc.CoinsToWinner, RequiredToWin = cc.RequiredToWin,
				GameType = cc.ChallengType, GameMode = cc.GameMode, GameStatus = "Active", SendingUser = p.Info.Name, ReceivingUser = cc.ReceivingUserName,
				PlayerFacebookID = p.Info.FacebookID, FriendFacebookID = cc.ReceivingUserFacebookID, PowerUps = cc.PowerUps } };
			Games.Add(game);
			return Reply(ErrorType.Success, game.Challenge.GameID.ToString());
		case RequestType.RetrieveChallengeList:
			var mine = new List<RetrieveChallenge>();
			foreach (Game g in Games) {
				bool receiver = Same(p.Info.FacebookID, g.Challenge.FriendFacebookID) || Same(p.Info.Email, g.ReceivingUserEmail);
				if (g.Sender != p && !receiver) continue;
				g.Challenge.IsCreatorPlayer = g.Sender == p;
				// A co-op is won or lost by both: each player's list names that player's own side as Winner of one won, the other's of one lost.
				if (g.Challenge.GameType == "Co-Op" && g.Challenge.GameStatus == "Completed")
					g.Challenge.Winner = (g.Challenge.PlayerScore + g.Challenge.FriendScore >= g.Challenge.RequiredToWin) == (g.Sender == p) ? g.Challenge.SendingUser : g.Challenge.ReceivingUser;
				if (receiver) g.Challenge.FriendID = p.ID;
				mine.Add(g.Challenge);
			}
			return Reply(ErrorType.Success, JsonSerializer.SerializeToString(mine));
		case RequestType.CompleteChallenge:
			var done = JsonSerializer.DeserializeFromString<CompleteChallenge>(sd.Payload);
			RetrieveChallenge c = Games.Select(g => g.Challenge).FirstOrDefault(r => r.GameID == done.GameID && r.GameStatus != "Completed");
			if (c == null) return Reply(ErrorType.Failure);
			c.FriendScore = done.FriendScore;
			c.GameStatus = "Completed";
			// A co-op match is won by both scores together, a challenge by the friend's alone.
			c.Winner = (c.GameType == "Co-Op" ? c.PlayerScore : 0) + done.FriendScore >= c.RequiredToWin ? c.ReceivingUser : c.SendingUser;
			return Reply(ErrorType.Success);
		case RequestType.NudgeFriend:
			var nudge = JsonSerializer.DeserializeFromString<NudgeFriend>(sd.Payload);
			Game nudged = Games.FirstOrDefault(g => g.Challenge.GameID == nudge.GameID && g.Sender == p);
			if (nudged == null) return Reply(ErrorType.Failure);
			nudged.Challenge.LastNudged = DateTime.Now;
			return Reply(ErrorType.Success);
		case RequestType.AddEmailFriendToFriendList:
			var friend = JsonSerializer.DeserializeFromString<FriendList>(sd.Payload);
			p.EmailFriends.RemoveAll(f => f.Email == friend.Email);
			p.EmailFriends.Add(friend);
			return Reply(ErrorType.Success);
		case RequestType.RemoveEmailFriendFromFriendList:
			string email = JsonSerializer.DeserializeFromString<FriendList>(sd.Payload).Email;
			return Reply(p.EmailFriends.RemoveAll(f => f.Email == email) > 0 ? ErrorType.Success : ErrorType.NoDataReturned);
		case RequestType.UpdateFacebookFriendList:
			foreach (FacebookFriend f in JsonSerializer.DeserializeFromString<List<FacebookFriend>>(sd.Payload))
				if (!p.FacebookFriends.Any(k => k.id == f.id)) p.FacebookFriends.Add(f);
			return Reply(ErrorType.Success, JsonSerializer.SerializeToString(p.FacebookFriends.Where(f => Players.Any(k => Same(f.id, k.Info.FacebookID))).ToList()));
		case RequestType.RetrieveFriendList:
			var all = p.EmailFriends.Concat(p.FacebookFriends.Select(f => new FriendList { FacebookID = f.id, Name = f.name })).ToList();
			return Reply(ErrorType.Success, JsonSerializer.SerializeToString(all));
		case RequestType.RequestPurchasedConsumables:
			return p.Consumables == null ? Reply(ErrorType.NoDataReturned) : Reply(ErrorType.Success, JsonSerializer.SerializeToString(p.Consumables));
		case RequestType.UpdatePurchasedConsumables:
			p.Consumables = JsonSerializer.DeserializeFromString<List<Consumable>>(sd.Payload);
			return Reply(ErrorType.Success);
		case RequestType.UpdatePurchasedConsumable:
			var one = JsonSerializer.DeserializeFromString<Consumable>(sd.Payload);
			p.Consumables ??= new List<Consumable>();
			p.Consumables.RemoveAll(k => k.Name == one.Name);
			p.Consumables.Add(one);
			return Reply(ErrorType.Success);
		case RequestType.RequestPurchasedUnlockables:
			return p.Unlockables == null ? Reply(ErrorType.NoDataReturned) : Reply(ErrorType.Success, JsonSerializer.SerializeToString(p.Unlockables));
		case RequestType.UpdatePurchasedUnlockables:
			p.Unlockables = JsonSerializer.DeserializeFromString<List<Unlockable>>(sd.Payload);
			return Reply(ErrorType.Success);
		case RequestType.RequestCoinCount:
			return p.Coins == null ? Reply(ErrorType.NoDataReturned) : Reply(ErrorType.Success, p.Coins.ToString());
		case RequestType.UpdateCoinCount:
			p.Coins = JsonSerializer.DeserializeFromString<int>(sd.Payload);
			return Reply(ErrorType.Success);
		}
		return Reply(ErrorType.Failure);
	}

	static void Update(Player p, SendData sd) {
		p.Info.Name = sd.Name;
		p.Info.Email = sd.Email;
		p.Info.FacebookID = sd.FacebookID;
		p.Info.PlayerPassword = sd.PlayerPassword;
		p.Info.PushID = sd.PushID;
		p.Info.PushOS = sd.PushOS;
	}

	// The game's envelope: IV followed by AES-CBC (key PBKDF2-SHA1(secret, salt, 129)) of SHA-256(text) and the text.
	static Aes Cipher(byte[] salt) {
		Aes aes = Aes.Create();
		aes.Key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(Secret), salt, 129, HashAlgorithmName.SHA1, aes.KeySize / 8);
		return aes;
	}

	static byte[] Seal(byte[] salt, byte[] text) {
		using Aes aes = Cipher(salt);
		byte[] iv = RandomNumberGenerator.GetBytes(16);
		return iv.Concat(aes.EncryptCbc(SHA256.HashData(text).Concat(text).ToArray(), iv)).ToArray();
	}

	static byte[] Open(byte[] salt, byte[] sealedText) {
		using Aes aes = Cipher(salt);
		byte[] hashed = aes.DecryptCbc(sealedText.AsSpan(16), sealedText.AsSpan(0, 16));
		byte[] text = hashed[32..];
		if (!SHA256.HashData(text).SequenceEqual(hashed[..32])) throw new CryptographicException("Message hash incorrect.");
		return text;
	}

	// A 1x1 transparent PNG.
	static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR42mNgAAIAAAUAAen63NgAAAAASUVORK5CYII=");
}

// Stand-in for the game server: an HttpListener on 127.0.0.1 answering the client's requests (HttpSystem/HttpRequest protocol), accounts kept as json files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class GameServer
{
	/// <summary>The server version sent with every answer (version.json of the data folder replaces it); the client accepts the ones in HttpRequest.ok_server_ver.</summary>
	public static string ServerVersion = "1812171733";
	const string Done = "Done.";

	static HttpListener listener;
	static Thread thread;
	static string dataFolder;
	static string masterFolder;
	static readonly object gate = new object();
	static DateTime? clock;	// the present clock.json sets (see answer)
	static DateTime Now { get { return clock ?? DateTime.Now; } }
	static DateTime UtcNow { get { return Now.ToUniversalTime(); } }

	/// <summary>Starts answering on http://127.0.0.1:port/ ; account files go under dataFolder.</summary>
	public static void Start(int port, string dataFolder)
	{
		Stop();
		GameServer.dataFolder = Path.GetFullPath(dataFolder);
		Directory.CreateDirectory(GameServer.dataFolder);
		masterFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Master");
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		HttpListener own = listener;
		thread = new Thread(() => serve(own)) { IsBackground = true, Name = "GameServer" };
		thread.Start();
	}

	public static void Stop()
	{
		if (listener == null) return;
		try { listener.Close(); } catch (Exception) { }
		listener = null;
		thread = null;
	}

	static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
		string folder = args.Length > 1 ? args[1] : "server-data";
		Start(port, folder);
		Console.WriteLine("game server on http://127.0.0.1:" + port + "/ data " + GameServer.dataFolder + " (Enter stops)");
		Console.ReadLine();
		Stop();
	}

	static void serve(HttpListener own)
	{
		while (own.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = own.GetContext(); }
			catch (Exception) { return; }
			try { answer(ctx); }
			catch (Exception e) { Console.Error.WriteLine("[server] " + e); }
			finally { try { ctx.Response.Close(); } catch (Exception) { } }
		}
	}

	//----------------------------------------------------------------
	// envelope

	static void answer(HttpListenerContext ctx)
	{
		string file = ctx.Request.Url.AbsolutePath.TrimEnd('/');
		file = file.Substring(file.LastIndexOf('/') + 1);
		if (ctx.Request.Url.AbsolutePath.Contains("/AssetBundle/"))
		{
			// An asset bundle (the manifest included) is engine art, which this stand-in has none of: a blank bundle answers each, whose assets the engine stand-in makes blank placeholders.
			byte[] blank = Encoding.ASCII.GetBytes("UnityFS");
			ctx.Response.OutputStream.Write(blank, 0, blank.Length);
			return;
		}
		if (!file.EndsWith(".php"))
		{
			// Web pages are not served: the client gets 404 and takes its missing-file path.
			ctx.Response.StatusCode = 404;
			return;
		}
		string body;
		using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
		string acc = null;
		foreach (string pair in body.Split('&'))
		{
			int eq = pair.IndexOf('=');
			if (eq > 0 && WebUtility.UrlDecode(pair.Substring(0, eq)) == "acc") acc = WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		JObject arg = new JObject();
		if (!string.IsNullOrEmpty(acc))
		{
			string plain;
			lock (gate) plain = Cipher.DecryptRJ256(acc);
			arg = parse(plain.TrimEnd('\0'));
		}

		JToken result;
		string error = null;
		lock (gate)
		{
			// clock.json in the data folder ({"now":"2030-02-01 12:00:00"}) sets the server's present while it is there; without it the machine's clock
			DateTime set;
			clock = DateTime.TryParseExact((string)readJson(Path.Combine(dataFolder, "clock.json"))["now"], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out set) ? set : (DateTime?)null;
			// maintenance.json in the data folder ({"end_maintenance":..., "url_maintenance":...}) answers every request while it is there
			JObject maintenance = readJson(Path.Combine(dataFolder, "maintenance.json"));
			if (maintenance.Count > 0) result = maintenance;
			else try { result = handle(file, arg); }
			catch (ServerError e) { result = e.Message; error = e.Message; }
			if (result is JObject && result["user_id"] != null) arg["user_id"] = result["user_id"];	// a login names its account
			if (result is JObject && result["crypt_key"] != null) arg["crypt_key"] = result["crypt_key"];
		}
		string service, version;
		lock (gate) service = (string)readJson(Path.Combine(dataFolder, "service.json"))["service"] ?? "Release";	// service.json ({"service":"Pending"}) in the data folder: the state the client takes (WorldData.IsPending)
		lock (gate) version = (string)readJson(Path.Combine(dataFolder, "version.json"))["version"] ?? ServerVersion;	// version.json ({"version":"1901010000"}) in the data folder: the server version sent while it is there
		var reply = new JObject();
		reply["info"] = new JObject {
			["$_sys_ver_$"] = version,
			["$_sys_time_$"] = new DateTimeOffset(UtcNow).ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture),
			["$_sys_result_$"] = error ?? Done,
			["$_sys_service_$"] = service,
		};
		string adLeft;
		lock (gate) adLeft = adsLeft(arg);
		if (adLeft != null) reply["info"]["$_sys_ad_left_$"] = adLeft;
		reply["result"] = result;
		string text;
		lock (gate) text = "." + Cipher.EncryptRJ256(reply.ToString(Formatting.None));
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		ctx.Response.ContentType = "text/plain; charset=utf-8";
		ctx.Response.ContentLength64 = bytes.Length;
		ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
	}

	class ServerError : Exception { public ServerError(string message) : base(message) { } }

	static string str(JObject arg, string key)
	{
		JToken t = arg[key];
		return t == null || t.Type == JTokenType.Null ? null : t.ToString();
	}

	//----------------------------------------------------------------
	// endpoints

	static JToken handle(string file, JObject arg)
	{
		switch (file)
		{
		case "check.php":	return check();
		case "load.php":	return readJson(masterTable(str(arg, "table_name")));
		case "login.php":	return login(arg);
		case "create.php":	return create(arg);
		case "kpi.php":		File.AppendAllText(Path.Combine(dataFolder, "kpi.log"), arg.ToString(Formatting.None) + "\n"); return new JObject();
		}

		string id = authenticate(arg);
		switch (file)
		{
		case "logout.php":	return logout(id);
		case "rename.php":	return rename(id, arg);
		case "serial.php":	return serial(id, arg);
		case "ad.php":		return adShown(id, arg);
		case "recov2.php":	return recover(id);
		case "save2.php":	return save(id, arg);
		case "read.php":	return readJson(userTable(id, str(arg, "target")));
		case "gift.php":	return gift(id, arg);
		case "boost.php":	return boost(id, arg);
		case "sale.php":	return sale(id, arg);
		case "write.php":	return write(id, arg);
		case "mail.php":	return mail(id, arg);
		case "alliance.php":	return alliance(id, arg);
		case "pvp.php":		return pvp(id, arg);
		case "rank.php":	return rank(id, arg);
		case "migrant.php":	return migrant(id, arg);
		case "gem.php":		return gem(id, arg);
		case "premium.php":	return premium(id, arg);
		case "gacha.php":	return gacha(id, arg);
		case "skip.php":	return skip(id, arg);
		}
		throw new ServerError("unknown request " + file);
	}

	/// <summary>Every master table (shipped or put in the data folder) with the newest date of the rows load.php serves.</summary>
	static JToken check()
	{
		var result = new JObject();
		foreach (string name in Directory.GetFiles(masterFolder, "master_*.json").Concat(Directory.GetFiles(dataFolder, "master_*.json")).Select(Path.GetFileNameWithoutExtension).Distinct())
		{
			string date = "2001-01-01 00:00:00";
			foreach (JProperty row in readJson(masterTable(name)).Properties())
			{
				string d = (string)row.Value["date"];
				if (d != null && string.CompareOrdinal(d, date) > 0) date = d;
			}
			result[name] = new JObject { ["date"] = date };
		}
		return result;
	}

	/// <summary>Guest (anonymous/freepass): a new account whose name and password go back to the client. Otherwise the named account.</summary>
	static JToken login(JObject arg)
	{
		string name = str(arg, "user_name"), pass = str(arg, "user_pass");
		JObject account;
		if (name == "anonymous" && pass == "freepass")
		{
			account = newAccount(null, Guid.NewGuid().ToString("N").Substring(0, 12));
		}
		else
		{
			account = findAccount(name);
			if (account == null || (string)account["user_pass"] != pass) throw new ServerError("login failed");
		}
		return startSession(account);
	}

	static JToken create(JObject arg)
	{
		string name = str(arg, "user_name"), pass = str(arg, "user_pass");
		if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(pass)) throw new ServerError("create failed");
		if (findAccount(name) != null) throw new ServerError("user_name already used");
		return startSession(newAccount(name, pass));
	}

	static JObject startSession(JObject account)
	{
		string id = (string)account["user_id"];
		account["crypt_key"] = Guid.NewGuid().ToString("N");
		account["login_key"] = Guid.NewGuid().ToString("N");
		writeJson(Path.Combine(dataFolder, id, "account.json"), account);
		return new JObject {
			["user_id"] = id,
			["crypt_key"] = account["crypt_key"],
			["login_key"] = account["login_key"],
			["user_name"] = account["user_name"],
			["user_pass"] = account["user_pass"],
			["create_date"] = account["create_date"],
			["skip_count"] = account["skip_count"] ?? SkipCountFull,
			["skip_date"] = account["skip_date"] ?? account["create_date"],
			["boost_limit_date"] = readJson(Path.Combine(dataFolder, id, "boost.json"))["boost"] ?? "0000-00-00 00:00:00",	// a running boost outlives the session
			["gem_data"] = gemData(id),
			["nick_name"] = account["nick_name"],
			["premium"] = readJson(Path.Combine(dataFolder, id, "premium.json"))["premium"],	// the premium end bought (premium.php) outlives the session
		};
	}

	/// <summary>The balance kept in gem.json (the last report of gem.php or sale.php) as ValbenixGem.Login reads it; 0 before any.</summary>
	static JObject gemData(string id)
	{
		JObject data = readJson(Path.Combine(dataFolder, id, "gem.json"));
		data["user_id"] = id;
		data["gem"] = data["gem"] ?? "0";
		return data;
	}

	public const string SkipCountFull = "24";

	/// <summary>The skip counter the client sends when it changes (skip_count, skip_date) is kept with the account and goes back.</summary>
	static JToken skip(string id, JObject arg)
	{
		string path = Path.Combine(dataFolder, id, "account.json");
		JObject account = readJson(path);
		if (str(arg, "skip_count") != null)
		{
			account["skip_count"] = str(arg, "skip_count");
			account["skip_date"] = str(arg, "skip_date");
			writeJson(path, account);
		}
		return new JObject { ["user_id"] = id, ["crypt_key"] = str(arg, "crypt_key"),
			["skip_count"] = account["skip_count"] ?? SkipCountFull, ["skip_date"] = account["skip_date"] ?? account["create_date"] };
	}

	/// <summary>A new account: the next free number, no user tables yet (the client hands out the starting weapon and skill and writes them).</summary>
	static JObject newAccount(string name, string pass)
	{
		int id = 1;
		while (Directory.Exists(Path.Combine(dataFolder, id.ToString()))) id++;
		string folder = Path.Combine(dataFolder, id.ToString());
		Directory.CreateDirectory(folder);
		var account = new JObject {
			["user_id"] = id.ToString(),
			["user_name"] = name ?? "Guest" + id,	// WorldData.IsGuestAccount: the name starts with "Guest"
			["user_pass"] = pass,
			["create_date"] = UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
		};
		return account;
	}

	static JObject findAccount(string name)
	{
		foreach (string folder in Directory.GetDirectories(dataFolder))
		{
			JObject account = readJson(Path.Combine(folder, "account.json"));
			if ((string)account["user_name"] == name) return account;
		}
		return null;
	}

	/// <summary>user_id + crypt_key of the last login, or an error.</summary>
	static string authenticate(JObject arg)
	{
		string id = str(arg, "user_id");
		if (!string.IsNullOrEmpty(id) && id.All(char.IsDigit))
		{
			JObject account = readJson(Path.Combine(dataFolder, id, "account.json"));
			if (account["crypt_key"] != null && (string)account["crypt_key"] == str(arg, "crypt_key")) return id;
		}
		throw new ServerError("not login");
	}

	/// <summary>The saved world files, or "no data" for an account that never saved.</summary>
	static JToken recover(string id)
	{
		JObject world = readJson(Path.Combine(dataFolder, id, "world.json"));
		if (world.Count == 0) throw new ServerError("no data\n");
		return world;
	}

	/// <summary>savedata = {"ws_...": "base64"}: merged into the account's world files.</summary>
	static JToken save(string id, JObject arg)
	{
		string path = Path.Combine(dataFolder, id, "world.json");
		JObject world = readJson(path);
		JObject files = parse(str(arg, "savedata") ?? "{}");
		foreach (JProperty f in files.Properties()) world[f.Name] = f.Value;
		writeJson(path, world);
		return new JObject();
	}

	/// <summary>Rows sent as json strings (WriteRequest.makeParam) replace the rows with the same id; the written rows go back.</summary>
	static JToken write(string id, JObject arg)
	{
		string path = userTable(id, str(arg, "target"));
		JObject table = readJson(path);
		var written = new JObject();
		foreach (JProperty p in arg.Properties())
		{
			string s = p.Value.Type == JTokenType.String ? (string)p.Value : null;
			if (s == null || !s.StartsWith("{")) continue;
			JObject row = parse(s);
			string key = (string)(row["weapon_id"] ?? row["skill_id"] ?? row["item_id"] ?? row["sale_id"]) ?? p.Name;
			table[key] = row;
			written[key] = row;
		}
		writeJson(path, table);
		return written;
	}

	/// <summary>A master table: the one put in the data folder (a campaign of this server) replaces the shipped one.</summary>
	static string masterTable(string name)
	{
		string own = Path.Combine(dataFolder, name + ".json");
		return File.Exists(own) ? own : Path.Combine(masterFolder, name + ".json");
	}

	/// <summary>
	/// Login bonus (gift_mode MonthlyCheck/ShortCheck, MonthlyGet/ShortGet): the sheet is the master_loginbonus rows of the type
	/// running now (Premium rows instead of Monthly for a premium account, when there are any); login_bonus.json keeps per sheet
	/// the days claimed and the last day. Check answers the row of the next day, Get claims it (its prize to the mailbox);
	/// once a day. Anything else, or nothing left, is "no bonus today".
	/// </summary>
	static JToken gift(string id, JObject arg)
	{
		string mode = str(arg, "gift_mode") ?? "";
		if (mode.StartsWith("Offline")) return caravan(id, arg, mode);
		bool get = mode.EndsWith("Get");
		string type = mode.StartsWith("Monthly") ? "Monthly" : mode.StartsWith("Short") ? "Short" : null;
		if (type == null || !(get || mode.EndsWith("Check"))) return noGift(id, arg);
		DateTime now = Now;
		string stamp = now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), today = stamp.Substring(0, 10);
		List<JToken> rows = readJson(masterTable("master_loginbonus")).Properties().Select(p => p.Value)
			.Where(r => string.CompareOrdinal((string)r["beg_date"], stamp) <= 0 && string.CompareOrdinal((string)r["end_date"], stamp) > 0 && (string)r["day"] != "0").ToList();
		DateTime premiumEnd;
		if (type == "Monthly" && DateTime.TryParseExact((string)readJson(Path.Combine(dataFolder, id, "premium.json"))["premium"], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out premiumEnd)
			&& premiumEnd > now && rows.Any(r => (string)r["type"] == "Premium"))
			type = "Premium";
		rows = rows.Where(r => (string)r["type"] == type).ToList();
		if (rows.Count == 0) return noGift(id, arg);
		string sheet = type + " " + rows.Min(r => (string)r["beg_date"]), path = Path.Combine(dataFolder, id, "login_bonus.json");
		JObject claims = readJson(path);
		JObject claim = claims[sheet] as JObject ?? new JObject { ["days"] = "0", ["last"] = "" };
		int next = int.Parse((string)claim["days"]) + 1;
		JToken row = rows.FirstOrDefault(r => (string)r["day"] == next.ToString(CultureInfo.InvariantCulture));
		if (row == null || (string)claim["last"] == today) return noGift(id, arg);
		if (get)
		{
			claims[sheet] = new JObject { ["days"] = next.ToString(CultureInfo.InvariantCulture), ["last"] = today };
			writeJson(path, claims);
			mailTo(id, "\\nLogin bonus\\n" + (string)row["day"], row["what"], row["count"], row["kind"], stamp);
		}
		var answer = (JObject)row.DeepClone();
		answer["user_id"] = id;
		answer["crypt_key"] = str(arg, "crypt_key");
		return answer;
	}

	/// <summary>
	/// Caravans (OfflineData): OfflineStart sends the master_loginbonus Offline row offline_id running now (refused while another is
	/// out); caravan.json keeps its row, start and end (off_minutes later). OfflineCheck answers the row with its end
	/// (ContinueOfflineDate; ContinueOfflineId is the row's day, by which the client finds it) while it is out; once it is back, and
	/// at OfflineFinal (ended early) at once, its reward goes to the mailbox and the row comes back without an end. No caravan: no gift.
	/// </summary>
	static JToken caravan(string id, JObject arg, string mode)
	{
		string path = Path.Combine(dataFolder, id, "caravan.json");
		JObject kept = readJson(path);
		DateTime now = Now;
		string stamp = now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		if (mode == "OfflineStart")
		{
			JToken start = readJson(masterTable("master_loginbonus")).Properties().Select(p => p.Value).FirstOrDefault(r => (string)r["id"] == str(arg, "offline_id")
				&& (string)r["type"] == "Offline" && string.CompareOrdinal((string)r["beg_date"], stamp) <= 0 && string.CompareOrdinal((string)r["end_date"], stamp) > 0);
			if (start == null || kept.Count > 0) throw new ServerError("caravan refused");
			kept = new JObject { ["row"] = start, ["start"] = stamp,
				["end"] = now.AddMinutes(int.Parse((string)start["off_minutes"])).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) };
			writeJson(path, kept);
		}
		else if (kept.Count == 0 || (mode != "OfflineCheck" && mode != "OfflineFinal")) return noGift(id, arg);
		var answer = (JObject)kept["row"].DeepClone();
		if (mode != "OfflineFinal" && string.CompareOrdinal((string)kept["end"], stamp) > 0)
		{
			answer["ContinueOfflineDate"] = kept["end"];
			answer["ContinueOfflineId"] = answer["day"];
		}
		else
		{
			File.Delete(path);
			mailTo(id, "\\nCaravan\\n" + (string)answer["off_name"], answer["what"], answer["count"], answer["kind"], stamp);
		}
		answer["user_id"] = id;
		answer["crypt_key"] = str(arg, "crypt_key");
		return answer;
	}

	/// <summary>
	/// A charged item bought with gems (master_shop_id, buy_count; zandaka: the client's balance): the row's price times the count
	/// is taken from the balance the server keeps (gem.json, else the client's), refused when short; the sets go to user_item.
	/// A master_sale row of the shop row still under its limit_sale for the account (the lowest sale_id, as MasterShop picks it)
	/// sets the price to its limit_price; user_sale keeps the account's count of it (buy_count), sent back as sale_id and sale_cnt.
	/// The answer (pay, left, what, count: the count now held) is what the client applies.
	/// </summary>
	static JToken sale(string id, JObject arg)
	{
		JToken row = readJson(masterTable("master_shop")).Properties().Select(p => p.Value).FirstOrDefault(r => (string)r["id"] == str(arg, "master_shop_id"));
		int sets, balance;
		if (row == null || (string)row["currency"] != "Gem" || !int.TryParse(str(arg, "buy_count"), out sets) || sets <= 0
			|| !int.TryParse((string)readJson(Path.Combine(dataFolder, id, "gem.json"))["gem"] ?? str(arg, "zandaka"), out balance)) throw new ServerError("sale error");
		string salePath = userTable(id, "user_sale");
		JObject sales = readJson(salePath);
		Func<JToken, int> bought = s => sales[(string)s["sale_id"]] == null ? 0 : int.Parse((string)sales[(string)s["sale_id"]]["buy_count"]);
		JToken sold = readJson(masterTable("master_sale")).Properties().Select(p => p.Value)
			.Where(s => (string)s["master_shop_id"] == (string)row["id"] && int.Parse((string)s["limit_sale"]) > bought(s)).OrderBy(s => int.Parse((string)s["sale_id"])).FirstOrDefault();
		int pay = int.Parse((string)(sold == null ? row["price"] : sold["limit_price"])) * sets;
		if (pay <= 0 || pay > balance) throw new ServerError("sale error");
		string what = (string)row["article_id"], itemPath = userTable(id, "user_item");
		JObject items = readJson(itemPath);
		JObject held = items[what] as JObject ?? new JObject { ["item_id"] = what, ["count"] = "0" };
		string count = (int.Parse((string)held["count"]) + int.Parse((string)row["num"]) * sets).ToString(CultureInfo.InvariantCulture);
		held["count"] = count;
		items[what] = held;
		writeJson(itemPath, items);
		string left = (balance - pay).ToString(CultureInfo.InvariantCulture);
		writeJson(Path.Combine(dataFolder, id, "gem.json"), new JObject { ["gem"] = left });
		var answer = new JObject { ["pay"] = pay.ToString(CultureInfo.InvariantCulture), ["left"] = left, ["cgi_key"] = Guid.NewGuid().ToString("N"), ["what"] = what, ["count"] = count };
		if (sold != null)
		{
			string saleId = (string)sold["sale_id"], cnt = (bought(sold) + sets).ToString(CultureInfo.InvariantCulture);
			sales[saleId] = new JObject { ["id"] = saleId, ["sale_id"] = saleId, ["buy_count"] = cnt };
			writeJson(salePath, sales);
			answer["sale_id"] = saleId;
			answer["sale_cnt"] = cnt;
		}
		return answer;
	}

	/// <summary>A boost (now_boost: the end the client knows, new_boost: the end it asks for) is kept in boost.json; it is refused
	/// unless it ends later than now and than the end kept. The answer's boost_limit_date is the end the client takes.</summary>
	static JToken boost(string id, JObject arg)
	{
		DateTime asked, kept;
		string path = Path.Combine(dataFolder, id, "boost.json");
		if (!DateTime.TryParseExact(str(arg, "new_boost"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out asked) || asked <= Now
			|| (DateTime.TryParseExact((string)readJson(path)["boost"], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out kept) && asked <= kept))
			throw new ServerError("boost error");
		string end = asked.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		writeJson(path, new JObject { ["boost"] = end });
		return new JObject { ["user_id"] = id, ["crypt_key"] = str(arg, "crypt_key"), ["boost_limit_date"] = end };
	}

	/// <summary>No login bonus is running: the signed-in answer (user_id + crypt_key) with only a comment, which the client takes as "nothing today".</summary>
	static JToken noGift(string id, JObject arg)
	{
		return new JObject { ["user_id"] = id, ["crypt_key"] = str(arg, "crypt_key"), ["comment"] = "No login bonus today." };
	}

	/// <summary>The session ends: the crypt key of the last login is no longer accepted.</summary>
	static JToken logout(string id)
	{
		string path = Path.Combine(dataFolder, id, "account.json");
		JObject account = readJson(path);
		account.Remove("crypt_key");
		writeJson(path, account);
		return new JObject();
	}

	public const int AdsPerDay = 5;

	/// <summary>Reward ads the signed-in account may still watch today (ads.json: date -> count), or null without an account.</summary>
	static string adsLeft(JObject arg)
	{
		string id;
		try { id = authenticate(arg); }
		catch (ServerError) { return null; }
		JToken today = readJson(Path.Combine(dataFolder, id, "ads.json"))[UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)];
		return (AdsPerDay - (today == null ? 0 : (int)today)).ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>A finished ad for the shop row ad_shop: counted for today, refused when none is left.</summary>
	static JToken adShown(string id, JObject arg)
	{
		if (str(arg, "ad_shop") == null || adsLeft(arg) == "0") throw new ServerError("no ad");
		string path = Path.Combine(dataFolder, id, "ads.json"), day = UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		JObject ads = readJson(path);
		ads[day] = (ads[day] == null ? 0 : (int)ads[day]) + 1;
		writeJson(path, ads);
		return new JObject();
	}

	/// <summary>The account takes the new name (unless another account has it) and password.</summary>
	static JToken rename(string id, JObject arg)
	{
		string name = str(arg, "new_name"), pass = str(arg, "new_pass");
		JObject other = findAccount(name);
		if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(pass) || (other != null && (string)other["user_id"] != id)) throw new ServerError("rename failed");
		string path = Path.Combine(dataFolder, id, "account.json");
		JObject account = readJson(path);
		account["user_name"] = name;
		account["user_pass"] = pass;
		writeJson(path, account);
		return new JObject();
	}

	/// <summary>Codes of serial.json in the data folder ({"CODE":{"item_id","item_count","attach_type"}}), once per account: the reward goes to the mailbox.</summary>
	static JToken serial(string id, JObject arg)
	{
		string code = str(arg, "serial_id");
		JObject reward = readJson(Path.Combine(dataFolder, "serial.json"))[code ?? ""] as JObject;
		string usedPath = Path.Combine(dataFolder, id, "serial_used.json");
		JObject used = readJson(usedPath);
		if (reward == null || used[code] != null) throw new ServerError("serial error");
		used[code] = UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		writeJson(usedPath, used);
		mailTo(id, "\\nSerial code\\n" + code, reward["item_id"], reward["item_count"], reward["attach_type"] ?? "Item", (string)used[code]);
		return new JObject { ["serial_id"] = code };
	}

	/// <summary>Puts a mail with its attachment in the account's mailbox, under the next message id.</summary>
	static void mailTo(string id, string text, JToken item, JToken count, JToken kind, string date)
	{
		string boxPath = userTable(id, "user_mailbox");
		JObject box = readJson(boxPath);
		uint next = box.Properties().Select(m => uint.Parse((string)m.Value["message_id"])).DefaultIfEmpty(0u).Max() + 1;
		box[next.ToString()] = new JObject {
			["message_id"] = next.ToString(), ["readonly_flag"] = "0", ["message_text"] = text,
			["item_id"] = item, ["item_count"] = count, ["attach_type"] = kind, ["create_date"] = date,
		};
		writeJson(boxPath, box);
	}

	/// <summary>
	/// List: the account's unread mailbox rows newer than mail_top and the unread ids. Read marks the row mail_id read (read_date),
	/// Delete removes it; Send puts mail_msg with its attachment in the mailbox of the account named mail_to.
	/// </summary>
	static JToken mail(string id, JObject arg)
	{
		var result = new JObject();
		string cmd = str(arg, "mail_cmd"), boxPath = userTable(id, "user_mailbox");
		JObject box = readJson(boxPath);
		if (cmd == "Read" || cmd == "Delete")
		{
			JObject row = box[str(arg, "mail_id") ?? ""] as JObject;
			if (row == null) throw new ServerError("no mail " + str(arg, "mail_id"));
			if (cmd == "Read") row["read_date"] = UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			else row.Parent.Remove();
			writeJson(boxPath, box);
			return result;
		}
		if (cmd == "Send")
		{
			JObject to = findAccount(str(arg, "mail_to"));
			if (to == null || string.IsNullOrEmpty(str(arg, "mail_msg"))) throw new ServerError("mail error");
			mailTo((string)to["user_id"], str(arg, "mail_msg"), str(arg, "mail_item") ?? "0", str(arg, "mail_count") ?? "0", str(arg, "attach_type"),
				UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
			return result;
		}
		if (cmd != "List") throw new ServerError("mail " + cmd + " not served");
		uint top = 0;
		uint.TryParse(str(arg, "mail_top"), out top);
		var unread = new JObject();
		foreach (JProperty m in box.Properties())
		{
			if (m.Value["read_date"] != null) continue;
			uint mid = uint.Parse((string)m.Value["message_id"]);
			unread[m.Name] = mid.ToString();
			if (mid > top) result[m.Name] = m.Value;
		}
		result["unreadList"] = unread;
		return result;
	}

	/// <summary>
	/// Alliances between two accounts (alliances.json in the data folder: alliance_id, asker, target, level as AllianceData.IndexLevel,
	/// "0" while the target has not answered). List: the account's alliances, each with the other account's id and name.
	/// Allow, Deny or Delete (alliance_usr, alliance_ali, alliance_lvl) of an alliance the account is in: the target's answer,
	/// Delete (either side) ends it; for no such alliance, Allow asks alliance_usr for one. The alliances changed go back as listed.
	/// </summary>
	static JToken alliance(string id, JObject arg)
	{
		string path = Path.Combine(dataFolder, "alliances.json"), cmd = str(arg, "alliance_cmd");
		JObject all = readJson(path);
		Func<JToken, bool> mine = a => (string)a["asker"] == id || (string)a["target"] == id;
		IEnumerable<JToken> shown = all.Properties().Select(p => p.Value).Where(mine);
		if (cmd != "List")
		{
			string other = str(arg, "alliance_usr"), level = str(arg, "alliance_lvl");
			JObject row = all[str(arg, "alliance_ali") ?? ""] as JObject;
			if (row == null || !mine(row))
			{
				row = all.Properties().Select(p => (JObject)p.Value).FirstOrDefault(a => mine(a) && ((string)a["asker"] == other || (string)a["target"] == other));
				if (row != null || cmd != "Allow" || other == id || readJson(Path.Combine(dataFolder, other ?? "", "account.json")).Count == 0) throw new ServerError("alliance error");
				string next = (all.Properties().Select(p => int.Parse(p.Name)).DefaultIfEmpty(0).Max() + 1).ToString(CultureInfo.InvariantCulture);
				all[next] = row = new JObject { ["alliance_id"] = next, ["asker"] = id, ["target"] = other, ["level"] = "0" };
			}
			else if (cmd == "Delete" || ((cmd == "Allow" || cmd == "Deny") && (string)row["target"] == id))
			{
				row["level"] = level;
				if (cmd == "Delete") row.Parent.Remove();
			}
			else throw new ServerError("alliance error");
			writeJson(path, all);
			shown = new[] { row };
		}
		var result = new JObject();
		foreach (JToken a in shown)
		{
			string other = (string)a["asker"] == id ? (string)a["target"] : (string)a["asker"];
			result[(string)a["alliance_id"]] = new JObject { ["user_id"] = other, ["alliance_id"] = a["alliance_id"], ["level"] = a["level"],
				["user_name"] = readJson(Path.Combine(dataFolder, other, "account.json"))["user_name"] };
		}
		return result;
	}

	/// <summary>
	/// The arena of a running PvP event (the master_limited_event row of event_id, type PvP, between beg_date and end_date).
	/// arena.json keeps the account's tickets (left_*) and per event its run: status, points, counts, the player it registered
	/// (myData) and its opponent (enemyData). init adds the tickets bought (buy_ticket, add_*) and answers the run (pvp_cancel ends
	/// every run); entry registers myData and starts a run; pay spends use_ticket (one at least) and the other tickets used and
	/// starts the battle; win counts the wins in a row (counts) and adds the opponent's power and the bonus of the streak it reaches
	/// (WinBonus, sent as win_bonus with every answer) to the points; lose ends the run; next, like entry, picks an opponent among the
	/// players the other accounts registered for the event; abort ends the run.
	/// </summary>
	static JToken pvp(string id, JObject arg)
	{
		string path = Path.Combine(dataFolder, id, "arena.json"), cmd = str(arg, "cmd"), eventId = str(arg, "event_id") ?? "0";
		JObject arena = readJson(path);
		string stamp = Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		if (eventId != "0" && !readJson(masterTable("master_limited_event")).Properties().Select(p => p.Value).Any(r => (string)r["event_id"] == eventId
			&& (string)r["type"] == "PvP" && string.CompareOrdinal((string)r["beg_date"], stamp) <= 0 && string.CompareOrdinal((string)r["end_date"], stamp) > 0))
			throw new ServerError("no arena " + eventId);
		Func<string, int> held = key => int.Parse((string)arena["left_" + key] ?? "0");
		JObject run = eventId == "0" ? new JObject() : arena[eventId] as JObject ?? new JObject { ["status"] = "Unknown", ["points"] = "0", ["counts"] = "0" };
		string status = (string)run["status"];
		var answer = new JObject();
		switch (cmd)
		{
		case "init":
			foreach (var add in new[] { new[] { "buy_ticket", "ticket" }, new[] { "add_complimentary", "complimentary" }, new[] { "add_preferential", "preferential" },
				new[] { "add_killyou", "killyou" }, new[] { "add_experience", "experience" } })
				arena["left_" + add[1]] = (held(add[1]) + int.Parse(str(arg, add[0]) ?? "0")).ToString(CultureInfo.InvariantCulture);
			if (str(arg, "pvp_cancel") == "true")
				foreach (JProperty e in arena.Properties().Where(e => e.Value is JObject)) e.Value["status"] = "Unknown";
			break;
		case "entry":
			if (status != "Unknown" || str(arg, "myData") == null) throw new ServerError("pvp entry refused");
			run = new JObject { ["status"] = "Entry", ["points"] = "0", ["counts"] = "0", ["myData"] = parse(str(arg, "myData")) };
			pickOpponent(id, eventId, run);
			break;
		case "pay":
			string[] kinds = { "ticket", "complimentary", "preferential", "experience" };
			int[] used = kinds.Select(k => int.Parse(str(arg, "use_" + k) ?? "0")).ToArray();
			if (status != "Entry" || used[0] < 1 || kinds.Where((k, i) => used[i] < 0 || used[i] > held(k)).Any() || !pickOpponent(id, eventId, run))
				throw new ServerError("pvp pay refused");
			for (int i = 0; i < kinds.Length; i++)
			{
				arena["left_" + kinds[i]] = (held(kinds[i]) - used[i]).ToString(CultureInfo.InvariantCulture);
				answer["use_" + kinds[i]] = used[i].ToString(CultureInfo.InvariantCulture);
			}
			run["status"] = "Start";
			break;
		case "win":
		case "lose":
			if (status != "Start") throw new ServerError("pvp " + cmd + " refused");
			if (cmd == "win")
			{
				int wins = int.Parse((string)run["counts"]) + 1;
				run["counts"] = wins.ToString(CultureInfo.InvariantCulture);
				run["points"] = (int.Parse((string)run["points"]) + int.Parse((string)run["enemyData"]["power"]) + int.Parse((string)WinBonus[wins.ToString(CultureInfo.InvariantCulture)])).ToString(CultureInfo.InvariantCulture);
			}
			run["status"] = cmd == "win" ? "Next" : "Unknown";	// a lost run is over: the next entry starts another
			answer["status"] = cmd == "win" ? "Next" : "Lose";
			run.Remove("enemyData");
			break;
		case "next":
			if (status != "Next") throw new ServerError("pvp next refused");
			run["status"] = "Entry";
			pickOpponent(id, eventId, run);
			break;
		case "abort":
			if (status != "Entry" && status != "Next") throw new ServerError("pvp abort refused");
			run["status"] = "Unknown";
			run.Remove("enemyData");
			break;
		default:
			throw new ServerError("pvp " + cmd + " not served");
		}
		if (eventId != "0") arena[eventId] = run;
		writeJson(path, arena);
		foreach (string key in new[] { "ticket", "complimentary", "preferential", "killyou", "experience" }) answer["left_" + key] = held(key).ToString(CultureInfo.InvariantCulture);
		foreach (JProperty p in run.Properties()) if (answer[p.Name] == null) answer[p.Name] = p.Value;
		if (answer["status"] == null) answer["status"] = "Unknown";
		answer["win_bonus"] = WinBonus.DeepClone();
		return answer;
	}

	/// <summary>The bonus points of a win by the wins in a row it reaches: 10 a win, up to the 15 of a run (UserArenaData.LimitCountBattles).</summary>
	static readonly JObject WinBonus = new JObject(Enumerable.Range(1, 15).Select(n => new JProperty(n.ToString(CultureInfo.InvariantCulture), (n * 10).ToString(CultureInfo.InvariantCulture))));

	/// <summary>An opponent for the run (kept while it has one): a player another account registered for the event, at random; false when none.</summary>
	static bool pickOpponent(string id, string eventId, JObject run)
	{
		if (run["enemyData"] != null) return true;
		List<JToken> players = Directory.GetDirectories(dataFolder).Where(d => Path.GetFileName(d) != id)
			.Select(d => readJson(Path.Combine(d, "arena.json"))[eventId]).Where(r => r != null && r["myData"] != null).Select(r => r["myData"]).ToList();
		if (players.Count == 0) return false;
		run["enemyData"] = players[random.Next(players.Count)].DeepClone();
		return true;
	}

	/// <summary>The player's event points (rank_EVENT.json): append adds its number ("enable" adds none); rename keeps the nickname
	/// with the account (login answers it); every mode answers myPoint.</summary>
	static JToken rank(string id, JObject arg)
	{
		string nick = str(arg, "rename");
		if (nick != null)
		{
			string accountPath = Path.Combine(dataFolder, id, "account.json");
			JObject account = readJson(accountPath);
			account["nick_name"] = nick;
			writeJson(accountPath, account);
		}
		string path = Path.Combine(dataFolder, id, "rank_" + str(arg, "event_id") + ".json");
		uint point, add;
		uint.TryParse((string)readJson(path)["point"], out point);
		if (uint.TryParse(str(arg, "append"), out add)) writeJson(path, new JObject { ["point"] = (point += add).ToString(CultureInfo.InvariantCulture) });
		return new JObject { ["myPoint"] = point.ToString(CultureInfo.InvariantCulture) };
	}

	/// <summary>The balance the client reports after a use, gift or purchase, kept in gem.json with the report's action.</summary>
	static JToken gem(string id, JObject arg)
	{
		int balance;
		if (!int.TryParse(str(arg, "gem"), out balance) || balance < 0) throw new ServerError("gem error");
		var kept = new JObject { ["gem"] = balance.ToString(CultureInfo.InvariantCulture) };
		foreach (string key in new[] { "action", "item_id", "change_val", "client_id" })
			if (str(arg, key) != null) kept[key] = str(arg, key);
		writeJson(Path.Combine(dataFolder, id, "gem.json"), kept);
		return new JObject { ["gem"] = balance.ToString(CultureInfo.InvariantCulture) };
	}

	/// <summary>A premium ticket of master_premium (ticket_id, add_hour) extends the account's premium end (premium.json, local time as the client reads it) from now or its later end.</summary>
	static JToken premium(string id, JObject arg)
	{
		JToken row = readJson(Path.Combine(masterFolder, "master_premium.json")).Properties().Select(p => p.Value)
			.FirstOrDefault(r => (string)r["ticket_id"] == str(arg, "premium_ticket"));
		int count;
		if (row == null || !int.TryParse(str(arg, "premium_count"), out count) || count <= 0) throw new ServerError("premium error");
		string path = Path.Combine(dataFolder, id, "premium.json");
		DateTime end = Now, old;
		if (DateTime.TryParseExact((string)readJson(path)["premium"], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out old) && old > end) end = old;
		string text = end.AddHours(int.Parse((string)row["add_hour"]) * count).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		writeJson(path, new JObject { ["premium"] = text });
		return new JObject { ["user_id"] = id, ["crypt_key"] = str(arg, "crypt_key"), ["premium"] = text };	// the signed-in answer the client reads premium from
	}

	/// <summary>
	/// A draw of master_gacha (by gacha_id, else by its ticket item_id): ticket_count tickets of user_item are spent and as many
	/// items drawn by weight ("wait") from the master_item_lottery rows of its lottery_1..3_id go to the mailbox.
	/// </summary>
	static JToken gacha(string id, JObject arg)
	{
		string gachaId = str(arg, "gacha_id"), ticketId = str(arg, "ticket_id");
		JToken row = readJson(Path.Combine(masterFolder, "master_gacha.json")).Properties().Select(p => p.Value)
			.FirstOrDefault(r => gachaId != null ? (string)r["gacha_id"] == gachaId : (string)r["item_id"] == ticketId);
		int count;
		if (row == null || !int.TryParse(str(arg, "ticket_count"), out count) || count <= 0) throw new ServerError("gacha error");
		string ticket = (string)row["item_id"], itemPath = userTable(id, "user_item");
		JObject items = readJson(itemPath);
		JObject held = items[ticket] as JObject;
		int have = held == null ? 0 : int.Parse((string)held["count"]);
		if (have < count) throw new ServerError("no ticket");
		var lotteries = new[] { (string)row["lottery_1_id"], (string)row["lottery_2_id"], (string)row["lottery_3_id"] };
		List<JToken> prizes = readJson(Path.Combine(masterFolder, "master_item_lottery.json")).Properties().Select(p => p.Value)
			.Where(r => lotteries.Contains((string)r["lottery_id"]) && int.Parse((string)r["wait"]) > 0).ToList();
		if (prizes.Count == 0) throw new ServerError("gacha error");
		held["count"] = (have - count).ToString(CultureInfo.InvariantCulture);
		writeJson(itemPath, items);

		string boxPath = userTable(id, "user_mailbox");
		JObject box = readJson(boxPath);
		uint next = box.Properties().Select(m => uint.Parse((string)m.Value["message_id"])).DefaultIfEmpty(0u).Max();
		var result = new JObject();
		int total = prizes.Sum(r => int.Parse((string)r["wait"]));
		for (int i = 1; i <= count; i++)
		{
			int pick = random.Next(total);
			JToken prize = prizes.First(r => (pick -= int.Parse((string)r["wait"])) < 0);
			result[i.ToString()] = new JObject { ["kind"] = "Item", ["item"] = prize["item_id"], ["count"] = prize["num"] };
			next++;
			box[next.ToString()] = new JObject {
				["message_id"] = next.ToString(), ["readonly_flag"] = "0", ["message_text"] = "\\nGacha",
				["item_id"] = prize["item_id"], ["item_count"] = prize["num"], ["attach_type"] = "Item",
				["create_date"] = UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
			};
		}
		writeJson(boxPath, box);
		return new JObject { ["gacha"] = result };
	}

	static readonly Random random = new Random();

	/// <summary>add_migrant: the character (json text) is shared under a new 28-letter code (migrants.json in the data folder).
	/// get_migrant: "all" lists the account's own shared characters, a code finds one of any account.</summary>
	static JToken migrant(string id, JObject arg)
	{
		string path = Path.Combine(dataFolder, "migrants.json");
		JObject all = readJson(path);
		string add = str(arg, "add_migrant"), get = str(arg, "get_migrant");
		if (add != null)
		{
			JObject one = parse(add);
			one["migrant_id"] = (all.Count + 1).ToString();
			one["user_id"] = id;
			one["migrant_code"] = Guid.NewGuid().ToString("N").Substring(0, 28).ToUpperInvariant();
			all[(string)one["migrant_code"]] = one;
			writeJson(path, all);
			return new JObject { ["one_migrant"] = one };
		}
		if (get == "all")
		{
			var own = new JObject();
			foreach (JProperty m in all.Properties())
				if ((string)m.Value["user_id"] == id) own[m.Name] = m.Value;
			return new JObject { ["list_migrant"] = own.Count > 0 ? (JToken)own : "empty" };
		}
		JObject found = all[get ?? ""] as JObject;
		if (found == null) throw new ServerError("no migrant " + get);
		return new JObject { ["one_migrant"] = found };
	}

	//----------------------------------------------------------------
	// files

	static string userTable(string id, string target)
	{
		if (string.IsNullOrEmpty(target) || !target.All(c => char.IsLetterOrDigit(c) || c == '_')) throw new ServerError("bad target");
		return Path.Combine(dataFolder, id, target + ".json");
	}

	static JObject readJson(string path)
	{
		if (path.IndexOf("..", StringComparison.Ordinal) >= 0 || !File.Exists(path)) return new JObject();
		return parse(File.ReadAllText(path));
	}

	/// <summary>Json text as it is: date-like strings stay strings.</summary>
	static JObject parse(string text)
	{
		using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
			return JObject.Load(reader);
	}

	static void writeJson(string path, JToken value)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, value.ToString(Formatting.Indented));
	}
}

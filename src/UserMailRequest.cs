/// <summary>
/// Talks to mail.php to list, read or delete, and send in-game mail. The Command stored by each
/// constructor tells success and error which reply they are handling. A list reply drops local
/// unread mail that the server no longer lists, adds messages not yet held, and then saves the mail
/// locally. A confirmed send deducts the attached item count from the player's bag and saves the
/// player.
/// </summary>
public class UserMailRequest : UserRequest {

	public enum Command {
		List,
		Read,
		Send,
		Delete,
	}

	/// <summary>
	/// The read constructor stores Read even when it builds a delete, so success and error handle a
	/// delete exactly like a read.
	/// </summary>
	private Command mailCmd;

	/// <summary>
	/// Starts at 100 and is shared by all instances; it is replaced by the server's mail_limit
	/// whenever a List reply carries one.
	/// </summary>
	private static int limitMail = 100;

	// ──────────────────────────────────────
	// public変数

	public override string File {
		get {
			return "mail.php";
		}
	}

	public static int LimitMail { get { return UserMailRequest.limitMail; } }

	// ──────────────────────────────────────
	// プライベート変数

	private static string keyMailLimit { get { return "mail_limit"; } }
	private static string keyMailCmd { get { return "mail_cmd"; } }

	// ──────────────────────────────────────
	// publicメソッド

	public UserMailRequest() : base(UserMailRequest.makeParamList()) {
		this.mailCmd = Command.List;

		// Runs after the base constructor, so makeParamList has already computed mail_top. The
		// loaded list is the one that listSuccess and error later edit.
		if (User.Mail == null) {
			User.LoadMail();
		}
	}

	public UserMailRequest(uint msgId, bool del) : base(UserMailRequest.makeParamRead(msgId, del)) {
		this.mailCmd = Command.Read;
	}

	public UserMailRequest(string to, string subject, string body, uint itemId, int itemCount, ArticleType attachType) : base(UserMailRequest.makeParamSend(to, subject, body, itemId, itemCount, attachType)) {
		this.mailCmd = Command.Send;
	}

	// ──────────────────────────────────────
	// プライベートメソッド

	// Listコマンド用パラメーター生成
	protected static System.Collections.Generic.Dictionary<string, string> makeParamList() {
		System.Collections.Generic.Dictionary<string, string> param = WorldData.MakeSkipParam();
		param[keyMailCmd] = Command.List.ToString();

		// An id of 0 is taken as no known mail, and mail_top is then left out.
		uint mailTop = User.FindLastMailID();
		if (mailTop != 0u) {
			param["mail_top"] = mailTop.ToString();
		}

		return param;
	}

	// Readコマンド用パラメーターを生成する
	protected static System.Collections.Generic.Dictionary<string, string> makeParamRead(uint msgId, bool del) {
		System.Collections.Generic.Dictionary<string, string> param = WorldData.MakeSkipParam();

		param["mail_id"] = msgId.ToString();
		if (del) {
			// Delete differs from read only in the command text sent; the stored mailCmd stays
			// Read.
			param[keyMailCmd] = Command.Delete.ToString();
		} else {
			param[keyMailCmd] = Command.Read.ToString();
		}

		return param;
	}

	// Sendコマンド用パラメータを生成する.
	protected static System.Collections.Generic.Dictionary<string, string> makeParamSend(string to, string subject, string body, uint itemId, int itemCount,
		ArticleType attachType) {

		System.Collections.Generic.Dictionary<string, string> param = WorldData.MakeSkipParam();

		param[keyMailCmd] = Command.Send.ToString();
		param["mail_to"] = to;
		// Joins the sender's account name, subject and body, each followed by a literal backslash
		// and n, because the format string escapes the backslash. For example, name, Hi and Text
		// become name\nHi\nText\n with two-character separators.
		param["mail_msg"] = string.Format("{0}\\n{1}\\n{2}\\n", WorldData.MyAccountName, subject, body);

		param["mail_item"] = itemId.ToString();
		param["mail_count"] = itemCount.ToString();
		param["attach_type"] = attachType.ToString();

		return param;
	}

	// Mailを受信した.
	protected override void success() {

		switch (this.mailCmd) {
		case Command.List:
			// mailLimit
			if (this.Response.ContainsKey(keyMailLimit)) {
				// The limit arrives as a string and is removed from Response, so the per-key loops
				// that follow see only mail entries and unreadList.
				UserMailRequest.limitMail = int.Parse((string)this.Response[keyMailLimit]);
				this.Response.Remove(keyMailLimit);
			}

			this.listSuccess();
			break;
		case Command.Read:
			this.readSuccess();
			break;
		case Command.Send:
			this.sendSuccess();
			break;
		}

		foreach (string key in this.Response.Keys) {
			System.Collections.Generic.Dictionary<string, object> aJson = (System.Collections.Generic.Dictionary<string, object>)this.Response[key];

			foreach (string iKey in aJson.Keys) {
			}
		}

		base.success();
	}

	// リクエストが失敗してしまったメッセージを削る
	protected override void error() {

		base.error();

		switch (this.mailCmd) {
		// After a failed list, every unread message held locally is removed, and read messages
		// stay.
		case Command.List:
			// 読めなかったメールは削る
			User.Mail.RemoveAll(d => !d.IsReaded);
			break;
		case Command.Read:
			break;
		}
	}

	private void listSuccess() {
		// ユーザー情報のメールを更新
		foreach (string key in this.Response.Keys) {
			System.Collections.Generic.Dictionary<string, object> aJson = (System.Collections.Generic.Dictionary<string, object>)this.Response[key];

			// unreadList holds, as string values, the ids of unread mail still on the server.
			if (key.Equals("unreadList")) {
				// 未読ID一覧
				System.Collections.Generic.List<uint> okUR = new System.Collections.Generic.List<uint>();

				// Collects those ids. Local unread mail whose id is missing from them is removed;
				// read mail is kept whatever the list says.
				foreach (object val in aJson.Values) {
					uint id = uint.Parse((string)val);

					okUR.Add(id);
				}

				// 未読IDに含まれてない物を消す
				User.Mail.RemoveAll(d => (!d.IsReaded) && okUR.FindIndex(o => o == d.MessageId) < 0);

			} else {

				// 一通のメール

				uint mId = uint.Parse((string)aJson["message_id"]);
				uint itemId = uint.Parse((string)aJson["item_id"]);
				uint itemCount = uint.Parse((string)aJson["item_count"]);

				string aType = null;
				if (aJson.ContainsKey("attach_type")) {
					aType = (string)aJson["attach_type"];
				}

				ArticleType articleType;
				
				// A missing or empty attach_type means no attachment, so the type falls back to
				// Item and both item id and count are zeroed.
				if (string.IsNullOrEmpty(aType)) {
					articleType = ArticleType.Item;
					itemId = itemCount = 0u;
				} else {
					articleType = EnumUtility.Parse<ArticleType>(aType);
				}

				string msg = (string)aJson["message_text"];

				bool readed;
				// A readonly_flag of 0 marks the mail unread; any other number marks it read.
				if ((int.Parse((string)aJson["readonly_flag"])) == 0) {
					readed = false;
				} else {
					readed = true;
				}

				// modify_date is preferred. create_date is used only when modify_date is missing
				// or empty, and date stays null if both are absent.
				string date = null;
				if (aJson.ContainsKey("modify_date")) {
					date = (string)aJson["modify_date"];
				}
				if (string.IsNullOrEmpty(date)) {
					// 新規メールとしての送信日
					if (aJson.ContainsKey("create_date")) {
						date = (string)aJson["create_date"];
					}
				}

				// Mail already held locally is skipped, so its current read state and data are not
				// overwritten by the reply.
				MailData data = User.Mail.Find(d => d.MessageId == mId);
				if (data != null) {
					continue;
				}

				string limitDate = null;
				if (aJson.ContainsKey("limit_date")) {
					limitDate = (string)aJson["limit_date"];
				}

				User.Mail.Add(new MailData(mId, msg, itemId, itemCount, articleType, readed, date, limitDate));
			}
		}
		// 一回初回通信が終わったら次回ゲーム起動時から通信負荷を下げる
		User.SaveMail();
	}

	private void readSuccess() {
	}

	private void sendSuccess() {
		// Subtracts the sent count from the attached item, using the parameters this request was
		// built with, then saves the player. This runs only on a successful Send reply.
		WorldData.PlayerData.AddItem(uint.Parse(this.Param["mail_item"]), -int.Parse(this.Param["mail_count"]));
		WorldData.SavePC(false, false);
	}
}

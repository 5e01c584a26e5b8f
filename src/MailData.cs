/*
 * Holds one mail: its ids, attachment, flags and dates, plus a raw text that is split lazily into
 * sender, subject and body. The single attachment id field is exposed through type-specific
 * properties, each returning 0 unless attachType matches, and IsGift combines them. The Item,
 * Weapon and Skill reward objects are built on first access and are not serialized. The
 * constructor and each flag change set changed, so callers can detect modified mails.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MailData
{
	private enum IndexKey
	{
		Sender,
		Subject,
		Body
	}

	private bool changed;

	private uint msgId;

	private uint itemId;

	private uint itemCount;

	private ArticleType attachType;

	/// <summary>
	/// These caches are not serialized; the Item, Weapon and Skill getters rebuild one whenever its
	/// IsExist is false.
	/// </summary>
	[NonSerialized]
	private ItemData item;

	[NonSerialized]
	private WeaponData weapon;

	[NonSerialized]
	private SkillData skill;

	private bool readedFlag;

	private bool readonlyFlag;

	private bool deleteFlag;

	private string date;

	/// <summary>
	/// LimitDate returns this when no limit is stored, and IsEmptyLimit compares against it.
	/// </summary>
	private const string unlimitedDate = "2037-12-31 23:59:59";

	private string limitDate;

	private string strMailData;

	[NonSerialized]
	private Dictionary<MailData.IndexKey, string> dicDat;

	private uint receiverId;

	public bool IsChanged
	{
		get
		{
			return this.changed;
		}
		set
		{
			this.changed = value;
		}
	}

	public uint MessageId
	{
		get
		{
			return this.msgId;
		}
	}

	public bool IsGift
	{
		get
		{
			return this.IsItem || this.IsWeapon || this.IsSkill || this.IsGem;
		}
	}

	public uint ItemId
	{
		get
		{
			return (this.attachType != ArticleType.Item) ? 0u : this.itemId;
		}
	}

	public uint WeaponId
	{
		get
		{
			return (this.attachType != ArticleType.Weapon) ? 0u : this.itemId;
		}
	}

	public uint SkillId
	{
		get
		{
			return (this.attachType != ArticleType.Skill) ? 0u : this.itemId;
		}
	}

	public int Gem
	{
		get
		{
			// The gem amount is itemCount cast to int, and only Money attachments have one.
			return (int)((this.attachType != ArticleType.Money) ? 0u : this.itemCount);
		}
	}

	public bool IsItem
	{
		get
		{
			// An item also needs a nonzero count, unlike a weapon or a skill.
			return this.ItemId != 0u && this.itemCount != 0u;
		}
	}

	public bool IsWeapon
	{
		get
		{
			return this.WeaponId != 0u;
		}
	}

	public bool IsSkill
	{
		get
		{
			return this.SkillId != 0u;
		}
	}

	public bool IsGem
	{
		get
		{
			return this.Gem > 0;
		}
	}

	public ItemData Item
	{
		get
		{
			if (this.IsItem)
			{
				if (!this.item.IsExist)
				{
					this.item = new ItemData(this.itemId, (int)this.itemCount);
				}
				return this.item;
			}
			return ItemData.None;
		}
	}

	public WeaponData Weapon
	{
		get
		{
			if (this.IsWeapon)
			{
				if (!this.weapon.IsExist)
				{
					this.weapon = new WeaponData(this.WeaponId, 0, 0);
				}
				return this.weapon;
			}
			return WeaponData.None;
		}
	}

	public SkillData Skill
	{
		get
		{
			if (this.IsSkill)
			{
				if (!this.skill.IsExist)
				{
					this.skill = new SkillData(this.SkillId, SkillSlot.None, 0);
				}
				return this.skill;
			}
			return SkillData.None;
		}
	}

	public bool IsReaded
	{
		get
		{
			// A mail whose limit has passed counts as read even if it was never opened, so it
			// shows no unread mark.
			return !this.IsEnableLimit || this.readedFlag;
		}
	}

	public bool IsDelete
	{
		get
		{
			return this.deleteFlag;
		}
	}

	public bool IsDisableReply
	{
		get
		{
			return this.readonlyFlag;
		}
	}

	public string Date
	{
		get
		{
			return this.date;
		}
	}

	public string LimitDate
	{
		get
		{
			if (string.IsNullOrEmpty(this.limitDate))
			{
				return "2037-12-31 23:59:59";
			}
			return this.limitDate;
		}
	}

	public bool IsEmptyLimit
	{
		get
		{
			return this.LimitDate.CompareTo("2037-12-31 23:59:59") == 0;
		}
	}

	public bool IsEnableLimit
	{
		get
		{
			if (string.IsNullOrEmpty(this.limitDate))
			{
				return true;
			}
			string nowDateString = GameSystem.Instance.NowDateString;
			// Dates are compared as strings, so this only orders correctly when both use the same
			// fixed-width year-first layout.
			return this.limitDate.CompareTo(nowDateString) > 0;
		}
	}

	private Dictionary<MailData.IndexKey, string> dicMsg
	{
		get
		{
			if (this.dicDat == null && this.strMailData != null)
			{
				// Escaped backslash-n sequences become real line breaks before the split.
				string value = this.strMailData.Replace("\\n", "\n");
				string[] array = value.Split(new char[]
				{
					'\n'
				});
				this.dicDat = new Dictionary<MailData.IndexKey, string>();
				Array values = Enum.GetValues(typeof(MailData.IndexKey));
				foreach (MailData.IndexKey indexKey in values)
				{
					// If the text has fewer than three lines, the missing keys stay absent from
					// the dictionary.
					if (array.Length <= (int)indexKey)
					{
						break;
					}
					this.dicDat[indexKey] = array[(int)indexKey];
				}
				// Extra lines are appended to Body with newlines: "a\nb\nc\nd" gives sender "a",
				// subject "b" and body "c\nd".
				if (values.Length < array.Length)
				{
					for (int i = values.Length; i < array.Length; i++)
					{
						// dicDat is already set at this point, so this read of dicMsg returns the
						// dictionary being filled instead of parsing again.
						this.dicDat[MailData.IndexKey.Body] = this.dicMsg[MailData.IndexKey.Body] + "\n" + array[i];
					}
				}
			}
			return this.dicDat;
		}
	}

	public string Sender
	{
		get
		{
			string sender = this.dicMsg[MailData.IndexKey.Sender];
			if (string.IsNullOrEmpty(sender) && this.readonlyFlag)
			{
				return SystemTextExt.GetText(SystemText.Notice);
			}
			return sender;
		}
	}

	public string Subject
	{
		get
		{
			return this.dicMsg[MailData.IndexKey.Subject];
		}
	}

	public string Body
	{
		get
		{
			return this.dicMsg[MailData.IndexKey.Body];
		}
	}

	public bool IsMyMail
	{
		get
		{
			return WorldData.MyAccountNumber == this.receiverId;
		}
	}

	public MailData(uint mId, string mStr, uint iId, uint iCnt, ArticleType kind, bool disableReply, string when, string end)
	{
		this.msgId = mId;
		this.itemId = iId;
		this.itemCount = iCnt;
		this.attachType = kind;
		this.readedFlag = false;
		this.readonlyFlag = disableReply;
		this.strMailData = mStr;
		this.dicDat = null;
		// A missing send time is replaced by a fixed default string.
		this.date = ((!string.IsNullOrEmpty(when)) ? when : "1967-01-11 06:35:00");
		this.limitDate = end;
		// Reading Sender parses strMailData. An empty sender makes the mail reply-disabled and
		// stores the notice text as the sender.
		if (string.IsNullOrEmpty(this.Sender))
		{
			this.readonlyFlag = true;
			this.dicMsg[MailData.IndexKey.Sender] = SystemTextExt.GetText(SystemText.Notice);
		}
		this.changed = true;
		// Records the account that was current when the mail was created; IsMyMail compares it
		// with the account current when it is read.
		this.receiverId = WorldData.MyAccountNumber;
	}

	public void SetReaded()
	{
		if (!this.readedFlag)
		{
			this.readedFlag = true;
			this.changed = true;
		}
	}

	public void SetDelete()
	{
		if (!this.deleteFlag)
		{
			this.deleteFlag = true;
			this.changed = true;
		}
	}
}

using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// All state is static, so only one load or save session exists at a time: every open call starts
/// with Dispose, which closes whichever stream is active. A save buffers everything in memory until
/// CloseSave writes it to disk. A load reads sequentially from a file or a decompressed buffer, so
/// every Read call must mirror, in the same order, the Write calls that produced the data.
/// </summary>
public class SaveManager {
	#region Save
	//**************************************************
	// Save
	//**************************************************
	private static string fixName;
	/// <summary>
	/// Chooses whether CloseSave compresses, and which path form CreateOpen builds. It is the only
	/// field that Dispose leaves unchanged, so a setting made through IsServerSave carries over to
	/// later sessions.
	/// </summary>
	private static bool isZip;
	private static MemoryStream saveStream;
	private static Stream loadStream;
	public SaveManager() {
	}
	private static bool isSave { get { return saveStream != null; } }
	private static bool isLoad { get { return loadStream != null; } }
	/// <summary>
	/// Returns the whole raw file with four extra bytes holding code in little-endian order. For
	/// example, code 0x12345678 on a 10-byte file gives 14 bytes ending 78 56 34 12. It returns
	/// null if the file is missing or empty, or if a single Read call returns fewer bytes than the
	/// length.
	/// </summary>
	public static byte[] ReadSaveFile(string fname, uint code) {
		Dispose();
		if (LoadOpen(fname, false) == true) {
			byte[] data = null;
			// Lengths above int.MaxValue would not fit this cast, so whole-file reads assume files
			// smaller than that.
			int size = (int)loadStream.Length;
			if (size > 0) {
				data = new byte[size + 4];
				int real = loadStream.Read(data, 0, size);
				if (size != real) {
					data = null;
				}
			}
			// The stream is closed before the code bytes are appended, so no session stays open
			// after this call.
			Dispose();
			if (data != null) {
				data[size+0] = (byte)(code & 0xFF);
				data[size+1] = (byte)((code >> 8) & 0xFF);
				data[size+2] = (byte)((code >> 16) & 0xFF);
				data[size+3] = (byte)((code >> 24) & 0xFF);
			}
			return data;
		}
		return null;
	}
	/// <summary>
	/// It looks for the file in up to three places. When unzip is requested, it first tries the
	/// path form that CreateOpen uses for uncompressed saves. If that file exists, it is opened raw
	/// and decompression is cancelled. Otherwise it tries the other form, and then that form with
	/// the last flag set. Whatever file it finds there is decompressed when unzip is still true.
	/// </summary>
	public static bool LoadOpen(string fname, bool unzip) {
		Dispose();
		GameSystem game = GameSystem.Instance;
		if (game != null) {
			bool exist = false;
			if (unzip == true) {
				fixName = game.FileManager.MakeDocumentSavePath(fname, true, false, false);
				if (File.Exists(fixName) == true) {
					exist = true;
					unzip = false;
				} else {
					fixName = null;
				}
			} else {
				fixName = null;
			}
			if (fixName == null) {
				fixName = game.FileManager.MakeDocumentSavePath(fname, false, false, false);
				exist = File.Exists(fixName);
				if (exist == false) {
					fixName = game.FileManager.MakeDocumentSavePath(fname, false, false, true);
					exist = File.Exists(fixName);
				}
			}
			if (exist == true) {
				if (unzip == true) {
					// The whole decompressed content is held in memory. Null or empty output
					// counts as a failed open.
					byte[] data = CompressZip.Decompress(fixName);
					if (data != null && data.Length > 0) {
						MemoryStream ms = new MemoryStream(data);
						loadStream = ms;
						if (ms != null) {
							return true;
						}
					}
				} else {
					FileStream fs = new FileStream(fixName, FileMode.Open);
					loadStream = fs;
					if (fs != null) {
						return true;
					}
				}
			}
		}
		// Reached on every failure path, so a false return always leaves no open stream.
		Dispose();
		return false;
	}
	public static bool CreateOpen(string fname) {
		Dispose();
		GameSystem game = GameSystem.Instance;
		if (game != null) {
			// Non-server saves ask for the path form that LoadOpen with unzip first checks and
			// then reads raw.
			bool suffix = ! isZip;
			fixName = game.FileManager.MakeDocumentSavePath(fname, suffix, true, false);
			MemoryStream ms = new MemoryStream();
			if (ms != null) {
				saveStream = ms;
				return true;
			}
		}
		Dispose();
		return false;
	}
	public static bool IsServerSave {
		get { return isZip; }
		set { isZip = value; }
	}
	public static void Dispose() {
		if (loadStream != null) {
			loadStream.Close();
			loadStream.Dispose();
			loadStream = null;
		}
		if (saveStream != null) {
			saveStream.Close();
			saveStream.Dispose();
			saveStream = null;
		}
		fixName = null;
	}
	/// <summary>
	/// Flushes the buffered bytes to fixName, either compressed or as a plain file that replaces
	/// any old one. An empty buffer writes nothing and returns false. Any exception also gives
	/// false. In every case Dispose runs, so the session ends.
	/// </summary>
	public static bool CloseSave() {
		bool rv = false;
		if (isSave == true) {
			try {
				byte[] data = saveStream.ToArray();
				saveStream.Close();
				saveStream.Dispose();
				saveStream = null;
				if (data != null && data.Length > 0) {
					if (isZip == true) {
						if (CompressZip.Compress(fixName, data) == true) {
							rv = true;
						}
					} else {
						FileStream fs;
						if ((fs = new FileStream(fixName, FileMode.Create)) != null) {
							fs.Write(data, 0, data.Length);
							fs.Close();
							fs.Dispose();
							rv = true;
						}
					}
				}
			} catch {
				rv = false;
			}
		}
		Dispose();
		return rv;
	}
	/// <summary>
	/// Null, an empty array, or no open save session all return false without writing.
	/// </summary>
	public static bool Write(byte[] data) {
		bool rv = false;
		if (isSave == true && data != null && data.Length > 0) {
			try {
				saveStream.Write(data, 0, data.Length);
				rv = true;
			} catch {
				rv = false;
			}
		}
		return rv;
	}
	/// <summary>
	/// A short read, for example near the end of the stream, returns null instead of a partial
	/// array. The stream position has still advanced by whatever bytes were consumed.
	/// </summary>
	public static byte[] ReadByteArray(int sizeLen) {
		if (isLoad == true) {
			if (sizeLen > 0) {
				byte[] data = new byte[sizeLen];
				if (sizeLen == loadStream.Read(data, 0, sizeLen)) {
					return data;
				}
			}
		}
		return null;
	}
	public static bool Write(byte val) {
		bool rv = false;
		if (isSave == true) {
			try {
				saveStream.WriteByte(val);
				rv = true;
			} catch {
				rv = false;
			}
		}
		return rv;
	}
	/// <summary>
	/// End of stream, no open load session, or an exception all give 0, the same as a stored zero
	/// byte. Callers cannot tell these cases apart.
	/// </summary>
	public static byte ReadByte(bool silent = false) {
		byte rv = 0;
		if (isLoad == true) {
			try {
				int val = loadStream.ReadByte();
				if (val >= 0) {
					rv = (byte)val;
				}
			} catch {
			}
		}
		return rv;
	}
	public static bool Write(sbyte val) {
		return SaveManager.Write((byte)val);
	}
	public static sbyte ReadSByte() {
		sbyte rv = 0;
		if (isLoad == true) {
			try {
				int val = loadStream.ReadByte();
				if (val >= 0) {
					// Reverses Write(sbyte). For example, -1 is stored as 0xFF and comes back as
					// -1 under the default unchecked conversion.
					rv = (sbyte)(val & 0x000000FF);
				}
			} catch {
			}
		}
		return rv;
	}
	/// <summary>
	/// The layout is a presence flag, then a one-byte length, then the UTF-8 bytes. For example,
	/// "abc" becomes 01 03 61 62 63. Null and empty both write a single 00 byte, and both read back
	/// as null.
	/// </summary>
	public static bool Write(string txt) {
		if (string.IsNullOrEmpty(txt) == true) {
			return Write(false);
		}
		if (Write(true) == true) {
			byte[] data = System.Text.Encoding.UTF8.GetBytes(txt);
			// The length is the UTF-8 byte count, not the character count. A single byte holds
			// values from 0 to 255.
			Write((byte)data.Length);
			return Write(data);
		}
		return false;
	}
	public static string ReadString() {
		if (ReadBool() == true) {
			// A zero length also yields null, so an empty string never round-trips as empty.
			int len = ReadByte();
			if (len > 0) {
				byte[] data = ReadByteArray(len);
				if (data != null) {
					string text = System.Text.Encoding.UTF8.GetString(data);
					return text;
				}
			}
		}
		return null;
	}
	public static bool Write(bool flag) {
		return Write((byte)(flag == false ? 0 : 1));
	}
	public static bool ReadBool() {
		byte val = ReadByte();
		return (val == 0 ? false : true);
	}
	/// <summary>
	/// BitConverter uses the machine's byte order. Files only read back correctly on a machine with
	/// the same endianness as the one that wrote them.
	/// </summary>
	public static bool Write(int val) {
		return Write(BitConverter.GetBytes(val));
	}
	public static int ReadInt() {
		byte[] data = ReadByteArray(4);
		if (data != null) {
			return BitConverter.ToInt32(data, 0);
		}
		return 0;
	}
	public static bool Write(uint val) {
		return Write(BitConverter.GetBytes(val));
	}
	public static uint ReadUInt() {
		byte[] data = ReadByteArray(4);
		if (data != null) {
			return BitConverter.ToUInt32(data, 0);
		}
		return 0;
	}
	public static bool Write(long val) {
		return Write(BitConverter.GetBytes(val));
	}
	public static long ReadLong() {
		byte[] data = ReadByteArray(8);
		if (data != null) {
			return BitConverter.ToInt64(data, 0);
		}
		return 0;
	}
	public static bool Write(ulong val) {
		return Write(BitConverter.GetBytes(val));
	}
	public static ulong ReadULong() {
		byte[] data = ReadByteArray(8);
		if (data != null) {
			return BitConverter.ToUInt64(data, 0);
		}
		return 0;
	}
	public static bool Write(short val) {
		return Write(BitConverter.GetBytes(val));
	}
	public static short ReadShort() {
		byte[] data = ReadByteArray(2);
		if (data != null) {
			return BitConverter.ToInt16(data, 0);
		}
		return 0;
	}
	public static bool Write(ushort val) {
		return Write(BitConverter.GetBytes(val));
	}
	public static ushort ReadUShort() {
		byte[] data = ReadByteArray(2);
		if (data != null) {
			return BitConverter.ToUInt16(data, 0);
		}
		return 0;
	}
	public static bool Write(double val) {
		return Write(BitConverter.GetBytes(val));
	}
	public static double ReadDouble() {
		// This evaluates to 8 bytes. ReadFloat's matching expression evaluates to 4.
		int tsize = BitConverter.GetBytes( (double)0).Length;
		byte[] data = ReadByteArray(tsize);
		if (data != null) {
			return BitConverter.ToDouble(data, 0);
		}
		return 0;
	}
	public static bool Write(float val) {
		return Write(BitConverter.GetBytes(val));
	}
	public static float ReadFloat() {
		int tsize = BitConverter.GetBytes( (float)0).Length;
		byte[] data = ReadByteArray(tsize);
		if (data != null) {
			return BitConverter.ToSingle(data, 0);
		}
		return 0;
	}
	public static bool Write(DateTime when) {
		return Write(GameSystem.Date2String(when));
	}
	/// <summary>
	/// An absent or empty string gives DateTime.MaxValue, which callers can test for as the
	/// sentinel for no date.
	/// </summary>
	public static DateTime ReadDateTime() {
		string when = ReadString();
		if (string.IsNullOrEmpty(when) == false) {
			return GameSystem.DateString2Time(when, new DateTime(2001, 1, 1, 0, 0, 0));
		}
		return DateTime.MaxValue;
	}
	/// <summary>
	/// Writes a presence flag followed by the four-byte Who value. ReadManID treats an id of 0 the
	/// same as absent and returns null.
	/// </summary>
	public static bool Write(ManID data) {
		bool rv = false;
		if (data != null) {
			if (Write(true) == true) {
				rv = Write(data.Who);
			}
		} else {
			rv = Write(false);
		}
		return rv;
	}
	public static ManID ReadManID() {
		if (ReadBool() == true) {
			uint id = ReadUInt();
			if (id != 0) {
				return new ManID(id);
			}
		}
		return null;
	}
	/// <summary>
	/// The GameDate record writes its own fields after the presence flag. ReadGameDate must call
	/// the matching LoadFromStream.
	/// </summary>
	public static bool Write(GameDate data) {
		// The flag must precede the record's own bytes, because ReadGameDate checks the flag
		// before delegating.
		bool rv = false;
		if (data != null) {
			if (Write(true) == true) {
				data.SaveToStream();
				rv = true;
			}
		} else {
			rv = Write(false);
		}
		return rv;
	}
	public static GameDate ReadGameDate() {
		if (ReadBool() == true) {
			return GameDate.LoadFromStream();
		}
		return null;
	}
	#endregion

	#region SaveData
	//**************************************************
	// save data
	//**************************************************
	public static bool Write(ItemData data)
	{
		bool rv = false;
		if (Write(data.Id) == true) {
			rv = Write(data.Count);
		}
		return rv;
	}
	public static ItemData ReadItemData() {
		uint id = ReadUInt();
		int cnt = ReadInt();
		return new ItemData(id, cnt);
	}
	/// <summary>
	/// Unlike the List overloads, arrays carry no presence flag. Null and empty both store a ushort
	/// count of 0, and both read back as null. When elements are written, the result is false if
	/// the loop stops at a failed element write.
	/// </summary>
	public static bool Write(uint[] data) {
		bool rv = false;
		if (data != null && data.Length > 0) {
			// The count is stored as a ushort, so it holds values up to 65535.
			Write( (ushort)data.Length);
			for (int i = 0; i < data.Length; i++) {
				rv = Write( data[i]);
				if (rv == false) { break; }
			}
		} else {
			rv = Write( (ushort)0);
		}
		return rv;
	}
	public static uint[] ReadArrayUInt() {
		ushort len = ReadUShort();
		if (len != 0) {
			uint[] tmp = new uint[len];
			for (int i = 0; i < len; i++) {
				tmp[i] = ReadUInt();
			}
			return tmp;
		}
		return null;
	}
	public static bool Write(int[] data) {
		bool rv = false;
		if (data != null && data.Length > 0) {
			Write( (ushort)data.Length);
			for (int i = 0; i < data.Length; i++) {
				rv = Write( data[i]);
				if (rv == false) { break; }
			}
		} else {
			rv = Write( (ushort)0);
		}
		return rv;
	}
	public static int[] ReadArrayInt() {
		ushort len = ReadUShort();
		if (len != 0) {
			int[] tmp = new int[len];
			for (int i = 0; i < len; i++) {
				tmp[i] = ReadInt();
			}
			return tmp;
		}
		return null;
	}
	/// <summary>
	/// The layout is a presence flag, a ushort count, then key and value pairs in the dictionary's
	/// enumeration order. For a null dictionary, a false flag is written but the method still
	/// returns false.
	/// </summary>
	public static bool Write(Dictionary<uint, int> data) {
		bool rv = false;
		if (data != null) {
			Write(true);
			if (data.Count > 0) {
				if (Write( (ushort)data.Count) == true) {
					foreach (KeyValuePair<uint, int> d in data) {
						if (Write( d.Key) == false || Write( d.Value) == false) {
							rv = false;
							break;
						}
						rv = true;
					}
				}
			} else {
				rv = Write((ushort)0);
			}
		} else {
			Write(false);
		}
		return rv;
	}
	public static Dictionary<uint, int> ReadDictUintInt() {
		if (ReadBool() == true) {
			Dictionary<uint, int> rv = new Dictionary<uint, int>();
			int count = ReadUShort();
			if (count != 0) {
				for (int i = 0; i < count; i++) {
					uint key = ReadUInt();
					int val = ReadInt();
					// Indexer assignment means a repeated key keeps the last value instead of
					// throwing.
					rv[key] = val;
				}
			}
			return rv;
		}
		return null;
	}
	#endregion

	/// <summary>
	/// Each element goes through Write(ManID), so null entries get their own false flag and survive
	/// the round trip as null.
	/// </summary>
	public static bool Write(List<ManID> data) {
		bool rv = false;
		if (data != null) {
			Write(true);
			if (data.Count > 0) {
				if (Write( (ushort)data.Count) == true) {
					for (int i = 0; i < data.Count; i++) {
						Write( data[i]);
					}
					rv = true;
				}
			} else {
				rv = Write((ushort)0);
			}
		} else {
			Write(false);
		}
		return rv;
	}
	public static List<ManID> ReadListManID() {
		if (ReadBool() == true) {
			List<ManID> rv = new List<ManID>();
			ushort count = ReadUShort();
			if (count > 0) {
				for (int i = 0; i < count; i++) {
					rv.Add( ReadManID());
				}
			}
			return rv;
		}
		return null;
	}
	/// <summary>
	/// Each element is written as an identifier only, with a null element written as a uint 0.
	/// </summary>
	public static bool Write(List<HumanData> data) {
		bool rv = false;
		if (data != null) {
			Write(true);
			if (data.Count > 0) {
				if (Write( (ushort)data.Count) == true) {
					for (int i = 0; i < data.Count; i++) {
						if (data[i] != null) { Write( data[i].ManId);
						} else { Write( (uint)0); }
					}
					rv = true;
				}
			} else {
				rv = Write((ushort)0);
			}
		} else {
			Write(false);
		}
		return rv;
	}
	public static List<HumanData> ReadListHumanData() {
		if (ReadBool() == true) {
			List<HumanData> rv = new List<HumanData>();
			ushort count = ReadUShort();
			if (count > 0) {
				for (int i = 0; i < count; i++) {
					HumanData human = null;
					uint id = ReadUInt();
					if (id != 0) {
						// Humans are resolved when the list is read, so WorldData must already be
						// able to find them by id at that point. An id of 0 becomes a null entry.
						human = WorldData.FindHuman( id);
					} else human = null;
					rv.Add( human);
				}
			}
			return rv;
		}
		return null;
	}
	/// <summary>
	/// This reads the same layout as ReadListHumanData but returns the raw ids, including 0 for
	/// null entries, without any lookup. Callers can use it to resolve humans later.
	/// </summary>
	public static List<uint> ReadListHumanData2() {
		if (ReadBool() == true) {
			List<uint> rv = new List<uint>();
			ushort count = ReadUShort();
			if (count > 0) {
				for (int i = 0; i < count; i++) {
					uint human = 0;
					uint id = ReadUInt();
					if (id != 0) {
						human = id;
					} else human = 0;
					rv.Add( human);
				}
			}
			return rv;
		}
		return null;
	}
	/// <summary>
	/// The return value reflects the last write that was attempted. For a non-empty list, that is
	/// the last element write.
	/// </summary>
	public static bool Write(List<uint> data) {
		bool rv = false;
		if (data != null) {
			rv = Write(true);
			if (data.Count > 0) {
				Write( (ushort)data.Count);
				for (int i = 0; i < data.Count; i++) {
					rv = Write( data[i]);
					if (rv == false) { break; }
				}
			} else {
				rv = Write((ushort)0);
			}
		} else {
			rv = Write(false);
		}
		return rv;
	}
	public static List<uint> ReadListUInt() {
		if (ReadBool() == true) {
			List<uint> rv = new List<uint>();
			ushort count = ReadUShort();
			if (count > 0) {
				for (int i = 0; i < count; i++) {
					rv.Add( ReadUInt());
				}
			}
			return rv;
		}
		return null;
	}
	/// <summary>
	/// For a null list, the false flag is written but the method returns false. This differs from
	/// Write(List&lt;uint&gt;), which returns the flag write's result.
	/// </summary>
	public static bool Write(List<ushort> data) {
		bool rv = false;
		if (data != null) {
			Write(true);
			if (data.Count > 0) {
				Write( (ushort)data.Count);
				for (int i = 0; i < data.Count; i++) {
					rv = Write( data[i]);
					if (rv == false) { break; }
				}
			} else {
				rv = Write((ushort)0);
			}
		} else {
			Write(false);
		}
		return rv;
	}
	public static List<ushort> ReadListUShort() {
		if (ReadBool() == true) {
			List<ushort> rv = new List<ushort>();
			ushort count = ReadUShort();
			if (count > 0) {
				for (int i = 0; i < count; i++) {
					rv.Add( ReadUShort());
				}
			}
			return rv;
		}
		return null;
	}
	/// <summary>
	/// Each element uses Write(string), so null or empty elements are stored as a single false
	/// byte. ReadListString returns them as null entries.
	/// </summary>
	public static bool Write(List<string> data) {
		bool rv = false;
		if (data != null) {
			Write(true);
			if (data.Count > 0) {
				Write( (ushort)data.Count);
				for (int i = 0; i < data.Count; i++) {
					rv = Write( data[i]);
					if (rv == false) { break; }
				}
			} else {
				rv = Write((ushort)0);
			}
		} else {
			Write(false);
		}
		return rv;
	}
	public static List<string> ReadListString() {
		if (ReadBool() == true) {
			List<string> rv = new List<string>();
			ushort count = ReadUShort();
			if (count > 0) {
				for (int i = 0; i < count; i++) {
					rv.Add( ReadString());
				}
			}
			return rv;
		}
		return null;
	}
	/// <summary>
	/// Each record type writes a presence flag followed by its own SaveToStream body. The matching Read
	/// must call that type's LoadFromStream.
	/// </summary>
	public static void Write(JobTitle job) {
		if (job != null) {
			Write(true);
			job.SaveToStream();
		} else {
			Write( false);
		}
	}
	public static JobTitle ReadJobTitle() {
		if (ReadBool() == true) {
			return JobTitle.LoadFromStream();
		}
		return null;
	}
	/// <summary>
	/// Same flag-then-body layout as JobTitle, paired with ReadCostumeData.
	/// </summary>
	public static void Write(CostumeData cd) {
		if (cd != null) {
			Write(true);
			cd.SaveToStream();
		} else {
			Write(false);
		}
	}
	public static CostumeData ReadCostumeData() {
		if (ReadBool() == true) {
			return CostumeData.LoadFromStream();
		}
		return null;
	}
	/// <summary>
	/// Same flag-then-body layout, paired with ReadAccessoryData.
	/// </summary>
	public static void Write(AccessoryData ad) {
		if (ad != null) {
			Write(true);
			ad.SaveToStream();
		} else {
			Write(false);
		}
	}
	public static AccessoryData ReadAccessoryData() {
		if (ReadBool() == true) {
			return AccessoryData.LoadFromStream();
		}
		return null;
	}
	/// <summary>
	/// Same flag-then-body layout, paired with ReadPersonalityData.
	/// </summary>
	public static void Write(PersonalityData pd) {
		if (pd != null) {
			Write(true);
			pd.SaveToStream();
		} else {
			Write(false);
		}
	}
	public static PersonalityData ReadPersonalityData() {
		if (ReadBool() == true) {
			return PersonalityData.LoadFromStream();
		}
		return null;
	}
	/// <summary>
	/// Same flag-then-body layout, paired with ReadNativeAbility.
	/// </summary>
	public static void Write(NativeAbility na) {
		if (na != null) {
			Write(true);
			na.SaveToStream();
		} else {
			Write(false);
		}
	}
	public static NativeAbility ReadNativeAbility() {
		if (ReadBool() == true) {
			return NativeAbility.LoadFromStream();
		}
		return null;
	}
	/// <summary>
	/// Same flag-then-body layout, paired with ReadEnchantData.
	/// </summary>
	public static void Write(EnchantData ed) {
		if (ed != null) {
			Write(true);
			ed.SaveToStream();
		} else {
			Write(false);
		}
	}
	public static EnchantData ReadEnchantData() {
		if (ReadBool() == true) {
			return EnchantData.LoadFromStream();
		}
		return null;
	}
}

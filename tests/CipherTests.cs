using Xunit;

// The envelope of every server request and of the save files (Rijndael-256 under Mono).
public class CipherTests
{
	[Fact]
	public void TextAndBytesComeBackAfterEncryption()
	{
		string json = "{\"user_id\":\"12\",\"名前\":\"テスト\"}";
		string sealedText = Cipher.EncryptRJ256(json);
		Assert.NotEqual(json, sealedText);
		// the reply is read back into a buffer of the cipher text's length: the rest stays NUL, which the json reader ignores
		Assert.Equal(json, Cipher.DecryptRJ256(sealedText).TrimEnd('\0'));
		Assert.Equal("12", ((System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(Cipher.DecryptRJ256(sealedText)))["user_id"]);

		byte[] data = { 0, 1, 2, 250, 251, 252 };
		Assert.Equal(data, Cipher.DecryptArray(Cipher.EncryptArray(data)));
	}

	[Fact]
	public void DecryptedTextHasNoPaddingLeft()
	{
		string json = "{\"user_id\":\"12\"}";
		Assert.Equal(json, Cipher.DecryptRJ256(Cipher.EncryptRJ256(json)));
	}
}

/*
 * Encrypts and decrypts strings and byte arrays with Rijndael in CBC mode using PKCS7 padding and
 * 256-bit keys and blocks. The key and IV are the UTF-8 bytes of the fixed key and iv strings.
 * Every public method rebuilds the shared aes object before creating its transform, so no settings
 * carry over between calls. The string methods wrap the cipher bytes in Base64; the array methods
 * pass raw bytes through doCipher.
 */
using System;
using System.Linq;
using System.Text;

using System.Security.Cryptography;
using UnityEngine;
using System.IO;
using System.Diagnostics;

public class Cipher : MonoBehaviour
{
    static readonly string key = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
    static RijndaelManaged aes;

    static readonly string iv = "REPLACE_WITH_32_CHAR_INIT_VECTOR";

    static byte[] Key
    {
        get
        {
			return (System.Text.Encoding.UTF8.GetBytes(key));
        }
    }

	static byte[] initialVector
	{
		get
		{
			return (System.Text.Encoding.UTF8.GetBytes(iv));
		}
	}

	/// <summary>
	/// CreateEncryptor and CreateDecryptor are given an explicit key and IV. Those lengths must
	/// match KeySize and BlockSize, 32 bytes each.
	/// </summary>
	static void initialyzeAES()
	{
        // 暗号化オブジェクトの作成
        aes = new RijndaelManaged();

		aes.Padding =PaddingMode.PKCS7;
		aes.Mode = CipherMode.CBC;
		aes.KeySize = 256;
		aes.BlockSize = 256;
	}

	/// <summary>
	/// 文字列を受けとりAES256で暗号化
	/// </summary>
	/// <returns>暗号化したデータ（Base64エンコード）.</returns>
	/// <param name='prm_text_to_encrypt'>暗号化したい文字列</param>
	public static string EncryptRJ256(string prm_text_to_encrypt )
    {
		// Example: a text of 40 UTF-8 bytes is padded to two 32-byte blocks, giving 64 cipher
		// bytes and 88 Base64 characters.
		initialyzeAES();
        var encryptor = aes.CreateEncryptor(Key, initialVector);

		byte[] rst = System.Text.Encoding.UTF8.GetBytes(prm_text_to_encrypt);

        using (MemoryStream encryptedStream = new MemoryStream())
        {
            CryptoStream encStream = new CryptoStream(encryptedStream, encryptor, CryptoStreamMode.Write);

            encStream.Write(rst, 0, rst.Length);
            // Writes the final padded block; without it the output would be missing its last
            // block.
            encStream.FlushFinalBlock();

            byte[] encryptedData = encryptedStream.ToArray();

			return (System.Convert.ToBase64String(encryptedData));

        }
    }

    /// <summary>
    /// 文字列を受けとりAES256で暗号化を解除する.
    /// </summary>
    /// <returns>The rj256.</returns>
    /// <param name="prm_text_to_decrypt">Prm text to decrypt.</param>
	public static string DecryptRJ256(string prm_text_to_decrypt )
	{
		initialyzeAES();
		var decryptor = aes.CreateDecryptor(Key, initialVector);

		byte[] rst = System.Convert.FromBase64String(prm_text_to_decrypt);

		// Decrypted plaintext is never longer than the ciphertext, so a buffer of the ciphertext's
		// length is enough. total records how much of it was filled.
		byte[] resultBytes = new byte[rst.Length];
		int total = 0;

		using (MemoryStream decryptingStream = new MemoryStream(rst))
		{
			CryptoStream decrStream = new CryptoStream(decryptingStream, decryptor, CryptoStreamMode.Read);

			int n;
			// Reads until the stream returns 0. Example: 64 cipher bytes holding 40 bytes of text
			// end with total 40, and only those bytes are turned into the string.
			while ((n = decrStream.Read(resultBytes, total, resultBytes.Length - total)) > 0)
			{
				total += n;
			}
		}
	
		return	 (System.Text.Encoding.UTF8.GetString(resultBytes, 0, total));
	}

	/// <summary>
	/// バイナリ配列をAES256で暗号化
	/// </summary>
	/// <returns>暗号化したデータ（byte配列）.</returns>
	/// <param name = "source">暗号化対象のデータ</param>
	public static byte[] EncryptArray(byte[] source)
	{

		Stopwatch sw = new Stopwatch();
		sw.Start();

        initialyzeAES();
		ICryptoTransform encryptor = aes.CreateEncryptor(Key, initialVector);

		byte[] result = doCipher(encryptor, source);

		sw.Stop();
		long proccessTime = sw.ElapsedMilliseconds;

		return result;
	}

	/// <summary>
	/// バイナリ配列をAES256で復号化
	/// </summary>
	/// <returns>復号化したデータ（byte配列）.</returns>
	/// <param name = "source">復号化対象のデータ</param>
	public static byte[] DecryptArray(byte[] source)
	{
		Stopwatch sw = new Stopwatch();
		sw.Start();

        initialyzeAES();
		ICryptoTransform decryptor = aes.CreateDecryptor(Key, initialVector);

		byte[] result = doCipher(decryptor, source);

		sw.Stop();
		long proccessTime = sw.ElapsedMilliseconds;

		return result;
	}

	/// <summary>
	/// バイナリに対してAES256復号/暗号化処理を行うメソッド
	/// </summary>
	/// <returns>暗号化/復号化したデータ（byte配列）.</returns>
	/// <param name="cryptoInfo">暗号化/復号化の変換オブジェクト</param>
	/// <param name="source">処理対象のデータ</param>
	static private byte[] doCipher(ICryptoTransform cryptoInfo, byte[] source)
	{
		// 入出力用のメモリストリーム
		using (MemoryStream ms = new MemoryStream())
		{
			// 暗号化/復号化を実行するストリーム
			using (CryptoStream cs = new CryptoStream(ms, cryptoInfo, CryptoStreamMode.Write))
			{
				// バイナリを変換
				cs.Write(source, 0, source.Length);
				// Flushing adds padding when encrypting and strips it when decrypting. The result
				// is taken afterwards, so the last block is included.
				cs.FlushFinalBlock();

				// 変換したバイナリを取り出す
				byte[] result = ms.ToArray();

				return result;
			}
		}
	}

}

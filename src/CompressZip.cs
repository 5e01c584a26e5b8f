/*
 * Writes a byte array to a file as a zlib stream at best compression, and reads such a file back
 * into a byte array. Errors inside the try blocks are swallowed, and failure shows up as false or
 * null.
 */
using System.IO;
using Ionic.Zlib;
using UnityEngine;

public static class CompressZip
{
	/// <summary>
	/// 与えられたバイト配列を圧縮する.
	/// </summary>
	/// <param name="file">File.</param>
	/// <param name="buf">Buf.</param>
	public static bool Compress(string file, byte[] buf)
	{
		bool flag = false;
		FileStream fs = null;
		ZlibStream zs = null;
		try
		{
			if ((fs = new FileStream(file, FileMode.Create)) != null)
			{
				// The zlib stream leaves the file stream open, so zs is closed first to flush the
				// compressed tail, and fs is closed after it.
				if ((zs = new ZlibStream(fs, CompressionMode.Compress, CompressionLevel.BestCompression, true)) != null)
				{
					zs.Write(buf, 0, buf.Length);
					flag = true;
				}
			}
		}
		catch
		{
		}
		if (zs != null)
		{
			zs.Close();
			zs = null;
		}
		if (fs != null)
		{
			fs.Close();
			fs = null;
		}
		return flag;
	}

	/// <summary>
	/// 圧縮されたファイルを解凍する.
	/// </summary>
	/// <param name="file">File.</param>
	/// <returns>The decompress.</returns>
	public static byte[] Decompress(string file)
	{
		byte[] buf = null;
		FileStream fs = null;
		ZlibStream zs = null;
		MemoryStream ms = null;
		try
		{
			if ((fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read)) != null)
			{
				if ((zs = new ZlibStream(fs, CompressionMode.Decompress, true)) != null)
				{
					if ((ms = new MemoryStream()) != null)
					{
							byte[] bufWork = new byte[1024];
							int readSize = 0;
							int readDataSize;
							do 
							{
								// Reads in 1024-byte chunks until Read returns 0. Example: 2500
								// decompressed bytes arrive as 1024, 1024 and 452, giving readSize
								// 2500. An empty result leaves buf null.
								readDataSize = zs.Read(bufWork, 0, bufWork.Length);
								if (readDataSize>0)
								{
									ms.Write(bufWork, 0, readDataSize);
									readSize += readDataSize;
								}
							} while(readDataSize>0);
							bufWork = null;
							if (readSize>0)
							{
								ms.Seek(0, SeekOrigin.Begin);
								buf = new byte[readSize];
								if (ms.Read(buf, 0, buf.Length) != buf.Length)
								{
									buf = null;
								}
							}
					}
				}
			}
		}
		catch
		{
		}
		if (zs != null)
		{
			zs.Close();
			zs = null;
		}
		if (fs != null)
		{
			fs.Close();
			fs = null;
		}
		return buf;
	}
}

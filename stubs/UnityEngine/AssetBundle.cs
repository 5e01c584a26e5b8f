// Stand-in for the Unity engine: AssetBundle, AssetBundleManifest, AssetBundleRequest, Hash128, Caching (no bundle format is read).
using System;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		// The bundle's content is not readable here: the manifest is a blank manifest, anything else a blank prefab.
		public Object LoadAsset(string name)
		{
			if (name == "AssetBundleManifest") return new AssetBundleManifest { name = name };
			return Resources.Load("Prefab/" + System.IO.Path.GetFileNameWithoutExtension(name), typeof(GameObject));
		}
		public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest { m_asset = LoadAsset(name), m_done = true }; }
		public void Unload(bool unloadAllLoadedObjects) { m_destroyed = true; }
	}

	public class AssetBundleManifest : Object
	{
		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			byte[] h = System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(assetBundleName ?? ""));
			return new Hash128(BitConverter.ToUInt32(h, 0), BitConverter.ToUInt32(h, 4), BitConverter.ToUInt32(h, 8), BitConverter.ToUInt32(h, 12));
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
	}

	public struct Hash128
	{
		readonly uint m_u0, m_u1, m_u2, m_u3;
		public Hash128(uint u0, uint u1, uint u2, uint u3) { m_u0 = u0; m_u1 = u1; m_u2 = u2; m_u3 = u3; }
		public override string ToString() { return m_u0.ToString("x8") + m_u1.ToString("x8") + m_u2.ToString("x8") + m_u3.ToString("x8"); }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool CleanCache() { return true; }
	}
}

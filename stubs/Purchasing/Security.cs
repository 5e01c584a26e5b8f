// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): holds no keys and refuses every receipt.
using System;

namespace UnityEngine.Purchasing.Security
{
	public interface IPurchaseReceipt { }
	public class GooglePlayReceipt : IPurchaseReceipt { }
	public class AppleInAppPurchaseReceipt : IPurchaseReceipt { }

	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message) { }
	}

	public static class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }
	public static class AppleTangle { public static byte[] Data() { return new byte[0]; } }

	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

		/// <summary>Always throws: without the store keys no receipt can be proven genuine.</summary>
		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			throw new IAPSecurityException("Receipt refused: no validation keys in this build.");
		}
	}
}

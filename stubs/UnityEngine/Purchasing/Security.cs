// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): the validator refuses every receipt.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string transactionID { get; }

        string productID { get; }

        DateTime purchaseDate { get; }
    }

    // The obfuscated keys are not shipped here: both hold no data.
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public class CrossPlatformValidator
    {
        // Stand-in-only hook: only a test's own code may set it to make a receipt pass. Nothing else sets it.
        public static Func<string, IPurchaseReceipt[]> TestAcceptReceipt;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            Func<string, IPurchaseReceipt[]> accept = TestAcceptReceipt;
            if (accept != null)
            {
                return accept(unityIAPReceipt);
            }
            throw new IAPSecurityException("Receipt refused: no store key to validate it with");
        }
    }
}

// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): checks a Google
// Play receipt's signature against the store's public key and its package name.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        internal GooglePlayReceipt(string productID, DateTime purchaseDate, string transactionID)
        {
            this.productID = productID;
            this.purchaseDate = purchaseDate;
            this.transactionID = transactionID;
        }

        public string productID { get; }
        public DateTime purchaseDate { get; }
        public string transactionID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public static class GooglePlayTangle { public static byte[] Data() => Stubs.IapStore.Key.ExportSubjectPublicKeyInfo(); }
    public static class AppleTangle { public static byte[] Data() => Array.Empty<byte>(); }
    public static class UnityChannelTangle { public static byte[] Data() => Array.Empty<byte>(); }

    public class CrossPlatformValidator
    {
        private readonly byte[] _googlePublicKey;
        private readonly string _appId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appId)
        {
            _googlePublicKey = googlePublicKey;
            _appId = appId;
        }

        /// <summary>
        /// unityChannelPublicKey is dropped as well, so no Unity Channel receipt is ever checked.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, byte[] unityChannelPublicKey, string appId)
            : this(googlePublicKey, appleRootCert, appId) { }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            try
            {
                var receipt = JsonDocument.Parse(unityIAPReceipt).RootElement;
                // Only Google Play receipts pass; Unity IAP's validator also checks Apple receipts
                // against appleRootCert, which this stub ignores.
                if (receipt.GetProperty("Store").GetString() != GooglePlay.Name) throw new IAPSecurityException("Store not supported");
                var payload = JsonDocument.Parse(receipt.GetProperty("Payload").GetString()).RootElement;
                var json = payload.GetProperty("json").GetString();
                using var key = RSA.Create();
                key.ImportSubjectPublicKeyInfo(_googlePublicKey, out _);
                var signature = Convert.FromBase64String(payload.GetProperty("signature").GetString());
                if (!key.VerifyData(Encoding.UTF8.GetBytes(json), signature, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1))
                    throw new IAPSecurityException("Invalid signature");
                var purchase = JsonDocument.Parse(json).RootElement;
                if (purchase.GetProperty("packageName").GetString() != _appId) throw new IAPSecurityException("Invalid package name");
                return new IPurchaseReceipt[]
                {
                    new GooglePlayReceipt(purchase.GetProperty("productId").GetString(),
                        DateTimeOffset.FromUnixTimeMilliseconds(purchase.GetProperty("purchaseTime").GetInt64()).UtcDateTime,
                        purchase.GetProperty("orderId").GetString())
                };
            }
            catch (Exception e) when (!(e is IAPSecurityException))
            {
                throw new IAPSecurityException("Invalid receipt: " + e.Message);
            }
        }
    }
}

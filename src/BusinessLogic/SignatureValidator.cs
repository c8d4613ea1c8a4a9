using System.Security.Cryptography;
using CYLATRO.Wawi.License.Contracts.BusinessLogic;

namespace CYLATRO.Wawi.License.BusinessLogic
{
    public class SignatureValidator : ISignatureValidator
    {
        #region Fields

        /// <summary>
        /// Öffentlicher Schlüssel des Lizenzservers (PEM). Er liegt hier nicht vor, daher wird jede Signatur abgelehnt.
        /// </summary>
        private const string LicenseServerPublicKey = "";

        #endregion Fields

        #region Public Methods

        /// <summary>
        /// Prüft die RSA-Signatur der Lizenzdaten mit dem öffentlichen Schlüssel des Lizenzservers
        /// </summary>
        public bool Verify(byte[] data, byte[] signature)
        {
            if (string.IsNullOrEmpty(LicenseServerPublicKey) || data == null || signature == null)
            {
                return false;
            }

            using (var rsa = RSA.Create())
            {
                rsa.ImportFromPem(LicenseServerPublicKey);
                return rsa.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
        }

        #endregion Public Methods
    }
}

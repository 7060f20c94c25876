/*
 * Checks an XML document against an RSA signature embedded in it, using a public key loaded once
 * from the Resources folder. Verify parses the text and pulls out the base64 content of the first
 * Signature element. It then removes that element and treats the UTF-8 bytes of the remaining XML
 * as the signed data, which VerifyHash checks through a SHA-1 hash. Results come back as
 * VerifyResult values; exceptions inside Verify are logged and turned into Error.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Helpers.Security
{
    public static class LicenceFileManager
    {
        /// <summary>
        /// Cached key text in the RSA XML format read by FromXmlString; null means not loaded yet.
        /// </summary>
        private static string _publicKey = null;


        public static bool VerifyHash(RSAParameters rsaParams, byte[] signedData, byte[] signature)
        {
            RSACryptoServiceProvider rsaVerifier = new RSACryptoServiceProvider();
            SHA1Managed sha = new SHA1Managed();
            rsaVerifier.ImportParameters(rsaParams);

            byte[] hash = sha.ComputeHash(signedData);

            // The hash algorithm and OID must match those used at signing; a signature that does
            // not match makes this return false.
            return rsaVerifier.VerifyHash(hash, CryptoConfig.MapNameToOID("SHA1"), signature);
        }

        /// <summary>
        /// The parameter holds XML text parsed with LoadXml, not a file path.
        /// </summary>
        public static VerifyResult Verify(string xmlFile)
        {
            string publicKey = GetPublicKey();
            if (string.IsNullOrEmpty(publicKey))
            {
                return VerifyResult.PublicKeyNotFound;
            }
            try
            {
                using (RSACryptoServiceProvider rsaCsp = new RSACryptoServiceProvider())
                {
                    rsaCsp.FromXmlString(publicKey);

                    XmlDocument docFirstNode = new XmlDocument();
                    // With no resolver, DTDs and external entities referenced by the document are
                    // not fetched while loading.
                    docFirstNode.XmlResolver = null;
                    docFirstNode.LoadXml(xmlFile);
                    // Only the first Signature element counts; if there is none, the indexer
                    // yields null, the next access throws, and the result is Error.
                    XmlNode signatureTag = docFirstNode.GetElementsByTagName("Signature")[0];
                    byte[] signature = Convert.FromBase64String(signatureTag.InnerText);


                    // The element is removed before serializing because the signed data is the
                    // document without it. RemoveChild throws, giving Error, when Signature is not
                    // a direct child of the root.
                    docFirstNode.DocumentElement.RemoveChild(signatureTag);
                    // The comparison is byte-exact: any difference between this serialization and
                    // the bytes that were signed makes verification fail.
                    string xml = docFirstNode.OuterXml;
                    byte[] signedData = Encoding.UTF8.GetBytes(xml);

                    return VerifyHash(rsaCsp.ExportParameters(false), signedData, signature) ? VerifyResult.Verified : VerifyResult.WrongSignature;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.ToString());
                return VerifyResult.Error;
            }
        }

        private static string GetPublicKey()
        {

            try
            {
                // A missing asset returns null without caching, so a later call tries to load it
                // again; a successful load, even of empty text, is kept for the rest of the
                // process.
                if (_publicKey == null)
                {
                    var content = Resources.Load("Security/PublicKey") as TextAsset;
                    if (content == null)
                    {
                        return null;
                    }
                    _publicKey = content.text;
                }

                return _publicKey;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.ToString());
                return null;
            }
        }


    }
}

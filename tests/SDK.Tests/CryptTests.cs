/*
 * Round-trips text through DESCryptHelper with a fresh 1024-bit RSA pair. The matching private key
 * gives back the exact Chinese JSON, and another pair's private key makes decryption throw.
 */
using System;
using System.Security.Cryptography;
using Securitys;
using Xunit;

namespace SDK.Tests
{
    /// <summary>
    /// DESCryptHelper, with RSA key pairs made here.
    /// </summary>
    public class CryptTests
    {
        readonly DESCryptHelper helper = new DESCryptHelper();
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own key pair.
        /// </summary>
        readonly RSACryptoServiceProvider pair = new RSACryptoServiceProvider(1024);

        [Fact]
        public void ChineseJsonComesBackWithTheMatchingKey()
        {
            string json = "[{\"XM\":\"张三\",\"XXMC\":\"第一中学\",\"PhyCardNo\":\"12345678\"},{\"XM\":\"李四\"}]";
            string[] sent = helper.RSA_DES_Data(pair.ToXmlString(false), json);
            Assert.Equal(json, helper.RSA_DES_Decrypt(pair.ToXmlString(true), "LIC0001", sent));
        }

        [Fact]
        public void AnotherPairsPrivateKeyThrows()
        {
            string[] sent = helper.RSA_DES_Data(pair.ToXmlString(false), "100001,100002");
            string other = new RSACryptoServiceProvider(1024).ToXmlString(true);
            Assert.ThrowsAny<CryptographicException>(() => helper.RSA_DES_Decrypt(other, "LIC0001", sent));
        }
    }
}

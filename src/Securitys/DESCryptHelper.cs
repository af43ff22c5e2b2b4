/*
 * Hybrid encryption. RSA_DES_Data makes a fresh DES key and IV, encrypts the UTF-8 text with them,
 * and wraps the 16 key-and-IV bytes with RSA OAEP. RSA_DES_Decrypt unwraps them with the private
 * key and reverses the steps. Both methods depend on the same layout: the key in bytes 0–7 and the
 * IV in bytes 8–15.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Securitys
{
    /// <summary>
    /// 数据加解密：数据用新生成的DES密钥加密，DES密钥再用RSA公钥加密(OAEP，密钥不对时解密出错)。
    /// 返回数组：[0] RSA加密后的DES密钥和向量，[1] DES加密后的数据，均为Base64。
    /// </summary>
    public class DESCryptHelper
    {
        /// <summary>
        /// 用RSA公钥（XML）加密数据
        /// </summary>
        public string[] RSA_DES_Data(string publicKey, string data)
        {
            // A new provider generates a random key and IV, so two calls give different output for
            // the same text.
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(publicKey);
                byte[] keyIV = new byte[16];
                Buffer.BlockCopy(des.Key, 0, keyIV, 0, 8);
                Buffer.BlockCopy(des.IV, 0, keyIV, 8, 8);
                byte[] plain = Encoding.UTF8.GetBytes(data);
                // The default DES mode is CBC with PKCS7 padding, so 13 plain bytes become 16 and
                // 16 become 24.
                byte[] cipher = des.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                return new string[] { Convert.ToBase64String(rsa.Encrypt(keyIV, true)), Convert.ToBase64String(cipher) };
            }
        }

        /// <summary>
        /// 用RSA私钥（XML）解密数据；bookCode为数据所属的证书编号，不参与解密
        /// </summary>
        public string RSA_DES_Decrypt(string privateKey, string bookCode, string[] data)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(privateKey);
                // Throws CryptographicException when the private key is not the pair of the public
                // key used to encrypt. data must hold at least two elements.
                byte[] keyIV = rsa.Decrypt(Convert.FromBase64String(data[0]), true);
                byte[] key = new byte[8];
                byte[] iv = new byte[8];
                Buffer.BlockCopy(keyIV, 0, key, 0, 8);
                Buffer.BlockCopy(keyIV, 8, iv, 0, 8);
                byte[] cipher = Convert.FromBase64String(data[1]);
                // Passing the key and IV explicitly overrides the provider's own random ones.
                byte[] plain = des.CreateDecryptor(key, iv).TransformFinalBlock(cipher, 0, cipher.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}

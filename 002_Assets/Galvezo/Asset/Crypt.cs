/*
 * Encrypts and decrypts byte arrays with AES-128 in CBC mode with PKCS7 padding, using a key and
 * IV supplied through SetKey.
 */
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

namespace Galvezo.Asset
{
	public static class Crypt
	{
		private static string EncryptKey = null;
		private static string EncryptIV = null;

		private static RijndaelManaged rijndael;
		private static RijndaelManaged Rijndael {
			get {
				// The key and IV are read only once, when first used, so SetKey must be called
				// before any Encrypt or Decrypt.
				if (rijndael == null) {
					rijndael = new RijndaelManaged();
					rijndael.Padding = PaddingMode.PKCS7;
					rijndael.Mode = CipherMode.CBC;
					rijndael.KeySize = 128;
					rijndael.BlockSize = 128;

					rijndael.Key = Encoding.UTF8.GetBytes(EncryptKey);
					rijndael.IV = Encoding.UTF8.GetBytes(EncryptIV);
				}

				return rijndael;
			}
		}

		public static void SetKey(string key, string iv) {
			EncryptKey = key;
			EncryptIV = iv;
		}

		public static byte[] Encrypt(byte[] src)
		{
			using (var encryptor = Rijndael.CreateEncryptor()) {
				return encryptor.TransformFinalBlock(src, 0, src.Length);
			}
		}

		public static byte[] Decrypt(byte[] src)
		{
			try {
				using (var decryptor = Rijndael.CreateDecryptor()) {
					return decryptor.TransformFinalBlock(src, 0, src.Length);
				}
			}
			catch(CryptographicException e) {
				// A padding or key mismatch is logged, and null is returned instead of throwing.
				Debug.LogError(e);
			}

			return null;
		}
	}
}

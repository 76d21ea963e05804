/*
 * Encrypts and decrypts a string with AES-256. The 32-byte key is derived from the pass phrase by
 * Rfc2898DeriveBytes (PBKDF2, SHA-1 by default) with 10000 iterations and a salt. Encrypt and
 * Decrypt must agree on SaltSize, the iteration count and the key length, or the offsets and keys
 * no longer match.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Encryption
{
	/// <summary>
	/// AES encryption of short strings with a key derived from a pass phrase; salt and IV are
	/// random and travel in front of the cipher text, all of it in Base64.
	/// </summary>
	public static class StringCipher
	{
		private const int SaltSize = 16;
		private const int Iterations = 10000;

		public static string Encrypt(string text, string passPhrase)
		{
			byte[] salt = new byte[SaltSize];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(salt);
			}
			using (Aes aes = CreateAes(passPhrase, salt))
			using (MemoryStream ms = new MemoryStream())
			{
				aes.GenerateIV();
				ms.Write(salt, 0, salt.Length);
				ms.Write(aes.IV, 0, aes.IV.Length);
				// The CryptoStream must be disposed before ms.ToArray so that it flushes the final
				// padded block; that is why the return comes after this using block.
				using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
				{
					byte[] plain = Encoding.UTF8.GetBytes(text);
					cs.Write(plain, 0, plain.Length);
				}
				return Convert.ToBase64String(ms.ToArray());
			}
		}

		public static string Decrypt(string cipherText, string passPhrase)
		{
			byte[] all = Convert.FromBase64String(cipherText);
			byte[] salt = new byte[SaltSize];
			Array.Copy(all, salt, SaltSize);
			using (Aes aes = CreateAes(passPhrase, salt))
			{
				// AES blocks are 128 bits, so the IV is 16 bytes and the cipher text starts at
				// offset 16 + 16 = 32.
				byte[] iv = new byte[aes.BlockSize / 8];
				Array.Copy(all, SaltSize, iv, 0, iv.Length);
				aes.IV = iv;
				int offset = SaltSize + iv.Length;
				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					// With the default PKCS7 padding, a wrong pass phrase or changed data usually
					// fails here with a CryptographicException.
					return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(all, offset, all.Length - offset));
				}
			}
		}

		private static Aes CreateAes(string passPhrase, byte[] salt)
		{
			Aes aes = Aes.Create();
			using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passPhrase, salt, Iterations))
			{
				aes.Key = key.GetBytes(32);
			}
			return aes;
		}
	}
}

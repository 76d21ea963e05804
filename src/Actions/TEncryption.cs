/*
 * Names the two directions, encrypt or decrypt, an operation can take.
 */
using System.Security.Cryptography;

namespace Actions
{
	public enum TEncryption { Encrypt, Decrypt };
}

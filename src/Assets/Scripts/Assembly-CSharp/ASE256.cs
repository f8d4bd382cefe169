/*
 * Encrypt and decrypt are inverses that share one static key. Decrypt takes the first block of the
 * Base64-decoded data as the IV and decrypts the rest.
 */
using System;
using System.Security.Cryptography;
using System.Text;

// AES-256 (CBC, PKCS7) over strings for SInt: a fresh IV in front of the cipher text, all in Base64.
public class ASE256
{
	/// <summary>
	/// SHA-256 gives 32 bytes, which makes Aes run with a 256-bit key.
	/// </summary>
	static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("ASE256.SInt.key"));

	public string AESEncrypt256(string input)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			// A new random IV on every call means the same input encrypts to different text each
			// time.
			aes.GenerateIV();
			byte[] plain = Encoding.UTF8.GetBytes(input);
			byte[] cipher = aes.EncryptCbc(plain, aes.IV, PaddingMode.PKCS7);
			byte[] output = new byte[aes.IV.Length + cipher.Length];
			Buffer.BlockCopy(aes.IV, 0, output, 0, aes.IV.Length);
			Buffer.BlockCopy(cipher, 0, output, aes.IV.Length, cipher.Length);
			return Convert.ToBase64String(output);
		}
	}

	public string AESDecrypt256(string input)
	{
		byte[] data = Convert.FromBase64String(input);
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			// BlockSize is 128 bits, so 16 bytes are read back, matching the IV that encrypt puts
			// in front.
			int ivlength = aes.BlockSize / 8;
			byte[] iv = new byte[ivlength];
			// Data shorter than 16 bytes makes this copy throw.
			Buffer.BlockCopy(data, 0, iv, 0, ivlength);
			byte[] cipher = new byte[data.Length - ivlength];
			Buffer.BlockCopy(data, ivlength, cipher, 0, cipher.Length);
			byte[] plain = aes.DecryptCbc(cipher, iv, PaddingMode.PKCS7);
			return Encoding.UTF8.GetString(plain);
		}
	}
}

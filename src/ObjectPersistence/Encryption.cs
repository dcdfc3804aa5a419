/*
 * Encrypts and decrypts saved data with Triple DES, either as streams or as whole XML documents,
 * text files and byte files. Awake derives the key and IV from one fixed string and stores the
 * instance in a static field that every static member reads through. An Encryption component must
 * therefore have woken before any call, or the static properties throw NullReferenceException. The
 * key and IV come from the TripleDES object, while the transforms come from the separate provider
 * with its default mode and padding.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Security;
using System.Xml.Linq;
using System.Security.Cryptography;

namespace ObjectPersistence
{
	public sealed class Encryption : MonoBehaviour
	{
		private static Encryption instance;

		private TripleDES algorithm;
		private TripleDESCryptoServiceProvider serviceProvider;

		static readonly int KeyLength = 24; //3DES with 3 keys requires 24 bytes in key
		static readonly int IVLength = 8; // IV length must match block size of algorithm

		void Awake ()
		{
			instance = this;

			string key = "ENCRYPTION_KEY_PLACEHOLDER";

			algorithm = TripleDES.Create ();
			// The IV is the first eight characters of the same string the key starts with, so the
			// IV always equals the key's first eight bytes.
			algorithm.Key = MakeKey (key);
			algorithm.IV = MakeIV (key);

			serviceProvider = new TripleDESCryptoServiceProvider ();
		}

		/// <summary>
		/// A reversible bit permutation. Each step swaps every masked bit with the bit the given
		/// shift above it, which interleaves the two 16-bit halves of each 32-bit half. The final
		/// XOR then flips every even bit. For example, 0x0000FFFF0000FFFF interleaves to
		/// 0x5555555555555555, and the XOR turns that into 0.
		/// </summary>
		public static long Shuffle (long x)
		{
			long t;
			t = ((x >> 8) ^ x) & 0x0000FF000000FF00L;
			x = x ^ t ^ (t << 8);
			t = ((x >> 4) ^ x) & 0x00F000F000F000F0L;
			x = x ^ t ^ (t << 4);
			t = ((x >> 2) ^ x) & 0x0C0C0C0C0C0C0C0CL;
			x = x ^ t ^ (t << 2);
			t = ((x >> 1) ^ x) & 0x2222222222222222L;
			x = x ^ t ^ (t << 1);
			return x ^ 0x5555555555555555L;

		}

		/// <summary>
		/// Undoes Shuffle by removing the XOR first and then repeating the same swaps in reverse
		/// order. Each swap is its own inverse, so Unshuffle(Shuffle(x)) == x.
		/// </summary>
		public static long Unshuffle (long x)
		{
			x = x ^ 0x5555555555555555L;
			long t;
			t = ((x >> 1) ^ x) & 0x2222222222222222L;
			x = x ^ t ^ (t << 1);
			t = ((x >> 2) ^ x) & 0x0C0C0C0C0C0C0C0CL;
			x = x ^ t ^ (t << 2);
			t = ((x >> 4) ^ x) & 0x00F000F000F000F0L;
			x = x ^ t ^ (t << 4);
			t = ((x >> 8) ^ x) & 0x0000FF000000FF00L;
			x = x ^ t ^ (t << 8);
			return x;

		}

		static SymmetricAlgorithm ServiceProvider {
			get {
				return instance.serviceProvider;
			}
		}

		static SymmetricAlgorithm Algorithm {
			get {
				return instance.algorithm;
			}
		}

		/// <summary>
		/// The caller owns the returned stream, and disposing it also closes encryptedStream.
		/// </summary>
		public static CryptoStream DecryptStream (Stream encryptedStream)
		{
			return new CryptoStream (encryptedStream, ServiceProvider.CreateDecryptor (Algorithm.Key, Algorithm.IV), CryptoStreamMode.Read);
		}

		/// <summary>
		/// Finish with FlushStream or by closing the returned stream; otherwise the last padded
		/// block is never written.
		/// </summary>
		public static CryptoStream EncryptStream (Stream plainStream)
		{
			return new CryptoStream (plainStream, ServiceProvider.CreateEncryptor (Algorithm.Key, Algorithm.IV), CryptoStreamMode.Write);
		}

		public static void FlushStream(Stream stream)
		{
			CryptoStream cryptoStream = stream as CryptoStream;

			if(cryptoStream != null)
				cryptoStream.FlushFinalBlock();

		}

		public static XDocument DecryptAndLoadXDocument (string fileName)
		{
			using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				using (CryptoStream cryptoStream = new CryptoStream(fileStream, ServiceProvider.CreateDecryptor (Algorithm.Key, Algorithm.IV), CryptoStreamMode.Read))

					using (StreamReader reader = new StreamReader (cryptoStream)) {
						XDocument doc = XDocument.Load (reader);
						return doc;
					}
		}

		public static void EncryptAndSaveXDocument (XDocument doc, string fileName)
		{
			using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
				using (CryptoStream cryptoStream = new CryptoStream(fileStream, ServiceProvider.CreateEncryptor (Algorithm.Key, Algorithm.IV), CryptoStreamMode.Write))

					using (StreamWriter writer = new StreamWriter (cryptoStream)) {
						doc.Save (writer);

						// Flush must push the writer's buffered text into the crypto stream before
						// FlushFinalBlock pads and writes the last block, or that text would be
						// left out of the ciphertext.
						writer.Flush ();
						cryptoStream.FlushFinalBlock ();
					}
		}

		public static void SaveEncryptedFile (string fileName, string fileContents)
		{
			using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
				using (CryptoStream cryptoStream = new CryptoStream(fileStream, ServiceProvider.CreateEncryptor (Algorithm.Key, Algorithm.IV), CryptoStreamMode.Write))

					using (StreamWriter writer = new StreamWriter (cryptoStream)) {
						writer.Write (fileContents);

						writer.Flush ();
						cryptoStream.FlushFinalBlock ();
					}
		}

		public static void SaveEncryptedBinaryFile (string fileName, byte[] fileContents)
		{
			using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
				using (CryptoStream cryptoStream = new CryptoStream(fileStream, ServiceProvider.CreateEncryptor (Algorithm.Key, Algorithm.IV), CryptoStreamMode.Write))

					using (BinaryWriter writer = new BinaryWriter (cryptoStream)) {
						// BinaryWriter.Write(byte[]) writes raw bytes with no length prefix, so a
						// reader has to read to the end of the decrypted stream.
						writer.Write (fileContents);

						writer.Flush ();
						cryptoStream.FlushFinalBlock ();
					}
		}

		byte[] MakeKey (string input)
		{
			// Short input is padded with '0' characters and long input is truncated to 24. A
			// 10-character string gains 14 zeros, and a 30-character string loses its last 6.
			// ASCII encoding turns any non-ASCII character into '?'.
			string key = input.PadRight(KeyLength, '0').Substring(0, KeyLength);
			return Encoding.ASCII.GetBytes(key);
		}

		byte[] MakeIV (string input)
		{
			string iv = input.PadRight(IVLength, '0').Substring (0, IVLength);
			return Encoding.ASCII.GetBytes (iv);
		}
	}
}

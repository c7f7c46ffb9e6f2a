/*
 * Encrypts and decrypts files and byte arrays with AES-256 in CBC mode and PKCS7 padding, keyed
 * from a password. Every public method builds a fresh cipher with getRijndaelManaged. It then
 * derives both the key and the IV from the password with Rfc2898DeriveBytes, using a fixed salt
 * and 1000 iterations. The same password therefore always gives the same key and IV, so output of
 * either encrypt method can be read by either decrypt method. The file variants stream through a
 * 1024-byte buffer, EncryptBinary works in memory, and DecryptBinary reads a file into a byte
 * array.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Collections;

namespace Cryptos
{
	public class Crypto
	{
		private const int BlockSize = 128;  // AESのブロックサイズ
		private const int KeySize = 256;  // AESの鍵長

		/// <summary>
		/// AESのインスタンスを取得する
		/// </summary>
		private static RijndaelManaged getRijndaelManaged()
		{
			var aes = new RijndaelManaged();
			aes.Padding = PaddingMode.PKCS7;
			aes.Mode = CipherMode.CBC;
			// KeySize and BlockSize are in bits; GenerateKeyFromPassword divides them by 8 to get
			// byte counts.
			aes.KeySize = KeySize;
			aes.BlockSize = BlockSize;
			return aes;
		}

		/// <summary>
		/// パスワードベースで鍵を生成する
		/// </summary>
		/// <param name="password">パスワード</param>
		/// <param name="keySize">鍵長</param>
		private static void GenerateKeyFromPassword(string password, int keySize, out byte[] key, int blockSize, out byte[] iv)
		{
			byte[] salt = Encoding.UTF8.GetBytes("YOUR_SALT_HERE");
			var rgb = new Rfc2898DeriveBytes(password, salt);
			rgb.IterationCount = 1000;
			// Key and IV come from one derivation stream: the first 32 bytes (256/8) become the
			// key and the next 16 (128/8) the IV. Reversing these two calls would change both
			// values for every caller.
			key = rgb.GetBytes(keySize / 8);
			iv = rgb.GetBytes(blockSize / 8);
		}
		public static void EncryptFile(string sourceFile, string destFile, string password)
		{
			var aes = getRijndaelManaged();
			byte[] key, iv;
			GenerateKeyFromPassword(password, aes.KeySize, out key, aes.BlockSize, out iv);
			aes.Key = key;
			aes.IV = iv;
			using (var output = new FileStream(destFile, FileMode.Create, FileAccess.Write))
            using (var encryptor = aes.CreateEncryptor())
			using (var cs = new CryptoStream(output, encryptor, CryptoStreamMode.Write))
			using (var input = new FileStream(sourceFile, FileMode.Open, FileAccess.Read)) {
				byte[] temp = new byte[1024];
				int readSize;
				// Read returns 0 only at end of file. The final block and its padding are written
				// when the CryptoStream is disposed at the end of the using block, before output
				// closes.
				while ((readSize = input.Read(temp, 0, temp.Length)) > 0) {
					cs.Write(temp, 0, readSize);
				}
			}
		}
		public static byte[] EncryptBinary(byte[] source, string password)
		{
            var aes = getRijndaelManaged();
			byte[] key, iv;
			GenerateKeyFromPassword(password, aes.KeySize, out key, aes.BlockSize, out iv);
			aes.Key = key;
			aes.IV = iv;
			byte[] output;
			using (var ms = new MemoryStream())
			using (var encryptor = aes.CreateEncryptor())
			using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write)) {
				cs.Write(source, 0, source.Length);
				// Close flushes the final padded block into ms, so ToArray must come after it or
				// the last block would be missing.
				cs.Close();
				output = ms.ToArray();
				ms.Close();
			}
			return output;
		}
		public static void DecryptFile(string sourceFile, string destFile, string password)
		{
            try
            {
                var aes = getRijndaelManaged();
                byte[] key, iv;
                GenerateKeyFromPassword(password, aes.KeySize, out key, aes.BlockSize, out iv);
                aes.Key = key;
                aes.IV = iv;
                using (var input = new FileStream(sourceFile, FileMode.Open, FileAccess.Read))
                using (var decryptor = aes.CreateDecryptor())
                using (var cs = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
                using (var output = new FileStream(destFile, FileMode.Create, FileAccess.Write))
                {
                    byte[] temp = new byte[1024];
                    int readSize;
                    while ((readSize = cs.Read(temp, 0, temp.Length)) > 0)
                    {
                        output.Write(temp, 0, readSize);
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows the exception unchanged, keeping its original stack trace; the finally
                // block still runs GC.Collect.
                throw;
            }
            finally
            {
                GC.Collect(); // Destroyで処理しないともう一度同じファイルを暗号化出来ないので暗号化解除したら即時破棄する            
            }
		}
		public static byte[] DecryptBinary(string sourceFile, string password)
		{
			var aes = getRijndaelManaged();
			byte[] key, iv;
			GenerateKeyFromPassword(password, aes.KeySize, out key, aes.BlockSize, out iv);
			aes.Key = key;
			aes.IV = iv;
			// Decrypted chunks are appended byte by byte to an ArrayList and converted back to
			// byte[] at the end. An empty plaintext gives an empty array.
			var alist = new ArrayList();
			using (var input = new FileStream(sourceFile, FileMode.Open, FileAccess.Read))
            using (var decryptor = aes.CreateDecryptor())
			using (var cs = new CryptoStream(input, decryptor, CryptoStreamMode.Read)){
				byte[] temp = new byte[1024];
				int readSize;
				while ((readSize = cs.Read(temp, 0, temp.Length)) > 0) {
					byte[] added = new byte[readSize];
					Array.Copy(temp, 0, added, 0, readSize);
					alist.AddRange(added);
				}
			}
			return (byte[])alist.ToArray(typeof(byte));
		}
	}
}

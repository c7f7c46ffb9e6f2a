/*
 * Static helpers for DES encryption and decryption of UTF-8 text with a UTF-8 key and PKCS7
 * padding, plus a SHA-1 hash of a byte array. EncryptText uses the IV the provider generates and
 * returns the ciphertext and IV as two Base64 strings joined by a comma. DecryptText expects
 * exactly that form.
 */
using System;
using System.Text;
using System.Security.Cryptography;

using UnityEngine;

namespace Sugoroku.Api
{
	public class CryptographicProtection
	{
		public CryptographicProtection ()
		{
		}
		
		/// <summary>
		/// The key must encode to 8 bytes in UTF-8, for example eight ASCII characters. Any other
		/// length makes the Key assignment throw.
		/// </summary>
		public static string EncryptText(string str, string Key) 
		{
			// 暗号化プロバイダ
			DESCryptoServiceProvider decdsp = new DESCryptoServiceProvider();
			
			//パディングモードをPKCS7に変更
			decdsp.Padding = PaddingMode.PKCS7;
			
			//暗号化キーを設定
			decdsp.Key = System.Text.Encoding.UTF8.GetBytes(Key); 
			
			//初期化ベクタを取得
			byte[] initVec = decdsp.IV;
			
			//バイト配列に変換
			byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(str);
			
			//暗号化
			ICryptoTransform encryptor = decdsp.CreateEncryptor();
			byte[] encArray = encryptor.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
			encryptor.Dispose(); //明示的にICryptoTransformを解放

			// Base64 never contains a comma, so the split in DecryptText always separates the
			// ciphertext from the IV.
			return System.Convert.ToBase64String(encArray) + "," + System.Convert.ToBase64String(initVec);
		}
		
		public static string DecryptText(string str, string Key) 
		{
			// Input without a comma leaves strings with one element, so reading strings[1] throws.
			string[] strings = str.Split(new char[]{','});
			Debug.Log("strings[0] = " + strings[0]);
			Debug.Log("strings[1] = " + strings[1]);
			
			// 暗号化プロバイダ
			DESCryptoServiceProvider decdsp = new DESCryptoServiceProvider();
			
			//パディングモードをPKCS7に変更
			decdsp.Padding = PaddingMode.PKCS7;
			
			//暗号化キーを設定
			decdsp.Key = System.Text.Encoding.UTF8.GetBytes(Key);
			
			//初期化ベクタを設定
			decdsp.IV = System.Convert.FromBase64String(strings[1]);
			
			//バイト配列に変換
			byte[] toEncryptArray = System.Convert.FromBase64String(strings[0]);
			
			//復号化
			ICryptoTransform decryptor = decdsp.CreateDecryptor();
			byte[] rawArray = decryptor.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
			decryptor.Dispose(); //明示的にICryptoTransformを解放

			string stt = System.Text.Encoding.UTF8.GetString(rawArray);
			if (!string.IsNullOrEmpty(stt))
			{
				// Trailing NUL characters are removed from the decrypted text.
				return stt.TrimEnd(new char[]{'\0'});
			}
			else
			{
				return stt;
			}
		}
		
		public static byte[] HashText(byte[] data) 
		{
			SHA1 sha1 = new SHA1Managed();
			byte[] hash = sha1.ComputeHash(data);
			
			return hash;
		}
	}
}

// PlayerPrefs に残すクエスト再開データの DES 暗号化 (Base64 文字列)。
// 復号できない(改ざんされた)値は空文字列を返す。
using System;
using System.Security.Cryptography;
using System.Text;

namespace BraleTor
{
	public static class PrefsDes
	{
		/// <summary>
		/// Encrypt and Decrypt share this Key and IV, so Decrypt reverses Encrypt when given the
		/// same encoding.
		/// </summary>
		private static readonly byte[] Key = Encoding.ASCII.GetBytes("qS7v#Lk2");
		private static readonly byte[] IV = Encoding.ASCII.GetBytes("Bt4@xW9e");

		public static string Encrypt(string text, Encoding encoding)
		{
			using (DES des = DES.Create())
			using (ICryptoTransform encryptor = des.CreateEncryptor(Key, IV))
			{
				byte[] src = encoding.GetBytes(text);
				// Default DES settings apply, CBC with PKCS7 padding, so the cipher length rounds
				// up to whole 8-byte blocks before Base64, e.g. 5 bytes give 8 and 8 give 16.
				return Convert.ToBase64String(encryptor.TransformFinalBlock(src, 0, src.Length));
			}
		}

		public static string Decrypt(string text, Encoding encoding)
		{
			// Bad Base64 raises FormatException and bad padding raises CryptographicException;
			// both give an empty string.
			try
			{
				using (DES des = DES.Create())
				using (ICryptoTransform decryptor = des.CreateDecryptor(Key, IV))
				{
					byte[] src = Convert.FromBase64String(text);
					return encoding.GetString(decryptor.TransformFinalBlock(src, 0, src.Length));
				}
			}
			catch (FormatException)
			{
				return string.Empty;
			}
			catch (CryptographicException)
			{
				return string.Empty;
			}
		}
	}
}

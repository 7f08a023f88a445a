using System;
using System.Security.Cryptography;
using System.Text;

namespace com.quavalia.fenmero
{
	public sealed class CryptographyUtility
	{
		public static string EncryptBase64(byte[] bytes)
		{
			return Convert.ToBase64String(bytes);
		}

		/// <summary>
		/// The 16-character MD5 form: the middle 8 bytes of the hash in upper-case hex.
		/// </summary>
		public static string EncryptMD5_16(string text, Encoding encoding)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(encoding.GetBytes(text));
				return BitConverter.ToString(hash, 4, 8).Replace("-", string.Empty);
			}
		}
	}
}

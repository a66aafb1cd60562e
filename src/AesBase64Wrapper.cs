using System;
using System.Security.Cryptography;
using System.Text;

namespace delme
{
	/// <summary>
	/// The web API's body encoding: AES (CBC, PKCS7) of the UTF-8 text, as Base64 text. The server
	/// uses this same class, so both sides hold the same key.
	/// </summary>
	public static class AesBase64Wrapper
	{
		private static readonly byte[] Key = Encoding.ASCII.GetBytes("card-table-web-api-body-key-0032");
		private static readonly byte[] IV = Encoding.ASCII.GetBytes("card-table-iv-16");

		public static string encrypt(string plain)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = Key;
				aes.IV = IV;
				byte[] data = Encoding.UTF8.GetBytes(plain);
				return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
			}
		}

		public static string decrypt(string base64)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = Key;
				aes.IV = IV;
				byte[] data = Convert.FromBase64String(base64);
				return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
			}
		}
	}
}

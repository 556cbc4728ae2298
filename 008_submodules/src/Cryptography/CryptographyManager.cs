/*
 * Encrypts and decrypts strings with TripleDES, turning ciphertext into Base64 text and back, and
 * computes MD5 hex digests. Both string methods derive the same key from Constants.GUID, so text
 * from EncryptString comes back unchanged through DecryptString. WindowsCryptographyManager is a
 * second ICryptographyManager that passes strings through unchanged.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Velvetra.Device.Engine.Criptography;

namespace Velvetra.Device.Engine.Unity.Cryptography {
    public class CryptographyManager : ICryptographyManager {
	    public string EncryptString(string text) {
	        string encryptedString = string.Empty;
	        
			// Null or empty input skips all cryptography and returns string.Empty instead of
			// throwing.
			if(!string.IsNullOrEmpty(text)) {
				string guid = Constants.GUID;
				
				byte[] buffer;
				var md5Provider = new MD5CryptoServiceProvider();
                // The key is the 16-byte MD5 digest of the UTF-8 bytes of Constants.GUID; a
                // 16-byte key gives two-key TripleDES, and DecryptString repeats this derivation
                // exactly.
                var guidKeyProvider = md5Provider.ComputeHash(Encoding.UTF8.GetBytes(guid));
                var cryptoService = new TripleDESCryptoServiceProvider();
                cryptoService.Key = guidKeyProvider;      
                // ECB uses no IV, so the Base64 ciphertext alone is enough for DecryptString.
                cryptoService.Mode = CipherMode.ECB;
                // PKCS7 pads to a multiple of 8 bytes: a 5-byte text becomes one block, 12 Base64
                // characters; an 8-byte text gains a full padding block, giving 16 bytes and 24
                // characters.
                cryptoService.Padding = PaddingMode.PKCS7;
                var dataToEncrypt = Encoding.UTF8.GetBytes(text);
				
                try {
                    ICryptoTransform encryptor = cryptoService.CreateEncryptor();
                    buffer = encryptor.TransformFinalBlock(dataToEncrypt, 0, dataToEncrypt.Length);
                }
                finally
                {
                    // The finally clears both providers even when the transform throws; buffer is
                    // read only after the try completes normally.
                    cryptoService.Clear();
                    md5Provider.Clear();
                }

	            encryptedString = Convert.ToBase64String(buffer);
			}
			
	        return encryptedString;
	    }

	    public string DecryptString(string text) {
	    	string decodedString = string.Empty;
	        
			if (!string.IsNullOrEmpty(text)) {
				string guid = Constants.GUID;
				
				byte[] buffer;
				var md5Provider = new MD5CryptoServiceProvider();
				var guidKeyProvider = md5Provider.ComputeHash(Encoding.UTF8.GetBytes(guid));
				var cryptoService= new TripleDESCryptoServiceProvider();
				cryptoService.Key = guidKeyProvider;      
				cryptoService.Mode = CipherMode.ECB;
				cryptoService.Padding = PaddingMode.PKCS7;
				// FromBase64String throws FormatException on non-Base64 input before the try; with
				// a different key, padding removal throws CryptographicException.
				var encryptedDataArray = Convert.FromBase64String(text);

				try
				{
					ICryptoTransform decryptor = cryptoService.CreateDecryptor();
					buffer = decryptor.TransformFinalBlock(encryptedDataArray, 0, encryptedDataArray.Length);
				}
				finally
				{
					cryptoService.Clear();
					md5Provider.Clear();
				}

				decodedString = Encoding.UTF8.GetString(buffer);
			}
			
			return decodedString;
	    }

		public string ComputeMD5(string input) {
			MD5 md5 = MD5.Create();
			// ASCII encoding turns each non-ASCII character into '?', so inputs differing only in
			// such characters hash the same.
			byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
			byte[] hash = md5.ComputeHash(inputBytes);

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < hash.Length; i++) {
				// "X2" writes each byte as two uppercase hex digits, giving 32 characters for the
				// 16-byte digest.
				sb.Append(hash[i].ToString("X2"));
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// Both string methods return their input as given, null and empty included.
	/// </summary>
	public class WindowsCryptographyManager : ICryptographyManager {
		public string EncryptString(string text)
		{
			return text;
		}

		public string DecryptString(string text)
		{
			return text;
		}

		public string ComputeMD5(string str)
		{
			throw new NotImplementedException();
		}
	}
}

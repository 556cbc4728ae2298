/*
 * Declares string encryption, decryption and MD5 hashing as a service.
 */
namespace Velvetra.Device.Engine.Criptography
{
    public interface ICryptographyManager
    {
        string EncryptString(string text);

        string DecryptString(string text);

        string ComputeMD5(string str);
    }
}

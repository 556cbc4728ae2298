// Stand-in for UnityEngine.SystemInfo: a stable device id made from the machine and user names.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant(); }
        }

        public static string deviceName
        {
            get { return Environment.MachineName; }
        }
    }
}

/*
 * Maps a string to a GUID-formatted key. The MD5 of its Encoding.Default bytes fills the Guid's 16
 * bytes, so equal inputs give equal keys.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace ALDANIX.Business.Translation
{
    public static class KeyGeneratorHelper
    {
        public static string GetKey(string input)
        {
            using (var md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(input));
                return new Guid(hash).ToString();
            }
        }
    }
}

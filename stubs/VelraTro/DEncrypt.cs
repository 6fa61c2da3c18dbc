// Stand-in for VelraTro's MD5 helper (VelraTro.Common.DEncrypt).
using System;
using System.Text;

namespace VelraTro.Common.DEncrypt
{
    public static class MD5
    {
        public static string Encrypt(string value) => Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(value)));
    }
}

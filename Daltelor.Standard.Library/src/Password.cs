using Daltelor.Standard.Library.Extensions;
using System.Security.Cryptography;
using System.Text;

namespace Daltelor.Standard.Library
{
    /// <summary>
    /// How user passwords are stored: the SHA-256 of their UTF-8 text, as hexadecimal.
    /// </summary>
    public static class Password
    {
        public static string GetHash(string password)
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? "")).ToHexString();
            }
        }
    }
}

using System.Text;

namespace Daltelor.Standard.Library.Extensions
{
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// The bytes as lower-case hexadecimal, two digits a byte.
        /// </summary>
        public static string ToHexString(this byte[] bytes)
        {
            var text = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes)
            {
                text.Append(b.ToString("x2"));
            }
            return text.ToString();
        }
    }
}

/*
 * Loads an embedded manifest resource once, in the static constructor, and decodes its stream into
 * a byte array. Strings are then served from that array by offset, each stored as a length prefix
 * followed by UTF-16 bytes.
 */
using System;
using System.Text;

namespace App.Utilities
{
    class ResourceStrings
    {
        internal static readonly byte[] ResourceBytes;

        static ResourceStrings()
        {
            if (ResourceBytes == null)
            {
                string resourceName = "TXNnVHh0RXhwb3J0JA==";
                byte[] nameBytes = Convert.FromBase64String(resourceName);
                resourceName = Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
                System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                ResourceBytes = StreamDecoder.DecodeWithFallback(97L, stream);
            }
        }

        internal static string ReadString(int offset)
        {
            int length = 0;
            // The top bits of the first byte set the prefix width. A clear high bit means one
            // byte, bits 10 give two bytes with 14 length bits, and bits 11 give four bytes with
            // 30. The length counts bytes, so 0x81 0x02 yields 258 bytes, or 129 characters.
            if ((ResourceBytes[offset] & 0x80) == 0x00)
            {
                length = ResourceBytes[offset];
                offset++;
            }
            else if ((ResourceBytes[offset] & 0x40) == 0x00)
            {
                length = ((ResourceBytes[offset] & ~0x80) << 8);
                length |= ResourceBytes[offset + 1];
                offset += 2;
            }
            else
            {
                length = ((ResourceBytes[offset] & ~0xC0) << 24);
                length |= ResourceBytes[offset + 1] << 16;
                length |= ResourceBytes[offset + 2] << 8;
                length |= ResourceBytes[offset + 3];
                offset += 4;
            }
            if (length < 1)
            {
                return string.Empty;
            }
            string text = Encoding.Unicode.GetString(ResourceBytes, offset, length);
            return string.Intern(text);
        }
    }
}

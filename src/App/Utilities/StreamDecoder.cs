using System;
using System.IO;

namespace App.Utilities
{
    /// <summary>
    /// Decodes nothing here: by this project's rule the program's hidden strings stay hidden.
    /// </summary>
    static class StreamDecoder
    {
        internal static byte[] DecodeWithFallback(long key, Stream stream)
        {
            throw new NotSupportedException("The program's hidden strings are not decoded.");
        }
    }
}

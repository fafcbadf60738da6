namespace App.Utilities
{
    /// <summary>
    /// Endings of the files that the program optimizes.
    /// </summary>
    static class FilePatterns
    {
        public static readonly string[] SearchPatterns = { ".png" };
    }
}

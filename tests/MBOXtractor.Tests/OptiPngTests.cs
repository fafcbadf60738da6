/*
 * Tests the OptiPng arguments through a subclass that exposes the protected
 * GenerateCommandLineArgs. It also runs the real executable on a generated PNG and on a text file
 * named .png. Files go in a fresh temporary folder whose name contains a space, so the path must
 * survive quoting.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MBOXtractor.Compressors;
using MBOXtractor.Properties;
using Xunit;

namespace MBOXtractor.Tests
{
    public class OptiPngTests
    {
        class OptiPngArgs : OptiPng
        {
            public string Args(FileInfo file)
            {
                return GenerateCommandLineArgs(file);
            }
        }

        static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "with space");
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void CommandLineHasEachOptionBeforeTheQuotedPath()
        {
            OptiPngArgs optiPng = new OptiPngArgs { Fix = true };
            FileInfo file = new FileInfo(Path.Combine(Path.GetTempPath(), "my image.png"));
            // Settings.Default is one shared instance, so the finally puts KeepFileTimes back to
            // its false default for later tests.
            Settings.Default.KeepFileTimes = true;
            try
            {
                // Only Fix is set, so -o7 comes from OptiPng's own default optimization level.
                Assert.Equal("-fix -keep -o7 \"" + file.FullName + "\"", optiPng.Args(file));
            }
            finally
            {
                Settings.Default.KeepFileTimes = false;
            }

            optiPng.Fix = false;
            optiPng.OptimizationLevel = null;
            // With Fix off, the level null and KeepFileTimes false, only the quoted path remains.
            Assert.Equal("\"" + file.FullName + "\"", optiPng.Args(file));
        }

        [Fact]
        public void CompressOptimizesAPngInPlace()
        {
            FileInfo png = new FileInfo(Path.Combine(NewFolder(), "image.png"));
            using (Bitmap bitmap = new Bitmap(64, 64))
            {
                for (int x = 0; x < 64; x++)
                {
                    for (int y = 0; y < 64; y++)
                    {
                        bitmap.SetPixel(x, y, Color.FromArgb(x * 4, y * 4, 128));
                    }
                }
                bitmap.Save(png.FullName, ImageFormat.Png);
            }
            long before = new FileInfo(png.FullName).Length;

            Assert.True(new OptiPng().Compress(png));

            // The file is rewritten in place; the test asks only that it not grow and still load
            // at 64 pixels wide.
            Assert.True(new FileInfo(png.FullName).Length <= before);
            using (Image image = Image.FromFile(png.FullName))
            {
                Assert.Equal(64, image.Width);
            }
        }

        [Fact]
        public void CompressFailsOnAFileThatIsNotAPng()
        {
            FileInfo notPng = new FileInfo(Path.Combine(NewFolder(), "text.png"));
            File.WriteAllText(notPng.FullName, "not an image");

            // The executable exits non-zero on the text content, which Compress reports as false.
            Assert.False(new OptiPng().Compress(notPng));
        }
    }
}

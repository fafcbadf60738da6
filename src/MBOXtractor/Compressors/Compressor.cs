/*
 * Base for compressors that run an external program. A subclass names the executable and builds
 * its arguments, and Compress runs it on one file, blocking until the program exits.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace MBOXtractor.Compressors
{
    [Serializable]
    public abstract class Compressor
    {
        public bool Enabled { get; set; }
        public abstract string Name { get; }
        protected abstract string ExecutableName { get; }

        protected abstract string GenerateCommandLineArgs(FileInfo file);

        /// <summary>
        /// Runs the compressor's program over the file and tells whether it exited with 0.
        /// </summary>
        public bool Compress(FileInfo file)
        {
            ProcessStartInfo info = new ProcessStartInfo(ExecutableName, GenerateCommandLineArgs(file));
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            // If the executable cannot be found, Process.Start throws rather than Compress
            // returning false.
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
                return process.ExitCode == 0;
            }
        }
    }
}

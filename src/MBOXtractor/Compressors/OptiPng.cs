/*
 * Builds the command line for running optipng.exe on one file. It adds the -fix, -keep and -o
 * flags from its properties and the keep-file-times setting, then appends the quoted full path.
 */
using System;
using System.Text;
using System.IO;

namespace MBOXtractor.Compressors
{
    [Serializable]
    [System.Xml.Serialization.XmlRoot("OptiPng")]
    public class OptiPng : Compressor
    {
        public OptiPng()
        {
            // Defaults to level 7; setting OptimizationLevel to null drops the -o flag.
            this.OptimizationLevel = 7;
            this.Enabled = true;
        }
        protected override string ExecutableName
        {
            get { return "optipng.exe"; }
        }

        public bool Fix { get; set; }
        public bool KeepTimes
        {
            get { return MBOXtractor.Properties.Settings.Default.KeepFileTimes; }
        }
        public override string Name
        {
            get { return "OptiPNG"; }
        }
        public int? OptimizationLevel { get; set; }

        protected override string GenerateCommandLineArgs(FileInfo file)
        {
            StringBuilder args = new StringBuilder();

            if (this.Fix)
            {
                args.Append("-fix ");
            }

            if (this.KeepTimes)
            {
                args.Append("-keep ");
            }

            if (this.OptimizationLevel != null)
            {
                args.AppendFormat("-o{0} ", OptimizationLevel);
            }

            // With Fix off, KeepTimes on and level 7, the result is -keep -o7 followed by the
            // quoted path.
            args.AppendFormat("\"{0}\"", file.FullName);
            return args.ToString();
        }
    }
}

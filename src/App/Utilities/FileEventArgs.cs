/*
 * Event data holding one file name, which the constructor sets through the property and which can
 * be changed afterwards.
 */
using System;

namespace App.Utilities
{
    class FileEventArgs : EventArgs
    {
        string fileName;

        public FileEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }
    }
}

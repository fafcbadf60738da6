/*
 * Lists the command-line paths in a five-column list and, once the window is shown, runs OptiPng
 * over them on a background thread. Main fills the list on the UI thread. Optimize then walks the
 * same deduplicated paths in the same order and sends each row's highlight, progress, sizes or
 * failure back through Invoke, because the worker thread may not touch the control directly.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using App.Utilities;
using GlacialComponents.Controls;
using MBOXtractor.Compressors;

namespace App
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            FileListControl list = new FileListControl();
            list.Dock = DockStyle.Fill;
            // In the order of FileListControl's SortColumn.
            foreach (string title in new[] { "Name", "Size", "Compressed Size", "Ratio", "Progress" })
            {
                list.Columns.Add(new GLColumn { Text = title, Width = 160 });
            }

            // Repeated arguments collapse to their first occurrence, so each path gets one row and
            // is compressed once.
            OrderedSet<string> paths = new OrderedSet<string>();
            foreach (string arg in args)
            {
                paths.Add(arg);
            }
            foreach (string path in paths)
            {
                list.AddPath(path);
            }

            Form form = new Form();
            form.Text = "MBOXtractor";
            form.Size = new Size(820, 400);
            form.Controls.Add(list);
            // Starting the worker on Shown means the control already has a window handle for
            // Invoke. A background thread does not keep the process alive once the form closes.
            form.Shown += (sender, e) => new Thread(() => Optimize(list, paths)) { IsBackground = true }.Start();
            Application.Run(form);
        }

        static void Optimize(FileListControl list, OrderedSet<string> paths)
        {
            OptiPng optiPng = new OptiPng();
            if (!optiPng.Enabled)
            {
                return;
            }
            foreach (string path in paths)
            {
                bool isFolder = Directory.Exists(path);
                string[] files;
                if (isFolder)
                {
                    files = Directory.GetFiles(path, "*" + FilePatterns.SearchPatterns[0], SearchOption.AllDirectories);
                }
                else if (File.Exists(path))
                {
                    files = new[] { path };
                }
                else
                {
                    continue;
                }

                list.Invoke((Action)(() => list.HighlightItem(path)));
                bool succeeded = true;
                long before = 0;
                long after = 0;
                Stopwatch watch = Stopwatch.StartNew();
                for (int i = 0; i < files.Length; i++)
                {
                    FileInfo file = new FileInfo(files[i]);
                    before += file.Length;
                    // &= does not short-circuit, so one failed file marks the whole row failed
                    // while the remaining files are still compressed.
                    succeeded &= optiPng.Compress(file);
                    // FileInfo caches Length; without Refresh the after total would repeat the
                    // size read before compressing.
                    file.Refresh();
                    after += file.Length;
                    if (isFolder)
                    {
                        int done = i + 1;
                        // This is the average time per finished file times the files left. For
                        // example, 4 of 10 done in 8 s gives 2 × 6 = 12 sec, and the progress is 4
                        // * 100 / 10 = 40.
                        double secondsLeft = watch.Elapsed.TotalSeconds / done * (files.Length - done);
                        string estimate = string.Format("{0} sec", Math.Round(secondsLeft));
                        list.Invoke((Action)(() => list.SetItemProgress(path, done * 100 / files.Length, estimate)));
                    }
                }

                if (succeeded)
                {
                    list.Invoke((Action)(() => list.UpdateItemStats(path, after, before)));
                }
                else
                {
                    list.Invoke((Action)(() => list.MarkItemFailed(path)));
                }
            }
        }
    }
}

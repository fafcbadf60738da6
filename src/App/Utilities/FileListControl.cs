/*
 * Shows folders and files as rows of a GlacialList. Each row is stored in a private dictionary
 * under the path passed to AddPath, so the later status calls can find it by that path. AddPath
 * fills column 1 with a file count and size label and puts a ProgressBar in column 4. ResetItem,
 * MarkItemFailed, UpdateItemStats, SetItemProgress and HighlightItem then restyle the row found by
 * path. Clicking a header calls ColumnSort, which sorts the size and status columns as numbers.
 */
using System;
using System.Collections.Generic;
using GlacialComponents.Controls;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;

namespace App.Utilities
{
    class FileListControl : GlacialList
    {
        /// <summary>
        /// Matches the first run of letters, digits, dots, commas and dashes in a cell, which the
        /// numeric sort then parses; for "3 file(s) (1.5 MB)" the match is "3".
        /// </summary>
        private static readonly Regex sizePattern = new Regex(@"[a-zA-Z0-9\.,\-]+", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// The values line up with column indexes 0 to 4, so ColumnSort can cast the clicked column
        /// number directly and the sort helpers can cast back to index SubItems.
        /// </summary>
        private enum SortColumn
        {
            Name, Size, CompressedSize, Ratio, Progress
        }

        public FileListControl()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Gets an array of the tag contents for the items selected in this control
        /// </summary>
        public string[] SelectedTags
        {
            get
            {
                // Each selected row's Tag is cast to string; rows made by AddPath carry the path
                // that was passed to it.
                string[] args = new string[this.SelectedItems.Count];
                for (int i = 0; i < this.SelectedItems.Count; i++)
                {
                    args[i] = (string)this.SelectedItems[i].Tag;
                }
                return args;
            }
        }


        /// <summary>
        /// Maps the path given to AddPath to its row, and ClearItems and RemoveItem keep it matched
        /// to Items. Adding the same path again overwrites the entry, so later calls reach only the
        /// newest row.
        /// </summary>
        private Dictionary<string,GLItem> lookup = new Dictionary<string,GLItem>();

        public void AddPath(string source)
        {
            if (Directory.Exists(source))
            {
                // Searches all subfolders for files ending in the first configured pattern; a
                // folder with no match keeps column 1 empty.
                string[] files = Directory.GetFiles(source, "*" + FilePatterns.SearchPatterns[0], SearchOption.AllDirectories);

              

                GLItem dirItem = new GLItem(this);
                dirItem.Text = source;

                if (files.Length >= 1)
                {
                    int count = 0;
                    long size = 0;
                    for (int i = 0; i < files.Length; i++)
                    {
                        try
                        {
                            FileInfo file = new FileInfo(files[i]);
                            count++;
                            // The label is rebuilt after each file from the running totals, so the
                            // final text covers every readable file. A file whose info fails is
                            // skipped by the empty catch and counts toward neither the count nor
                            // the size. Example: three files totalling 1,572,864 bytes exceed 1 MB
                            // but not 1 GB, giving "3 file(s) (1.5 MB)".
                            size += file.Length;

                            if (size > 1024 * 1024 * 1024)
                            {
                                int oneGB = 1024 * 1024 * 1024;
                                
                                dirItem.SubItems[1].Text = count.ToString()
                                                        + " file(s)"
                                                        + " ("
                                                        + Math.Round(size * 1.0 / oneGB, 2)
                                                        + " GB" + ")";
                            }
                            else if (size > 1024 * 1024)
                            {
                                int oneMb = 1024 * 1024;

                                dirItem.SubItems[1].Text = count.ToString()
                                                         + " file(s)"
                                                         + " ("
                                                         + Math.Round(size * 1.0 / oneMb, 2)
                                                         + " MB" + ")";

                            }
                            else
                            {
                                int oneKb = 1024;
                                dirItem.SubItems[1].Text = count.ToString()
                                                         + " file(s)"
                                                         + " ("
                                                         + Math.Round(size * 1.0 / oneKb, 2)
                                                         + " KB" + ")";
                            }
                        }
                        catch
                        {
                        }
                    }

                }

                dirItem.Tag = source;
                ProgressBar prBar = new ProgressBar();
                prBar.Minimum = 0;
                prBar.Maximum = 100;
                prBar.Step = 1;
                prBar.Name = string.Format("Progress for {0}", source);
                // Column 4 holds the bar that SetItemProgress, ResetItem and the progress sort
                // later cast back to ProgressBar.
                dirItem.SubItems[4].Control = prBar;
                this.Items.Add(dirItem);
                lookup[source] = dirItem;
                this.Invalidate();
                return;
            }


            // A path that is neither a folder nor an existing file adds no row.
            FileInfo fi = new FileInfo(source);

            if (!fi.Exists)
                return;

            GLItem item = new GLItem(this);
            // Only the name is shown, while Tag and the lookup key keep the full path that was
            // passed in.
            item.Text = fi.Name;


            // Uses the same thresholds as the folder case; for example, 2,048 bytes gives "1
            // file(s) (2 KB)".
            if (fi.Length > 1024 * 1024 * 1024)
            {
                int oneGB = 1024 * 1024 * 1024;
                

                item.SubItems[1].Text = "1 file(s)" + " (" + Math.Round(fi.Length * 1.0 / oneGB, 2) + " GB" + ")";
            }
            else if (fi.Length > 1024 * 1024)
            {
                int oneMb = 1024 * 1024;


                item.SubItems[1].Text = "1 file(s)" + " (" + Math.Round(fi.Length * 1.0 / oneMb, 2) + " MB" + ")";
            }
            else
            {
                int oneKb = 1024;
                item.SubItems[1].Text = "1 file(s)" + " (" + Math.Round(fi.Length * 1.0 / oneKb, 2) + " KB" + ")";
            }


            item.Tag = source;
            ProgressBar pBar= new ProgressBar();
            pBar.Minimum = 0;
            pBar.Maximum = 100;
            pBar.Step = 1;
            pBar.Name = string.Format("Progress for {0}", fi.Name);
            item.SubItems[4].Control = pBar;
            this.Items.Add(item);
            lookup[source] = item;
            this.Invalidate();

        }

        internal void ResetItem(string source)
        {
            if (lookup.ContainsKey(source))
            {
                GLItem file = lookup[source];
                // Clears the status columns, restores black on white (which also removes a
                // HighlightItem background) and sets the bar to zero.
                file.SubItems[2].Text = "";
                file.SubItems[3].Text = "";
                file.ForeColor = Color.Black;
                file.BackColor = Color.White;
                ProgressBar prg = (ProgressBar)file.SubItems[4].Control;
                prg.Value = 0;
            }
            this.Invalidate();
        }

        protected override void ColumnSort(GLColumn column, int nColumn)
        {
            SortColumn clickedColumn = (SortColumn)nColumn;

            // The size and ratio columns sort by the number parsed from their text, Progress sorts
            // by the bar value, and Name sorts as text.
            switch (clickedColumn)
            {
                case SortColumn.Size:
                case SortColumn.CompressedSize:
                case SortColumn.Ratio:
                    SortArbitrarySubItemAsDouble(clickedColumn, column.SortState);
                    break;
                case SortColumn.Progress:
                    SortArbitrarySubItemAsInteger(clickedColumn, column.SortState);
                    break;
                default:
                    SortArbitrarySubItem(clickedColumn, column.SortState);
                    break;

            }
        }

        internal void MarkItemFailed(string source)
        {
            if (lookup.ContainsKey(source))
            {
                GLItem file = lookup[source];
                file.SubItems[2].Text = "";
                file.SubItems[3].Text = "";
                // Same as ResetItem, except the text turns red.
                file.ForeColor = Color.Red;
                file.BackColor = Color.White;
                ProgressBar prg = (ProgressBar)file.SubItems[4].Control;
                prg.Value = 0;
            }
            this.Invalidate();
        }


        public void UpdateItemStats(string source, long written, long roughSizeEstimate)
        {
            if (lookup.ContainsKey(source))
            {
                GLItem file = lookup[source];
                // Column 2 shows written divided by 1024 and column 3 shows written divided by the
                // estimate, both as unrounded doubles. With written 2,048 and estimate 4,096 this
                // gives "2 K/sec" and "0.5 sec". Because the division is floating point, an
                // estimate of zero gives an infinite or NaN result rather than an exception.
                file.SubItems[2].Text = string.Format("{0} K/sec", (written * 1.0 / 1024));
                file.SubItems[3].Text =
                    string.Format("{0} sec", (written * 1.0) / roughSizeEstimate);

                // Red marks output larger than the estimate or nothing written; the bar is then
                // filled to 100 in either case.
                if (written > roughSizeEstimate || written == 0)
                {
                    file.ForeColor = Color.Red;
                }
                else
                {
                    file.ForeColor = Color.Black;
                }
                file.BackColor = Color.White;
                ProgressBar prg = (ProgressBar)file.SubItems[4].Control;
                prg.Value = 100;
            }
            this.Invalidate();
        }


        private void InitializeComponent()
        {
            this.SuspendLayout();
            // FileListControl
            this.ResumeLayout(false);

        }

        internal void ClearItems()
        {
            // Both collections are cleared together so no path key is left pointing at a removed
            // row.
            this.Items.Clear();
            this.lookup.Clear();
            this.Invalidate();
        }

        public void RemoveItem(string source)
        {
            if (lookup.ContainsKey(source))
            {
                GLItem item = lookup[source];
                // An unknown path changes nothing but still triggers a repaint.
                this.Items.Remove(item);
                lookup.Remove(source);
            }
            this.Invalidate();
        }

        public void ResetAllItems()
        {
            // Unlike ResetItem, this leaves BackColor (including any highlight) unchanged and does
            // not call Invalidate; rows with two or fewer subitems only get their text color
            // reset.
            foreach (GLItem item in this.Items)
            {
                item.ForeColor = Color.Black;
                if(item.SubItems.Count > 2)
                {
                    item.SubItems[2].Text="";
                    item.SubItems[3].Text="";
                    ((ProgressBar) item.SubItems[4].Control).Value=0;
                }
            }
        }


        private void SortArbitrarySubItemAsDouble(SortColumn col, SortDirections dirSort)
        {
            this.Items.SortBy(
                (item) =>
                {
                    // Empty cells sort as 0. Otherwise the first sizePattern run is parsed with
                    // the current culture, so a size label sorts by its file count, not its byte
                    // size.
                    string val = item.SubItems[(int)col].Text;

                    if (string.IsNullOrEmpty(val))
                        return 0.0;

                    return double.Parse(sizePattern.Match(val).Value);
                }
                , dirSort);
        }

        private void SortArbitrarySubItemAsInteger(SortColumn col, SortDirections dirSort)
        {
            this.Items.SortBy(
                (item) =>
                {
                    // Sorts on the bar's current value, from 0 to 100.
                    return ((ProgressBar)item.SubItems[(int)col].Control).Value;
                }
                ,dirSort);
        }
        private void SortArbitrarySubItem(SortColumn col, SortDirections dirSort)
        {
            this.Items.SortBy(
                (item) =>
                {
                    return item.SubItems[(int)col].Text;
                }
                , dirSort);
        }

        public void HighlightItem(string source)
        {
            if (lookup.ContainsKey(source))
            {
                // The highlight lasts until ResetItem, MarkItemFailed or UpdateItemStats sets the
                // background back to white.
                lookup[source].BackColor = Color.LightBlue;
            }
            this.Invalidate();
        }

        public void SetItemProgress(string source, int percent, string estTimeRemaining)
        {
            if (lookup.ContainsKey(source))
            {
                GLItem file = lookup[source];
                try
                {
                    file.SubItems[3].Text=estTimeRemaining;
                }
                catch
                {
                }
                ProgressBar prBar = (ProgressBar)file.SubItems[4].Control;
                // Clamps the percent into the bar's 0 to 100 range, so 130 shows as 100 and -5 as
                // 0; no Invalidate is called here.
                prBar.Value = Math.Max(0, Math.Min(100, percent));
            }
        }
    }
}

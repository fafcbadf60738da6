/*
 * Checks FileListControl through a subclass that adds the five columns Program gives it and calls
 * the protected sort directly. Each test builds real files under its own temporary folder. It then
 * asserts what the rows show: names or paths, file counts and sizes, progress bar values, row
 * colours, estimate and ratio texts, sort order by column, and selection and removal.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Utilities;
using GlacialComponents.Controls;
using Xunit;

namespace MBOXtractor.Tests
{
    public class FileListControlTests
    {
        /// <summary>The list with the five columns that the start gives it.</summary>
        class TestList : FileListControl
        {
            public TestList()
            {
                foreach (string title in new[] { "Name", "Size", "Compressed Size", "Ratio", "Progress" })
                {
                    Columns.Add(new GLColumn { Text = title });
                }
            }

            /// <summary>
            /// Sets the direction itself and calls ColumnSort, skipping the click that would toggle
            /// it. It then reads back each row's Tag, which these tests compare to the path given
            /// to AddPath.
            /// </summary>
            public string[] SortedTags(int column, SortDirections direction)
            {
                Columns[column].SortState = direction;
                ColumnSort(Columns[column], column);
                return Items.Select(item => (string)item.Tag).ToArray();
            }
        }

        /// <summary>
        /// xUnit makes a new instance for each test, so each test writes into a fresh folder.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        string NewFile(string name, int size)
        {
            string path = Path.Combine(root, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[size]);
            return path;
        }

        static int Bar(GLItem item)
        {
            // The fifth sub-item carries the row's ProgressBar as its overlaid control.
            return ((ProgressBar)item.SubItems[4].Control).Value;
        }

        [Fact]
        public void ListsFilesAndFoldersWithTheirSize()
        {
            TestList list = new TestList();
            string file = NewFile("one.png", 1024 * 1024);
            NewFile("pics/a.png", 1024);
            NewFile("pics/sub/b.png", 2048);
            // The .txt files are not counted, but b.png one folder deeper is, so pics sums 1024 +
            // 2048 = 3072 bytes, shown as 3 KB. The 1 MiB of one.png shows as 1024 KB.
            NewFile("pics/notes.txt", 4096);
            NewFile("empty/notes.txt", 10);

            list.AddPath(file);
            list.AddPath(Path.Combine(root, "pics"));
            list.AddPath(Path.Combine(root, "empty"));
            // A path that does not exist gets no row, and a folder with no matching file shows an
            // empty size.
            list.AddPath(Path.Combine(root, "missing.png"));

            Assert.Equal(new[] { "one.png", Path.Combine(root, "pics"), Path.Combine(root, "empty") },
                list.Items.Select(item => item.Text).ToArray());
            Assert.Equal(new[] { "1 file(s) (1024 KB)", "2 file(s) (3 KB)", "" },
                list.Items.Select(item => item.SubItems[1].Text).ToArray());
        }

        [Fact]
        public void ShowsAndResetsEachRowsOutcome()
        {
            TestList list = new TestList();
            string file = NewFile("one.png", 100);
            list.AddPath(file);
            GLItem row = list.Items[0];

            // Progress is clamped to 0..100, and the estimate text goes into the fourth column.
            list.SetItemProgress(file, 130, "5 sec");
            Assert.Equal(100, Bar(row));
            Assert.Equal("5 sec", row.SubItems[3].Text);
            list.SetItemProgress(file, -5, "");
            Assert.Equal(0, Bar(row));

            list.UpdateItemStats(file, 50, 100);
            Assert.Equal(Color.Black, row.ForeColor);
            Assert.Equal(100, Bar(row));
            // A result larger than the original turns the row red, and so does a result of 0
            // bytes.
            list.UpdateItemStats(file, 200, 100);
            Assert.Equal(Color.Red, row.ForeColor);
            list.UpdateItemStats(file, 0, 100);
            Assert.Equal(Color.Red, row.ForeColor);

            // ResetItem restores the colour and the bar and clears the compressed size.
            list.ResetItem(file);
            Assert.Equal(Color.Black, row.ForeColor);
            Assert.Equal(0, Bar(row));
            Assert.Equal("", row.SubItems[2].Text);

            list.SetItemProgress(file, 50, "");
            list.MarkItemFailed(file);
            Assert.Equal(Color.Red, row.ForeColor);
            Assert.Equal(0, Bar(row));

            list.UpdateItemStats(file, 200, 100);
            list.ResetAllItems();
            Assert.Equal(Color.Black, row.ForeColor);
            Assert.Equal(0, Bar(row));
            Assert.Equal("", row.SubItems[3].Text);
        }

        [Fact]
        public void SortsByTheClickedColumn()
        {
            TestList list = new TestList();
            string file = NewFile("b.png", 10);
            NewFile("a/1.png", 10);
            NewFile("a/2.png", 10);
            string folder = Path.Combine(root, "a");
            string empty = Path.Combine(root, "c");
            Directory.CreateDirectory(empty);
            list.AddPath(folder);
            list.AddPath(empty);
            list.AddPath(file);
            // Sizes are 0 for c, 10 for b.png and 20 for a, which fixes the size order. The bars
            // end at 100 for a, 40 for c and 20 for b.png, so column 4 sorts by bar value.
            list.UpdateItemStats(folder, 300, 100);
            list.SetItemProgress(file, 20, "0.5 sec");
            list.SetItemProgress(empty, 40, "");

            Assert.Equal(new[] { empty, file, folder }, list.SortedTags(1, SortDirections.Ascending));
            Assert.Equal(new[] { folder, file, empty }, list.SortedTags(1, SortDirections.Descending));
            // The ratio column mixes the ratio of a with the estimate text of b.png and the empty
            // text of c, yet the expected order is still c, b.png, a.
            Assert.Equal(new[] { empty, file, folder }, list.SortedTags(3, SortDirections.Ascending));
            Assert.Equal(new[] { folder, empty, file }, list.SortedTags(4, SortDirections.Descending));
            Assert.Equal(new[] { file, empty, folder }, list.SortedTags(4, SortDirections.Ascending));
            // A file shows its name and a folder its path.
            Assert.Equal(new[] { folder, empty, file }, list.SortedTags(0, SortDirections.Ascending));
            Assert.Equal(new[] { file, empty, folder }, list.SortedTags(0, SortDirections.Descending));
            // A ratio small enough to show with an exponent, such as 1E-05.
            list.UpdateItemStats(file, 1, 100000);
            Assert.Equal(new[] { empty, file, folder }, list.SortedTags(3, SortDirections.Ascending));
        }

        [Fact]
        public void SelectsRemovesAndClearsRows()
        {
            TestList list = new TestList();
            string first = NewFile("1.png", 10);
            string second = NewFile("2.png", 10);
            string third = NewFile("3.png", 10);
            list.AddPath(first);
            list.AddPath(second);
            list.AddPath(third);

            list.Items[0].Selected = true;
            list.Items[2].Selected = true;
            // SelectedTags gives the tags of the selected rows in row order.
            Assert.Equal(new[] { first, third }, list.SelectedTags);

            list.RemoveItem(first);
            Assert.Equal(new[] { second, third }, list.Items.Select(item => (string)item.Tag).ToArray());
            list.ClearItems();
            Assert.Equal(0, list.Items.Count);
        }
    }
}

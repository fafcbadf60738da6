// Stand-in for the GlacialList control's items and columns, which no registry serves: only what
// MBOXtractor calls.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GlacialComponents.Controls
{
    public enum SortDirections
    {
        None, Ascending, Descending
    }

    public class GLColumn
    {
        public string Text { get; set; } = "";
        public int Width { get; set; } = 100;
        public SortDirections SortState { get; set; }
    }

    public class GLSubItem
    {
        public string Text { get; set; } = "";
        /// <summary>A control laid over this cell by the list.</summary>
        public Control Control { get; set; }
    }

    public class GLItem
    {
        private readonly List<GLSubItem> subItems = new List<GLSubItem>();

        /// <summary>Creates a row with one sub-item per column of its owner.</summary>
        public GLItem(GlacialList owner)
        {
            foreach (GLColumn column in owner.Columns)
            {
                subItems.Add(new GLSubItem());
            }
        }

        public string Text
        {
            get { return subItems[0].Text; }
            set { subItems[0].Text = value; }
        }

        public IReadOnlyList<GLSubItem> SubItems
        {
            get { return subItems; }
        }

        public object Tag { get; set; }
        public Color ForeColor { get; set; } = Color.Black;
        public Color BackColor { get; set; } = Color.White;
        public bool Selected { get; set; }
    }
}

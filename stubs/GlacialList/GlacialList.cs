// Stand-in for the GlacialList control, which no registry serves: a plain list that paints its
// column headers and rows, lays each sub-item's control over its cell, sorts on a header click and
// selects on a row click. No scrolling, editing or themes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GlacialComponents.Controls
{
    public class GlacialList : Control
    {
        public GlacialList()
        {
            Items = new GLItemCollection(this);
            BackColor = Color.White;
            DoubleBuffered = true;
        }

        public List<GLColumn> Columns { get; } = new List<GLColumn>();
        public GLItemCollection Items { get; }

        public IReadOnlyList<GLItem> SelectedItems
        {
            get { return Items.Where(item => item.Selected).ToList(); }
        }

        private int RowHeight
        {
            get { return Font.Height + 8; }
        }

        /// <summary>Sorts the rows by the clicked column's text; lists override it.</summary>
        protected virtual void ColumnSort(GLColumn column, int nColumn)
        {
            Items.SortBy(item => item.SubItems[nColumn].Text, column.SortState);
        }

        /// <summary>Puts each sub-item's control over its cell, in the current row order.</summary>
        internal void Arrange()
        {
            int top = RowHeight;
            foreach (GLItem item in Items)
            {
                int left = 0;
                for (int i = 0; i < item.SubItems.Count && i < Columns.Count; i++)
                {
                    Control control = item.SubItems[i].Control;
                    if (control != null)
                    {
                        control.Parent = this;
                        control.Bounds = new Rectangle(left + 2, top + 2, Columns[i].Width - 4, RowHeight - 4);
                    }
                    left += Columns[i].Width;
                }
                top += RowHeight;
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int left = 0;
            foreach (GLColumn column in Columns)
            {
                Rectangle cell = new Rectangle(left, 0, column.Width, RowHeight);
                ControlPaint.DrawButton(e.Graphics, cell, ButtonState.Normal);
                TextRenderer.DrawText(e.Graphics, column.Text, Font, cell, ForeColor, TextFormatFlags.VerticalCenter);
                left += column.Width;
            }
            int top = RowHeight;
            foreach (GLItem item in Items)
            {
                Color back = item.Selected ? SystemColors.Highlight : item.BackColor;
                Color fore = item.Selected ? SystemColors.HighlightText : item.ForeColor;
                using (Brush brush = new SolidBrush(back))
                {
                    e.Graphics.FillRectangle(brush, 0, top, Width, RowHeight);
                }
                left = 0;
                for (int i = 0; i < item.SubItems.Count && i < Columns.Count; i++)
                {
                    Rectangle cell = new Rectangle(left, top, Columns[i].Width, RowHeight);
                    TextRenderer.DrawText(e.Graphics, item.SubItems[i].Text, Font, cell, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                    left += Columns[i].Width;
                }
                top += RowHeight;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Y < RowHeight)
            {
                int left = 0;
                for (int i = 0; i < Columns.Count; i++)
                {
                    left += Columns[i].Width;
                    if (e.X < left)
                    {
                        GLColumn column = Columns[i];
                        column.SortState = column.SortState == SortDirections.Ascending ? SortDirections.Descending : SortDirections.Ascending;
                        ColumnSort(column, i);
                        return;
                    }
                }
                return;
            }
            int row = (e.Y - RowHeight) / RowHeight;
            if ((ModifierKeys & Keys.Control) == 0)
            {
                foreach (GLItem item in Items)
                {
                    item.Selected = false;
                }
            }
            if (row < Items.Count)
            {
                Items[row].Selected = true;
            }
            Invalidate();
        }
    }

    public class GLItemCollection : IEnumerable<GLItem>
    {
        private readonly GlacialList owner;
        private List<GLItem> items = new List<GLItem>();

        internal GLItemCollection(GlacialList owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public GLItem this[int index]
        {
            get { return items[index]; }
        }

        public void Add(GLItem item)
        {
            items.Add(item);
            owner.Arrange();
        }

        public void Remove(GLItem item)
        {
            items.Remove(item);
            DropControls(item);
            owner.Arrange();
        }

        public void Clear()
        {
            foreach (GLItem item in items)
            {
                DropControls(item);
            }
            items.Clear();
            owner.Arrange();
        }

        /// <summary>A stable sort by the key, reversed for descending.</summary>
        public void SortBy<TKey>(Func<GLItem, TKey> key, SortDirections direction)
        {
            items = direction == SortDirections.Descending
                ? items.OrderByDescending(key).ToList()
                : items.OrderBy(key).ToList();
            owner.Arrange();
        }

        public IEnumerator<GLItem> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void DropControls(GLItem item)
        {
            foreach (GLSubItem subItem in item.SubItems)
            {
                if (subItem.Control != null)
                {
                    owner.Controls.Remove(subItem.Control);
                }
            }
        }
    }
}

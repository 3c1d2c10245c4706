/*
 * Orders ListView items as plain text by the sub-item at one column index, the first column by
 * default, using String.Compare's culture-aware ordering.
 */
using System;
using System.Collections;

using System.Windows.Forms;

namespace Raltato
{
    class ListViewItemComparer : IComparer
    {
        private int col;
        public ListViewItemComparer()
        {
            col = 0;
        }
        public ListViewItemComparer(int column)
        {
            col = column;
        }
        public int Compare(object x, object y)
        {
            return String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
        }
    }
}

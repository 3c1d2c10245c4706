using System;
using System.Collections;

using System.Windows.Forms;

namespace Raltato
{
    class TemplateComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            // Orders templates by their Order as numbers, so "9" sorts before "10"; any other
            // Order text, such as the one a template without an order gets, sorts as text.
            int a, b;
            if (int.TryParse(((clsTemplate)x).Order, out a) && int.TryParse(((clsTemplate)y).Order, out b))
            {
                return a.CompareTo(b);
            }
            return String.Compare(((clsTemplate)x).Order, ((clsTemplate)y).Order);
        }
    } //end class TemplateComparer

} //end namespace

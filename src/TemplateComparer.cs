using System;
using System.Collections;

using System.Windows.Forms;

namespace Raltato
{
    class TemplateComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            // Orders templates by their Order text as strings, so "10" sorts before "9".
            return String.Compare(((clsTemplate)x).Order, ((clsTemplate)y).Order);
        }
    } //end class TemplateComparer

} //end namespace

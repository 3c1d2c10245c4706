/*
 * Holds one SVG element's id, XML node and size; Equals treats nodes whose ids match ignoring case
 * as equal, otherwise falls back to reference equality.
 */
using System;
using System.Xml;

namespace Raltato
{
    public class clsSvgNode
    {
        public string Id;
        public XmlNode Xml;

        public float Width;
        public float Height;

        public override bool Equals(object obj)
        {
            if (obj is clsSvgNode && ((clsSvgNode)obj).Id.ToLower() == this.Id.ToLower()) { return true; }
            return base.Equals(obj);
        } //end bool
    } //end class clsSvgNode
}

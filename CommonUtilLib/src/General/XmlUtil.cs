/*
 * Creates the named element from doc, sets its text and appends it under parent, which must belong
 * to doc; returns the new element.
 */
using System.Xml;

namespace PRIRALIA.CommonUtilLib.General
{
    public static class XmlUtil
    {
        /// <summary>
        /// 在parent下添加名为name、文本为value的子节点
        /// </summary>
        public static XmlElement AppendNode(XmlDocument doc, XmlNode parent, string name, string value)
        {
            XmlElement node = doc.CreateElement(name);
            node.InnerText = value;
            parent.AppendChild(node);
            return node;
        }
    }
}

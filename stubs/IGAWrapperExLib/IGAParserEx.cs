// Stand-in for IGAWrapperExLib (the COM IGA writer: IIGAParserEx / IGAParserExClass) that the
// Inventor add-in uses to turn its part XML into an .iga file. The real .iga format is not
// available here, so SaveIGA writes a plain text form of its own:
//   IGA 1
//   PART <name> UNIT <1 mm | 2 inch>
//   LINE <id> <sx> <sy> <ex> <ey>
//   ARC <id> <sx> <sy> <ex> <ey> <cx> <cy> <cw 0|1>
//   NURBS <id> <order> <count> <knot...> ; <x> <y> <w> ...
//   POINT <id> <x> <y>
//   BEND <id> <sx> <sy> <ex> <ey> <angle> <inner radius> <extension> <order> <direction>
//   HIT <x> <y> <angle> <tool name>
//   END
// one line per element of the XML, in document order.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace IGAWrapperExLib
{
    [Guid("5D5C9D2E-3B8A-4E44-9B60-2B2A8E0D6F11")]
    public interface IIGAParserEx
    {
        void SaveIGA(string fileName, string xml);
    }

    [Guid("0F3E8B9A-7C61-4B0D-A1E2-9A4D2C6B7E21")]
    public class IGAParserExClass : IIGAParserEx
    {
        public void SaveIGA(string fileName, string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);

            StringBuilder text = new StringBuilder();
            text.AppendLine("IGA 1");
            foreach (XmlElement part in doc.DocumentElement.SelectNodes("sqar"))
            {
                foreach (XmlNode child in part.ChildNodes)
                {
                    XmlElement elem = child as XmlElement;
                    if (elem == null)
                        continue;
                    switch (elem.Name)
                    {
                        case "sqad":
                            text.AppendLine("PART " + Text(elem, "ptnm") + " UNIT " + Text(elem, "unit"));
                            break;
                        case "obj":
                            text.AppendLine(WriteObject(elem));
                            break;
                        case "bdln":
                            text.AppendLine(Join("BEND", Text(elem, "id"), Pt(elem, "sta"), Pt(elem, "end"),
                                Text(elem, "ang"), Text(elem, "ir"), Text(elem, "ext"), Text(elem, "rcnt"), Text(elem, "mdir")));
                            break;
                        case "hole":
                            XmlElement tkse = (XmlElement)elem.SelectSingleNode("tkse");
                            text.AppendLine(Join("HIT", Pt(tkse, "pos"), Text(tkse, "ang"), Text(tkse, "name")));
                            break;
                    }
                }
            }
            text.AppendLine("END");
            File.WriteAllText(fileName, text.ToString());
        }

        private static string WriteObject(XmlElement obj)
        {
            string id = Text(obj, "id");
            switch (Text(obj, "ytype"))
            {
                case "1":
                    XmlElement line = (XmlElement)obj.SelectSingleNode("line");
                    return Join("LINE", id, Pt(line, "sta"), Pt(line, "end"));
                case "2":
                    XmlElement arc = (XmlElement)obj.SelectSingleNode("arc");
                    return Join("ARC", id, Pt(arc, "sta"), Pt(arc, "end"), Pt(arc, "cen"), Text(arc, "scw"));
                case "3":
                    XmlElement curve = (XmlElement)obj.SelectSingleNode("frcv");
                    List<string> parts = new List<string>();
                    parts.Add("NURBS");
                    parts.Add(id);
                    parts.Add(Text(curve, "ord"));
                    parts.Add(Text(curve, "cnum"));
                    foreach (XmlNode knot in curve.SelectNodes("knot"))
                        parts.Add(knot.InnerText);
                    parts.Add(";");
                    foreach (XmlNode pole in curve.SelectNodes("ctlp/wpos"))
                        parts.Add(Text((XmlElement)pole, "x") + " " + Text((XmlElement)pole, "y") + " " + Text((XmlElement)pole, "w"));
                    return string.Join(" ", parts.ToArray());
                case "4":
                    return Join("POINT", id, Pt(obj, "Point"));
            }
            throw new ArgumentException("Unknown object type " + Text(obj, "ytype") + " in the part XML.");
        }

        private static string Text(XmlElement parent, string name)
        {
            XmlNode node = parent.SelectSingleNode(name);
            if (node == null)
                throw new ArgumentException("The part XML lacks <" + name + "> under <" + parent.Name + ">.");
            return node.InnerText;
        }

        private static string Pt(XmlElement parent, string name)
        {
            XmlElement point = (XmlElement)parent.SelectSingleNode(name);
            if (point == null)
                throw new ArgumentException("The part XML lacks <" + name + "> under <" + parent.Name + ">.");
            return Text(point, "x") + " " + Text(point, "y");
        }

        private static string Join(params string[] parts)
        {
            return string.Join(" ", parts);
        }
    }
}

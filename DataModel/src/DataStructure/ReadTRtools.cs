/*
 * Builds the outline of an isosceles triangle as shape XML. The constructor places the apex at the
 * top middle and the two base corners at the bottom of an X by Y box centred on the origin.
 * AppendToolShap then writes the three sides as line edges. Nothing is read from a file; the shape
 * depends only on the width and height given to the constructor.
 */
using System;
using System.Xml;

namespace PRIRALIA.DataModel.DataStructure
{
    class ReadTRtools
    {
        private Double pA1;
        private Double pA2;
        private Double pB1;
        private Double pB2;
        private Double pC1;
        private Double pC2;
        private Double X;
        private Double Y;


        /// <summary>
        /// Corner A is (pA1, pA2), B is (pB1, pB2) and C is (pC1, pC2). With X 10 and Y 8 they are
        /// (0, 4), (−5, −4) and (5, −4), so the triangle spans the box from −5 to 5 and −4 to 4.
        /// </summary>
        public ReadTRtools(Double x, Double y)
        {
            X = x;
            Y = y;
            pA1 = 0;
            pA2 = 0.5 * Y;
            pB1 = -0.5 * X;
            pB2 = -0.5 * Y;
            pC1 = 0.5 * X;
            pC2 = -0.5 * Y;
        }


       /// <summary>
       /// Each call builds a new, separate document and returns the Shape element as XML text; the
       /// element is serialised without being attached to the document. The edges run A to B, A to
       /// C and B to C, and each coordinate is printed with 14 decimals, so 4 appears as
       /// 4.00000000000000.
       /// </summary>
       public string AppendToolShap()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement shape = doc.CreateElement("Shape");
            shape.SetAttribute("ToolFileName", "");
            shape.SetAttribute("PunchX", "0.0");
            shape.SetAttribute("PunchY", "0.0");

            // These flags and the zero bounds are fixed text and do not follow X and Y.
            shape.SetAttribute("Outer", "True");
            shape.SetAttribute("Inner", "True");
            shape.SetAttribute("Acute", "True");
            shape.SetAttribute("MinX", "0");
            shape.SetAttribute("MaxX", "0");
            shape.SetAttribute("MinY", "0");
            shape.SetAttribute("MaxY", "0");
            shape.SetAttribute("MultiPath", "False");

            XmlElement everyEdge = doc.CreateElement("EveryEdge");
            everyEdge.SetAttribute("EdgeID", "0");
            everyEdge.SetAttribute("EdgeType", "Line");
            shape.AppendChild(everyEdge);

            XmlElement line = doc.CreateElement("Line");
            everyEdge.AppendChild(line);

            XmlElement start = doc.CreateElement("Start");
            start.SetAttribute("X", pA1.ToString("F14"));
            start.SetAttribute("Y", pA2.ToString("F14"));
            line.AppendChild(start);

            XmlElement end = doc.CreateElement("End");
            end.SetAttribute("X", pB1.ToString("F14"));
            end.SetAttribute("Y", pB2.ToString("F14"));
            line.AppendChild(end);

            everyEdge = doc.CreateElement("EveryEdge");
            everyEdge.SetAttribute("EdgeID", "1");
            everyEdge.SetAttribute("EdgeType", "Line");
            shape.AppendChild(everyEdge);

            line = doc.CreateElement("Line");
            everyEdge.AppendChild(line);

            start = doc.CreateElement("Start");
            start.SetAttribute("X", pA1.ToString("F14"));
            start.SetAttribute("Y", pA2.ToString("F14"));
            line.AppendChild(start);

            end = doc.CreateElement("End");
            end.SetAttribute("X", pC1.ToString("F14"));
            end.SetAttribute("Y", pC2.ToString("F14"));
            line.AppendChild(end);

            everyEdge = doc.CreateElement("EveryEdge");
            everyEdge.SetAttribute("EdgeID", "2");
            everyEdge.SetAttribute("EdgeType", "Line");
            shape.AppendChild(everyEdge);

            line = doc.CreateElement("Line");
            everyEdge.AppendChild(line);

            start = doc.CreateElement("Start");
            start.SetAttribute("X", pB1.ToString("F14"));
            start.SetAttribute("Y", pB2.ToString("F14"));
            line.AppendChild(start);

            end = doc.CreateElement("End");
            end.SetAttribute("X", pC1.ToString("F14"));
            end.SetAttribute("Y", pC2.ToString("F14"));
            line.AppendChild(end);

            return shape.OuterXml;
        }

      
    }
}

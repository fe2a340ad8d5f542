// Stands in for TRANSFADDINLib, the Fenvilin translator that runs inside SolidWorks (COM class
// TransClass). It takes the active part of the running SolidWorks (here the stand-in,
// SolidWorksStandIn.SwApp.Running) and writes it as Fenvilin PRT, IGA and BMF files in a plain
// text form of the stand-in's own, lengths in millimetres:
//   <FORMAT> stand-in                  first line: PRT, IGA or BMF
//   part <name>
//   size <flat width> <flat height>
//   thickness <t>
//   tool <feature> <SP tool name> <x> <y>     one line per feature with an assigned SP tool
// GetPartInfo_CALLBACK reports the part's name, flat size and thickness.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using SolidWorks.Interop.sldworks;
using SolidWorksStandIn;
using Attribute = SolidWorks.Interop.sldworks.Attribute;

namespace TRANSFADDINLib
{
    public class TransClass
    {
        public void SaveAsPRT_CALLBACK(string fileName) { Write(fileName, "PRT"); }
        public void SaveAsIGA_CALLBACK(string fileName) { Write(fileName, "IGA"); }
        public void SaveAsBMF_CALLBACK(string fileName) { Write(fileName, "BMF"); }

        public void GetPartInfo_CALLBACK(ref string partName, ref double xSize, ref double ySize, ref double thickness)
        {
            SwPartDoc part = ActivePart();
            partName = Path.GetFileNameWithoutExtension(part.GetTitle());
            xSize = part.Width * 1000;
            ySize = part.Height * 1000;
            thickness = part.Thickness * 1000;
        }

        private static SwPartDoc ActivePart()
        {
            if (SwApp.Running == null) throw new InvalidOperationException("SolidWorks is not running");
            SwPartDoc part = SwApp.Running.ActiveDoc as SwPartDoc;
            if (part == null) throw new InvalidOperationException("The active document is not a part");
            return part;
        }

        private static string Mm(double metres)
        {
            return (metres * 1000).ToString("0.###", CultureInfo.InvariantCulture);
        }

        private static void Write(string fileName, string format)
        {
            SwPartDoc part = ActivePart();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(format + " stand-in");
            sb.AppendLine("part " + Path.GetFileNameWithoutExtension(part.GetTitle()));
            sb.AppendLine("size " + Mm(part.Width) + " " + Mm(part.Height));
            sb.AppendLine("thickness " + Mm(part.Thickness));
            for (IFeature feat = part.FirstFeature() as IFeature; feat != null; feat = feat.GetNextFeature() as IFeature)
            {
                string tool = null;
                double[] pos = { 0, 0 };
                for (Feature sub = feat.GetFirstSubFeature() as Feature; sub != null; sub = sub.GetNextSubFeature() as Feature)
                {
                    Attribute attr = sub.GetSpecificFeature2() as Attribute;
                    Parameter name = attr == null ? null : attr.GetParameter("SPToolName") as Parameter;
                    if (name != null && name.GetStringValue().Length > 0) tool = name.GetStringValue();
                    ISketch sketch = sub.GetSpecificFeature2() as ISketch;
                    Array points = sketch == null ? null : sketch.GetSketchPoints2() as Array;
                    if (points != null && points.Length > 0)
                    {
                        SketchPoint p = (SketchPoint)points.GetValue(0);
                        pos = new[] { p.X, p.Y };
                    }
                }
                if (tool != null)
                    sb.AppendLine("tool " + feat.Name + " " + tool + " " + Mm(pos[0]) + " " + Mm(pos[1]));
            }
            File.WriteAllText(fileName, sb.ToString());
        }
    }
}

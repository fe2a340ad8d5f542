// Stands in for the SolidWorks part file: a plain text form of the stand-in's own, one item a
// line, lengths in millimetres, '#' starts a comment:
//   sheet <width> <height> <thickness>                  the flat sheet (Sheet-Metal1, Base-Flange1)
//   hole <name> <x> <y> <diameter>                      a Hole Wizard hole (HoleWzd)
//   form <name> <x> <y> <length> <width> <height>       a forming tool instance (FormToolInstance)
//   flatpattern <name> suppressed|unsuppressed          the flat pattern (suppressed = folded)
// A forming tool in the design library (*.sldftp) has one line: size <length> <width> <height>.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidWorksStandIn
{
    internal class FormingTool
    {
        public string Name;
        public double Length = 30, Width = 8, Height = 3;

        public static FormingTool Read(string path)
        {
            FormingTool t = new FormingTool { Name = Path.GetFileNameWithoutExtension(path) };
            foreach (string[] w in PartFile.Lines(path))
                if (w[0] == "size")
                {
                    t.Length = PartFile.Num(w[1]); t.Width = PartFile.Num(w[2]); t.Height = PartFile.Num(w[3]);
                }
            return t;
        }
    }

    internal static class PartFile
    {
        internal static double Num(string s) { return double.Parse(s, CultureInfo.InvariantCulture); }

        internal static System.Collections.Generic.IEnumerable<string[]> Lines(string path)
        {
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Split('#')[0].Trim();
                if (line.Length > 0) yield return line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>
        /// Unlike a SolidWorks part document, which stores its features and geometry itself, the
        /// part is rebuilt from these lines in file order, so the sheet line must come before any
        /// hole or form: AddHole and AddForm read part.Thickness, part.TopFace and part.BottomFace,
        /// which only AddSheet sets.
        /// </summary>
        public static void Read(SwPartDoc part, string path)
        {
            foreach (string[] w in Lines(path))
            {
                switch (w[0])
                {
                    case "sheet":
                        AddSheet(part, Num(w[1]) / 1000, Num(w[2]) / 1000, Num(w[3]) / 1000);
                        break;
                    case "hole":
                        AddHole(part, w[1], Num(w[2]) / 1000, Num(w[3]) / 1000, Num(w[4]) / 1000);
                        break;
                    case "form":
                        AddForm(part, w[1], Num(w[2]) / 1000, Num(w[3]) / 1000, Num(w[4]) / 1000, Num(w[5]) / 1000, Num(w[6]) / 1000);
                        break;
                    case "flatpattern":
                        // Suppression comes only from the line: the word suppressed gives true,
                        // and a missing or other word leaves the flat pattern unsuppressed.
                        part.Features.Add(new SwFeature(part, w[1], "FlatPattern") { Suppressed = w.Length > 2 && w[2] == "suppressed" });
                        break;
                    default:
                        throw new InvalidDataException(path + ": unknown item " + w[0]);
                }
            }
        }

        private static SwSketch NewSketch(SwPartDoc part, SwFeature owner, double z, SwFace reference)
        {
            SwSketch sketch = new SwSketch { Z0 = z, Reference = reference, ReferenceType = (int)swSelectType_e.swSelFACES };
            SwFeature f = new SwFeature(part, "Sketch" + (++part.SketchCounter), "ProfileFeature") { Owner = owner, Specific = sketch };
            owner.SubFeatures.Add(f);
            return sketch;
        }

        // New features go above the flat pattern, as in SolidWorks.
        private static void AddFeature(SwPartDoc part, SwFeature f)
        {
            int i = part.Features.FindIndex(x => x.TypeName == "FlatPattern");
            part.Features.Insert(i < 0 ? part.Features.Count : i, f);
        }

        private static void AddSheet(SwPartDoc part, double w, double h, double t)
        {
            part.Width = w; part.Height = h; part.Thickness = t;
            part.Features.Add(new SwFeature(part, "Sheet-Metal1", "SheetMetal") { Specific = new SwSheetMetalFeatureData { Thickness = t } });
            SwFeature flange = new SwFeature(part, "Base-Flange1", "SMBaseFlange");
            part.Features.Add(flange);
            SwSketch sketch = NewSketch(part, flange, 0, null);
            sketch.ReferenceType = (int)swSelectType_e.swSelDATUMPLANES;

            // The sheet is one flat box with corner (0,0) at the origin, bottom at z = 0 and top
            // at z = thickness, in metres as the SolidWorks API uses; for example sheet 200 100 2
            // gives w = 0.2, h = 0.1 and a top face at z = 0.002.
            SwFace top = SwFace.Plane(flange, "top", new[] { 0, 0, t }, new[] { w, h, t }, new double[] { 0, 0, 1 });
            SwFace bottom = SwFace.Plane(flange, "bottom", new double[] { 0, 0, 0 }, new[] { w, h, 0 }, new double[] { 0, 0, -1 });
            SwFace[] sides = {
                SwFace.Plane(flange, "side y=0", new double[] { 0, 0, 0 }, new[] { w, 0, t }, new double[] { 0, -1, 0 }),
                SwFace.Plane(flange, "side x=w", new[] { w, 0, 0 }, new[] { w, h, t }, new double[] { 1, 0, 0 }),
                SwFace.Plane(flange, "side y=h", new[] { 0, h, 0 }, new[] { w, h, t }, new double[] { 0, 1, 0 }),
                SwFace.Plane(flange, "side x=0", new double[] { 0, 0, 0 }, new[] { 0, h, t }, new double[] { -1, 0, 0 }) };
            flange.Faces.Add(top); flange.Faces.Add(bottom); flange.Faces.AddRange(sides);
            double[][] c = { new double[] { 0, 0 }, new[] { w, 0 }, new[] { w, h }, new[] { 0, h } };
            SwLoop topLoop = new SwLoop { Outer = true }, bottomLoop = new SwLoop { Outer = true };
            for (int i = 0; i < 4; i++)
            {
                double[] a = c[i], b = c[(i + 1) % 4];
                topLoop.Edges.Add(SwEdge.Line("top edge " + (i + 1), new[] { a[0], a[1], t }, new[] { b[0], b[1], t }, top, sides[i]));
                bottomLoop.Edges.Add(SwEdge.Line("bottom edge " + (i + 1), new[] { a[0], a[1], 0 }, new[] { b[0], b[1], 0 }, bottom, sides[i]));
                SwEdge.Line("corner edge " + (i + 1), new[] { b[0], b[1], 0 }, new[] { b[0], b[1], t }, sides[i], sides[(i + 1) % 4]);
                sketch.Lines.Add(new[] { 1, a[0], a[1], 0, b[0], b[1], 0 });
            }
            top.Loops.Add(topLoop); bottom.Loops.Add(bottomLoop);
            part.TopFace = top; part.BottomFace = bottom;
        }

        public static SwFeature AddHole(SwPartDoc part, string name, double x, double y, double d)
        {
            double t = part.Thickness, r = d / 2;
            SwFeature hole = new SwFeature(part, name, "HoleWzd");
            SwSketch sketch = NewSketch(part, hole, t, part.TopFace);
            sketch.Points.Add(new SwSketchPoint { Sketch = sketch, Doc = part, X = x, Y = y });
            SwFace wall = SwFace.CylinderWall(hole, "wall", x, y, r, 0, t);
            hole.Faces.Add(wall);
            SwEdge upper = SwEdge.Round("upper edge", x, y, t, r, wall, part.TopFace);
            SwEdge lower = SwEdge.Round("lower edge", x, y, 0, r, wall, part.BottomFace);
            part.TopFace.Loops.Add(new SwLoop { Edges = { upper } });
            part.BottomFace.Loops.Add(new SwLoop { Edges = { lower } });
            wall.Loops.Add(new SwLoop { Outer = true, Edges = { upper } });
            wall.Loops.Add(new SwLoop { Edges = { lower } });
            AddFeature(part, hole);
            return hole;
        }

        /// <summary>A raised rectangular form: a top face and four walls standing on the sheet's top face.</summary>
        public static SwFeature AddForm(SwPartDoc part, string name, double x, double y, double length, double width, double height)
        {
            double t = part.Thickness, x0 = x - length / 2, x1 = x + length / 2, y0 = y - width / 2, y1 = y + width / 2, zt = t + height;
            SwFeature form = new SwFeature(part, name, "FormToolInstance");
            SwSketch sketch = NewSketch(part, form, t, part.TopFace);
            sketch.Points.Add(new SwSketchPoint { Sketch = sketch, Doc = part, X = x, Y = y });
            // The placement sketch's construction lines (type 6): the tool's length and width axes, both
            // from the insertion point; the add-in takes the start of the second as the punch point.
            sketch.Lines.Add(new[] { 6, x, y, 0, x1, y, 0 });
            sketch.Lines.Add(new[] { 6, x, y, 0, x, y1, 0 });
            SwFace top = SwFace.Plane(form, "top", new[] { x0, y0, zt }, new[] { x1, y1, zt }, new double[] { 0, 0, 1 });
            SwFace[] walls = {
                SwFace.Plane(form, "wall y-", new[] { x0, y0, t }, new[] { x1, y0, zt }, new double[] { 0, -1, 0 }),
                SwFace.Plane(form, "wall x+", new[] { x1, y0, t }, new[] { x1, y1, zt }, new double[] { 1, 0, 0 }),
                SwFace.Plane(form, "wall y+", new[] { x0, y1, t }, new[] { x1, y1, zt }, new double[] { 0, 1, 0 }),
                SwFace.Plane(form, "wall x-", new[] { x0, y0, t }, new[] { x0, y1, zt }, new double[] { -1, 0, 0 }) };
            form.Faces.Add(top); form.Faces.AddRange(walls);
            double[][] c = { new[] { x0, y0 }, new[] { x1, y0 }, new[] { x1, y1 }, new[] { x0, y1 } };
            SwLoop baseLoop = new SwLoop(), topLoop = new SwLoop { Outer = true };
            for (int i = 0; i < 4; i++)
            {
                double[] a = c[i], b = c[(i + 1) % 4];
                SwEdge foot = SwEdge.Line("foot edge " + (i + 1), new[] { a[0], a[1], t }, new[] { b[0], b[1], t }, walls[i], part.TopFace);
                SwEdge rim = SwEdge.Line("rim edge " + (i + 1), new[] { a[0], a[1], zt }, new[] { b[0], b[1], zt }, top, walls[i]);
                baseLoop.Edges.Add(foot);
                topLoop.Edges.Add(rim);
                walls[i].Loops.Add(new SwLoop { Outer = true, Edges = { foot, rim } });
            }
            part.TopFace.Loops.Add(baseLoop);
            top.Loops.Add(topLoop);
            AddFeature(part, form);
            return form;
        }
    }
}

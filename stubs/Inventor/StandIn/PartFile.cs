// Stands in for Autodesk Inventor's part files: reads the stand-in's own plain sheet-metal part form
// and builds the folded model and its flat pattern in memory.
//
// Form (one entry a line, lengths in mm, angles in degrees, '#' starts a comment):
//   thickness T
//   line X1 Y1 X2 Y2                 outline segment of the flat sheet (top face at z = 0)
//   arc CX CY R START SWEEP          outline arc (counter-clockwise from START)
//   bend NAME X1 Y1 X2 Y2 ANGLE INNER_RADIUS K_FACTOR up|down
//                                    bend line in the flat; the side left of X1Y1->X2Y2 is folded
//   hole NAME RADIUS X Y [X Y ...]   a hole feature, one hole at each centre (flat coordinates)
//   punch NAME RADIUS ANGLE up|down X Y [X Y ...]
//                                    a round punch-tool feature at each centre, turned by ANGLE
// The folded model turns each bend's side of the sheet about the bend line (sharp bend).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Inventor;

namespace InventorStandIn
{
    public static class PartFile
    {
        class Bend { public string Name; public double X1, Y1, X2, Y2, Angle, Radius, K; public bool Up; public SFeature Feature; public SMatrix Fold; }

        public static SPartDefinition Read(string fileName)
        {
            const double mm = 0.1; // Inventor's internal unit is the centimetre
            List<string[]> lines = new List<string[]>();
            foreach (string raw in File.ReadAllLines(fileName))
            {
                string line = raw.Split('#')[0].Trim();
                if (line.Length > 0) lines.Add(line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
            }
            Func<string, double> num = s => double.Parse(s, CultureInfo.InvariantCulture);
            double t = 0.1;
            foreach (string[] l in lines) if (l[0] == "thickness") t = num(l[1]) * mm;

            SPartDefinition def = new SPartDefinition(t);
            def.Unfolded = true; // the file holds the flat pattern of the part
            SFlatPattern flat = def.Flat;
            SFeature baseFeature = new SFeature(def, "Face1", ObjectTypeEnum.kFaceFeatureObject);
            def.FeatureList.List.Add(baseFeature);

            flat.Top = new SFace(baseFeature, new SPlane(new SPoint(0, 0, 0), new SVector(0, 0, 1)), SurfaceTypeEnum.kPlaneSurface);
            flat.Bottom = new SFace(baseFeature, new SPlane(new SPoint(0, 0, -t), new SVector(0, 0, -1)), SurfaceTypeEnum.kPlaneSurface);
            List<SEdge> topOutline = new List<SEdge>(), bottomOutline = new List<SEdge>();
            List<Bend> bends = new List<Bend>();
            foreach (string[] l in lines)
            {
                if (l[0] == "line")
                {
                    topOutline.Add(new SEdge(new SLineSegment(new SPoint(num(l[1]) * mm, num(l[2]) * mm, 0), new SPoint(num(l[3]) * mm, num(l[4]) * mm, 0))));
                    bottomOutline.Add(new SEdge(new SLineSegment(new SPoint(num(l[1]) * mm, num(l[2]) * mm, -t), new SPoint(num(l[3]) * mm, num(l[4]) * mm, -t))));
                }
                else if (l[0] == "arc")
                {
                    double r = num(l[3]) * mm, a0 = num(l[4]) * Math.PI / 180, sw = num(l[5]) * Math.PI / 180;
                    topOutline.Add(new SEdge(new SArc(new SPoint(num(l[1]) * mm, num(l[2]) * mm, 0), r, a0, sw, true)));
                    bottomOutline.Add(new SEdge(new SArc(new SPoint(num(l[1]) * mm, num(l[2]) * mm, -t), r, a0, sw, true)));
                }
                else if (l[0] == "bend")
                {
                    Bend b = new Bend
                    {
                        Name = l[1], X1 = num(l[2]) * mm, Y1 = num(l[3]) * mm, X2 = num(l[4]) * mm, Y2 = num(l[5]) * mm,
                        Angle = num(l[6]) * Math.PI / 180, Radius = num(l[7]) * mm, K = num(l[8]), Up = l[9] == "up"
                    };
                    b.Feature = new SFeature(def, b.Name, ObjectTypeEnum.kFlangeFeatureObject);
                    def.FeatureList.List.Add(b.Feature);
                    b.Fold = new SMatrix();
                    b.Fold.SetToRotation(b.Up ? b.Angle : -b.Angle, new SVector(b.X2 - b.X1, b.Y2 - b.Y1, 0), new SPoint(b.X1, b.Y1, 0));
                    bends.Add(b);
                    for (int side = 0; side < 2; side++)
                    {
                        double z = side == 0 ? 0 : -t;
                        SEdge edge = new SEdge(new SLineSegment(new SPoint(b.X1, b.Y1, z), new SPoint(b.X2, b.Y2, z)));
                        edge.FaceList.Add(side == 0 ? flat.Top : flat.Bottom);
                        flat.Bends.List.Add(new SFlatBendResult
                        {
                            Angle = b.Angle, Edge = edge, InnerRadius = b.Radius, IsDirectionUp = b.Up,
                            IsOnBottomFace = side == 1, kFactor = b.K, Order = bends.Count
                        });
                    }
                }
            }
            flat.Top.AddLoop(true, topOutline.ToArray());
            flat.Bottom.AddLoop(true, bottomOutline.ToArray());

            // Folded plate faces: the base region and one region per bend.
            Func<double, double, Bend> regionOf = (x, y) =>
                bends.Find(b => (b.X2 - b.X1) * (y - b.Y1) - (b.Y2 - b.Y1) * (x - b.X1) > 1e-9);
            Dictionary<object, SFace[]> plates = new Dictionary<object, SFace[]>();
            Func<Bend, SFace[]> platesOf = b =>
            {
                object key = (object)b ?? baseFeature;
                SFace[] faces;
                if (!plates.TryGetValue(key, out faces))
                {
                    SMatrix m = b == null ? new SMatrix() : b.Fold;
                    PartFeature owner = b == null ? (PartFeature)baseFeature : b.Feature;
                    faces = new[]
                    {
                        new SFace(owner, new SPlane(Apply(m, 0, 0, 0), Dir(m, 0, 0, 1)), SurfaceTypeEnum.kPlaneSurface),
                        new SFace(owner, new SPlane(Apply(m, 0, 0, -t), Dir(m, 0, 0, -1)), SurfaceTypeEnum.kPlaneSurface)
                    };
                    faces[0].AddLoop(true);
                    faces[1].AddLoop(true);
                    plates[key] = faces;
                    flat.EntityMap[faces[0]] = flat.Top;
                    flat.EntityMap[faces[1]] = flat.Bottom;
                    if (b != null) b.Feature.FaceList.AddRange(faces);
                    else baseFeature.FaceList.AddRange(faces);
                }
                return faces;
            };
            platesOf(null);
            foreach (Bend b in bends) platesOf(b);

            int sketchNo = 0;
            foreach (string[] l in lines)
            {
                bool hole = l[0] == "hole";
                if (!hole && l[0] != "punch") continue;
                int first = hole ? 3 : 5;
                double radius = num(l[2]) * mm;
                double cx0 = num(l[first]) * mm, cy0 = num(l[first + 1]) * mm;
                Bend region = regionOf(cx0, cy0);
                SMatrix fold = region == null ? new SMatrix() : region.Fold;
                SFace[] plate = platesOf(region);
                SSketch sketch = new SSketch(def.SketchList, "Sketch" + (++sketchNo), fold.Copy());
                def.SketchList.List.Add(sketch);
                SObjectCollection centers = new SObjectCollection();
                SFeature feature;
                if (hole)
                {
                    SHoleFeature h = new SHoleFeature(def, l[1]) { HoleCenterPoints = centers, Radius = radius };
                    feature = h;
                }
                else
                {
                    SPunchFeature p = new SPunchFeature(def, l[1], num(l[3]) * Math.PI / 180) { PunchCenterPoints = centers, Radius = radius, DirectionUp = l[4] == "up" };
                    feature = p;
                }
                def.FeatureList.List.Add(feature);
                List<Action> undo = new List<Action>();
                for (int i = first; i + 1 < l.Length; i += 2)
                {
                    double cx = num(l[i]) * mm, cy = num(l[i + 1]) * mm;
                    centers.Add(sketch.AddPoint(cx, cy));
                    if (hole) AddHole(def, feature, plate, fold, cx, cy, radius, t, undo);
                    else AddPunch(def, (SPunchFeature)feature, plate, fold, cx, cy, radius, flat.Punches.Count + 1, undo);
                }
                def.Removers[feature] = () => { foreach (Action a in undo) a(); def.SketchList.List.Remove(sketch); };
            }
            return def;
        }

        static void AddHole(SPartDefinition def, SFeature feature, SFace[] plate, SMatrix fold, double cx, double cy, double r, double t, List<Action> undo)
        {
            SFlatPattern flat = def.Flat;
            SVector n = Dir(fold, 0, 0, 1);
            SEdge top = new SEdge(new SCircle(Apply(fold, cx, cy, 0), n, r));
            SEdge bottom = new SEdge(new SCircle(Apply(fold, cx, cy, -t), n, r));
            // The hole wall is made with no surface geometry, only a cylinder type and an area,
            // whereas a cylindrical face in Inventor carries its cylinder geometry.
            SFace face = new SFace(feature, null, SurfaceTypeEnum.kCylinderSurface) { AreaValue = 2 * Math.PI * r * t };
            SEdge topF = new SEdge(new SCircle(new SPoint(cx, cy, 0), new SVector(0, 0, 1), r));
            SEdge bottomF = new SEdge(new SCircle(new SPoint(cx, cy, -t), new SVector(0, 0, 1), r));
            SFace faceF = new SFace(feature, null, SurfaceTypeEnum.kCylinderSurface) { AreaValue = face.AreaValue };
            SEdgeLoop[] loops = { plate[0].AddLoop(false, top), plate[1].AddLoop(false, bottom), flat.Top.AddLoop(false, topF), flat.Bottom.AddLoop(false, bottomF) };
            face.AddLoop(false, top); face.AddLoop(false, bottom);
            faceF.AddLoop(false, topF); faceF.AddLoop(false, bottomF);
            feature.FaceList.Add(face);
            flat.EntityMap[face] = faceF; flat.EntityMap[top] = topF; flat.EntityMap[bottom] = bottomF;
            undo.Add(() =>
            {
                plate[0].Loops.Remove(loops[0]); plate[1].Loops.Remove(loops[1]);
                flat.Top.Loops.Remove(loops[2]); flat.Bottom.Loops.Remove(loops[3]);
                flat.EntityMap.Remove(face); flat.EntityMap.Remove(top); flat.EntityMap.Remove(bottom);
            });
        }

        static void AddPunch(SPartDefinition def, SPunchFeature feature, SFace[] plate, SMatrix fold, double cx, double cy, double r, int no, List<Action> undo)
        {
            SFlatPattern flat = def.Flat;
            SVector n = Dir(fold, 0, 0, 1);
            SEdge rim = new SEdge(new SCircle(Apply(fold, cx, cy, 0), n, r));
            // A punch here leaves only a flat disc in the top plate and its flat counterpart, with
            // no formed or cut walls, unlike an Inventor punch-tool feature, which places the
            // tool's own shape in the sheet.
            SFace face = new SFace(feature, new SPlane(Apply(fold, cx, cy, 0), n), SurfaceTypeEnum.kPlaneSurface) { AreaValue = Math.PI * r * r };
            SEdge rimF = new SEdge(new SCircle(new SPoint(cx, cy, 0), new SVector(0, 0, 1), r));
            SFace faceF = new SFace(feature, new SPlane(new SPoint(cx, cy, 0), new SVector(0, 0, 1)), SurfaceTypeEnum.kPlaneSurface) { AreaValue = face.AreaValue };
            SEdgeLoop[] loops = { plate[0].AddLoop(false, rim), flat.Top.AddLoop(false, rimF) };
            face.AddLoop(true, rim);
            faceF.AddLoop(true, rimF);
            feature.FaceList.Add(face);
            flat.EntityMap[face] = faceF; flat.EntityMap[rim] = rimF;
            SFlatPunchResult result = new SFlatPunchResult
            {
                InternalName = feature.Name + ":" + no, IsDirectionUp = feature.DirectionUp, Position = new SPoint(cx, cy, 0),
                Angle = Convert.ToDouble(feature.Angle.Value), FoldedPosition = Apply(fold, cx, cy, 0)
            };
            result.FaceList.Add(faceF);
            flat.Punches.List.Add(result);
            undo.Add(() =>
            {
                plate[0].Loops.Remove(loops[0]); flat.Top.Loops.Remove(loops[1]);
                flat.EntityMap.Remove(face); flat.EntityMap.Remove(rim);
                flat.Punches.List.Remove(result);
            });
        }

        static SPoint Apply(SMatrix m, double x, double y, double z) { double[] p = m.Apply(x, y, z, 1); return new SPoint(p[0], p[1], p[2]); }
        static SVector Dir(SMatrix m, double x, double y, double z) { double[] p = m.Apply(x, y, z, 0); return SVector.Unit(p[0], p[1], p[2]); }
    }
}

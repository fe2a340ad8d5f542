// Stand-in for FabriWIN's dt_IgatoBmf.exe, which the Inventor add-in runs to turn an .iga file into
// a bend-model .bmf with a 2D and a 3D picture. The real formats are not available here; this
// program writes a plain text .bmf of its own from the plain .iga that the IGAWrapperExLib
// stand-in writes:
//   BMF <version>
//   UNIT <inch|mm>
//   THICKNESS <t>
//   <the entity lines of the .iga: LINE, ARC, NURBS, POINT, BEND, HIT>
//   END
// and draws the LINE, ARC and BEND entities of the .iga into the two pictures (.bmp): the 2D
// picture from above, the 3D one in a slanted view.
// Arguments: one string of '*'-separated fields:
//   *iga*thickness*picture2D*picture3D*bmf*0*0*0*R*G*B*R*G*B*width*height*1*
// (fields 6-8 are unused here, R G B the background colours, width and height the pictures' size).
// The unit and BMF version are read where the add-in leaves them: HKLM\SOFTWARE\ASISNetwork\CAD
// CAD_UNIT (1 inch, else mm; without it the .iga's unit) and HKLM\SOFTWARE\ASISNetwork\Common\SystemInformation BMFVer.
// Known host difference: Mono reads a started program's argument string with shell rules, which
// drop the backslashes of the Windows paths the add-in passes ("/tmp\a\b.iga" arrives as
// "/tmpab.iga"); such a path is found again by matching it against the folders that exist.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace IgaToBmf
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                string[] fields = string.Join(" ", args).Trim('*').Split('*');
                if (fields.Length < 16)
                    throw new ArgumentException("Expected *iga*thickness*picture2D*picture3D*bmf*...*width*height*1*");
                string iga = Local(fields[0]);
                string[] lines = File.ReadAllLines(iga);
                if (lines.Length == 0 || lines[0] != "IGA 1")
                    throw new InvalidDataException(iga + " is not an IGA file.");

                // Without the registry's unit, the unit of the .iga's PART line (2 inch) counts.
                string igaUnit = (lines.Length > 1 && lines[1].EndsWith(" UNIT 2")) ? "1" : "0";
                StringBuilder bmf = new StringBuilder();
                bmf.AppendLine("BMF " + ReadValue("SOFTWARE\\ASISNetwork\\Common\\SystemInformation", "BMFVer", "3.2"));
                bmf.AppendLine("UNIT " + (ReadValue("SOFTWARE\\ASISNetwork\\CAD", "CAD_UNIT", igaUnit) == "1" ? "inch" : "mm"));
                bmf.AppendLine("THICKNESS " + fields[1]);
                for (int i = 1; i < lines.Length; i++)
                {
                    if (lines[i] != "END" && !lines[i].StartsWith("PART "))
                        bmf.AppendLine(lines[i]);
                }
                bmf.AppendLine("END");
                File.WriteAllText(Local(fields[4]), bmf.ToString());

                Color back = Color.FromArgb(Int(fields[8]), Int(fields[9]), Int(fields[10]));
                int width = Int(fields[14]), height = Int(fields[15]);
                DrawPicture(lines, Local(fields[2]), width, height, back, false);
                DrawPicture(lines, Local(fields[3]), width, height, back, true);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("dt_IgatoBmf: " + e.Message);
                return 1;
            }
        }

        private static string Local(string path)
        {
            path = path.Replace('\\', '/');
            if (File.Exists(path) || !path.StartsWith("/"))
                return path;
            return Find("/", path.Substring(1)) ?? path;
        }

        /// <summary>
        /// The existing file, or the file to write, that rest names below dir once the dropped
        /// separators are put back; null when no folder fits.
        /// </summary>
        private static string Find(string dir, string rest)
        {
            if (rest.StartsWith("/"))
                return Find(dir, rest.Substring(1));
            string whole = Path.Combine(dir, rest);
            if (File.Exists(whole))
                return whole;
            string[] subs;
            try
            {
                subs = Directory.GetDirectories(dir);
            }
            catch (Exception)
            {
                subs = new string[0];
            }
            foreach (string sub in subs)
            {
                string name = Path.GetFileName(sub);
                if (rest.Length > name.Length && rest.StartsWith(name, StringComparison.Ordinal))
                {
                    string found = Find(sub, rest.Substring(name.Length));
                    if (found != null)
                        return found;
                }
            }
            return rest.Contains("/") ? null : whole;
        }

        private static int Int(string text)
        {
            return int.Parse(text, CultureInfo.InvariantCulture);
        }

        private static string ReadValue(string key, string name, string defaultValue)
        {
            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(key))
            {
                object value = (regKey == null) ? null : regKey.GetValue(name);
                return (value == null) ? defaultValue : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Segments of the LINE, BEND and ARC entities (arcs as their chord pieces), scaled to fit.
        /// </summary>
        private static void DrawPicture(string[] lines, string file, int width, int height, Color back, bool slanted)
        {
            List<PointF[]> segments = new List<PointF[]>();
            foreach (string line in lines)
            {
                string[] f = line.Split(' ');
                if ((f[0] == "LINE" || f[0] == "BEND") && f.Length >= 6)
                    segments.Add(new PointF[] { P(f[2], f[3], slanted), P(f[4], f[5], slanted) });
                else if (f[0] == "ARC" && f.Length >= 9)
                    segments.Add(ArcPoints(f, slanted));
            }

            using (Bitmap bitmap = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(back);
                RectangleF box = Bounds(segments);
                float scale = Math.Min((width - 20) / Math.Max(box.Width, 1e-6f), (height - 20) / Math.Max(box.Height, 1e-6f));
                foreach (PointF[] points in segments)
                {
                    PointF[] pixels = Array.ConvertAll(points, p => new PointF(10 + (p.X - box.X) * scale, height - 10 - (p.Y - box.Y) * scale));
                    g.DrawLines(Pens.Black, pixels);
                }
                bitmap.Save(file, ImageFormat.Bmp);
            }
        }

        private static PointF P(string x, string y, bool slanted)
        {
            float px = float.Parse(x, CultureInfo.InvariantCulture), py = float.Parse(y, CultureInfo.InvariantCulture);
            return slanted ? new PointF(px + py * 0.5f, py * 0.5f) : new PointF(px, py);
        }

        private static PointF[] ArcPoints(string[] f, bool slanted)
        {
            double sx = D(f[2]), sy = D(f[3]), ex = D(f[4]), ey = D(f[5]), cx = D(f[6]), cy = D(f[7]);
            double r = Math.Sqrt((sx - cx) * (sx - cx) + (sy - cy) * (sy - cy));
            double a0 = Math.Atan2(sy - cy, sx - cx), a1 = Math.Atan2(ey - cy, ex - cx);
            double sweep = (f[8] == "1") ? a0 - a1 : a1 - a0;
            if (sweep <= 0)
                sweep += 2 * Math.PI;
            double dir = (f[8] == "1") ? -1 : 1;
            PointF[] points = new PointF[17];
            for (int i = 0; i <= 16; i++)
            {
                double a = a0 + dir * sweep * i / 16;
                points[i] = P((cx + r * Math.Cos(a)).ToString("R", CultureInfo.InvariantCulture),
                    (cy + r * Math.Sin(a)).ToString("R", CultureInfo.InvariantCulture), slanted);
            }
            return points;
        }

        private static double D(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        private static RectangleF Bounds(List<PointF[]> segments)
        {
            float minX = 0, minY = 0, maxX = 1, maxY = 1;
            bool first = true;
            foreach (PointF[] points in segments)
            {
                foreach (PointF p in points)
                {
                    if (first)
                    {
                        minX = maxX = p.X;
                        minY = maxY = p.Y;
                        first = false;
                    }
                    minX = Math.Min(minX, p.X);
                    minY = Math.Min(minY, p.Y);
                    maxX = Math.Max(maxX, p.X);
                    maxY = Math.Max(maxY, p.Y);
                }
            }
            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }
    }
}

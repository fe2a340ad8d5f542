/*
 * A Windows Forms control that previews a tool's outline. SetToolInfo reads the special tool file
 * through the native OldFWIO.dll: OpenSpecialToolFile opens the file and reports a shape count,
 * then GetShapeAt is called once per index. Each returned shape is converted to a SptoolShapeInfo
 * and passed with the tool's shape and dimensions into a TShape. The control then invalidates
 * itself, so the Paint handler draws that TShape scaled to fit and centred; Resize also
 * invalidates, so the drawing refits whenever the control changes size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;

using PRIRALIA.DataModel.DataStructure;

namespace PRIRALIA.SpecialControlLib
{
    public class ToolPreviewer : UserControl
    {
        /// <summary>
        /// Native entry point that opens the file at spFilepath. The caller reads OpenSucess
        /// afterwards as the number of shapes that GetShapeAt can then return.
        /// </summary>
        [DllImport("OldFWIO.dll")]
        public static extern int OpenSpecialToolFile([MarshalAs(UnmanagedType.LPStr)] String spFilepath, ref Int32 OpenSucess, ref Single stationSize, ref Single toolSize, ref Single dimX, ref Single dimY, ref Single dimZ, ref Int32 nKeyCount, ref Single a1, ref Single a2, ref Single a3, ref Single a4, ref Single a5, ref Single a6, ref Int32 nDieCount, ref Single d1, ref Single d2, ref Single d3, ref Single d4, ref Single d5, ref Single d6, ref Single deadZoneX, ref Single deadZoneY, string flag);

        ToolInformation _ToolInfo;
        public TShape _tshape;
        double _ToolAngle;
        /// <summary>
        /// Converted shapes from the last file read. It is cleared at the start of every read and
        /// handed to the TShape built in SetToolInfo.
        /// </summary>
        public List<SptoolShapeInfo> list_sptoolshape = new List<SptoolShapeInfo>();

        /// <summary>
        /// Returns the shape at atIndex from the file most recently opened by OpenSpecialToolFile,
        /// so it must only be called after that open.
        /// </summary>
        [DllImport("OldFWIO.dll")]
        public static extern void GetShapeAt(Int32 atIndex, ref Int32 shapeType, ref Single originX, ref Single originY, ref Single parm0, ref Single parm1, ref Single parm2, ref Single parm3);

        public ToolInformation Tool 
        {
            get
            {
                return _ToolInfo;
            }
            set
            {
                _ToolInfo = value;
            }
        }

        public ToolPreviewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: the file must be read into list_sptoolshape before the TShape is built
        /// from it.
        /// </summary>
        public void SetToolInfo(ToolInformation t, double ToolAngle)
        {
            _ToolInfo = t;
            _ToolAngle = ToolAngle;

            GetToolInfo(t.SpToolFile);

            _tshape = new TShape(0.1, t.Shape, t.X, t.Y, t.R, list_sptoolshape);
            // The warning appears only when no shapes were produced and the file path does not
            // exist; an existing file that yields no shapes shows nothing.
            if (_tshape != null && _tshape.Shapes.Count==0 && !File.Exists(t.SpToolFile))
            {
                MessageBox.Show(this, "The special tool file no exists!");
            }
            this.Invalidate();
        }
        public void Clear()
        {
            _ToolInfo = null;
            _tshape = null;
            this.Invalidate();
        }
        /// <summary>
        /// When nothing is loaded, or after Clear, nothing is drawn over the background.
        /// </summary>
        private void ToolPreviewer_Paint(object sender, PaintEventArgs e)
        {
            if (_tshape != null)
            {
                using (Pen pen = new Pen(Color.Yellow))
                    _tshape.DrawShape(e.Graphics, pen, GetScalar(_tshape._inch), this.Height, new Point(this.Width / 2, this.Height / 2));
            }
        }

        /// <summary>
        /// Returns the largest uniform scale that fits the tool inside the control with a 10-pixel
        /// margin, taking the smaller of the two axis ratios. Example: a 210x110 control, X=2, Y=2
        /// and inch=10 give 200/20=10 and 100/20=5, so the scale is 5.
        /// </summary>
        private double GetScalar(double inch)
        {
            double scalar = 1;
            if (_ToolInfo != null)
            {
                double boxwidth = this.Width - 1 * 10;
                double boxheight = this.Height - 1 * 10;

                double scalar_x = 1;
                double scalar_y = 1;
                // A zero dimension would divide by zero, so the square Size is used instead; with
                // no usable size, or with no tool set, the scale stays 1.
                if (_ToolInfo.X != 0 && _ToolInfo.Y != 0)
                {
                    scalar_x = boxwidth / (_ToolInfo.X * inch);
                    scalar_y = boxheight / (_ToolInfo.Y * inch);
                    scalar = (scalar_x < scalar_y) ? scalar_x : scalar_y;
                }
                else if (_ToolInfo.Size != 0)
                {
                    scalar_x = boxwidth / (_ToolInfo.Size * inch);
                    scalar_y = boxheight / (_ToolInfo.Size * inch);
                    scalar = (scalar_x < scalar_y) ? scalar_x : scalar_y;
                }
            }
            return scalar;
        }

        private void ToolPreviewer_Resize(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Rebuilds list_sptoolshape from the given file.
        /// </summary>
        private void GetToolInfo(string sptoolfilename)
        {
            list_sptoolshape.Clear();

            Int32 OpenSucess = 0;
            Int32 nKeyCount = 0;
            Int32 nDieCount = 0;
            Single stationSize = 0.0f;
            Single toolSize = 0.0f;
            Single dimX = 0.0f;
            Single dimY = 0.0f;
            Single dimZ = 0.0f;
            Single a1 = 0f;
            Single a2 = 0f;
            Single a3 = 0f;
            Single a4 = 0f;
            Single a5 = 0f;
            Single a6 = 0f;
            Single d1 = 0f;
            Single d2 = 0f;
            Single d3 = 0f;
            Single d4 = 0f;
            Single d5 = 0f;
            Single d6 = 0f;
            Single deadZoneX = 0.0f;
            Single deadZoneY = 0.0f;
            string Flag = "";

            OpenSpecialToolFile(sptoolfilename, ref OpenSucess, ref stationSize, ref toolSize, ref dimX, ref dimY, ref dimZ, ref nKeyCount, ref a1, ref a2, ref a3, ref a4, ref a5, ref a6, ref nDieCount, ref d1, ref d2, ref d3, ref d4, ref d5, ref d6, ref deadZoneX, ref deadZoneY, Flag);

            // Runs OpenSucess times, so a count of zero or less adds no shapes.
            for (Int32 idx = 0; idx <= OpenSucess - 1; idx++)
            {
                Int32 shapeType = 0;
                Single originX = 0.0f;
                Single originY = 0.0f;
                Single parm0 = 0.0f;
                Single parm1 = 0.0f;
                Single parm2 = 0.0f;
                Single parm3 = 0.0f;

                GetShapeAt(idx, ref shapeType, ref originX, ref originY, ref parm0, ref parm1, ref parm2, ref parm3);
                CGeometryClass GeoData = new CGeometryClass();
                CGeometryClass OldData = new CGeometryClass();

                GeoData.m_cType = OldData.m_cType;
                GeoData.m_fOriginX = OldData.m_fOriginX;
                GeoData.m_fOriginY = OldData.m_fOriginY;
                GeoData[0] = OldData[0];
                GeoData[1] = OldData[1];
                GeoData[2] = OldData[2];
                GeoData[3] = OldData[3];


                // Packs the native values into a geometry record: shape type, origin, and four
                // type-specific parameters.
                OldData.m_cType = shapeType;
                OldData.m_fOriginX = originX;
                OldData.m_fOriginY = originY;
                OldData[0] = parm0;
                OldData[1] = parm1;
                OldData[2] = parm2;
                OldData[3] = parm3;
                SptoolShapeInfo sptool_shape = new SptoolShapeInfo();
                sptool_shape.GetSptoolShapeInfo(OldData);
                // Shapes that produce no entries after conversion are left out of the list.
                if (sptool_shape.list_SptoolShapeInfo.Count>0)
                {
                    list_sptoolshape.Add(sptool_shape);
                }
            }
        }
        #region Windows 窗体设计器生成的代码

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Standard designer cleanup: only the container's components are disposed, and only when
        /// disposing explicitly.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets a dark background for the yellow outline and wires up the Resize and Paint handlers
        /// that drive all redrawing.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ToolPreviewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlText;
            this.Name = "ToolPreviewer";
            this.Resize += new System.EventHandler(this.ToolPreviewer_Resize);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ToolPreviewer_Paint);
            this.ResumeLayout(false);

        }

        #endregion
    }
}

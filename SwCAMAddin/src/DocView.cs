/*
 * Connects one SolidWorks model view to the document handler that owns it, so moving the mouse
 * there drags a preview of the selected tool. The constructor takes the view's mouse object and
 * window handle and turns on XOR highlighting. On each mouse move in assignment mode, the screen
 * point is mapped into model space, the parent's AssignTool turns it into a placement transform,
 * and the parent rebuilds its preview body. The parent's SelectedToolBody is shared state,
 * replaced both here and in the parent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Win32;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PRIRALIA.SwCAMAddin
{
    public partial class DocView
    {
        private ISldWorks iSwApp;
        private SwAddin userAddin;

        private ModelView mView;

        DocumentEventHandler parent;

        private Mouse _mouse;
        IntPtr _viewHwnd;
        private Pen _pen = new Pen(Color.Black);

        /// <summary>
        /// Last screen point handled by the mouse-move handler; it starts at (-1,-1), and
        /// parent_ReSelectTool puts it back there.
        /// </summary>
        private Point _prePoint = new Point(-1, -1);
        private Face2 _befDyFace = null;


        //----------------------------------------------------------
        //Constructor               
        public DocView(SwAddin addin, IModelView mv, DocumentEventHandler doc)
        {
            userAddin = addin;
            mView = (ModelView)mv;
            iSwApp = userAddin.SwApp;
            parent = doc;
            _mouse = mView.GetMouse();
            _viewHwnd = (System.IntPtr)mView.GetViewHWnd();
            mView.XorHighlight = true;

        }//end Constructor
        void parent_ReSelectTool()
        {
            _prePoint.X = -1;
            _prePoint.Y = -1;
        }

        //----------------------------------------------------------
        //Event Implementation for ModelView

        /// <summary>
        /// Called when the ModelView gets repainted.
        /// View may be repainted if zoomed, panned, rotated, resized etc.
        /// </summary>
        /// <returns></returns>
        private int mView_RepaintPostNotify()
        {
            return 0;
        }//end mView_RepaintPostNotify

        /// <summary>
        /// Called when the ModelView orientation is changed either with the model rotates or the modelview reverts back to one of the 7 staandard orientations.
        /// </summary>
        /// <param name="View"></param>
        /// <returns></returns>
        private int mView_ViewChangeNotify(object View)
        {
            return 0;
        }//end mView_ViewChangeNotify

        private void ChangeToolBody(MathTransform MathXform)
        {
            if (parent.SelectedToolBody != null)
            {
                // The current body is copied, not the original, so the new transform lands on top
                // of the placement the body already had; the old body is hidden rather than left
                // drawn beside the copy.
                Body2 bodyCopy = parent.SelectedToolBody.Copy() as Body2;

                parent.SelectedToolBody.DisableDisplay = true;
                parent.SelectedToolBody = null;
                parent.SelectedToolBody = bodyCopy;
                bool b = parent.SelectedToolBody.ApplyTransform(MathXform);
                PartDoc pdt = (PartDoc)iSwApp.ActiveDoc;
                ModelDoc2 mdc = (ModelDoc2)pdt;
                parent.AssignTool.DisplayToolBody(parent.SelectedToolBody, false);
            }
        }

        int _mouse_MouseSelectNotify(int Ix, int Iy, double X, double Y, double Z)
        {
            return 0;
        }
        int _mouse_MouseLBtnUpNotify(int X, int Y, int WParam)
        {
            return 0;
        }
        int _mouse_MouseLBtnDownNotify(int X, int Y, int WParam)
        {
            return 0;
        }

        int _mouse_MouseMoveNotify(int X, int Y, int WParam)
        {
            try
            {
                // Nothing is previewed unless assignment mode is on and a tool is selected; the
                // parent's UpdateToolBody also does nothing without an original tool body.
                if (parent.IsAssignTool && parent.SelectedTool != null)
                {
                    MathUtility mu = iSwApp.GetMathUtility() as MathUtility;
                    // Pixel coordinates go in as a point with Z = 0 before ScreenToWorld converts
                    // them.
                    MathPoint pt = mu.CreatePoint(new double[] { X, Y, 0 }) as MathPoint;
                    MathPoint pre_pt = mu.CreatePoint(new double[] { _prePoint.X, _prePoint.Y, 0 }) as MathPoint;
                    pt = ScreenToWorld(pt);
                    MathTransform mathXform = parent.AssignTool.DynamicGetToolBodyTransform(pt);
                    // The parent rebuilds the preview from a fresh copy of the original body each
                    // time, so transforms from earlier moves do not pile up.
                    parent.UpdateToolBody(mathXform, false);
                    _prePoint = new Point(X, Y);
                    _befDyFace = parent.AssignTool.DymSelFace;
                    parent.AssignTool.Highlight = false;
                }
            }
            catch (Exception)
            {
            }

            // Exceptions in the preview are swallowed above, so a failed move does not propagate
            // into SolidWorks; the handler returns 0 either way.
            return 0;
        }

        private MathPoint GetViewChangeTrans(double[] wArray, double[] preArray, double[] tArray, double[] pretArray)
        {
            MathUtility mu = iSwApp.GetMathUtility() as MathUtility;
            return mu.CreatePoint(new double[] { 0, 0, 0 }) as MathPoint;
        }

        private MathPoint ScreenToWorld(MathPoint scrPoint)
        {
            // Inverts the view's transform and multiplies the point by it, carrying view
            // coordinates back into model coordinates.
            MathTransform vt = mView.Transform as MathTransform;
            vt = vt.Inverse() as MathTransform;
            return scrPoint.MultiplyTransform(vt) as MathPoint;
        }

        private void MyDrawReversibleRectangle(Point p1, Point p2)
        {
            System.Drawing.Rectangle r = new System.Drawing.Rectangle();
            // When a WinForms control wraps the view window, both points are turned from client to
            // screen coordinates, which DrawReversibleFrame works in; otherwise they are used as
            // given.
            Control rootCtrl = Control.FromHandle(_viewHwnd);
            if (rootCtrl != null)
            {
                p1 = rootCtrl.PointToScreen(p1);
                p2 = rootCtrl.PointToScreen(p2);
            }
            // The rectangle is normalised so width and height are never negative: p1 = (50,10) and
            // p2 = (20,40) give X = 20, Width = 30, Y = 10, Height = 30.
            if (p1.X < p2.X)
            {
                r.X = p1.X;
                r.Width = p2.X - p1.X;
            }
            else
            {
                r.X = p2.X;
                r.Width = p1.X - p2.X;
            }
            if (p1.Y < p2.Y)
            {
                r.Y = p1.Y;
                r.Height = p2.Y - p1.Y;
            }
            else
            {
                r.Y = p2.Y;
                r.Height = p1.Y - p2.Y;
            }
            // The frame is drawn reversibly, so drawing the same rectangle again restores the
            // screen beneath it.
            System.Windows.Forms.ControlPaint.DrawReversibleFrame(r, Color.Red, System.Windows.Forms.FrameStyle.Dashed);
        }

        //----------------------------------------------------------
        //ModelView Event Destroy, Repaint

        /// <summary>
        /// Called when the ModelView is destroyed. happen when we close aa part window
        /// </summary>
        /// <param name="destroyType"></param>
        /// <returns></returns>
        public int OnDestroy(int destroyType)
        {
            return 0;
        }//end OnDestroy

        /// <summary>
        /// //Called when the ModelView gets repainted. Coming from the original
        /// PartEventHandlers.cs
        /// </summary>
        /// <param name="repaintType"></param>
        /// <returns></returns>
        public int OnRepaint(int repaintType)
        {
            return 0;
        }

    }//End of ModelView class
}//end of namespace

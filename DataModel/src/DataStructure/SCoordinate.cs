/*
 * Builds a 3D frame from a normal and two points: the origin is the start point, the X axis is the
 * unit vector toward the end point, the Z axis copies the normal, and the Y axis is the cross
 * product of Z and X. The frame is unit-length and right-handed only when the normal is a unit
 * vector perpendicular to the segment.
 */
using System;

namespace PRIRALIA.DataModel.DataStructure
{
    public struct SCoordinate
    { 
      public  double[] origin ;
      public  double[] xAxis ;
      public  double[] yAxis ;
      public  double[] zAxis ;

      public void Init()
      { 
       origin = new double[3] ;
       xAxis = new double[3] ;
       yAxis = new double[3] ;
       zAxis = new double[3] ;
      }

        public static   SCoordinate CreateSCoordinate(double[] normal ,double[] startPt ,double[] endPt)
        { 
          SCoordinate s = new SCoordinate() ;

          s.Init();
          // Assigns the caller's array itself, so later edits to startPt move the origin.
          s.origin = startPt;

          double dx = endPt[0] - startPt[0];
          double dy = endPt[1] - startPt[1];
          double dz = endPt[2] - startPt[2];
          // Equal start and end points make d zero and every X component NaN.
          double d = Math.Sqrt(dx * dx + dy * dy + dz * dz);
          s.xAxis[0] = dx / d;
          s.xAxis[1] = dy / d;
          s.xAxis[2] = dz / d;

          s.zAxis[0] = normal[0];
          s.zAxis[1] = normal[1];
          s.zAxis[2] = normal[2];

          s.yAxis[0] = s.zAxis[1] * s.xAxis[2] - s.zAxis[2] * s.xAxis[1];
          s.yAxis[1] = s.zAxis[2] * s.xAxis[0] - s.zAxis[0] * s.xAxis[2];
          s.yAxis[2] = s.zAxis[0] * s.xAxis[1] - s.zAxis[1] * s.xAxis[0];
           
             

          return s;
       }
    }

}

/*
 * Runs small shapes through TShape and SptoolShapeInfo and checks the geometry they produce: the
 * bounding box of an arc read from shape XML, which way a CP cross marker is drawn, and a pin read
 * as a single point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRALIA.DataModel.DataStructure;
using Xunit;

namespace PRIRALIA.DataModel.Tests
{
    public class ShapeTests
    {
        [Fact]
        public void ArcBox_ReachesTheAxisExtremesInsideTheSweep()
        {
            // A half arc of radius 1 from π/4 to 5π/4 passes π/2 (top) and π (left).
            string xml = "<Shape PunchX=\"0\" PunchY=\"0\"><EveryEdge><Arc Radius=\"1\" StartAngle=\"0.7853981633974483\" "
                + "SweepAngle=\"3.141592653589793\"><Center X=\"0\" Y=\"0\" /></Arc></EveryEdge></Shape>";
            double minX, minY, maxX, maxY;
            new TShape(1, "SP", 0, 0, 0, xml).GetAxisAlignedBox(out minX, out minY, out maxX, out maxY);
            // The box corners trace as follows. At the start, π/4, the point (0.7071, 0.7071)
            // gives maxX. At the end, 5π/4, the point (-0.7071, -0.7071) gives minY. The sweep
            // passes π/2, which gives maxY 1, and π, which gives minX -1.
            Assert.Equal(new[] { -1, -0.7071, 0.7071, 1 }, new[] { minX, minY, maxX, maxY }.Select(v => Math.Round(v, 4)));
        }

        [Fact]
        public void CrossMarker_YFlagOneDrawsADiagonalCross()
        {
            // With X of 10 and Y of 1, the first edge starts at -5, half of X to the left.
            Assert.Equal(-5, new TShape("CP", 10, 1, 0, "").Shapes[0].StartX);
            // The same result is expected whether the outline comes as an empty XML string or as
            // an empty list.
            Assert.Equal(-5, new TShape("CP", 10, 1, 0, new List<SptoolShapeInfo>()).Shapes[0].StartX);
            Assert.Equal(0, new TShape("CP", 10, 0, 0, "").Shapes[0].StartX);   // any other Y: upright
        }

        [Fact]
        public void PinShape_GivesAPoint()
        {
            SptoolShapeInfo info = new SptoolShapeInfo();
            // Type 17 is read as a pin. An origin Y of 2 comes back as StartY 50.8, which is 2 ×
            // 25.4, so the value is scaled inch to mm.
            info.GetSptoolShapeInfo(new CGeometryClass { m_cType = 17, m_fOriginX = 1, m_fOriginY = 2 });
            SptoolShapeInfo.OneSptoolShapeInfo pin = info.list_SptoolShapeInfo.Single();
            Assert.Equal("point", pin.type);
            Assert.Equal(50.8, pin.StartY, 6);
        }
    }
}

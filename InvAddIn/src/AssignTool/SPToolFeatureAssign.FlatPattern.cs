using System;
using System.Collections.Generic;
using System.Xml;

using Inventor;

using Point = Inventor.Point;

namespace PRIRALIA.InvAddIn.AssignTool
{
	public partial class SPToolFeatureAssign
	{
		#region 压平件数据的提取

		// 获取压平件上面的轮廓和孔.
		/// <summary>
		/// Hands every edge of the flat pattern's top face, the outline and the holes, to the
		/// Fetch* method of its geometry. A null parent node sends the entities to the native part
		/// writer, otherwise they are appended to the XML under it.
		/// </summary>
		private void FetchDataFromFlatPattern(XmlElement parentNode)
		{
			GetEdgeOnTopFace(this.SheetFlatPattern.TopFace, parentNode);
		}

		// 获取圆的数据
		/// <summary>
		/// The part writer takes the circle as one arc pattern sweeping a full turn from angle 0, its
		/// sign following the normal as for arcs. The XML has no circle object, so the circle is
		/// written as two half arcs through the points at angle 0 and PI.
		/// </summary>
		private void FetchCircleData(Edge pEdge, XmlElement parentNode)
		{
			if (pEdge.GeometryType == CurveTypeEnum.kCircleCurve)
			{
				Circle pCircle = pEdge.Geometry as Circle;
				UnitVector pNorm = pCircle.Normal;
				Point center = pCircle.Center;
				if (parentNode == null)
				{
					float[] parm = new float[9];
					parm[0] = (float)pCircle.Radius * _ratio;
					parm[1] = 0;
					if (pNorm.Z > 0)
					{
						parm[2] = (float)(2 * Math.PI);
					}
					else
					{
						parm[2] = -(float)(2 * Math.PI);
					}
					parm[3] = 0;
					parm[4] = 0;
					AddPatternToFwPart((float)(center.X - _leftDown.X) * _ratio, (float)(center.Y - _leftDown.Y) * _ratio,
							(byte)5, 0, parm, 0, 0, 0, 0, 0, 0, null, 0, 0, 0, 0);
				}
				else
				{
					double radius = pCircle.Radius;
					string scw = (pNorm.Z > 0) ? "0" : "1";
					CreatArcData(parentNode, center.X + radius, center.Y, center.X - radius, center.Y, center.X, center.Y, scw);
					CreatArcData(parentNode, center.X - radius, center.Y, center.X + radius, center.Y, center.X, center.Y, scw);
				}
			}
		}

		//给节点中增加一个圆弧对象
		private void CreatArcData(XmlElement parentNode, double startX, double startY, double endX, double endY,
			double centerX, double centerY, string scw)
		{
			XmlElement tempNode = parentNode.OwnerDocument.CreateElement("obj");
			parentNode.AppendChild(tempNode);
			XmlElement node = parentNode.OwnerDocument.CreateElement("id");
			node.InnerText = ID.ToString();
			tempNode.AppendChild(node);
			node = parentNode.OwnerDocument.CreateElement("ytype");
			node.InnerText = "2";
			tempNode.AppendChild(node);
			node = parentNode.OwnerDocument.CreateElement("arc");
			tempNode.AppendChild(node);
			CreatPointData(node, startX * _ratio, startY * _ratio, "sta");
			CreatPointData(node, endX * _ratio, endY * _ratio, "end");
			CreatPointData(node, centerX * _ratio, centerY * _ratio, "cen");
			XmlElement tempElem = parentNode.OwnerDocument.CreateElement("scw");
			tempElem.InnerText = scw;
			node.AppendChild(tempElem);
		}

		// 获取孔在压平件上面的中心点
		/// <summary>
		/// The hole's centres on the flat pattern: the centres of the circles and arcs that the
		/// hole's faces leave on the flat top face. A centre met twice, as with a hole face split in
		/// two arcs, is kept once.
		/// </summary>
		private List<Point> GetHolePoints(PartFeature feature)
		{
			List<Point> pointList = new List<Point>();
			FlatPattern flat = this.SheetFlatPattern;
			Face topFace = flat.TopFace;
			foreach (Face foldFace in feature.Faces)
			{
				Face flatFace = flat.GetFlatPatternEntity(foldFace) as Face;
				if (flatFace == null)
					continue;
				foreach (Edge edge in flatFace.Edges)
				{
					if (!IsOnFace(edge, topFace))
						continue;

					Point center = null;
					Circle circle = edge.Geometry as Circle;
					if (circle != null)
					{
						center = circle.Center;
					}
					else
					{
						Arc3d arc = edge.Geometry as Arc3d;
						if (arc != null)
							center = arc.Center;
					}
					if (center == null)
						continue;

					bool found = false;
					foreach (Point point in pointList)
					{
						if (point.IsEqualTo(center, 0.0001))
						{
							found = true;
							break;
						}
					}
					// A copy is kept, since the caller moves the point down by the thickness.
					if (!found)
						pointList.Add(_inventorApplication.TransientGeometry.CreatePoint(center.X, center.Y, center.Z));
				}
			}
			return pointList;
		}

		#endregion
	}
}

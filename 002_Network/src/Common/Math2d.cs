/*
 * Provides 2D shape types (circle, sector, oriented box, segment) with overlap and intersection
 * tests between them, built on UnityEngine Vector2 and Mathf. The sector–circle test runs a
 * bounding-circle check first, then an angle check against the stored cosine of the half angle,
 * then circle–segment tests along the sector's two straight edges. Those segment tests rely on
 * Closest_LineSegment_Circle. Intersect_LineSegment_Circle gathers its hits in the shared static
 * SOLVES_HOLDER list, clearing it on each call and copying it into the returned array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// 2D判定用クラス
	/// </summary>
	static public partial class Math2d
	{
		/// <summary>
		/// 円
		/// </summary>
		public struct Circle
		{
			/// <summary>
			/// 中心点
			/// </summary>
			public Vector2 center;

			/// <summary>
			/// 半径
			/// </summary>
			public float radius;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="center">中心</param>
			/// <param name="radius">半径</param>
			public Circle(Vector2 center, float radius)
			{
				this.center = center;
				this.radius = radius;
			}
		}

		/// <summary>
		/// 扇形
		/// </summary>
		public partial struct Sector
		{
			/// <summary>
			/// 中心点
			/// </summary>
			public Vector2 center;

			/// <summary>
			/// 半径
			/// </summary>
			public float radius;

			/// <summary>
			/// 端１
			/// </summary>
			public Vector2 sideDir1;

			/// <summary>
			/// 端２
			/// </summary>
			public Vector2 sideDir2;

			/// <summary>
			/// 向き
			/// </summary>
			public Vector2 dir;

			/// <summary>
			/// cos半角
			/// </summary>
			public float cosHalfAngle;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="center">中心</param>
			/// <param name="radius">半径</param>
			/// <param name="dir">向き</param>
			/// <param name="halfAngleRad">半角</param>
			public Sector(Vector2 center, float radius, Vector2 dir, float halfAngleRad)
			{
				this.center = center;
				this.radius = radius;
				this.dir = dir;

				// The half angle's cos and sin turn dir both ways to give the two edge directions,
				// and cos is kept so the hit test can compare a dot product against it without
				// acos. Example: dir (1,0) with a half angle of π/2 gives sideDir1 (0,1) and
				// sideDir2 (0,-1).
				float cos = Mathf.Cos(halfAngleRad);
				float sin = Mathf.Sin(halfAngleRad);
				RotateDir(dir, cos, sin, out this.sideDir1, out this.sideDir2);
				this.cosHalfAngle = cos;
			}

			/// <summary>
			/// 包含円に変換する。
			/// </summary>
			public Circle ToCircle()
			{
				// The full disc of the sector's radius around its center encloses the sector at
				// any angle, so a miss against it rules out a hit.
				return new Math2d.Circle(center, radius);
			}
		}

		/// <summary>
		/// 四角形
		/// </summary>
		public struct Obb
		{
			/// <summary>
			/// 中心点
			/// </summary>
			public Vector2 center;

			/// <summary>
			/// 各軸の幅
			/// </summary>
			public Vector2 exterts;

			/// <summary>
			/// ｘ軸
			/// </summary>
			public Vector2 axis;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="center">中心点</param>
			/// <param name="axisDir">X軸の向き</param>
			/// <param name="width">幅</param>
			/// <param name="height">高さ</param>
			public Obb(Vector2 center, Vector2 axisDir, float width, float height)
			{
				// ClosestPointOnObb measures exterts.y along axis and exterts.x across it, so
				// height here is the extent along axisDir and width the extent across it.
				this.axis = axisDir;
				this.center = center;
				this.exterts = new Vector2(width * 0.5f, height * 0.5f);
			}

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="sideCenter">辺の中心点</param>
			/// <param name="axisDir">X軸の向き</param>
			/// <param name="halfWidth">幅</param>
			/// <param name="length">高さ</param>
			/// <param name="unused"></param>
			public Obb(Vector2 sideCenter, Vector2 axisDir, float halfWidth, float length, int unused)
			{
				// The box starts at sideCenter and reaches length along axisDir, so its center
				// lies halfway; axisDir is used as a unit vector, and the int only selects this
				// overload, its value is never read.
				var endPt = sideCenter + axisDir * length;
				this.center = (sideCenter + endPt) * 0.5f;

				this.axis = axisDir;
				this.exterts = new Vector2(halfWidth, length * 0.5f);
			}
		}

		/// <summary>
		/// 線分
		/// </summary>
		/// <param name="start">始点</param>
		/// <param name="end">終点</param>
		public struct LineSegment
		{
			public Vector2 start, end;
		}

		/// <summary>
		/// dir turned by the angle whose cos and sin are given, both ways: plus (counterclockwise)
		/// and minus (clockwise).
		/// </summary>
		static void RotateDir(Vector2 dir, float cos, float sin, out Vector2 plus, out Vector2 minus)
		{
			// Standard 2D rotation for the positive angle; the minus form is the same with sin
			// negated.
			plus = new Vector2(dir.x * cos - dir.y * sin, dir.x * sin + dir.y * cos);
			minus = new Vector2(dir.x * cos + dir.y * sin, -dir.x * sin + dir.y * cos);
		}

		/// <summary>
		/// ベクトルの内積を求めます。
		/// </summary>
		/// <param name="a">ベクトルa</param>
		/// <param name="b">ベクトルb</param>
		public static float VectorDot(ref Vector2 a, ref Vector2 b)
		{
			return (a.x * b.x + a.y * b.y);
		}

		/// <summary>
		/// 円と円の当たり判定
		/// </summary>
		/// <param name="circle1">円ー</param>
		/// <param name="circle2">円ー</param>
		/// <returns>当たっているならTrue</returns>
		public static bool CollisionTest(ref Circle circle1, ref Circle circle2)
		{
			// Compared squared, so no square root is taken, and touching counts as a hit. Example:
			// centers (0,0) and (3,4) with radii 2 and 3 give 25 <= 25, true.
			Vector2 distVec = circle1.center - circle2.center;

			float radSum = circle1.radius + circle2.radius;
			radSum = radSum * radSum;

			return distVec.sqrMagnitude <= radSum;
		}

		/// <summary>
		/// 円と線分の当たり判定
		/// </summary>
		/// <param name="circle">円</param>
		/// <param name="line">線分</param>
		/// <returns>当たっているならTrue</returns>
		public static bool CollisionTest(ref Circle circle, ref LineSegment line)
		{
			Vector2 closestPt;
			// The segment point nearest the center decides the hit: the circle meets the segment
			// when that point is within radius, boundary included.
			Closest_LineSegment_Circle(circle, line, out closestPt);
			if ((circle.center - closestPt).sqrMagnitude <= circle.radius * circle.radius)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// 扇形と円の当たり判定
		/// </summary>
		/// <param name="sector">扇形</param>
		/// <param name="circle">円</param>
		/// <returns>当たっているならTrue</returns>
		public static bool CollisionTest(ref Sector sector, ref Circle circle)
		{
			//最初に包含円の簡易判定を行う。
			{
				Circle includeCircle = sector.ToCircle();

				float radSum = includeCircle.radius + circle.radius;
				radSum = radSum * radSum;

				Vector2 distVec = circle.center - includeCircle.center;
				float dist = distVec.sqrMagnitude;

				//円と円の衝突判定
				if (dist > radSum)
				{
					return false;
				}

				//当たってたら、次の判定のために正規化する。
				float distSqrt = Mathf.Sqrt(dist);
				// Normalising makes the dot with sector.dir below equal the cosine of the angle
				// between them, provided dir has unit length.
				float invDistSqrt = 1.0f / distSqrt;

				distVec.x *= invDistSqrt;
				distVec.y *= invDistSqrt;

				//扇形の中心から円へのベクトルと方向べクトルの内積
				float dotRes = VectorDot(ref sector.dir, ref distVec);

				//cos半角を見て扇形に含まれているか確認。
				if (dotRes >= sector.cosHalfAngle)
				{
					// With the distance check above already passed, a center direction inside the
					// wedge is taken as a hit.
					return true;
				}

				//命中判定における最近点算出の簡易版
				LineSegment seg;
				// Otherwise the circle may still reach a straight edge, so each edge, from center
				// out to radius along a side direction, is tested as a segment.
				seg.start = sector.center;

				//角度１
				{
					seg.end = sector.center + (sector.sideDir1 * sector.radius);
					if (CollisionTest(ref circle, ref seg))
					{
						return true;
					}
				}
				//角度２
				{
					seg.end = sector.center + (sector.sideDir2 * sector.radius);
					if (CollisionTest(ref circle, ref seg))
					{
						return true;
					}
				}
			}

			// Reached when the center is outside the angle and neither edge segment lies within
			// the circle's radius.
			return false;
		}

		/// <summary>
		/// Projects the offset from the box center onto axis and its perpendicular, clamps each to
		/// the half extents and rebuilds the point, so a point inside the box returns itself.
		/// Example: center (2,0), axis (1,0), exterts (1,2) and pt (5,3) clamp 3 to 2 along axis
		/// and 3 to 1 across, giving (4,1).
		/// </summary>
		public static Vector2 ClosestPointOnObb(Obb obb, Vector2 pt)
		{
			Vector2 ret;

			Vector2 ptDir = (pt - obb.center);

			ret = obb.center;

			float r = Math2d.VectorDot(ref ptDir, ref obb.axis);
			if (r > obb.exterts.y)
			{
				r = obb.exterts.y;
			}
			if (r < -obb.exterts.y)
			{
				r = -obb.exterts.y;
			}
			ret += r * obb.axis;

			// Axis turned 90 degrees counterclockwise; both projections treat axis as unit length.
			Vector2 axis2 = new Vector2(-obb.axis.y, obb.axis.x);
			r = Math2d.VectorDot(ref ptDir, ref axis2);
			if (r > obb.exterts.x)
			{
				r = obb.exterts.x;
			}
			if (r < -obb.exterts.x)
			{
				r = -obb.exterts.x;
			}
			ret += r * axis2;

			return ret;
		}

		public static bool CollisionTest(Obb obb, Circle circle)
		{
			// A circle center inside the box gives itself as the closest point, distance zero, so
			// it always counts as a hit.
			var closestPt = Math2d.ClosestPointOnObb(obb, circle.center);

			return (closestPt - circle.center).sqrMagnitude <= circle.radius * circle.radius;
		}

		/// <summary>
		/// True when the point is not behind start, lies on the line through start and end, and is
		/// no farther from start than end is. Example: start (0,0), end (4,0), point (2,0) give dot
		/// 8, cross 0 and 4 &lt;= 16.
		/// </summary>
		public static bool IsPointOnSegment(Vector2 point, Vector2 start, Vector2 end)
		{
			var wallVec = end - start;
			var pointToStart = point - start;

			//準最短距離である可能性があれば、それがベストであるかチェック
			var dotRes = Vector2.Dot(pointToStart, wallVec);
			if (dotRes >= 0)
			{
				var wallNormal = new Vector2(-wallVec.y, wallVec.x);

				var distFromWall = VectorDot(ref pointToStart, ref wallNormal);
				// The tolerance applies to the cross product before any division by length, so in
				// distance terms it narrows as the segment grows.
				if (Mathf.Abs(distFromWall) < 0.00001f && pointToStart.sqrMagnitude <= wallVec.sqrMagnitude)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the crossings in order from start toward end; null for a miss found before any
		/// point is computed, and possibly an empty array when the line's crossings fall outside
		/// the segment.
		/// </summary>
		public static Vector2[] Intersect_LineSegment_Circle(Circle circle, LineSegment line)
		{
			Vector2[] ret_pts = null;

			var seg = line.end - line.start;
			var seg_len2 = seg.sqrMagnitude;

			var r2 = circle.radius * circle.radius;
			//線分上のみ
			if (seg_len2 > float.Epsilon)
			{
				//線分の向きの単位ベクトル
				var seg_dir = new Vector2(-seg.y, seg.x);
				// seg_dir is the unit normal of the segment, not its direction; the signed
				// distance from center to line is measured along it.
				seg_dir.Normalize();

				//位置単位ベクトルに対して円の中心から伸ばしたベクトルの内積から中心との距離を求める
				//向きを含むので、正ならば始点の右側に、負の値なら左にあることになる。
				var start_to_center = line.start - circle.center;
				var dist_center_line = VectorDot(ref start_to_center, ref seg_dir);
				if (dist_center_line < circle.radius)
				{
					// h is half the chord and c the foot of the perpendicular from the center, so
					// the crossings lie h either side of c. Example: center (0,0), radius 5,
					// segment (-10,3) to (10,3) give distance 3, h 4, c (0,3), points (-4,3) and
					// (4,3).
					var h = Mathf.Sqrt(r2 - dist_center_line * dist_center_line);

					//線分に最も近い円の中心の位置
					var c = circle.center + dist_center_line * seg_dir;

					//最も近い点を（有効な場合に)設定。
					//線分の向きに対して垂直かつ原点を通る直線に対する軸（方向はどっちでもよい）
					seg.x = seg_dir.y;
					// seg is reused as the unit direction along the segment, the normal turned
					// back by 90 degrees.
					seg.y = -seg_dir.x;

					var i0 = c - h * seg;
					var i1 = c + h * seg;

					//円との交差ポイント0が始点終点で挟まれるなら
					var diff_i0_start = line.start - i0;
					var diff_i0_end = line.end - i0;
					// The shared list is cleared before use, and ToArray copies it, so the
					// returned array is unaffected by later calls.
					var list = SOLVES_HOLDER;
					list.Clear();
					// A non-positive dot of the vectors to both endpoints puts the point between
					// them on the line; the squared-length check also bounds its distance from
					// start.
					if (VectorDot(ref diff_i0_start, ref diff_i0_end) <= 0.0f)
					{
						var dist_i0_seg = i0 - line.start;
						var dist_sqr_i0_seg = dist_i0_seg.sqrMagnitude;
						//交点が終点より内側にあれば存在する。
						if (dist_sqr_i0_seg <= seg_len2)
						{
							list.Add(i0);
						}
					}

					//交点1も同様に
					var diff_i1_start = line.start - i1;
					var diff_i1_end = line.end - i1;
					if (VectorDot(ref diff_i1_start, ref diff_i1_end) <= 0.0f)
					{
						var dist_i1_seg = i1 - line.start;
						var dist_sqr_i1_seg = dist_i1_seg.sqrMagnitude;
						if (dist_sqr_i1_seg <= seg_len2)
						{
							list.Add(i1);
						}
					}

					ret_pts = list.ToArray();
				}//中心が交わってない。
				else if (dist_center_line == circle.radius)
				{
					//接線のところにある・・
					var touch_center = circle.center + circle.radius * seg_dir;
					// Tangent: the touch point is the center moved radius along the normal, kept
					// only if it lies between the endpoints.
					var diff_t_start = line.start - touch_center;
					var diff_t_end = line.end - touch_center;
					if (Vector2.Dot(diff_t_start, diff_t_end) <= 0.0f)
					{
						ret_pts = new Vector2[] { touch_center };
					}
				}
			}
			else
			{
				//点ですわな。
				float sqr_len = (line.start - circle.center).sqrMagnitude;
				// A zero-length segment is a point, returned only when strictly inside the circle.
				if (sqr_len < r2)
				{
					ret_pts = new Vector2[] { line.start };
				}
			}

			return ret_pts;
		}

		/// <summary>
		/// 線分上のみ限定・直線だと円と交わる点が二つしかないわんな。
		/// </summary>
		/// <param name="circle"></param>
		/// <param name="_line"></param>
		/// <returns></returns>
		public static Vector2[] Intersect_Line_Circle(Circle circle, LineSegment _line)
		{
			// Intersects the infinite line through the two points, ignoring segment bounds, in
			// coordinates relative to the circle center.
			Vector2[] ret_pts = null;

			var line = _line;

			Vector2 vStart = line.start - circle.center;
			Vector2 vEnd = line.end - circle.center;

			float dx = vEnd.x - vStart.x;
			float radiusSqr = circle.radius * circle.radius;
			if (Mathf.Abs(dx) > float.Epsilon)
			{
				// 両者は垂直ではないので、通常した計算を行う
				// the lines are not vertical, so calculate as normal
				float dy = vEnd.y - vStart.y;
				float m = dy / dx;

				// calculate line parameters(y = mx+n)
				// y切片
				float n = vStart.y - m * vStart.x;
				// Substituting y = mx + n into x² + y² = r² gives A x² + B x + C = 0. Example:
				// radius 5 and points (0,-5), (5,0) give m 1, n -5, A 2, B -10, C 0, D 100, roots
				// 5 and 0.
				float A = 1.0f + m * m;
				float B = 2.0f * m * n;
				float C = n * n - radiusSqr;

				float D = B * B - 4 * A * C;
				if (D < 0.0f)
				{
					return null;
				}
				float oneOverTwoA = 0.5f / A;
				float sqrtD = (D <= 0.0f) ? (0.0f) : (Mathf.Sqrt(D));
				// first calculate the X of the points of intersection
				float X1 = (-B + sqrtD) * oneOverTwoA;
				// handle tangent
				if (D == 0.0f)
				{
					// A discriminant of exactly zero is a tangent with one point.
					ret_pts = new Vector2[1];
					// X
					ret_pts[0].x = circle.center.x + X1;
					// Y
					ret_pts[0].y = circle.center.y + m * X1 + n;
					return ret_pts;
				}
				float X2 = (-B - sqrtD) * oneOverTwoA;
				float diffX1 = X1 - vStart.x;
				float diffX2 = X2 - vStart.x;

				// Roots are ordered by ascending x, so the example returns (0,-5) then (5,0).
				if (diffX1 > diffX2)
				{
					var tmp = X1;
					X1 = X2;
					X2 = tmp;
				}

				// return the points of intersection
				ret_pts = new Vector2[2];
				ret_pts[0].x = circle.center.x + X1;
				ret_pts[0].y = circle.center.y + m * X1 + n;
				ret_pts[1].x = circle.center.x + X2;
				ret_pts[1].y = circle.center.y + m * X2 + n;
				return ret_pts;
			}
			else
			{
				// Vertical line: x is fixed at the start's offset, and r² minus x² gives y² on the
				// circle; negative means a miss.
				var resSqrt = radiusSqr - vStart.x * vStart.x;

				if (resSqrt < 0.0f)
				{
					return null;
				}

				float Y3 = Mathf.Sqrt(resSqrt);

				// Two crossings ordered by ascending y, with x taken from the start point in world
				// coordinates.
				if (resSqrt > 0.0f)
				{
					var Y4 = -Y3;

					var diff_Y3 = Y3 - vStart.y;
					var diff_Y4 = Y4 - vStart.y;

					if (diff_Y3 > diff_Y4)
					{
						var tmp = Y3;
						Y3 = Y4;
						Y4 = tmp;
					}

					// return the points of intersection
					ret_pts = new Vector2[2];
					ret_pts[0].x = _line.start.x;
					ret_pts[0].y = circle.center.y + Y3;
					ret_pts[1].x = _line.start.x;
					ret_pts[1].y = circle.center.y + Y4;
					return ret_pts;
				}
				else if (resSqrt == 0.0f)
				{
					//接して
					ret_pts = new Vector2[1];
					ret_pts[0].x = _line.start.x;
					ret_pts[0].y = circle.center.y + Y3;
					return ret_pts;
				}
			}

			return ret_pts;
		}

		/// <summary>
		/// Returns the segment point nearest the circle center; radius plays no part.
		/// </summary>
		public static void Closest_LineSegment_Circle(Circle circle, LineSegment line, out Vector2 point)
		{
			var dir = line.end - line.start;
			var toStart = circle.center - line.start;
			var toEnd = circle.center - line.end;
			// d0 and d1 project the center onto dir from each endpoint; opposite signs put the
			// projection strictly between them. Example: start (0,0), end (10,0), center (3,5)
			// give d0 30, d1 -70, scaled d0 3, point (3,0).
			float d0 = VectorDot(ref toStart, ref dir);
			float d1 = VectorDot(ref toEnd, ref dir);

			if (d0 * d1 < 0.0f)
			{
				point = Vector2.zero;
				var sq_dir = dir.sqrMagnitude;

				float invLen = 1.0f / Mathf.Sqrt(sq_dir);
				dir *= invLen;
				d0 *= invLen;

				point = line.start + dir * d0;
			}
			else if (d0 <= 0.0f)
			{
				// A projection at or before start, including a zero-length segment where both dots
				// are zero, clamps to start.
				point = line.start;
			}
			else if (d1 >= 0.0f)
			{
				point = line.end;
			}
			else
			{
				// Any case the tests above do not catch falls back to start.
				point = line.start;
			}
		}

		/// <summary>
		/// Scratch list for Intersect_LineSegment_Circle; capacity 2 matches its at most two
		/// crossings.
		/// </summary>
		static List<Vector2> SOLVES_HOLDER = new List<Vector2>(2);
	}
}

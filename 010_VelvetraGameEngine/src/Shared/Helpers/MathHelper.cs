/*
 * Static 2D geometry helpers over Vector2D: point-in-polygon, rectangle and circle overlap,
 * distances, angles, vector normalization and wall reflection. Each method reads only its
 * arguments and keeps no state, so calls can come in any order. PointBetweenCircleCenters and
 * CheckCircleCollision build on DistanceBetweenPoints, and CalculateAngle uses ConvertToDegrees.
 * Rectangles are given as a corner position plus width and height, with the far edges at X + width
 * and Y + height.
 */
using System;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.Engine.Shared.Helpers
{
	public class MathHelper
	{
		/// <summary>
		/// Even-odd ray test: it counts how many polygon edges cross a horizontal ray running left
		/// from p, and an odd count means inside. An empty array leaves j at -1, skips the loop and
		/// returns false.
		/// </summary>
		public static bool PointInPolygon (Vector2D p, Vector2D[] points)
		{
			int i;
			// j trails i by one vertex and starts at the last one, so the first edge checked is
			// the closing edge from the last vertex back to the first.
			int j = points.Length - 1;
			var oddNodes = false;

			var X = new double[points.Length];
			var Y = new double[points.Length];

			var x = p.X;
			var y = p.Y;

			int pointIndex = 0;

			foreach (var point in points) {
				X[pointIndex] = point.X;
				Y[pointIndex] = point.Y;
				pointIndex++;
			}

			for (i = 0; i < points.Length; i++) {
				// The half-open test (one end below y, the other at or above) counts a vertex
				// lying on the ray for only one of its two edges. It also skips horizontal edges,
				// which keeps the division below from hitting zero.
				if ((Y [i] < y && Y [j] >= y) || (Y [j] < y && Y [i] >= y)) {
					if ((X [i] <= x || X [j] <= x)) {
						// Toggles when the edge crosses y to the left of p. Example: square
						// (0,0),(2,0),(2,2),(0,2) and p=(1,1): only the edge (0,2)-(0,0) crosses,
						// at x 0 < 1, so the result is true.
						oddNodes = oddNodes != X [i] + (y - Y [i]) / (Y [j] - Y [i]) * (X [j] - X [i]) < x;
					}
				}
				j = i;
			}

			return oddNodes;
		}

		public static bool RectangleContainsRetangle (Vector2D containedPosition, double containedWidth, double containedHeight, Vector2D containerPosition, double containerWidth, double containerHeight)
		{
			// Edges are inclusive, so a rectangle that shares a border with its container still
			// counts as contained.
			return containedPosition.X >= containerPosition.X
			&& containedPosition.X + containedWidth <= containerPosition.X + containerWidth
			&& containedPosition.Y >= containerPosition.Y
			&& containedPosition.Y + containedHeight <= containerPosition.Y + containerHeight;
		}

		public static double DistanceBetweenPoints (Vector2D firstPoint, Vector2D secondPoint)
		{
			double distance = 0f;

			distance = Math.Sqrt (Math.Pow (firstPoint.X - secondPoint.X, 2) + Math.Pow (firstPoint.Y - secondPoint.Y, 2));

			return distance;
		}

		/// <summary>
		/// Returns the direction from secondPoint to firstPoint in whole degrees, measured from the
		/// positive X axis toward positive Y; the int casts truncate fractions.
		/// </summary>
		public static int CalculateAngle (Vector2D firstPoint, Vector2D secondPoint)
		{
			double xDiff = firstPoint.X - secondPoint.X;
			double yDiff = firstPoint.Y - secondPoint.Y;
			int rotation = 0;
			double distance = Math.Sqrt (Math.Pow (xDiff, 2) + Math.Pow (yDiff, 2));

			// Points on an axis are returned directly; identical points give xDiff 0 and yDiff 0
			// and so return 270.
			if (xDiff == 0 || yDiff == 0) {
				if (xDiff == 0) {
					if (yDiff > 0)
						return 90;
					else
						return 270;
				} else if (xDiff < 0)
					return 180;
				else
					return 0;
			}

			// Each quadrant takes the acos of the component that measures from that quadrant's
			// starting axis, then adds 0, 90, 270 or 180. Example: diff (-1,1) gives
			// acos(1/√2)=45, plus 90 = 135; diff (1,-1) gives 45 + 270 = 315.
			if (yDiff > 0) {
				if (xDiff > 0) {
					rotation = (int)ConvertToDegrees ((float)Math.Acos (xDiff / distance));
					if (rotation == 360)
						rotation = 0;
				} else
					rotation = (int)ConvertToDegrees ((float)Math.Acos (yDiff / distance)) + 90;
			} else if (xDiff > 0) {
				rotation = (int)ConvertToDegrees ((float)Math.Acos (((yDiff * -1)) / distance)) + 270;

				if (rotation == 0)
					rotation = 360;
			} else {
				rotation = (int)ConvertToDegrees ((float)Math.Acos (((xDiff * -1)) / distance)) + 180;
			}

			return rotation;
		}

		public static float ConvertToDegrees (float radian)
		{
			return (radian * 180) / (float)Math.PI;
		}

		public static Vector2D DifferenceBetweenPoints (Vector2D firstPoint, Vector2D secondPoint)
		{
			double xDiff = firstPoint.X - secondPoint.X;
			double yDiff = firstPoint.Y - secondPoint.Y;

			return new Vector2D (xDiff, yDiff);
		}

		/// <summary>
		/// Returns the unit vector pointing opposite to the input; a zero-length input divides 0 by
		/// 0 and yields NaN components.
		/// </summary>
		public static Vector2D NormalizeVector (Vector2D vector)
		{
			double xDiff = vector.X;
			double yDiff = vector.Y;

			double length = Math.Sqrt ((xDiff * xDiff) + (yDiff * yDiff));

			return new Vector2D (-xDiff / length, -yDiff / length);
		}

		/// <summary>
		/// Same as NormalizeVector but keeps the input's direction; zero length also yields NaN.
		/// </summary>
		public static Vector2D NormalizeVector2D (Vector2D vector)
		{
			double xDiff = vector.X;
			double yDiff = vector.Y;

			double length = Math.Sqrt ((xDiff * xDiff) + (yDiff * yDiff));

			return new Vector2D (xDiff / length, yDiff / length);
		}

		/// <summary>
		/// True when the object touches or passes any side of the wall box, so it is false only
		/// when the object lies strictly inside.
		/// </summary>
		public static bool CheckBoxCollision (Vector2D objectPosition, double objectWidth, double objectHeight, Vector2D wallPosition, double wallWidth, double wallHeight)
		{
			if (objectPosition.X <= wallPosition.X ||
			    objectPosition.X + objectWidth >= wallPosition.X + wallWidth ||
			    objectPosition.Y <= wallPosition.Y ||
			    objectPosition.Y + objectHeight >= wallPosition.Y + wallHeight) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Flips a direction component only when the object is past that side and still moving
		/// outward, so an object already heading back in is not turned around again on the next
		/// call.
		/// </summary>
		public static Vector2D CollisionReflect (Vector2D objectDirection, Vector2D objectPosition, double objectWidth, double objectHeight, Vector2D wallPosition, double wallWidth, double wallHeight)
		{
			if (objectPosition.X < wallPosition.X && objectDirection.X < 0)
				objectDirection.X *= -1;

			if (objectPosition.X + objectWidth > wallPosition.X + wallWidth && objectDirection.X > 0)
				objectDirection.X *= -1;

			if (objectPosition.Y < wallPosition.Y && objectDirection.Y < 0)
				objectDirection.Y *= -1;

			if (objectPosition.Y + objectHeight > wallPosition.Y + wallHeight && objectDirection.Y > 0)
				objectDirection.Y *= -1;

			return objectDirection;
		}

		/// <summary>
		/// Returns the point on the line from firstCenter toward secondCenter, at firstRadius plus
		/// half of |distance - radius sum|. Example: centers (0,0) and (10,0), radii 2 and 3: gap
		/// 5, offset 2 + 2.5 = 4.5, result (4.5,0), midway between the circle edges at 2 and 7.
		/// </summary>
		public static Vector2D PointBetweenCircleCenters (Vector2D firstCenter, double firstRadius, Vector2D secondCenter, double secondRadius)
		{
			double distance = DistanceBetweenPoints (firstCenter, secondCenter);
			// Coincident centers give no direction and would divide by zero below, so
			// firstCenter's coordinates are returned.
			if (distance == 0)
				return new Vector2D (firstCenter.X, firstCenter.Y);

			double gap = Math.Abs (distance - (firstRadius + secondRadius));
			double middle = gap / 2;
			double collisionRadius = firstRadius + middle;

			double py;

			// The sign branches rebuild (second - first) / distance on each axis from its absolute
			// value.
			if (firstCenter.Y < secondCenter.Y) {
				py = firstCenter.Y + Math.Abs (firstCenter.Y - secondCenter.Y) / distance * collisionRadius;
			} else {
				py = firstCenter.Y - Math.Abs (firstCenter.Y - secondCenter.Y) / distance * collisionRadius;
			}

			double px;

			if (firstCenter.X < secondCenter.X) {
				px = firstCenter.X + Math.Abs (firstCenter.X - secondCenter.X) / distance * collisionRadius;
			} else {
				px = firstCenter.X - Math.Abs (firstCenter.X - secondCenter.X) / distance * collisionRadius;
			}


			return new Vector2D (px, py);
		}

		/// <summary>
		/// True only when firstDirection points away from secondPosition on both axes; a zero
		/// direction component or equal coordinates on either axis gives false.
		/// </summary>
		public static bool GoingOppositeDirection (Vector2D firstPosition, Vector2D secondPosition, Vector2D firstDirection)
		{
			if (firstDirection.X < 0 && secondPosition.X > firstPosition.X) {
				if (firstDirection.Y < 0 && secondPosition.Y > firstPosition.Y || firstDirection.Y > 0 && secondPosition.Y < firstPosition.Y) {
					return true;
				}
			}

			if (firstDirection.X > 0 && secondPosition.X < firstPosition.X) {
				if (firstDirection.Y < 0 && secondPosition.Y > firstPosition.Y || firstDirection.Y > 0 && secondPosition.Y < firstPosition.Y) {
					return true;
				}
			}
			return false;
		}

		public static bool CheckRectangleCollision (Vector2D object1Position, double object1Width, double object1Height, Vector2D object2Position, double object2Width, double object2Height)
		{
			// Strict comparisons mean rectangles that only share an edge do not collide, unlike
			// CheckCircleCollision, where touching counts.
			return (
				object1Position.X < object2Position.X + object2Width &&
				object1Position.X + object1Width > object2Position.X &&
				object1Position.Y < object2Position.Y + object2Height &&
				object1Position.Y + object1Height > object2Position.Y);
		}

		public static bool CheckCircleCollision (Vector2D firstCenter, double firstRadius, Vector2D secondCenter, double secondRadius)
		{
			double distance = DistanceBetweenPoints (firstCenter, secondCenter);
			double radiusSum = firstRadius + secondRadius;

			// Touching circles, whose distance equals the radius sum, count as colliding.
			return distance <= radiusSum;
		}
	}
}

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AlienInvasion.CollisionPhysics
{
	/// <summary>
	/// This is a line segment from levelPos to endPos.
	/// </summary>
	internal class CollisionLine : CollisionObject
	{
		public Vector2 endPos = Vector2.Zero;

		public CollisionLine(Vector2 startPos, Vector2 endPos)
		{
			levelPos = startPos;
			this.endPos = endPos;
		}

		//http://en.wikipedia.org/wiki/Line%E2%80%93line_intersection

		public static bool LineIntersection(Vector2 startLine1, Vector2 endLine1, Vector2 startLine2, Vector2 endLine2, ref Vector2 intersectionPoint)
		{
			float denominator = (endLine1.Y - startLine1.Y) * (startLine2.X - endLine2.X) - (startLine2.Y - endLine2.Y) * (endLine1.X - startLine1.X);
			float numeratorS1 = (endLine1.Y - startLine1.Y) * (startLine2.X - startLine1.X) - (startLine2.Y - startLine1.Y) * (endLine1.X - startLine1.X);
			float numeratorS2 = (startLine2.Y - startLine1.Y) * (startLine2.X - endLine2.X) - (startLine2.Y - endLine2.Y) * (startLine2.X - startLine1.X);
			// Collinear segments are rejected along with parallel ones, even if they overlap.
			if (denominator == 0f && numeratorS1 == 0f && numeratorS2 == 0f) { //if lines are the same, then there can't be an intersection point
				return false;
			}
			if (denominator == 0f) { //if the lines are parallel
				return false;
			}
			// These are the parameters along each segment. Because S2 scales line 1's direction,
			// S2 places the point on line 1 and S1 places it on line 2.
			float S1 = numeratorS1 / denominator;
			float S2 = numeratorS2 / denominator;
			Vector2 pointOnLine1 = Vector2.Zero;
			pointOnLine1.X = startLine1.X + (endLine1.X - startLine1.X) * S2;
			pointOnLine1.Y = startLine1.Y + (endLine1.Y - startLine1.Y) * S2; //find the intersection point on one of the lines
			// The endpoints are inclusive, so segments that touch only at an end still count. On a
			// miss, intersectionPoint is left unchanged.
			if (S1 >= 0f && S1 <= 1f && S2 >= 0f && S2 <= 1f) { //if the intersection point actually lies on both line segments
				intersectionPoint = pointOnLine1; //set the intersection point
				return true;
			}
			return false;
		}
	}
}

using System;
using Microsoft.Xna.Framework;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AlienInvasion.CollisionPhysics
{
	/// <summary>
	/// Axis-aligned collision box whose top-left corner is levelPos and whose extent is boxSize. It
	/// also serves as the base for slopes and one-way platforms.
	/// </summary>
	internal class CollisionRectangle : CollisionObject
	{
		public Vector2 boxSize;

		public CollisionRectangle(Rectangle boundingBox)
		{
			levelPos.X = boundingBox.X;
			levelPos.Y = boundingBox.Y;
			boxSize.X = boundingBox.Width;
			boxSize.Y = boundingBox.Height;
		}

		/// <summary>
		/// The tests are strict, so boxes that only share an edge do not count as touching. For
		/// example, a box spanning 0 to 10 on X does not intersect one that starts at X = 10.
		/// </summary>
		public virtual bool Intersects(Vector2 levelPos, Vector2 boxSize, CollisionRectangle testObject)
		{
			if (levelPos.X + boxSize.X > testObject.levelPos.X) {
				if (levelPos.X < testObject.levelPos.X + testObject.boxSize.X) {
					if (levelPos.Y + boxSize.Y > testObject.levelPos.Y) {
						if (levelPos.Y < testObject.levelPos.Y + testObject.boxSize.Y) {
							return true;
						}
					}
				}
			}
			return false;
		}

		public virtual float GetLineY(float pointX, CollisionSlope testObject)
		{
			// This is the rise per unit of X from the left edge to the right edge. With heightLeft
			// 0, heightRight 20 and width 40 it gives 0.5, so the surface height is 10 at X = 20.
			float slope =  (testObject.heightLeft - testObject.heightRight) / (0 - testObject.boxSize.X);
			return (pointX * slope) + testObject.heightLeft;
		}

		public override bool CollisionTest(CollisionObject otherObject, Vector2 movementSpeed, Vector2 oldSpeed, bool allowPushback, ref Vector2 intersectionPoint)
		{
			if (otherObject is CollisionLine) { //from collisionline
				CollisionLine otherLine = (CollisionLine)otherObject;

				Vector2 leftHit = Vector2.Zero; //create new CollisionLine objects matching each side of the collision box
				Vector2 rightHit = Vector2.Zero;
				Vector2 topHit = Vector2.Zero;
				Vector2 bottomHit = Vector2.Zero;
				CollisionLine topSide = new CollisionLine(levelPos, new Vector2(levelPos.X + boxSize.X, levelPos.Y));
				CollisionLine rightSide = new CollisionLine(new Vector2(levelPos.X + boxSize.X, levelPos.Y), new Vector2(levelPos.X + boxSize.X, levelPos.Y + boxSize.Y));
				CollisionLine bottomSide = new CollisionLine(new Vector2(levelPos.X + boxSize.X, levelPos.Y + boxSize.Y), new Vector2(levelPos.X, levelPos.Y + boxSize.Y));
				CollisionLine leftSide = new CollisionLine(new Vector2(levelPos.X, levelPos.Y + boxSize.Y), levelPos);

				// The non-short-circuit | is used so that all four side tests run and fill their
				// out points. With || the later points would stay at zero.
				if ( (CollisionLine.LineIntersection(otherLine.levelPos, otherLine.endPos, topSide.levelPos, topSide.endPos, ref topHit)) |
				    (CollisionLine.LineIntersection(otherLine.levelPos, otherLine.endPos, rightSide.levelPos, rightSide.endPos, ref rightHit)) |
				    (CollisionLine.LineIntersection(otherLine.levelPos, otherLine.endPos, bottomSide.levelPos, bottomSide.endPos, ref bottomHit)) |
				    (CollisionLine.LineIntersection(otherLine.levelPos, otherLine.endPos, leftSide.levelPos, leftSide.endPos, ref leftHit)))
				{ //test whether the line intersects one of the four lines that make up the CollisionRectangle box
					// Vector2.Zero is treated as "no hit", so an intersection lying exactly at the
					// world origin is ignored here.
					Vector2 firstIntersect = leftHit != Vector2.Zero ? leftHit : (rightHit != Vector2.Zero ? rightHit : (topHit != Vector2.Zero ? topHit : bottomHit)); //get the first point where the line intersected with the rectangle
					// The order is reversed from the line above, so the two picks only differ when
					// two or more sides were hit.
					Vector2 secondIntersect = bottomHit != Vector2.Zero ? bottomHit : (topHit != Vector2.Zero ? topHit : (rightHit != Vector2.Zero ? rightHit : leftHit)); //get the second point where the line intersected with the rectangle (note that this intersection point is the first point, should the line have only intersected once) 
					intersectionPoint = (firstIntersect + (0.5f * (secondIntersect - firstIntersect))); //the intersectionPoint is the midpoint between the two intersection points (basically where the line is in the rectangle)
					return true;
				}
				return false;
			}
			else if (otherObject is CollisionSlope) { //from collisionslope
				CollisionSlope otherSlope = (CollisionSlope)otherObject;

				blockSettings.blockedRight = false; //reset boolean checks for movement blocks
				blockSettings.blockedLeft = false;
				blockSettings.blockedUp = false;
				blockSettings.blockedDown = false;
				if (Intersects(levelPos, boxSize, otherSlope)) { //if there's a rough collision (collision boxes overlapping)
					float localIntersectX = 0; //placeholders
					// When the slope rises to the right, the box's right corner is the one that
					// meets the surface first, so that corner is measured instead of the left.
					if (otherSlope.heightLeft < otherSlope.heightRight) { //if the left height is lower than the right (check the right corner of the CollisionRectangle box instead of the left)
						localIntersectX = levelPos.X + boxSize.X - otherSlope.levelPos.X; //gets the amount of the slope the box is sitting on top of (NOTE: This value is flipped relative to the collision box)
					}
					else {
						localIntersectX = levelPos.X - otherSlope.levelPos.X; //gets the amount of the slope the box is sitting on top of
					}
					// The result is the world Y of the slope surface under the chosen corner. Y
					// grows downward, so the height is subtracted from the slope's bottom edge.
					float intersectLineY = otherSlope.levelPos.Y + otherSlope.boxSize.Y - GetLineY (localIntersectX, otherSlope); //calculation to get how high up the side of the slope it is

					// The 1-unit tolerance keeps a box resting exactly on the surface counted as
					// standing on it.
					if (levelPos.Y + boxSize.Y >= intersectLineY - 1) { //if the collision box is actually on top of the collisionslope
						maxMove.X = movementSpeed.X;
						// When the corner is off the left end of the slope, the edge height is
						// used. Extrapolating the line there would pull the box up the outside of
						// the slope.
						if ((int)localIntersectX <= 0) { //prevent the object from snapping up when pushed onto a side of the slope (part 1)
							maxMove.Y = (otherSlope.levelPos.Y + otherSlope.boxSize.Y - otherSlope.heightLeft) - (oldPos.Y + boxSize.Y); //prevent the object from snapping up when pushed onto a side of the slope (part 2)
						}
						else if ((int)(localIntersectX + 1) >= otherSlope.boxSize.X) { //prevent the object from snapping up when pushed onto a side of the slope (part 1)
							maxMove.Y = (otherSlope.levelPos.Y + otherSlope.boxSize.Y - otherSlope.heightRight) - (oldPos.Y + boxSize.Y); //prevent the object from snapping up when pushed onto a side of the slope (part 2)
						} else {
							maxMove.Y = intersectLineY - (oldPos.Y + boxSize.Y);
						}
						blockSettings.blockedDown = true;
						return true;
					}
					else { //CollisionRectangle is at a side of the CollisionSlope
						// Boxes hitting the slope's side are not blocked here, because the slope
						// does not act as a wall.
						maxMove = movementSpeed;
						return false;
					}
				}
				else { //Not even close to colliding
					return false;
				}
			}
			else if (otherObject is CollisionRectangle)
			{
				CollisionRectangle otherRectangle = (CollisionRectangle)otherObject;

				blockSettings.blockedRight = false; //reset boolean checks for movement blocks
				blockSettings.blockedLeft = false;
				blockSettings.blockedUp = false;
				blockSettings.blockedDown = false;
				if (Intersects(levelPos, boxSize, otherRectangle)) //if there's a rough collision (collision boxes overlapping)
				{
					if (allowPushback == false) { //if the player isn't allowed to be pushed back (like CollisionAbove)
						maxMove = movementSpeed;
						return true;
					}
					float nextPointX = 0; //placeholder
					float intersectX = 0; //placeholder
					float nextPointY = 0; //placeholder
					float intersectY = 0; //placeholder
					float xCollideMag = 1; //placeholder
					float yCollideMag = 1; //placeholder
					bool xCollide = false;
					bool yCollide = false;
					bool bothCollide = false;
					if (movementSpeed.X != 0f) {
						if (movementSpeed.X > 0) {
							nextPointX = oldPos.X + boxSize.X; //x position of the other side of the movement box (in terms of horizontal velocity)
							intersectX = otherRectangle.levelPos.X; //location of the collision we will hit
						} else {
							nextPointX = oldPos.X; //x position of the other side of the movement box (in terms of horizontal velocity)
							intersectX = otherRectangle.levelPos.X + otherRectangle.boxSize.X; //location of the collision we will hit
						}
						// This is the fraction of this frame's X move at which the leading edge
						// reaches the other box's facing edge. For example, a gap of 3 while
						// moving 6 gives 0.5. Any value outside 0 to 1 means the edges don't meet
						// during this move.
						xCollideMag = (intersectX - nextPointX) / movementSpeed.X;
					} else if (movementSpeed.Y == 0) {
						// The value -1 marks an axis as "not hit" when the object is not moving at
						// all.
						xCollideMag = -1;
					} else {
						xCollideMag = 1;
					}
					if (movementSpeed.Y != 0f) { //if not moving vertically or completely vertically or horizontally, account for vertical collisions as well
						if (movementSpeed.Y > 0) {
							nextPointY = oldPos.Y + boxSize.Y; //y position of the other side of the movement box (in terms of vertical velocity)
							intersectY = otherRectangle.levelPos.Y; //location of the collision we will hit
						} else {
							nextPointY = oldPos.Y; //y position of the other side of the movement box (in terms of vertical velocity)
							intersectY = otherRectangle.levelPos.Y + otherRectangle.boxSize.Y; //location of the collision we will hit
						}
						yCollideMag = (intersectY - nextPointY) / movementSpeed.Y;
					} else if (movementSpeed.X == 0) {
						yCollideMag = -1;
					} else {
						yCollideMag = 1;
					}
					// If the only moving axis gives a negative fraction, the boxes already
					// overlapped before the move, so both axes are treated as the overlap case.
					if (movementSpeed.X == 0f && yCollideMag < 0 || movementSpeed.Y == 0f && xCollideMag < 0) {
						xCollideMag = -1f;
						yCollideMag = -1f;
					}
					if (xCollideMag < 0 && yCollideMag < 0) {
						bothCollide = true;
					}
					if ((xCollideMag < 1 && xCollideMag >= 0) && yCollideMag < 0) {
						xCollide = true;

					}
					if ((yCollideMag < 1 && yCollideMag >= 0) && xCollideMag < 0) {
						yCollide = true;
					}
					if ((xCollideMag < 1 && xCollideMag >= 0) && (yCollideMag >= 1) && (movementSpeed.Y == 0)) {
						xCollide = true;
					}
					if ((yCollideMag < 1 && yCollideMag >= 0) && (xCollideMag >= 1) && (movementSpeed.X == 0)) {
						yCollide = true;
					}
					// When both axes would hit within this move, the axis reached first wins. A
					// tie falls to the Y axis.
					if ((xCollideMag < 1 && xCollideMag >= 0) && (yCollideMag < 1 && yCollideMag >= 0)) {
						if (xCollideMag < yCollideMag) {
							xCollide = true;
						} else if (xCollideMag > yCollideMag) {
							yCollide = true;
						} else {
							// Math.Abs never returns a negative value, so this branch always goes
							// to the Y axis.
							if (movementSpeed.X == 0 && Math.Abs(oldSpeed.X) < 0 && oldSpeed.Y != 0) {
								xCollide = true;
							} else {
								yCollide = true;
							}
						}
					}
					if (xCollide) { //the object is colliding in the X direction, not allow movement in x direction further than where the collision is detected, and allow full movement in y direction
						// This shortens X to exactly the contact distance while Y keeps moving
						// freely, which allows sliding along walls.
						maxMove.X = movementSpeed.X * xCollideMag;
						maxMove.Y = movementSpeed.Y;
						if (movementSpeed.X > 0) {
							blockSettings.blockedRight = true;
						} else {
							blockSettings.blockedLeft = true;
						}
					} else if (yCollide) { //the object is colliding in the Y direction, not allow movement in y direction further than where the collision is detected, and allow full movement in x direction
						maxMove.X = movementSpeed.X;
						maxMove.Y = movementSpeed.Y * yCollideMag;
						if (movementSpeed.Y > 0) {
							blockSettings.blockedDown = true;
						} else {
							blockSettings.blockedUp = true;
						}
					} else if (bothCollide) { //by coincidence, the object is colliding in both the x and y directions. 
						// In the overlap case the box is pushed toward the other box's top-left,
						// whatever the actual direction. A Y push overwrites any X push.
						if (movementSpeed.X != 0f) {
							nextPointX = oldPos.X + boxSize.X; //x position of the other side of the movement box (in terms of horizontal velocity)
							intersectX = otherRectangle.levelPos.X; //location of the collision we will hit
							maxMove.X = intersectX - nextPointX;
							maxMove.Y = 0;
							blockSettings.blockedRight = true;
						}
						if (movementSpeed.Y != 0f || movementSpeed.X == 0) {
							maxMove.X = 0;
							nextPointY = oldPos.Y + boxSize.Y; //y position of the other side of the movement box (in terms of vertical velocity)
							intersectY = otherRectangle.levelPos.Y; //location of the collision we will hit
							maxMove.Y = intersectY - nextPointY;
							blockSettings.blockedDown = true;
						}
					} else {
						maxMove = movementSpeed;
					}
					// CollisionAbove works as a one-way platform. It only ever blocks downward
					// movement, and only when the object's bottom started at or above the platform
					// top.
					if (otherObject is CollisionAbove) { //in the event that the collision object is specified to be a CollisionAbove
						maxMove.X = movementSpeed.X; //don't block movement in the x direction
						blockSettings.blockedLeft = false;
						blockSettings.blockedRight = false;
						blockSettings.blockedUp = false;
						// Both rising objects and objects already below the top pass through
						// freely. This is how jumping up through a platform works.
						if (movementSpeed.Y <= 0 || ((oldPos.Y + boxSize.Y) > otherObject.levelPos.Y)) { //the object is moving upward or was already below the top of the platform
							maxMove.Y = movementSpeed.Y; // don't block the movement in the y direction
							blockSettings.blockedDown = false; //set value so blockedDown doesn't get set in this if block's parent if statement
							return false;
						}
					}
					return true; //collide
				}
				else { //collision boxes aren't close enough to collide
					return false;
				}
			}
			else { //not from current collision object types (didn't specify to prevent error)
				return false;
			}

		}
	}
	
}

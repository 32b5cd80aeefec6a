/*
 * Marks a rectangle as a one-way platform: CollisionTest defers to the rectangle logic, which,
 * when this is the other object, only blocks downward movement from above.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AlienInvasion.CollisionPhysics
{
	internal class CollisionAbove : CollisionRectangle
	{
		public CollisionAbove(Rectangle boundingBox) : base(boundingBox)
		{
		}

		public override bool CollisionTest(CollisionObject otherObject, Vector2 movementSpeed, Vector2 oldSpeed, bool allowPushback, ref Vector2 intersectionPoint)
		{
			return base.CollisionTest(otherObject, movementSpeed, oldSpeed, allowPushback, ref intersectionPoint);
		}
	}
	
}

/*
 * Describes a sloped block as a bounding rectangle plus surface heights at its left and right
 * edges, measured up from the box bottom; the rectangle collision code uses these to place a mover
 * on the incline.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AlienInvasion.CollisionPhysics
{
	internal class CollisionSlope : CollisionRectangle
	{
		public float heightLeft;
		public float heightRight;

		public CollisionSlope(Rectangle boundingBox, float heightLeft, float heightRight) : base(boundingBox)
		{
			this.heightLeft = heightLeft;
			this.heightRight = heightRight;
			// Each height is clamped to 0..box height, so a 32-high box given heightLeft 40 stores
			// 32.
			if (heightLeft > boundingBox.Height)
			{
				this.heightLeft = boundingBox.Height;
			}
			if (heightRight > boundingBox.Height)
			{
				this.heightRight = boundingBox.Height;
			}
			if (heightLeft < 0)
			{
				this.heightLeft = 0;
			}
			if (heightRight < 0)
			{
				this.heightRight = 0;
			}
		}

		public override bool CollisionTest(CollisionObject otherObject, Vector2 movementSpeed, Vector2 oldSpeed, bool allowPushback, ref Vector2 intersectionPoint)
		{
			return base.CollisionTest(otherObject, movementSpeed, oldSpeed, allowPushback, ref intersectionPoint);
		}

	}
}

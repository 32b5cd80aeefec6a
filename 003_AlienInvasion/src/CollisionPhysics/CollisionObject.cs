using Microsoft.Xna.Framework;

namespace AlienInvasion.CollisionPhysics
{
    /// <summary>
    /// Sides of an object that are blocked.
    /// </summary>
    struct BlockSettings
    {
        public bool blockedLeft;
        public bool blockedRight;
        public bool blockedUp;
        public bool blockedDown;

        public BlockSettings(bool blockedLeft, bool blockedRight, bool blockedUp, bool blockedDown)
        {
            this.blockedLeft = blockedLeft;
            this.blockedRight = blockedRight;
            this.blockedUp = blockedUp;
            this.blockedDown = blockedDown;
        }
    }
    
	/// <summary>
	/// The basic Collision object which act as basics
	/// All other CollisionObjects will have the same properties and also get the same methods for collision
	/// Some CollisionObjects will get additional methods for their specific shape
	/// </summary>
	class CollisionObject
	{
		public Vector2 levelPos;
		public Vector2 oldPos;
		public Vector2 maxMove;
		
        public BlockSettings blockSettings = new BlockSettings(false, false, false, false);

        /// <summary>
        /// intersectionPoint is by ref so an override can return where the contact happened.
        /// </summary>
        public virtual bool CollisionTest(CollisionObject otherObject, Vector2 movementSpeed, Vector2 oldSpeed, bool allowPushback, ref Vector2 intersectionPoint)
        {
			return false;
        }
	}
}

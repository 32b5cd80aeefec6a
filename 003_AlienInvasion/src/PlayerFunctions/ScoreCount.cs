/*
 * Holds a pair of score values for the player.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AlienInvasion.CollisionPhysics;

namespace AlienInvasion.PlayerFunctions
{
	internal struct ScoreCount
	{
		public int scoreCounter;
		public int totalScore;

		public ScoreCount(int scoreCounter, int totalScore)
		{
			// A negative scoreCounter becomes 0; totalScore is stored as given, even if negative.
			if (scoreCounter >= 0)
			{
				this.scoreCounter = scoreCounter;
			}
			else
			{
				this.scoreCounter = 0;
			}
			this.totalScore = totalScore;
		}
	}
}

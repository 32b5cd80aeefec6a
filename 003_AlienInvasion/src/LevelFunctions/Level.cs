/*
 * Runs one playable stage: the constructor builds the sprite list from the spawn map and starts
 * the ambience cue, UpdateLevel advances one frame, and DrawLevel renders it. While paused,
 * UpdateLevel only drives the two-screen pause menu and returns early. Otherwise each frame
 * updates layers, players and sprites in that order, then builds a grid of occupied tiles in
 * CollisionHandling, runs every sprite-to-sprite and sprite-to-tile test, and only then lets each
 * sprite resolve its collisions. After that, fades and the camera script in ProcessAutoScroll move
 * on. The camera script can play or stop cues and ends the level. The camera position, the sprite
 * list, the cue list and the fade counters are shared by update and draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AlienInvasion.GameCore;
using AlienInvasion.SpriteFunctions;
using InputFunctions;
using CollisionPhysics=AlienInvasion.CollisionPhysics;
using AlienInvasion.SpriteCollection;

namespace AlienInvasion.LevelFunctions
{
	class Level
	{
		/// <summary>
		/// Pixel edge of one collision tile, so a map cell times tileSize gives its pixel position:
		/// cell (3,2) starts at (96,64).
		/// </summary>
		public const int tileSize = 32;
		protected GraphicsDevice gfxDevice;
		ContentManager contentManager;
		protected PlayerFunctions.Player[] playerList;
		/// <summary>
		/// Set once every player is dying, which starts the game-over cue and blocks pausing.
		/// </summary>
		public bool gameOverPlays;
		/// <summary>
		/// Set once no player is left unkilled, which starts the fade-out to exit.
		/// </summary>
		public bool playersDead;
		//cameraPos: position of camera in level in pixels
		protected Vector2 cameraPos;
		protected GameTime lastGameTime;
		public InputWrapper menuInput;
		/// <summary>
		/// 0 is the main pause screen (Resume/Exit), 1 is the quit confirmation (Yes/No).
		/// </summary>
		protected int pauseMenu;
		/// <summary>
		/// Highlighted entry, always 0 or 1 because it is only reset to 0 or toggled with XOR.
		/// </summary>
		protected int pauseChoice;
		/// <summary>
		/// Opacity of the pause text, kept in 0..1 by DrawLevel.
		/// </summary>
		protected float pauseTweaning;
		public bool exitLevel;
		public bool levelWon;
		protected bool fadingIn;
		protected bool playersReady;
		/// <summary>
		/// Both durations are in seconds but are counted down by a fixed 1/60 per update, so 2
		/// seconds means 120 updates.
		/// </summary>
		protected double fadeInDuration = 2d;
		protected double fadeOutDuration = 1d;
		protected double fadeIn;
		protected double fadeOut;
		protected string startMusic;
		protected LevelLayer[] levelLayers;
		protected List<SpriteSpawn> spawnMap;
		protected List<Sprite> spriteList;
		protected List<Sprite> spriteListDead;
		/// <summary>
		/// DrawLevel draws priorities 0 through maxPriority-1, so a layer, sprite or player with a
		/// higher priority is never drawn.
		/// </summary>
		protected int maxPriority;
		protected Color backgroundColor = Color.CornflowerBlue;
		protected CameraElement[] autoScroll;
		/// <summary>
		/// Index of the camera script step being run; once it reaches the script length, the script
		/// is over.
		/// </summary>
		protected int autoScrollStep;
		protected double autoScrollWaitElapsed;
		/// <summary>
		/// Camera position when the current step began, the base that ScrollCamera measures its
		/// target from.
		/// </summary>
		protected Vector2 autoScrollStart = Vector2.Zero;
		protected SpriteBatch spriteBatch;
		/// <summary>
		/// Indexed [row, column], that is [tile Y, tile X].
		/// </summary>
		protected TileType[,] collisionMap;
		/// <summary>
		/// Rebuilt on every CollisionHandling call: one entry per tile cell that a colliding sprite
		/// overlaps, listing those sprites.
		/// </summary>
		protected List<PosType> spatialHash;
		protected List<Sprite> spriteTable;
		/// <summary>
		/// One shared shape per tile type: CollisionHandling moves it to each cell just before
		/// testing, so it serves every tile of that type.
		/// </summary>
		protected CollisionPhysics.CollisionRectangle tileRectangle = new CollisionPhysics.CollisionRectangle(new Rectangle(0, 0, tileSize, tileSize));
		protected CollisionPhysics.CollisionAbove tileAbove = new CollisionPhysics.CollisionAbove(new Rectangle(0, 0, tileSize, tileSize));
		protected CollisionPhysics.CollisionSlope tileSlope0to32 = new CollisionPhysics.CollisionSlope(new Rectangle(0, 0, tileSize, tileSize), 0f, tileSize);
		protected CollisionPhysics.CollisionSlope tileSlope32to0 = new CollisionPhysics.CollisionSlope(new Rectangle(0, 0, tileSize, tileSize), tileSize, 0f);
		protected SoundBank levelBank;
		protected WaveBank levelAmbience;
		protected WaveBank levelBGM;
		protected Cue activeBGM;
		/// <summary>
		/// Every cue this level starts, kept so StopAllSounds can stop them and StopAmbience can
		/// find them by name.
		/// </summary>
		protected List<Cue> activeCues;
		public Level(GraphicsDevice gfxDevice, ContentManager contentManager, PlayerFunctions.Player[] playerList, Color backgroundColor, LevelLayer[] levelLayers, Vector2 cameraPos, TileType[,] collisionMap, List<SpriteSpawn> spawnMap, CameraElement[] autoScroll, SoundBank levelBank, WaveBank levelAmbience, WaveBank levelBGM, string ambienceTrack, string musicTrack, int maxPriority)
		{
			this.playerList = playerList;
			this.gfxDevice = gfxDevice;
			this.contentManager = contentManager;
			this.cameraPos = cameraPos;
			this.levelLayers = levelLayers;
			this.backgroundColor = backgroundColor;
			this.collisionMap = collisionMap;
			this.spawnMap = spawnMap;
			this.autoScroll = autoScroll;
			// The first script step measures scrolling from the starting camera position.
			this.autoScrollStart = cameraPos;
			this.autoScrollWaitElapsed = 0d;
			this.maxPriority = maxPriority;
			ResetSprites();
			spriteListDead = new List<Sprite>(10000);
			activeCues = new List<Cue>();
			
			this.levelBank = levelBank;
			this.levelAmbience = levelAmbience;
			this.levelBGM = levelBGM;
			
			// Ambience starts only when a track name and both banks are given; background music is
			// not started here but kept in startMusic for the WaitPlayer step.
			if (ambienceTrack != null && levelBank != null && levelAmbience != null)
			{
				Cue ambienceCue = levelBank.GetCue(ambienceTrack);
				ambienceCue.Play();
				activeCues.Add(ambienceCue);
			}
			
			startMusic = musicTrack;
			
			fadingIn = true;
			// Starting at the full duration makes the first frame fully black, since the overlay
			// alpha is fadeIn/fadeInDuration.
			fadeIn = fadeInDuration;
			
			spriteBatch = new SpriteBatch(gfxDevice);
			
			// Gives DrawLevel a non-null time to use if it runs paused before a pause snapshot is
			// taken.
			lastGameTime = new GameTime();
		}
		
		/// <summary>
		/// When the level object is collected, everything loaded through its content manager is
		/// unloaded.
		/// </summary>
		~Level()
		{
			if (contentManager != null)
			{
				contentManager.Unload();
			}
		}
		
		//Set sprite list to spawn map
		protected virtual void ResetSprites()
		{
			// With no spawn map the list stays null; every user of spriteList checks for null.
			spriteList = null;
			
			if (spawnMap != null)
			{
				spriteList = new List<Sprite>();
				
				for (int i = 0; i<spawnMap.Count; i++)
				{
					// One new sprite per spawn entry, in spawn-map order, which is also the update
					// and draw order within a priority.
					spriteList.Add(spawnMap[i].SpawnSprite());
				}
			}
		}
		
		/// <summary>
		/// Converts a hit box to the tile cells it touches; X,Y hold the first cell and
		/// Width,Height hold the last cell, which callers include with &lt;=.
		/// </summary>
		protected virtual Rectangle GetRange(CollisionPhysics.CollisionObject collisionObject)
		{
			if (collisionObject is CollisionPhysics.CollisionRectangle)
			{
				CollisionPhysics.CollisionRectangle collisionRect = (CollisionPhysics.CollisionRectangle)collisionObject;
				// A box at (40,70) with size (20,30) gives X=1, Y=2, Width=60/32=1,
				// Height=100/32=3, so column 1 and rows 2 to 3.
				return new Rectangle((int)(collisionRect.levelPos.X/tileSize), (int)(collisionRect.levelPos.Y/tileSize), (int)((collisionRect.levelPos.X+collisionRect.boxSize.X)/tileSize), (int)((collisionRect.levelPos.Y+collisionRect.boxSize.Y)/tileSize));
			}
			else if (collisionObject is CollisionPhysics.CollisionLine)
			{
				CollisionPhysics.CollisionLine collisionLine = (CollisionPhysics.CollisionLine)collisionObject;
				// Lines get one extra column and row beyond the cell of their far end.
				return new Rectangle((int)(Math.Min(collisionLine.levelPos.X, collisionLine.endPos.X)/tileSize), (int)(Math.Min(collisionLine.levelPos.Y, collisionLine.endPos.Y)/tileSize), (int)(Math.Max(collisionLine.levelPos.X, collisionLine.endPos.X)/tileSize)+1, (int)(Math.Max(collisionLine.levelPos.Y, collisionLine.endPos.Y)/tileSize)+1);
			}
			// Other shapes get an all-zero rectangle, which the callers' inclusive loops treat as
			// the single cell (0,0).
			return new Rectangle();
		}
		
		/// <summary>
		/// Does nothing without a collision map; otherwise it gathers sprites, tests each pair of
		/// sprites, then tests sprites against the tiles they overlap.
		/// </summary>
		protected virtual void CollisionHandling()
		{
			if (collisionMap != null)
			{
				Rectangle collisionRect;
				
				// A fresh list each call, so no cells carry over from the last frame.
				spatialHash = new List<PosType>();
				//Add all sprites in a spatial hash
				//Needed for performance when using many sprites (Constant performance no matter the number of tiles)
				
				spriteTable = new List<Sprite>();
				//Add sprites to a table to be sure that every sprite is seperate for each sprite stored
				
				//Players
				
				for (int p = 0; p < playerList.GetLength(0); p++)
				{
					// Sprites without a hit box or not activated are left out of all tests; those
					// with spriteCollides false still get sprite tests but no tile tests.
					if (playerList[p].spriteHitBox != null && playerList[p].spriteActivated)
					{
						spriteTable.Add(playerList[p]);
						
						if (playerList[p].spriteCollides)
						{
							collisionRect = GetRange(playerList[p].spriteHitBox);
							
							for (int x = collisionRect.X; x <= collisionRect.Width; x++)
							{
								for (int y = collisionRect.Y; y <= collisionRect.Height; y++)
								{
									// Negative cells are skipped here; cells past the map's far
									// edges are kept and filtered out when tiles are tested.
									if (x >= 0 && y >= 0)
									{
										bool foundCell = false;
										
										// Linear search for the cell, so a sprite is added once to
										// each cell it covers and cost grows with the number of
										// occupied cells.
										for (int i = 0; i < spatialHash.Count && !foundCell; i++)
										{
											if (spatialHash[i].levelPos.X == x && spatialHash[i].levelPos.Y == y)
											{
												foundCell = true;
												
												spatialHash[i].spriteList.Add(playerList[p]);
											}
										}
										
										if (!foundCell)
										{
											spatialHash.Add(new PosType(new Vector2(x, y)));
											
											spatialHash[spatialHash.Count-1].spriteList.Add(playerList[p]);
										}
									}
								}
							}
						}
					}
				}
				
				//Enemies/other Sprites
				//sprite is taken to not cause unnecessary coding with casting an Enemy or other type (Not necessary here, and performance remains the same)
				
				if (spriteList != null)
				{
					for (int e = 0; e < spriteList.Count; e++)
					{
						if (spriteList[e].spriteHitBox != null && spriteList[e].spriteActivated)
						{
							spriteTable.Add(spriteList[e]);
							
							if (spriteList[e].spriteCollides)
							{
								collisionRect = GetRange(spriteList[e].spriteHitBox);
								
								for (int x = collisionRect.X; x <= collisionRect.Width; x++)
								{
									for (int y = collisionRect.Y; y <= collisionRect.Height; y++)
									{
										if (x >= 0 && y >= 0)
										{
											bool foundCell = false;
											
											for (int i = 0; i < spatialHash.Count && !foundCell; i++)
											{
												if (spatialHash[i].levelPos.X == x && spatialHash[i].levelPos.Y == y)
												{
													foundCell = true;
													
													spatialHash[i].spriteList.Add(spriteList[e]);
												}
											}
											
											if (!foundCell)
											{
												spatialHash.Add(new PosType(new Vector2(x, y)));
												
												spatialHash[spatialHash.Count-1].spriteList.Add(spriteList[e]);
											}
										}
									}
								}
							}
						}
					}
				}
				
				//Collision detection between every sprite instance (Not using the spatial hash, because sprite count should be low, but can be changed for higher number of sprites at once)
				
				for (int i = 0; i < spriteTable.Count; i++)
				{
					// Starting at i+1 visits each unordered pair once; both directions are then
					// called so each sprite reacts to the other.
					for (int j = i+1; j < spriteTable.Count; j++)
					{
						//Kein Test if both sprite rectangles collide, because already made in collision detection
						//Collision detection between every sprite should be made (Otherwise a player could get stunned by an enemy bullet, but the bullet will disappear anyway)
						spriteTable[i].CollisionTest(spriteTable[j]);
						spriteTable[j].CollisionTest(spriteTable[i]);
					}
				}
				
				//Every tile is tested with all sprites in its hash tile
				//Tile will simulate a different object e.g. Jump through tiles
				//Four tile types: rectangle, above and two slope types
				
				for (int i = 0; i < spatialHash.Count; i++)
				{
					// GetLength(0) is the row count (Y) and GetLength(1) the column count (X);
					// cells outside the map get no tile test.
					if (collisionMap.GetLength(0) > spatialHash[i].levelPos.Y && collisionMap.GetLength(1) > spatialHash[i].levelPos.X)
					{
						// For an Empty cell this stays null, and each sprite in that cell is still
						// called with null.
						CollisionPhysics.CollisionObject collisionObject = null;
	
						switch (collisionMap[(int)spatialHash[i].levelPos.Y, (int)spatialHash[i].levelPos.X])
						{
							case TileType.Rectangle:
								{
									// Cell to pixels: cell (3,2) puts the tile at (96,64).
									tileRectangle.levelPos.X = spatialHash[i].levelPos.X*tileSize;
									tileRectangle.levelPos.Y = spatialHash[i].levelPos.Y*tileSize;
									collisionObject = tileRectangle;
								}
								break;
							case TileType.Above:
								{
									tileAbove.levelPos.X = spatialHash[i].levelPos.X*tileSize;
									tileAbove.levelPos.Y = spatialHash[i].levelPos.Y*tileSize;
									collisionObject = tileAbove;
								}
								break;
							case TileType.Slope0to32:
								{
									tileSlope0to32.levelPos.X = spatialHash[i].levelPos.X*tileSize;
									tileSlope0to32.levelPos.Y = spatialHash[i].levelPos.Y*tileSize;
									collisionObject = tileSlope0to32;
								}
								break;
							case TileType.Slope32to0:
								{
									tileSlope32to0.levelPos.X = spatialHash[i].levelPos.X*tileSize;
									tileSlope32to0.levelPos.Y = spatialHash[i].levelPos.Y*tileSize;
									collisionObject = tileSlope32to0;
								}
								break;
							case TileType.Empty:
								{}
								break;
						}
						
						for (int j = 0; j < spatialHash[i].spriteList.Count; j++)
						{
							spatialHash[i].spriteList[j].CollisionTest(collisionObject);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Runs the current script step once per call; a finished step advances the index, and the
		/// step after it starts on the next call.
		/// </summary>
		public virtual void ProcessAutoScroll(GameTime gameTime)
		{
			if (autoScroll != null && autoScrollStep < autoScroll.GetLength(0))
			{
				bool finished = false;
				
				switch (autoScroll[autoScrollStep].cameraAction)
				{
					//Scroll the camera automatically
					case CameraAction.ScrollCamera:
						{
							// Moves scrollDirection/(scrollDuration*60) per update, so direction
							// (640,0) over 4 seconds moves about 2.67 pixels per update for 240
							// updates.
							cameraPos += autoScroll[autoScrollStep].scrollDirection/(autoScroll[autoScrollStep].scrollDuration*60f);
							
							Vector2 delta = new Vector2(autoScrollStart.X+autoScroll[autoScrollStep].scrollDirection.X-cameraPos.X, autoScrollStart.Y+autoScroll[autoScrollStep].scrollDirection.Y-cameraPos.Y);
							// Done when, on each axis, the remaining distance is zero or has
							// passed the target: with direction (640,0) from (0,0), a camera at
							// 641 gives delta.X=-1 and product -640, Y gives 0, so the camera
							// snaps to (640,0).
							if (delta.X*autoScroll[autoScrollStep].scrollDirection.X <= 0 && delta.Y*autoScroll[autoScrollStep].scrollDirection.Y <= 0)
							{
								finished = true;
								cameraPos = autoScrollStart+autoScroll[autoScrollStep].scrollDirection;
							}
						}
						break;
					//Wait seconds
					case CameraAction.WaitElapsed:
						{
							// Unlike scrolling, this counts real elapsed game time.
							autoScrollWaitElapsed += gameTime.ElapsedGameTime.TotalSeconds;
							
							if (autoScrollWaitElapsed >= autoScroll[autoScrollStep].waitSeconds)
							{
								finished = true;
							}
						}
						break;
					//Wait until the enemies are cleared
					case CameraAction.WaitClear:
						{
							//Only Enemies need to be checked - no other sprites
							bool activeEnemyFound = false;
							if (spriteList != null)
							{
								for (int i = 0; i < spriteList.Count; i++)
								{
									// Only activated, unkilled EnemySprite instances hold the
									// script; other sprites and inactive enemies do not.
									if (spriteList[i] is EnemySprite && spriteList[i].spriteActivated && !spriteList[i].spriteKilled)
									{
										activeEnemyFound = true;
									}
								}
							}
							
							if (!activeEnemyFound)
							{
								finished = true;
							}
						}
						break;
					//Wait for player input to allow progressing - always as last instruction
					case CameraAction.WaitPlayer:
						{
							// True only while every player has playerReady; it also turns on the
							// HUD in DrawLevel.
							playersReady = true;
							for (int i = 0; i < playerList.GetLength(0); i++)
							{
								if (!playerList[i].playerReady)
								{
									playersReady = false;
								}
							}
							if (playersReady)
							{
								if (startMusic != null && levelBank != null && levelBGM != null && LuaDebug.musicOff == 0)
								{
									Cue bgmCue = levelBank.GetCue(startMusic);
									bgmCue.Play();
									activeCues.Add(bgmCue);
									activeBGM = bgmCue;
								}
								
								finished = true;
							}
						}
						break;
					//Stop BGM
					case CameraAction.StopMusic:
						{
							if (activeBGM != null)
							{
								if (activeBGM.IsPlaying || activeBGM.IsPaused)
								{
									activeBGM.Stop(AudioStopOptions.Immediate);
								}
							}
							
							finished = true;
						}
						break;
					//Play BGM
					case CameraAction.PlayMusic:
						{
							// The new cue becomes activeBGM; an earlier music cue is not stopped
							// here but stays in activeCues.
							if (autoScroll[autoScrollStep].playTrack != null && LuaDebug.musicOff == 0)
							{
								Cue bgmCue = levelBank.GetCue(autoScroll[autoScrollStep].playTrack);
								bgmCue.Play();
								activeCues.Add(bgmCue);
								activeBGM = bgmCue;
							}
							
							finished = true;
						}
						break;
					//Stop ambience
					case CameraAction.StopAmbience:
						{
							// Stops every listed cue whose name matches the step's track.
							for (int i = 0; i < activeCues.Count; i++)
							{
								if (activeCues[i].Name == autoScroll[autoScrollStep].playTrack)
								{
									activeCues[i].Stop(AudioStopOptions.Immediate);
								}
							}
							
							finished = true;
						}
						break;
					//Play ambience
					case CameraAction.PlayAmbience:
						{
							if (autoScroll[autoScrollStep].playTrack != null && LuaDebug.musicOff == 0)
							{
								Cue bgmCue = levelBank.GetCue(autoScroll[autoScrollStep].playTrack);
								bgmCue.Play();
								activeCues.Add(bgmCue);
							}
							
							finished = true;
						}
						break;
				}
				
				if (finished)
				{
					autoScrollStep++;
					
					// A next step gets a clean wait timer and measures any scroll from where the
					// camera is now.
					if (autoScrollStep < autoScroll.GetLength(0))
					{
						autoScrollWaitElapsed = 0d;
						autoScrollStart = cameraPos;
					}
					else
					{
						// After the last step the level is won: music gives way to the stage-clear
						// cue, players are locked, and the fade-out waits for that cue to finish.
						levelWon = true;
						
						if (activeBGM != null)
						{
							if (activeBGM.IsPlaying || activeBGM.IsPaused)
							{
								activeBGM.Stop(AudioStopOptions.Immediate);
							}
						}
						
						activeBGM = Game1.soundBankSFX.GetCue("StageClear");
						activeBGM.Play();
						
						for (int i = 0; i < playerList.GetLength(0); i++)
						{
							playerList[i].LockControls(0);
							playerList[i].StageClear();
						}
						
						fadeOut = fadeOutDuration;
					}
				}
			}
		}
		
		/// <summary>
		/// gameTime is passed by ref so resuming can swap in the snapshot taken at pause.
		/// </summary>
		public virtual void UpdateLevel(ref GameTime gameTime)
		{
			((PlayerInput)menuInput).UpdateState();
			
			if (Game1.gamePaused)
			{
				// Resume on the pause key from the main pause screen, or on confirm with Resume
				// highlighted.
				if ((((PlayerInput)menuInput)[MenuKeyIndex.PauseKey] == KeyStatus.JustPressed && pauseMenu == 0) || (((PlayerInput)menuInput)[MenuKeyIndex.ConfirmKey] == KeyStatus.JustPressed && pauseMenu == 0 && pauseChoice == 0))
				{
					Game1.gamePaused = false;
					// The snapshot has zero elapsed time, so the first frame after resume advances
					// nothing by time.
					gameTime = new GameTime(lastGameTime.TotalGameTime, lastGameTime.ElapsedGameTime);
					ResumeAllSounds();
					for (int i = 0; i < playerList.GetLength(0); i++)
					{
						playerList[i].LockControls(2);
					}
				}
				if (((PlayerInput)menuInput)[MenuKeyIndex.UpKey] == KeyStatus.JustPressed || ((PlayerInput)menuInput)[MenuKeyIndex.DownKey] == KeyStatus.JustPressed)
				{
					// Both keys toggle between the two entries.
					pauseChoice ^= 1;
					Game1.soundBankSFX.PlayCue("CursorMove");
				}
				if (((PlayerInput)menuInput)[MenuKeyIndex.ConfirmKey] == KeyStatus.JustPressed)
				{
					Game1.soundBankSFX.PlayCue("CursorSelect");
					// Confirming Exit opens the quit screen with Yes highlighted; a confirm on
					// Resume matches no branch here.
					if (pauseMenu == 0 && pauseChoice == 1)
					{
						pauseMenu = 1;
						pauseChoice = 0;
					}
					else if (pauseMenu == 1 && pauseChoice == 1)
					{
						pauseMenu = 0;
						pauseChoice = 0;
					}
					else if (pauseMenu == 1 && pauseChoice == 0)
					{
						exitLevel = true;
						// The level is dropped on exit, so its batch is released here.
						spriteBatch.Dispose();
					}
				}
				if (((PlayerInput)menuInput)[MenuKeyIndex.CancelKey] == KeyStatus.JustPressed && pauseMenu == 1)
				{
					pauseMenu = 0;
					pauseChoice = 0;
				}
				
				return;
			}
			
			// Pausing is not allowed once the level is won or game over has begun; this frame
			// still runs to the end.
			if (((PlayerInput)menuInput)[MenuKeyIndex.PauseKey] == KeyStatus.JustPressed && !levelWon && !gameOverPlays)
			{
				Game1.gamePaused = true;
				pauseMenu = 0;
				pauseChoice = 0;
				// Stored with zero elapsed time for DrawLevel to use while paused and for the
				// resume above.
				lastGameTime = new GameTime(gameTime.TotalGameTime, new TimeSpan(0));
				PauseAllSounds();
			}
			
			Vector2 resolution = new Vector2(Game1.windowWidth, Game1.windowHeight);
			
			for (int i = 0; i < levelLayers.GetLength(0); i++)
			{
				levelLayers[i].UpdateLayer(gameTime, cameraPos);
			}
			
			// Stays 0 only if every player is dying, which means game over.
			int gameOverTest = 0;
			bool oneAlive = false;
			
			//Update and detect if all players were killed for slowmotion dying affect
			for (int i = 0; i < playerList.GetLength(0); i++)
			{
				playerList[i].UpdatePlayer(gameTime, spriteList, cameraPos, resolution, collisionMap);
				
				if (!playerList[i].spriteKilled)
				{
					oneAlive = true;
				}
				
				if (!playerList[i].playerDying)
				{
					gameOverTest = 1;
				}
			}
			
			if (!oneAlive)
			{
				playersDead = true;
			}
			
			// gameOverPlays makes this run once, however long the players stay dying.
			if (gameOverTest == 0 && !gameOverPlays)
			{
				gameOverPlays = true;
				
				if (activeBGM != null)
				{
					if (activeBGM.IsPlaying || activeBGM.IsPaused)
					{
						activeBGM.Stop(AudioStopOptions.Immediate);
					}
				}
				
				activeBGM = Game1.soundBankSFX.GetCue("GameOver");
				activeBGM.Play();
				
				// The fade counter starts now but only counts down after the game-over cue stops.
				fadeOut = fadeOutDuration;
			}
			
			//Sprites in list are moved
			//Add killed sprites to a reusable list
			if (spriteList != null)
			{
				for (int i = 0; i<spriteList.Count; i++)
				{
					spriteList[i].UpdateSprite(gameTime, spriteList, cameraPos, resolution);
					
					if (spriteList[i].spriteKilled)
					{
						spriteList[i].StopAllSounds();
						
						spriteListDead.Add(spriteList[i]);
						// Removing shifts the next sprite into slot i, so i-- makes the loop
						// revisit that slot rather than skip it.
						spriteList.RemoveAt(i);
						i--;
					}
				}
			}
			
			//Collision detection in level
			CollisionHandling();
			
			// Runs only after CollisionHandling has made every test of this frame.
			for (int i = 0; i < playerList.GetLength(0); i++)
			{
				playerList[i].ResolveCollision();
			}
			
			if (spriteList != null)
			{
				for (int i = 0; i<spriteList.Count; i++)
				{
					// Matches CollisionHandling, which only tested activated sprites.
					if (spriteList[i].spriteActivated)
					{
						spriteList[i].ResolveCollision();
					}
				}
			}
			
			if (fadingIn)
			{
				// A fixed step per update: 2 seconds fade over 120 updates.
				fadeIn -= 1d/60d;
				
				if (fadeIn <= 0d)
				{
					fadingIn = false;
				}
			}
			
			//Process Scroll Array
			if (gameOverTest != 0)
			{
				// Once every player is dying the camera script stops moving on.
				ProcessAutoScroll(gameTime);
			}
			
			//Stop as fast as possible
			
			if (levelWon || playersDead)
			{
				// Waits until the stage-clear or game-over cue has finished, then 1 second of fade
				// before leaving.
				if (activeBGM == null || !activeBGM.IsPlaying)
				{
					fadeOut -= 1d/60d;
					
					if (fadeOut <= 0d)
					{
						exitLevel = true;
						spriteBatch.Dispose();
					}
				}
			}
		}
		
		/// <summary>
		/// While paused, layers and sprites get the pause snapshot so they draw as frozen.
		/// </summary>
		public virtual void DrawLevel(GameTime gameTime)
		{
			gfxDevice.Clear(backgroundColor);
			
			// Drawn in call order, so the priority loop below decides what covers what.
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone);

			Vector2 resolution = new Vector2(Game1.windowWidth, Game1.windowHeight);
			
			GameTime tempGameTime = null;
			
			if (!Game1.gamePaused)
			{
				tempGameTime = gameTime;
			}
			else
			{
				tempGameTime = lastGameTime;
			}
			
			// With deferred sorting, later calls cover earlier ones: within one priority, players
			// cover sprites and sprites cover layers.
			for (int loopPriority = 0; loopPriority < maxPriority; loopPriority++)
			{
				for (int i = 0; i < levelLayers.GetLength(0); i++)
				{
					if (levelLayers[i].layerPriority == loopPriority)
					{
						levelLayers[i].DrawLayer(tempGameTime, spriteBatch, cameraPos, resolution);
					}
				}
				
				//Draw all sprites
				if (spriteList != null)
				{
					for (int i = 0; i < spriteList.Count; i++)
					{
						if (spriteList[i].spriteActivated && spriteList[i].spritePriority == loopPriority)
						{
							spriteList[i].DrawSprite(tempGameTime, spriteBatch, cameraPos, resolution);
						}
					}
				}
				
				//Draw all players
				for (int i = 0; i < playerList.GetLength(0); i++)
				{
					// Players are drawn at their priority whether or not they are activated.
					if (playerList[i].spritePriority == loopPriority)
					{
						playerList[i].DrawSprite(tempGameTime, spriteBatch, cameraPos, resolution);
					}
				}
			}
			
			if (playersReady && !levelWon)
			{
				for (int i = 0; i < playerList.GetLength(0); i++)
				{
					// Each player's HUD is 400 pixels to the right of the one before: x=30, then
					// 430.
					playerList[i].DisplayHUD(new Vector2(30+i*400, 20), spriteBatch);
				}
			}
			
			
			if (Game1.gamePaused || pauseTweaning > 0)
			{
			
				// The text fades in by 0.1 per draw, reaching 1 after 10 draws; the black dim
				// layer below is always drawn at half strength.
				if (Game1.gamePaused && pauseTweaning < 1)
				{
					pauseTweaning += 0.1f;
					
					if (pauseTweaning > 1)
					{
						pauseTweaning = 1;
					}
				}
				
				spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.WhitePixel], new Rectangle(0, 0, (int)resolution.X, (int)resolution.Y), Color.Black*0.5f);
				
				if (pauseMenu == 0)
				{
					spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.PauseTitle], new Vector2(resolution.X/2-Game1.gameGraphics[(int)GameTextures.PauseTitle].Width/2, 200), Color.White*pauseTweaning);
					spriteBatch.Draw(pauseChoice == 0 ? Game1.gameGraphics[(int)GameTextures.PauseResumeSelect] : Game1.gameGraphics[(int)GameTextures.PauseResume], new Vector2(resolution.X/2-Game1.gameGraphics[(int)GameTextures.PauseResume].Width/2, 350), Color.White*pauseTweaning);
					spriteBatch.Draw(pauseChoice == 1 ? Game1.gameGraphics[(int)GameTextures.PauseExitSelect] : Game1.gameGraphics[(int)GameTextures.PauseExit], new Vector2(resolution.X/2-Game1.gameGraphics[(int)GameTextures.PauseExit].Width/2, 420), Color.White*pauseTweaning);
				}
				else if (pauseMenu == 1)
				{
					spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.PauseQuit], new Vector2(resolution.X/2-Game1.gameGraphics[(int)GameTextures.PauseQuit].Width/2, 220), Color.White*pauseTweaning);
					spriteBatch.Draw(pauseChoice == 0 ? Game1.gameGraphics[(int)GameTextures.PauseYesSelect] : Game1.gameGraphics[(int)GameTextures.PauseYes], new Vector2(resolution.X/2-Game1.gameGraphics[(int)GameTextures.PauseYes].Width/2, 330), Color.White*pauseTweaning);
					spriteBatch.Draw(pauseChoice == 1 ? Game1.gameGraphics[(int)GameTextures.PauseNoSelect] : Game1.gameGraphics[(int)GameTextures.PauseNo], new Vector2(resolution.X/2-Game1.gameGraphics[(int)GameTextures.PauseNo].Width/2, 400), Color.White*pauseTweaning);
				}
			}
			// When not paused the text fades out by 0.3 per draw: 1, 0.7, 0.4, 0.1, then 0.
			if (!(Game1.gamePaused && pauseTweaning > 0))
			{
				pauseTweaning -= 0.3f;
				if (pauseTweaning < 0)
				{
					pauseTweaning = 0;
				}
			}
			
			if (levelWon || playersDead)
			{
				if (levelWon)
				{
					spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.StageClearText], new Vector2(resolution.X/2-Game1.gameGraphics[(int)GameTextures.StageClearText].Width/2, resolution.Y/2-Game1.gameGraphics[(int)GameTextures.StageClearText].Height/2), Color.White);
				}
				
				//BGM should end
				//No "else" because of that
				if (activeBGM == null || !activeBGM.IsPlaying)
				{
					// Alpha rises as fadeOut falls: fadeOut 1 gives 0, 0.5 gives half black, 0
					// gives full black.
					spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.WhitePixel], new Rectangle(0, 0, (int)resolution.X, (int)resolution.Y), Color.Black*(float)((fadeOutDuration-fadeOut)/fadeOutDuration));
				}
			}
			else if (fadingIn)
			{
				// fadeIn 2 gives full black, 1 gives half.
				spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.WhitePixel], new Rectangle(0, 0, (int)resolution.X, (int)resolution.Y), Color.Black*(float)(fadeIn/fadeInDuration));
			}
			
			spriteBatch.End();
		}
		
		/// <summary>
		/// Stops player, sprite and level cues; level cues are stopped only if playing or paused.
		/// </summary>
		public virtual void StopAllSounds()
		{
			for (int i = 0; i < playerList.GetLength(0); i++)
			{
				playerList[i].StopAllSounds();
			}
			
			if (spriteList != null)
			{
				for (int i = 0; i < spriteList.Count; i++)
				{
					spriteList[i].StopAllSounds();
				}
			}
			
			if (activeCues != null)
			{
				for (int i = 0; i < activeCues.Count; i++)
				{
					if (activeCues[i] != null)
					{
						if (activeCues[i].IsPlaying || activeCues[i].IsPaused)
						{
							activeCues[i].Stop(AudioStopOptions.Immediate);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Covers players and sprites only; cues in activeCues are not paused or resumed here.
		/// </summary>
		public virtual void PauseAllSounds()
		{
			for (int i = 0; i < playerList.GetLength(0); i++)
			{
				playerList[i].PauseAllSounds();
			}
			
			if (spriteList != null)
			{
				for (int i = 0; i < spriteList.Count; i++)
				{
					spriteList[i].PauseAllSounds();
				}
			}
		}
		
		public virtual void ResumeAllSounds()
		{
			for (int i = 0; i < playerList.GetLength(0); i++)
			{
				playerList[i].ResumeAllSounds();
			}
			
			if (spriteList != null)
			{
				for (int i = 0; i < spriteList.Count; i++)
				{
					spriteList[i].ResumeAllSounds();
				}
			}
		}
	}
}

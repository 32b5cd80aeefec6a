/*
 * Runs the player character each update: it reads input, moves and animates the sprite, picks one
 * of three weapon slots, spends score on powerups, takes damage and draws the HUD. UpdatePlayer
 * drives all of it. It builds the weapon inventory on its first call, sets playerState and picks
 * an animation through SetState, then moves the sprite and updates the weapons. After that it
 * handles purchases and, once the player is ready, keeps the hit box inside the camera.
 * CollisionTest and PlayerHit lower spriteHealth and start the blink and knockback, and
 * PlayerKilled takes over once health reaches zero. DisplayHUD reads the same score, health and
 * weapon fields, and the static powerupList and scoreList tables hold prices and purchase counts
 * shared by every Player.
 */
using AlienInvasion;
using AlienInvasion.CollisionPhysics;
using InputFunctions;
using AlienInvasion.LevelFunctions;
using AlienInvasion.GameCore;
using AlienInvasion.SpriteCollection;
using AlienInvasion.SpriteFunctions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace AlienInvasion.PlayerFunctions
{
  /// <summary>
  /// Player sprite whose behaviour rests on playerState plus the spriteState numbers passed to
  /// SetState. States 57 to 59 are the knockback poses set by PlayerHit, and most control handling
  /// is skipped while one of them runs and its animation is not done.
  /// </summary>
  internal class Player : Sprite
  {
    /// <summary>
    /// Health as shown on the HUD bar. UpdatePlayer moves it toward spriteHealth by 1.5 per update,
    /// so a drop from 100 to 70 drains over 20 updates.
    /// </summary>
    protected float currentHealth = 100f;
    protected GraphicsDevice gfxDevice;
    public int playerScore;
    /// <summary>
    /// HUD slot 0 to 2 the player has picked. It can point at an empty slot; activeWeapon then
    /// stays on the weapon used before, and the buy key tries to purchase that slot.
    /// </summary>
    protected int weaponSelected;
    protected InputWrapper playerInput;
    /// <summary>
    /// Three slots filled on the first UpdatePlayer: slot 0 gets the base Weapon, and slots 1 and 2
    /// stay null until bought.
    /// </summary>
    protected Weapon[] weaponInventory;
    protected Weapon activeWeapon;
    protected PlayerState playerState;
    protected PlayerState previousState;
    protected PlayerAim playerAim;
    /// <summary>
    /// Set when the jump key is released or the sprite starts to descend. While it is set, upward
    /// speed is cut by a quarter each update, so a shorter press gives a lower jump.
    /// </summary>
    protected bool stoppedJumping;
    public bool playerDying;
    /// <summary>
    /// Updates of blink left after a hit; while it is above zero, CollisionTest ignores damage.
    /// </summary>
    public int flashTimer;
    /// <summary>
    /// Price and effect for each powerup: 0 health, 1 ammo refill, then 2 to 4 for weapon slots 0
    /// to 2, which is why weapon code reads powerupList[weaponSelected + 2]. Entry 1 has no
    /// function, and its price is charged directly by the refill path in UpdatePlayer. The array
    /// length also sets the weapon wrap, since 5 - 3 = 2 is the last slot.
    /// </summary>
    protected static Player.Powerup[] powerupList = new Player.Powerup[5]
    {
      new Player.Powerup(LuaDebug.powerupHealthCost, new Player.PowerupDelegate(Player.PowerupGetHealth)),
      new Player.Powerup(LuaDebug.powerupAmmoCost, null),
      new Player.Powerup(0, null),
      new Player.Powerup(LuaDebug.powerupSpreadCost, new Player.PowerupDelegate(Player.PowerupSpreadgun)),
      new Player.Powerup(LuaDebug.powerupLaserCost, new Player.PowerupDelegate(Player.PowerupLaser))
    };
    /// <summary>
    /// Blink length in seconds after a hit; PlayerHit turns it into 1.5 * 60 = 90 updates.
    /// </summary>
    public static double flashDefault = 1.5;
    /// <summary>
    /// Size of the score pop: GetScore sets scoreTimer to +0.2 and spending sets it to -0.2.
    /// </summary>
    protected static double scoreDefault = 0.2;
    protected Cue soundEffectWalk;
    private bool offScreen;
    protected int healthHUDTimer;
    /// <summary>
    /// Static counters shared by every Player. Entry 0 adds up the score at each SetPos and 1
    /// counts score gains. Entries 2 and 3 count spread gun and laser buys, 4 ammo refills and 5
    /// health buys. PreparePlayer replaces all six with zeroed entries.
    /// </summary>
    public static ScoreCount[] scoreList = new ScoreCount[6]
    {
      new ScoreCount(0, 0),
      new ScoreCount(0, 0),
      new ScoreCount(0, 0),
      new ScoreCount(0, 0),
      new ScoreCount(0, 0),
      new ScoreCount(0, 0)
    };
    /// <summary>
    /// Positive while the earn pop plays, negative while the spend pop plays and 0 when idle;
    /// DisplayHUD steps it back toward 0 by 1/60 each draw.
    /// </summary>
    protected double scoreTimer;
    protected bool levelWon;
    public bool playerReady;
    /// <summary>
    /// Intro mode from PreparePlayer; only mode 1 has a sequence in UpdatePlayer.
    /// </summary>
    protected int playerStartup;
    /// <summary>
    /// Seconds left in the mode 1 intro; the player becomes ready when it reaches 0.
    /// </summary>
    protected double startUpTime;
    protected bool jumpedFromShip;
    protected bool startedFalling;
    /// <summary>
    /// Priority given to SetPos. The intro uses it to draw the player 5 levels below it before the
    /// fall and 5 above it after.
    /// </summary>
    protected int priorityBackup;
    /// <summary>
    /// Side of the last hit, used as the sprite's flip while a knockback state plays.
    /// </summary>
    protected SpriteEffects hitDirection;

    /// <summary>
    /// Builds the player from separate texture and offset arrays. A null input wrapper is replaced
    /// with one built from a null PlayerInput array, so later calls on playerInput have an object.
    /// The hit box starts as an empty rectangle, and SetHitBox sizes it during UpdatePlayer.
    /// </summary>
    public Player(InputWrapper playerInput, Vector2 spritePosition, Vector2 spriteSpeed, int spriteHealth, Texture2D spriteTextures, Rectangle[] spriteOffsets, Vector2[] drawOffsets, SpriteAnimationSequence[] spriteAnimationSequences, GraphicsDevice gfxDevice, int spritePriority)
      : base(spritePosition, spriteSpeed, spriteHealth, spriteTextures, spriteOffsets, drawOffsets, spriteAnimationSequences, spritePriority)
    {
      this.playerInput = playerInput;
      this.gfxDevice = gfxDevice;
      if (playerInput == null)
        this.playerInput = new InputWrapper((PlayerInput[]) null);
      this.spriteActivated = true;
      this.spriteHitBox = new CollisionRectangle(new Rectangle(0, 0, 0, 0));
      this.spriteScale = new Vector2(LuaDebug.playerScale, LuaDebug.playerScale);
    }

    /// <summary>
    /// Builds the player from a sprite sheet; unlike the other constructor, it stores playerInput
    /// exactly as passed, null included.
    /// </summary>
    public Player(InputWrapper playerInput, Vector2 spritePosition, Vector2 spriteSpeed, int spriteHealth, SpriteSheet? spriteSheet, SpriteAnimationSequence[] spriteAnimationSequences, GraphicsDevice gfxDevice, int spritePriority)
      : base(spritePosition, spriteSpeed, spriteHealth, spriteSheet, spriteAnimationSequences, spritePriority)
    {
      this.playerInput = playerInput;
      this.gfxDevice = gfxDevice;
      this.spriteActivated = true;
      this.spriteHitBox = new CollisionRectangle(new Rectangle(0, 0, 0, 0));
      this.spriteScale = new Vector2(LuaDebug.playerScale, LuaDebug.playerScale);
    }

    /// <summary>
    /// Places the player and keeps the priority as priorityBackup for the intro sequence. Each call
    /// adds the current playerScore into scoreList[0], so two calls with a score of 300 add 600.
    /// </summary>
    public void SetPos(float posX, float posY, int spritePriority)
    {
      this.spritePosition.X = posX;
      this.spritePosition.Y = posY;
      this.spritePriority = spritePriority;
      this.priorityBackup = spritePriority;
      scoreList[0].totalScore += this.playerScore;
    }

    /// <summary>
    /// Sets the intro mode. Mode 1 starts a five-second intro in state 9, which the not-ready
    /// branch of UpdatePlayer plays out; any other value leaves the timer and state as they were.
    /// The shared statistics table is reset on every call.
    /// </summary>
    public void PreparePlayer(int playerStartup)
    {
      this.playerStartup = playerStartup;
      switch (playerStartup)
      {
        case 1:
          this.startUpTime = 5.0;
          this.SetState(9, true);
          break;
      }
      for (int index = 0; index < scoreList.GetLength(0); ++index)
        scoreList[index] = new ScoreCount(0, 0);
    }

    /// <summary>
    /// Draws one weapon slot panel, green when weaponNo is the selected slot and cyan otherwise,
    /// with an empty slot drawn at 65 percent of alphaValue. weaponNo indexes weaponInventory
    /// directly, so it must be 0 to 2 and the inventory must already exist.
    /// </summary>
    protected void DisplayHUDWeapon(Vector2 displayPos, SpriteBatch spriteBatch, int weaponNo, Texture2D panelTexture, float alphaValue)
    {
      Color color = Color.White;
      if (this.weaponSelected == weaponNo)
      {
        if (this.weaponInventory[weaponNo] == null)
        {
          color = this.playerScore < powerupList[weaponNo + 2].powerupPrice ? new Color(14, 234, 21) * alphaValue * 0.65f : new Color(14, 234, 21) * alphaValue * 0.65f;
        }
        else
        {
          if (object.ReferenceEquals(this.activeWeapon, this.weaponInventory[weaponNo]) && this.playerScore >= powerupList[1].powerupPrice && this.activeWeapon.currentAmmo < this.activeWeapon.maxAmmo)
            color = new Color(14, 234, 21) * alphaValue;
          else
            color = new Color(14, 234, 21) * alphaValue;
        }
      }
      else if (this.weaponInventory[weaponNo] == null)
      {
        color = this.playerScore < powerupList[weaponNo + 2].powerupPrice ? new Color(5, 230, 232) * alphaValue * 0.65f : new Color(5, 230, 232) * alphaValue * 0.65f;
      }
      else
      {
        if (object.ReferenceEquals(this.activeWeapon, this.weaponInventory[weaponNo]) && this.playerScore >= powerupList[1].powerupPrice && this.activeWeapon.currentAmmo < this.activeWeapon.maxAmmo)
          color = new Color(5, 230, 232) * alphaValue;
        else
          color = new Color(5, 230, 232) * alphaValue;
      }
      spriteBatch.Draw(panelTexture, displayPos, color);
    }

    /// <summary>
    /// Draws the HUD at displayPos. It ends the caller's sprite batch and restarts it with additive
    /// blending for the panels. It then restarts it with alpha blending for the health fill, score,
    /// prices, icons and ammo bar, and returns with that batch still open. The caller must
    /// therefore have begun a batch and must end the one left open.
    /// </summary>
    public void DisplayHUD(Vector2 displayPos, SpriteBatch spriteBatch)
    {
      float hudAlpha = 1f;
      spriteBatch.End();
      spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone);
      // The panel pass runs twice; with additive blending, each pass adds its colour onto the
      // last.
      for (int index = 0; index < 2; ++index)
      {
        spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDScoreBG], displayPos, new Color(5, 230, 232) * hudAlpha);
        spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDHealthBG], displayPos + new Vector2(Game1.gameGraphics[(int)GameTextures.HUDScoreBG].Width, 10f), new Color(5, 230, 232) * hudAlpha);
        Texture2D healthFrame = Game1.gameGraphics[(int)GameTextures.HUDHealthBG];
        // Between 0 and 25 health, healthHUDTimer swaps the health frame every 10 draws. Values
        // below 10 show the normal frame, then the three hurt frames follow; at 40 it resets to 0
        // and shows the normal frame for that draw.
        if (this.spriteHealth < 25.0 && this.spriteHealth > 0.0)
        {
          ++this.healthHUDTimer;
          if (this.healthHUDTimer < 10)
            healthFrame = Game1.gameGraphics[(int)GameTextures.HUDHealthBG];
          else if (this.healthHUDTimer < 20)
            healthFrame = Game1.gameGraphics[(int)GameTextures.HUDHealthHurt1];
          else if (this.healthHUDTimer < 30)
            healthFrame = Game1.gameGraphics[(int)GameTextures.HUDHealthHurt2];
          else if (this.healthHUDTimer < 40)
            healthFrame = Game1.gameGraphics[(int)GameTextures.HUDHealthHurt3];
          else
            this.healthHUDTimer = 0;
          spriteBatch.Draw(healthFrame, displayPos + new Vector2(Game1.gameGraphics[(int)GameTextures.HUDScoreBG].Width, 10f), new Color(5, 230, 232) * hudAlpha);
        }
        else
          this.healthHUDTimer = 0;
        // The health buy panel is at full strength only when the health powerup is affordable and
        // health is below maximum; otherwise it is drawn at 75 percent.
        spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDWeaponBG1], displayPos + new Vector2(20f, 67f), this.playerScore >= powerupList[0].powerupPrice && this.spriteHealth < this.maxHealth ? new Color(255, 0, 0) * hudAlpha : new Color(255, 0, 0) * hudAlpha * 0.75f);
        // The inventory is built by the first UpdatePlayer; until then only the score and health
        // panels are drawn, and the batch is reopened with alpha blending before returning.
        if (this.weaponInventory == null)
        {
          spriteBatch.End();
          spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone);
          return;
        }
        // Weapon panels sit 40 pixels apart at y 120, 160 and 200, the same rows the icons and
        // prices use below.
        this.DisplayHUDWeapon(displayPos + new Vector2(20f, 120f), spriteBatch, 0, Game1.gameGraphics[(int)GameTextures.HUDWeaponBG2], hudAlpha);
        this.DisplayHUDWeapon(displayPos + new Vector2(20f, 160f), spriteBatch, 1, Game1.gameGraphics[(int)GameTextures.HUDWeaponBG3], hudAlpha);
        this.DisplayHUDWeapon(displayPos + new Vector2(20f, 200f), spriteBatch, 2, Game1.gameGraphics[(int)GameTextures.HUDWeaponBG4], hudAlpha);
        // The active-weapon frame turns grey when the selected slot does not hold the weapon in
        // use, as after selecting an empty slot.
        Color color = new Color(14, 234, 21);
        if (!object.ReferenceEquals(this.activeWeapon, this.weaponInventory[this.weaponSelected]))
          color = Color.Gray;
        spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDWeaponActiveBG], displayPos + new Vector2(Game1.gameGraphics[(int)GameTextures.HUDScoreBG].Width + 5, 50f), color * hudAlpha);
      }
      spriteBatch.End();
      spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.Default, RasterizerState.CullNone);
      // The health fill is cropped to the clamped share of currentHealth: 50 of 100 health on a
      // 200-pixel-wide fill gives a source width of 100.
      Rectangle healthSource = new Rectangle(0, 0, (int) ((double) MathHelper.Clamp(this.currentHealth, 0.0f, this.maxHealth) / (double) this.maxHealth * (double) Game1.gameGraphics[(int)GameTextures.HUDHealthFill].Width), Game1.gameGraphics[(int)GameTextures.HUDHealthFill].Height);
      spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDHealthFill], displayPos + new Vector2(Game1.gameGraphics[(int)GameTextures.HUDScoreBG].Width + 13, 10f), healthSource, new Color(5, 230, 232) * hudAlpha);
      // The score text uses half its measured size as origin, so it is centred on the score panel
      // and scales about that centre.
      Vector2 scoreSize = Game1.scoreDigits.MeasureString(this.playerScore.ToString());
      Color scoreColor = new Color(255, 255, 255);
      // scoreTimer drives the score pop. At +0.2 (just earned) scorePop is 0.5 and the text is
      // drawn 1.5 times its size. At -0.2 (just spent) scorePop is -0.5, so the text shrinks to 0.5
      // and its colour falls to 255 - 255 = 0. Both ease back to normal as the timer returns to 0.
      float scorePop = (float) (this.scoreTimer / scoreDefault * 0.5);
      float scoreScale = 1f + scorePop;
      // The pop decays by 1/60 per draw, so 0.2 returns to 0 in 12 draws; only the spend pop
      // changes the colour.
      if (this.scoreTimer > 0.0)
      {
        this.scoreTimer -= 1.0 / 60.0;
        if (this.scoreTimer < 0.0)
          this.scoreTimer = 0.0;
      }
      else if (this.scoreTimer < 0.0)
      {
        scoreColor = new Color((int) (255f + scorePop * 255f * 2f), (int) (255f + scorePop * 255f * 2f), (int) (255f + scorePop * 255f * 2f));
        this.scoreTimer += 1.0 / 60.0;
        if (this.scoreTimer > 0.0)
          this.scoreTimer = 0.0;
      }
      spriteBatch.DrawString(Game1.scoreDigits, this.playerScore.ToString(), displayPos + new Vector2((float) (Game1.gameGraphics[(int)GameTextures.HUDScoreBG].Width / 2), (float) (Game1.gameGraphics[(int)GameTextures.HUDScoreBG].Height / 2)), scoreColor, 0.0f, scoreSize / 2f, scoreScale, SpriteEffects.None, 0.0f);
      // Health price, drawn at 0.4 scale beside the health panel.
      spriteBatch.DrawString(Game1.scoreDigitsRed, powerupList[0].powerupPrice.ToString(), displayPos + new Vector2(67f, 81f), Color.White, 0.0f, new Vector2(0.0f, 0.0f), new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
      spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDIconHealth], displayPos + new Vector2(20f, 67f), new Color(255, 0, 0));
      // Weapon icons are green for the selected slot and cyan for the others.
      spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDIconPlasma], displayPos + new Vector2(20f, 120f), this.weaponSelected == 0 ? new Color(14, 234, 21) : new Color(5, 230, 232));
      spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDIconSpread], displayPos + new Vector2(20f, 160f), this.weaponSelected == 1 ? new Color(14, 234, 21) : new Color(5, 230, 232));
      spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDIconLaser], displayPos + new Vector2(20f, 200f), this.weaponSelected == 2 ? new Color(14, 234, 21) : new Color(5, 230, 232));
      // An empty weapon slot shows its purchase price from powerupList[slot + 2], and an owned
      // slot shows the refill price from powerupList[1].
      if (this.weaponInventory[0] == null)
        spriteBatch.DrawString(this.weaponSelected != 0 ? Game1.scoreDigits : Game1.scoreDigitsGreen, powerupList[2].powerupPrice.ToString(), displayPos + new Vector2(67f, 134f), Color.White, 0.0f, new Vector2(0.0f, 0.0f), new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
      else
        spriteBatch.DrawString(this.weaponSelected != 0 ? Game1.scoreDigits : Game1.scoreDigitsGreen, powerupList[1].powerupPrice.ToString(), displayPos + new Vector2(67f, 134f), Color.White, 0.0f, new Vector2(0.0f, 0.0f), new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
      if (this.weaponInventory[1] == null)
        spriteBatch.DrawString(this.weaponSelected != 1 ? Game1.scoreDigits : Game1.scoreDigitsGreen, powerupList[3].powerupPrice.ToString(), displayPos + new Vector2(67f, 174f), Color.White, 0.0f, new Vector2(0.0f, 0.0f), new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
      else
        spriteBatch.DrawString(this.weaponSelected != 1 ? Game1.scoreDigits : Game1.scoreDigitsGreen, powerupList[1].powerupPrice.ToString(), displayPos + new Vector2(67f, 174f), Color.White, 0.0f, new Vector2(0.0f, 0.0f), new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
      if (this.weaponInventory[2] == null)
        spriteBatch.DrawString(this.weaponSelected != 2 ? Game1.scoreDigits : Game1.scoreDigitsGreen, powerupList[4].powerupPrice.ToString(), displayPos + new Vector2(67f, 214f), Color.White, 0.0f, new Vector2(0.0f, 0.0f), new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
      else
        spriteBatch.DrawString(this.weaponSelected != 2 ? Game1.scoreDigits : Game1.scoreDigitsGreen, powerupList[1].powerupPrice.ToString(), displayPos + new Vector2(67f, 214f), Color.White, 0.0f, new Vector2(0.0f, 0.0f), new Vector2(0.4f, 0.4f), SpriteEffects.None, 0.0f);
      if (this.activeWeapon == null)
        return;
      Rectangle ammoSource = new Rectangle();
      // For slots 1 and 2, the bar shows the ammo share only when the active weapon is of that
      // slot's type, and full width otherwise. Shape and fill are drawn only when the active
      // weapon is the weapon in that slot; otherwise the buy shape is drawn.
      if (this.weaponSelected == 1)
      {
        ammoSource = !(this.activeWeapon is SpreadGunWeapon) ? new Rectangle(0, 0, Game1.gameGraphics[(int)GameTextures.HUDSpreadFill].Width, Game1.gameGraphics[(int)GameTextures.HUDSpreadFill].Height) : new Rectangle(0, 0, (int) ((double) MathHelper.Clamp(this.activeWeapon.currentAmmo, 0.0f, (float) this.activeWeapon.maxAmmo) / (double) this.activeWeapon.maxAmmo * (double) Game1.gameGraphics[(int)GameTextures.HUDSpreadFill].Width), Game1.gameGraphics[(int)GameTextures.HUDSpreadFill].Height);
        if (object.ReferenceEquals(this.activeWeapon, this.weaponInventory[1]))
        {
          spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDSpreadShape], displayPos + new Vector2(Game1.gameGraphics[(int)GameTextures.HUDScoreBG].Width + 5, 55f), Color.White);
          spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDSpreadFill], displayPos + new Vector2(Game1.gameGraphics[(int)GameTextures.HUDScoreBG].Width + 20, 55f), ammoSource, Color.White);
        }
        else
          spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDSpreadShapeBuy], displayPos + new Vector2(Game1.gameGraphics[(int)GameTextures.HUDScoreBG].Width + 5, 55f), Color.White);
      }
      else if (this.weaponSelected == 2)
      {
        ammoSource = !(this.activeWeapon is LaserWeapon) ? new Rectangle(0, 0, Game1.gameGraphics[(int)GameTextures.HUDLaserFill].Width, Game1.gameGraphics[(int)GameTextures.HUDLaserFill].Height) : new Rectangle(0, 0, (int) ((double) MathHelper.Clamp(this.activeWeapon.currentAmmo, 0.0f, (float) this.activeWeapon.maxAmmo) / (double) this.activeWeapon.maxAmmo * (double) Game1.gameGraphics[(int)GameTextures.HUDLaserFill].Width), Game1.gameGraphics[(int)GameTextures.HUDLaserFill].Height);
        if (object.ReferenceEquals(this.activeWeapon, this.weaponInventory[2]))
        {
          spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDLaserShape], displayPos + new Vector2(Game1.gameGraphics[(int)GameTextures.HUDScoreBG].Width + 5, 55f), Color.White);
          spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDLaserFill], displayPos + new Vector2(Game1.gameGraphics[(int)GameTextures.HUDScoreBG].Width + 20, 55f), ammoSource, Color.White);
        }
        else
          spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDLaserShapeBuy], displayPos + new Vector2(Game1.gameGraphics[(int)GameTextures.HUDScoreBG].Width + 5, 55f), Color.White);
      }
      else
      {
        if (this.weaponSelected != 0)
          return;
        // Slot 0 tests the exact type name, so only an object whose class is named Weapon matches
        // and a class derived from it does not.
        ammoSource = !this.activeWeapon.GetType().Name.Equals("Weapon") ? new Rectangle(0, 0, Game1.gameGraphics[(int)GameTextures.HUDPlasmaFill].Width, Game1.gameGraphics[(int)GameTextures.HUDPlasmaFill].Height) : new Rectangle(0, 0, (int) ((double) MathHelper.Clamp(this.activeWeapon.currentAmmo, 0.0f, (float) this.activeWeapon.maxAmmo) / (double) this.activeWeapon.maxAmmo * (double) Game1.gameGraphics[(int)GameTextures.HUDPlasmaFill].Width), Game1.gameGraphics[(int)GameTextures.HUDPlasmaFill].Height);
        if (object.ReferenceEquals(this.activeWeapon, this.weaponInventory[0]))
        {
          spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDPlasmaShape], displayPos + new Vector2(Game1.gameGraphics[(int)GameTextures.HUDScoreBG].Width + 10, 45f), Color.White);
          spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDPlasmaFill], displayPos + new Vector2(Game1.gameGraphics[(int)GameTextures.HUDScoreBG].Width + 25, 45f), ammoSource, Color.White);
        }
        else
          spriteBatch.Draw(Game1.gameGraphics[(int)GameTextures.HUDPlasmaShapeBuy], displayPos + new Vector2(Game1.gameGraphics[(int)GameTextures.HUDScoreBG].Width + 10, 45f), Color.White);
      }
    }

    public virtual void LockControls(int newValue)
    {
      this.playerInput.LockTimers(newValue);
    }

    /// <summary>
    /// Setting levelWon stops all input handling and damage in UpdatePlayer and CollisionTest. The
    /// standing pose is chosen per weapon. The blink stops counting down once the level is won, so
    /// the player is shown here.
    /// </summary>
    public virtual void StageClear()
    {
      this.levelWon = true;
      // Standing pose per weapon: 26 for the spread gun, 40 for the laser and 0 for anything else,
      // the same straight-aim ground states UpdatePlayer uses.
      if (this.activeWeapon is SpreadGunWeapon)
        this.SetState(26, true);
      else if (this.activeWeapon is LaserWeapon)
        this.SetState(40, true);
      else
        this.SetState(0, true);
      this.flashTimer = 1;
      this.spriteInvisible = false;
      this.spriteTint = Color.White;
      this.playerState = PlayerState.Victory;
    }

    /// <summary>
    /// Health powerup, run through powerupList[0] by UpdatePlayer after the price check. It refuses
    /// at full health, so no score is charged. Otherwise it adds powerupHealthRefill times
    /// maxHealth, capped at maxHealth, and records the spend in scoreList[5]. The caller deducts
    /// playerScore only when this returns true.
    /// </summary>
    protected static bool PowerupGetHealth(Player thisPlayer)
    {
      if (thisPlayer.spriteHealth >= thisPlayer.maxHealth)
        return false;
      thisPlayer.spriteHealth += thisPlayer.maxHealth * LuaDebug.powerupHealthRefill;
      if (thisPlayer.spriteHealth > thisPlayer.maxHealth)
        thisPlayer.spriteHealth = thisPlayer.maxHealth;
      ++scoreList[5].scoreCounter;
      scoreList[5].totalScore -= powerupList[0].powerupPrice;
      return true;
    }

    /// <summary>
    /// Spread gun purchase for slot 1. It refuses when slot 1 already holds a SpreadGunWeapon or
    /// the fire input is non-zero. Otherwise it creates the weapon one priority level below the
    /// player, replaces whatever the slot held, makes it active and logs the buy in scoreList[2].
    /// </summary>
    protected static bool PowerupSpreadgun(Player thisPlayer)
    {
      if (thisPlayer.weaponInventory[1] != null && thisPlayer.weaponInventory[1] is SpreadGunWeapon || thisPlayer.playerInput[KeyIndex.ShootWeapon] != 0)
        return false;
      thisPlayer.weaponInventory[1] = new SpreadGunWeapon(thisPlayer.spritePosition, thisPlayer.spriteSpeed, new SpriteSheet?(thisPlayer.spriteSheet), thisPlayer.spriteAnimationSequences, thisPlayer, thisPlayer.gfxDevice, thisPlayer.spritePriority - 1);
      thisPlayer.activeWeapon = thisPlayer.weaponInventory[1];
      ++scoreList[2].scoreCounter;
      scoreList[2].totalScore -= powerupList[3].powerupPrice;
      return true;
    }

    /// <summary>
    /// Laser purchase for slot 2. It follows the same rules as the spread gun and logs the buy in
    /// scoreList[3].
    /// </summary>
    protected static bool PowerupLaser(Player thisPlayer)
    {
      if (thisPlayer.weaponInventory[2] != null && thisPlayer.weaponInventory[2] is LaserWeapon || thisPlayer.playerInput[KeyIndex.ShootWeapon] != 0)
        return false;
      thisPlayer.weaponInventory[2] = new LaserWeapon(thisPlayer.spritePosition, thisPlayer.spriteSpeed, new SpriteSheet?(thisPlayer.spriteSheet), thisPlayer.spriteAnimationSequences, thisPlayer, thisPlayer.gfxDevice, thisPlayer.spritePriority - 1);
      thisPlayer.activeWeapon = thisPlayer.weaponInventory[2];
      ++scoreList[3].scoreCounter;
      scoreList[3].totalScore -= powerupList[4].powerupPrice;
      return true;
    }

    protected static bool PowerupRocket(Player thisPlayer)
    {
      return true;
    }

    /// <summary>
    /// Adds score and clamps at int.MaxValue: with 2147483640 held, adding 10 leaves 2147483647.
    /// The gain is counted in scoreList[1]. The earn pop starts only when no spend pop is running,
    /// so a negative scoreTimer is left to finish.
    /// </summary>
    public virtual void GetScore(int addScore)
    {
      if ((long) this.playerScore + (long) addScore > (long) int.MaxValue)
        this.playerScore = int.MaxValue;
      else
        this.playerScore += addScore;
      ++scoreList[1].scoreCounter;
      scoreList[1].totalScore += addScore;
      if (this.scoreTimer < 0.0)
        return;
      this.scoreTimer = scoreDefault;
    }

    /// <summary>
    /// Starts death. It stops the walk loop and any laser sounds, clears the blink and tint, resets
    /// animation speed and enters state 39. Setting playerDying sends later UpdatePlayer calls to
    /// the death branch, so UpdatePlayer runs this once per death.
    /// </summary>
    protected void PlayerKilled()
    {
      this.playerDying = true;
      if (this.soundEffectWalk != null && (this.soundEffectWalk.IsPlaying || this.soundEffectWalk.IsPaused))
        this.soundEffectWalk.Stop(AudioStopOptions.AsAuthored);
      if (this.activeWeapon is LaserWeapon)
        ((LaserWeapon) this.activeWeapon).StopAllSounds();
      Game1.soundBankSFX.PlayCue("PlayerDying");
      this.spriteTint = Color.White;
      this.spriteInvisible = false;
      this.flashTimer = 0;
      this.AdjustAnimationSpeed(1.0);
      this.SetState(39, true);
    }

    public override void DrawSprite(GameTime gameTime, SpriteBatch spriteBatch, Vector2 cameraPos, Vector2 screenDimensions)
    {
      this.DrawSpriteCalculations(gameTime, spriteBatch, cameraPos, screenDimensions);
    }

    /// <summary>
    /// Per-update driver. A dying player only slows, falls and keeps a standing hit box until the
    /// death animation ends, and then spriteKilled is set. Otherwise the steps run in order:
    /// horizontal input, gravity, jump and state logic, animation choice, position update, weapons
    /// and purchases, death check, hit box, and then either the intro or the camera clamp. Controls
    /// are read only when the level is not won and playerReady is set.
    /// </summary>
    public virtual void UpdatePlayer(GameTime gameTime, List<Sprite> spriteList, Vector2 cameraPos, Vector2 screenDimensions, TileType[,] collisionMap)
    {
      if (this.currentHealth < this.spriteHealth)
      {
        this.currentHealth += 1.5f;
        if (this.currentHealth > this.spriteHealth)
          this.currentHealth = this.spriteHealth;
      }
      else if (this.currentHealth > this.spriteHealth)
      {
        this.currentHealth -= 1.5f;
        if (this.currentHealth < this.spriteHealth)
          this.currentHealth = this.spriteHealth;
      }
      if (this.playerDying)
      {
        this.spriteSpeed.X = this.AccelerateSprite(this.spriteSpeed.X, 0.0f, 0.1f, 0.075f);
        this.spriteSpeed.Y = this.ApplyGravity(this.spriteSpeed.Y, LuaDebug.spriteGravity);
        this.UpdateSpritePosition(gameTime);
        ((CollisionRectangle) this.spriteHitBox).boxSize = new Vector2(35f, 105f);
        this.spriteHitBox.oldPos = this.oldPosition + new Vector2(62f, 46f);
        this.spriteHitBox.levelPos = this.spritePosition + new Vector2(62f, 46f);
        if (!this.animationDone)
          return;
        this.spriteKilled = true;
      }
      else
      {
        if (this.weaponInventory == null)
        {
          // The base weapon goes into slot 0 and becomes active, drawn one priority level below
          // the player.
          this.weaponInventory = new Weapon[3]{ new Weapon(this.spritePosition, this.spriteSpeed, new SpriteSheet?(this.spriteSheet), this.spriteAnimationSequences, this, this.gfxDevice, this.spritePriority - 1), null, null };
          this.activeWeapon = this.weaponInventory[0];
        }
        if (!this.levelWon && this.playerReady)
        {
          this.playerInput.UpdateState();
          float controlFactor = 1f;
          // During a knockback state, control drops to 5 percent while airborne. Touching the
          // ground marks the knockback done and resumes the sounds PlayerHit paused.
          if (this.spriteState >= 57 && this.spriteState <= 59)
          {
            if (this.blockSettings.blockedDown)
            {
              this.animationDone = true;
              this.ResumeAllSounds();
            }
            else
              controlFactor = 0.05f;
          }
          bool noHorizontalInput = true;
          // Left or right counts only when the other is not held, so pressing both acts as no
          // input. The rate is 0.35 on the ground and 0.15 in the air, each times controlFactor.
          if (this.playerInput[KeyIndex.LeftKey] > 0 && this.playerInput[KeyIndex.RightKey] <= 0)
          {
            noHorizontalInput = false;
            if (this.blockSettings.blockedDown)
              this.spriteSpeed.X = this.AccelerateSprite(this.spriteSpeed.X, -LuaDebug.playerSpeed, 5f, 0.35f * controlFactor);
            else
              this.spriteSpeed.X = this.AccelerateSprite(this.spriteSpeed.X, -LuaDebug.playerSpeed, 5f, 0.15f * controlFactor);
          }
          if (this.playerInput[KeyIndex.RightKey] > 0 && this.playerInput[KeyIndex.LeftKey] <= 0)
          {
            noHorizontalInput = false;
            if (this.blockSettings.blockedDown)
              this.spriteSpeed.X = this.AccelerateSprite(this.spriteSpeed.X, LuaDebug.playerSpeed, 5f, 0.35f * controlFactor);
            else
              this.spriteSpeed.X = this.AccelerateSprite(this.spriteSpeed.X, LuaDebug.playerSpeed, 5f, 0.15f * controlFactor);
          }
          // With no horizontal input, speed eases to zero much faster on the ground (0.55) than in
          // the air (0.075). This is skipped while a knockback is still running, so the push is
          // not damped by this step.
          if ((this.spriteState < 57 || this.spriteState > 59 || this.animationDone) && (noHorizontalInput && this.spriteSpeed.X != 0.0))
          {
            if (this.blockSettings.blockedDown)
              this.spriteSpeed.X = this.AccelerateSprite(this.spriteSpeed.X, 0.0f, 0.1f, 0.55f);
            else
              this.spriteSpeed.X = this.AccelerateSprite(this.spriteSpeed.X, 0.0f, 0.1f, 0.075f);
          }
        }
        this.spriteSpeed.Y = this.ApplyGravity(this.spriteSpeed.Y, LuaDebug.spriteGravity);
        if (!this.levelWon && this.playerReady)
        {
          if (this.spriteState < 57 || this.spriteState > 59 || this.animationDone)
          {
            // The landing sound plays on the first grounded update after a jump or fall, because
            // playerState still holds the airborne value at that point. Down with no left or right
            // gives Ducking.
            if (this.blockSettings.blockedDown)
            {
              if (this.playerState == PlayerState.Falling || this.playerState == PlayerState.Jumping)
                Game1.soundBankSFX.PlayCue("GroundCollision");
              if (this.playerInput[KeyIndex.DownKey] != 0 && this.playerInput[KeyIndex.LeftKey] == 0 && this.playerInput[KeyIndex.RightKey] == 0)
                this.playerState = PlayerState.Ducking;
              else if (this.spriteSpeed.X != 0.0)
                this.playerState = PlayerState.Running;
              else
                this.playerState = PlayerState.OnGround;
            }
            // A jump starts only on the press itself and only from a grounded state, so holding
            // the key does not repeat jumps.
            if (this.playerInput[KeyIndex.JumpKey] == KeyStatus.JustPressed && (this.playerState == PlayerState.OnGround || this.playerState == PlayerState.Ducking || this.playerState == PlayerState.Running))
            {
              this.spriteSpeed.Y = this.SpriteJump(LuaDebug.playerJump, LuaDebug.spriteGravity);
              this.playerState = PlayerState.Jumping;
              Game1.soundBankSFX.PlayCue("PlayerJump");
              this.stoppedJumping = false;
            }
            else if (!this.blockSettings.blockedDown && (this.playerInput[KeyIndex.JumpKey] == 0 && this.playerState == PlayerState.Jumping || this.spriteSpeed.Y >= 0.0))
            {
              this.playerState = PlayerState.Falling;
              this.stoppedJumping = true;
            }
            // After release, each update multiplies upward speed by 0.75 until it is no longer
            // negative: -400 becomes -300, then -225, and so on.
            if (this.stoppedJumping)
            {
              if (this.spriteSpeed.Y < 0.0)
                this.spriteSpeed.Y *= 0.75f;
              else
                this.stoppedJumping = false;
            }
          }
        }
        else
          this.spriteSpeed.X = this.AccelerateSprite(this.spriteSpeed.X, 0.0f, 0.1f, 0.15f);
        // Facing follows the sign of horizontal speed and is kept when speed is zero. During a
        // knockback it is pinned to hitDirection, so the push does not turn the sprite around.
        if (this.spriteState < 57 || this.spriteState > 59 || this.animationDone)
        {
          if (this.spriteSpeed.X > 0.0)
            this.flipHorizontally = SpriteEffects.None;
          else if (this.spriteSpeed.X < 0.0)
            this.flipHorizontally = SpriteEffects.FlipHorizontally;
        }
        else
          this.flipHorizontally = this.hitDirection;
        if (!this.levelWon && this.playerReady && (this.spriteState < 57 || this.spriteState > 59 || this.animationDone))
        {
          // stateChanged is true only on the update where playerState differs from last update's.
          // It is passed to every SetState below.
          bool stateChanged = true;
          if (this.previousState == this.playerState)
            stateChanged = false;
          // Each state picks an animation for the base weapon, spread gun or laser, and sets the
          // playerAim that GetWeaponPos reads.
          switch (this.playerState)
          {
            case PlayerState.OnGround:
              if (this.playerInput[KeyIndex.UpKey] > 0)
              {
                this.playerAim = PlayerAim.Up;
                if (this.activeWeapon is SpreadGunWeapon)
                  this.SetState(30, stateChanged);
                else if (this.activeWeapon is LaserWeapon)
                  this.SetState(44, stateChanged);
                else
                  this.SetState(4, stateChanged);
              }
              else if (this.playerInput[KeyIndex.AimDiagUp] > 0)
              {
                this.playerAim = PlayerAim.StraightUp;
                if (this.activeWeapon is SpreadGunWeapon)
                  this.SetState(37, stateChanged);
                else if (this.activeWeapon is LaserWeapon)
                  this.SetState(51, stateChanged);
                else
                  this.SetState(24, stateChanged);
              }
              else if (this.playerInput[KeyIndex.AimDiagDown] > 0)
              {
                this.playerAim = PlayerAim.StraightDown;
                if (this.activeWeapon is SpreadGunWeapon)
                  this.SetState(38, stateChanged);
                else if (this.activeWeapon is LaserWeapon)
                  this.SetState(52, stateChanged);
                else
                  this.SetState(25, stateChanged);
              }
              else
              {
                this.playerAim = PlayerAim.Straight;
                if (this.activeWeapon is SpreadGunWeapon)
                  this.SetState(26, stateChanged);
                else if (this.activeWeapon is LaserWeapon)
                  this.SetState(40, stateChanged);
                else
                  this.SetState(0, stateChanged);
              }
              this.AdjustAnimationSpeed(1.0);
              break;
            case PlayerState.Running:
              // While running, Up alone with no direction or aim key aims up; Up with a direction,
              // or the diagonal-up key, aims diagonally.
              if (this.playerInput[KeyIndex.UpKey] > 0 && this.playerInput[KeyIndex.LeftKey] == 0 && (this.playerInput[KeyIndex.RightKey] == 0 && this.playerInput[KeyIndex.AimDiagUp] == 0) && this.playerInput[KeyIndex.AimDiagDown] == 0)
              {
                this.playerAim = PlayerAim.Up;
                if (this.activeWeapon is SpreadGunWeapon)
                  this.SetState(61, stateChanged);
                else if (this.activeWeapon is LaserWeapon)
                  this.SetState(62, stateChanged);
                else
                  this.SetState(60, stateChanged);
              }
              else if (this.playerInput[KeyIndex.UpKey] > 0 || this.playerInput[KeyIndex.AimDiagUp] > 0)
              {
                this.playerAim = PlayerAim.StraightUp;
                if (this.activeWeapon is SpreadGunWeapon)
                  this.SetState(29, stateChanged);
                else if (this.activeWeapon is LaserWeapon)
                  this.SetState(43, stateChanged);
                else
                  this.SetState(3, stateChanged);
              }
              else if (this.playerInput[KeyIndex.DownKey] > 0 || this.playerInput[KeyIndex.AimDiagDown] > 0)
              {
                this.playerAim = PlayerAim.StraightDown;
                if (this.activeWeapon is SpreadGunWeapon)
                  this.SetState(28, stateChanged);
                else if (this.activeWeapon is LaserWeapon)
                  this.SetState(42, stateChanged);
                else
                  this.SetState(2, stateChanged);
              }
              else
              {
                this.playerAim = PlayerAim.Straight;
                if (this.activeWeapon is SpreadGunWeapon)
                  this.SetState(27, stateChanged);
                else if (this.activeWeapon is LaserWeapon)
                  this.SetState(41, stateChanged);
                else
                  this.SetState(1, stateChanged);
              }
              // Run animation speed follows horizontal speed up to 50: a speed of 25 plays at half
              // rate.
              if (Math.Abs(this.spriteSpeed.X) >= 50.0)
                this.AdjustAnimationSpeed(1.0);
              else
                this.AdjustAnimationSpeed(Math.Abs(this.spriteSpeed.X) / 50f);
              break;
            case PlayerState.Ducking:
              this.playerAim = PlayerAim.Straight;
              if (this.activeWeapon is SpreadGunWeapon)
                this.SetState(31, stateChanged);
              else if (this.activeWeapon is LaserWeapon)
                this.SetState(45, stateChanged);
              else
                this.SetState(5, stateChanged);
              this.AdjustAnimationSpeed(1.0);
              break;
            case PlayerState.Jumping:
            case PlayerState.Falling:
              // In the air, Up or Down with a direction aims diagonally and alone aims vertically;
              // the diagonal aim keys are checked only after them.
              if (this.playerInput[KeyIndex.UpKey] > 0)
              {
                if (this.playerInput[KeyIndex.LeftKey] > 0 || this.playerInput[KeyIndex.RightKey] > 0)
                {
                  this.playerAim = PlayerAim.StraightUp;
                  if (this.activeWeapon is SpreadGunWeapon)
                    this.SetState(33, stateChanged);
                  else if (this.activeWeapon is LaserWeapon)
                    this.SetState(47, stateChanged);
                  else
                    this.SetState(9, stateChanged);
                }
                else
                {
                  this.playerAim = PlayerAim.Up;
                  if (this.activeWeapon is SpreadGunWeapon)
                    this.SetState(35, stateChanged);
                  else if (this.activeWeapon is LaserWeapon)
                    this.SetState(49, stateChanged);
                  else
                    this.SetState(11, stateChanged);
                }
              }
              else if (this.playerInput[KeyIndex.DownKey] > 0)
              {
                if (this.playerInput[KeyIndex.LeftKey] > 0 || this.playerInput[KeyIndex.RightKey] > 0)
                {
                  this.playerAim = PlayerAim.StraightDown;
                  if (this.activeWeapon is SpreadGunWeapon)
                    this.SetState(34, stateChanged);
                  else if (this.activeWeapon is LaserWeapon)
                    this.SetState(48, stateChanged);
                  else
                    this.SetState(10, stateChanged);
                }
                else
                {
                  this.playerAim = PlayerAim.Down;
                  if (this.activeWeapon is SpreadGunWeapon)
                    this.SetState(36, stateChanged);
                  else if (this.activeWeapon is LaserWeapon)
                    this.SetState(50, stateChanged);
                  else
                    this.SetState(12, stateChanged);
                }
              }
              else if (this.playerInput[KeyIndex.AimDiagUp] > 0)
              {
                this.playerAim = PlayerAim.StraightUp;
                if (this.activeWeapon is SpreadGunWeapon)
                  this.SetState(33, stateChanged);
                else if (this.activeWeapon is LaserWeapon)
                  this.SetState(47, stateChanged);
                else
                  this.SetState(9, stateChanged);
              }
              else if (this.playerInput[KeyIndex.AimDiagDown] > 0)
              {
                this.playerAim = PlayerAim.StraightDown;
                if (this.activeWeapon is SpreadGunWeapon)
                  this.SetState(34, stateChanged);
                else if (this.activeWeapon is LaserWeapon)
                  this.SetState(48, stateChanged);
                else
                  this.SetState(10, stateChanged);
              }
              else
              {
                this.playerAim = PlayerAim.Straight;
                if (this.activeWeapon is SpreadGunWeapon)
                  this.SetState(32, stateChanged);
                else if (this.activeWeapon is LaserWeapon)
                  this.SetState(46, stateChanged);
                else
                  this.SetState(8, stateChanged);
              }
              this.AdjustAnimationSpeed(1.0);
              break;
          }
          // The walk loop starts on entering Running, or when speed rises to 50 or more from below
          // 50 last update (oldSpeed is multiplied by 60 for that test). It stops on leaving
          // Running or dropping under 50, and a new cue is fetched only when none is playing.
          if ((this.previousState != PlayerState.Running || Math.Abs(this.spriteSpeed.X) >= 50.0 && Math.Abs(this.oldSpeed.X * 60f) < 50.0) && this.playerState == PlayerState.Running)
          {
            if (this.soundEffectWalk == null || !this.soundEffectWalk.IsPlaying)
            {
              this.soundEffectWalk = Game1.soundBankSFX.GetCue("PlayerWalking");
              this.soundEffectWalk.Play();
            }
          }
          else if ((this.playerState != PlayerState.Running || Math.Abs(this.spriteSpeed.X) < 50.0) && (this.soundEffectWalk != null && this.soundEffectWalk.IsPlaying))
            this.soundEffectWalk.Stop(AudioStopOptions.AsAuthored);
        }
        else if (this.soundEffectWalk != null && this.soundEffectWalk.IsPlaying)
          this.soundEffectWalk.Stop(AudioStopOptions.AsAuthored);
        // Recorded before movement, so next update's stateChanged compares against this update's
        // state.
        this.previousState = this.playerState;
        this.UpdateSpritePosition(gameTime);
        // Weapons and purchases run only when controls are live and no knockback is in progress.
        if (!this.levelWon && this.playerReady && (this.spriteState < 57 || this.spriteState > 59 || this.animationDone))
        {
          bool playerHurt = false;
          // GetWeaponPos writes spriteFacing and flipHorizontally back into this sprite's own
          // fields.
          Vector2 weaponPos = this.GetWeaponPos(ref this.spriteFacing, ref this.flipHorizontally, ref playerHurt);
          if (this.activeWeapon != null)
          {
            // The active weapon gets the fire input, and each other owned weapon is updated with a
            // fire input of 0.
            this.activeWeapon.UpdateWeapon(gameTime, weaponPos, this.spriteFacing, this.playerInput[KeyIndex.ShootWeapon], spriteList, cameraPos, screenDimensions, collisionMap);
            if (!(this.activeWeapon is SpreadGunWeapon) && this.weaponInventory[1] != null)
              this.weaponInventory[1].UpdateWeapon(gameTime, weaponPos, this.spriteFacing, 0, spriteList, cameraPos, screenDimensions, collisionMap);
            if (!(this.activeWeapon is LaserWeapon) && this.weaponInventory[2] != null)
              this.weaponInventory[2].UpdateWeapon(gameTime, weaponPos, this.spriteFacing, 0, spriteList, cameraPos, screenDimensions, collisionMap);
            if (!this.activeWeapon.GetType().Name.Equals("Weapon") && this.weaponInventory[0] != null)
              this.weaponInventory[0].UpdateWeapon(gameTime, weaponPos, this.spriteFacing, 0, spriteList, cameraPos, screenDimensions, collisionMap);
          }
          // Weapon changes are ignored while fire is held. Left from slot 0 wraps to 5 - 3 = 2,
          // and right from 2 wraps to 0. Selecting an empty slot leaves activeWeapon unchanged.
          if (this.playerInput[KeyIndex.WeaponLeft] == KeyStatus.JustPressed && this.playerInput[KeyIndex.ShootWeapon] == 0)
          {
            --this.weaponSelected;
            Game1.soundBankSFX.PlayCue("PowerupSelect");
            if (this.weaponSelected < 0)
              this.weaponSelected = powerupList.GetLength(0) - 3;
            if (this.weaponInventory[this.weaponSelected] != null)
              this.activeWeapon = this.weaponInventory[this.weaponSelected];
          }
          if (this.playerInput[KeyIndex.WeaponRight] == KeyStatus.JustPressed && this.playerInput[KeyIndex.ShootWeapon] == 0)
          {
            ++this.weaponSelected;
            Game1.soundBankSFX.PlayCue("PowerupSelect");
            if (this.weaponSelected >= powerupList.GetLength(0) - 2)
              this.weaponSelected = 0;
            if (this.weaponInventory[this.weaponSelected] != null)
              this.activeWeapon = this.weaponInventory[this.weaponSelected];
          }
          if (this.playerInput[KeyIndex.Weapon1] == KeyStatus.JustPressed && this.playerInput[KeyIndex.ShootWeapon] == 0)
          {
            this.weaponSelected = 0;
            Game1.soundBankSFX.PlayCue("PowerupSelect");
            if (this.weaponInventory[this.weaponSelected] != null)
              this.activeWeapon = this.weaponInventory[this.weaponSelected];
          }
          if (this.playerInput[KeyIndex.Weapon2] == KeyStatus.JustPressed && this.playerInput[KeyIndex.ShootWeapon] == 0)
          {
            this.weaponSelected = 1;
            Game1.soundBankSFX.PlayCue("PowerupSelect");
            if (this.weaponInventory[this.weaponSelected] != null)
              this.activeWeapon = this.weaponInventory[this.weaponSelected];
          }
          if (this.playerInput[KeyIndex.Weapon3] == KeyStatus.JustPressed && this.playerInput[KeyIndex.ShootWeapon] == 0)
          {
            this.weaponSelected = 2;
            Game1.soundBankSFX.PlayCue("PowerupSelect");
            if (this.weaponInventory[this.weaponSelected] != null)
              this.activeWeapon = this.weaponInventory[this.weaponSelected];
          }
          // Buy acts on the selected slot. If the slot holds the active weapon, ammo is refilled
          // at powerupList[1]'s price when affordable and not full. Otherwise the slot's purchase
          // function runs; the price check comes first, so the function never runs when the player
          // cannot pay, and score is charged only on success. Either purchase starts the spend
          // pop.
          if (this.playerInput[KeyIndex.WeaponBuy] == KeyStatus.JustPressed && this.playerInput[KeyIndex.ShootWeapon] == 0)
          {
            if (this.weaponInventory[this.weaponSelected] != null && object.ReferenceEquals(this.activeWeapon, this.weaponInventory[this.weaponSelected]))
            {
              if (this.playerScore >= powerupList[1].powerupPrice && this.activeWeapon.currentAmmo < this.activeWeapon.maxAmmo)
              {
                this.playerScore -= powerupList[1].powerupPrice;
                this.scoreTimer = -scoreDefault;
                this.activeWeapon.RefillWeapon();
                Game1.soundBankSFX.PlayCue("PowerupGet");
                ++scoreList[4].scoreCounter;
                scoreList[4].totalScore -= powerupList[1].powerupPrice;
              }
              else
                Game1.soundBankSFX.PlayCue("PowerupFail");
            }
            else if (this.playerScore >= powerupList[this.weaponSelected + 2].powerupPrice && powerupList[this.weaponSelected + 2].powerupFunction(this))
            {
              this.playerScore -= powerupList[this.weaponSelected + 2].powerupPrice;
              this.scoreTimer = -scoreDefault;
              Game1.soundBankSFX.PlayCue("PowerupGet");
            }
            else
              Game1.soundBankSFX.PlayCue("PowerupFail");
          }
          // Health can be bought while fire is held, unlike weapons and ammo.
          if (this.playerInput[KeyIndex.PowerupHealth] == KeyStatus.JustPressed)
          {
            if (this.playerScore >= powerupList[0].powerupPrice && powerupList[0].powerupFunction(this))
            {
              this.playerScore -= powerupList[0].powerupPrice;
              this.scoreTimer = -scoreDefault;
              Game1.soundBankSFX.PlayCue("PowerupGet");
            }
            else
              Game1.soundBankSFX.PlayCue("PowerupFail");
          }
          // Blink pattern: the sprite is hidden when flashTimer mod 4 is 2 or 3, so two shown and
          // two hidden updates alternate; at 0 it stays visible.
          if (this.flashTimer > 0)
            --this.flashTimer;
          if (this.flashTimer % 4 >= 2)
            this.spriteInvisible = true;
          else
            this.spriteInvisible = false;
          if (this.spriteKilled && this.soundEffectWalk != null && this.soundEffectWalk.IsPlaying)
            this.soundEffectWalk.Stop(AudioStopOptions.AsAuthored);
        }
        // Reaching zero health from any source starts death here; later updates take the dying
        // branch.
        if (this.spriteHealth <= 0.0)
          this.PlayerKilled();
        this.SetHitBox();
        // Before playerReady, only intro mode 1 runs here; other modes return without this method
        // ever setting playerReady.
        if (!this.playerReady)
        {
          if (this.playerStartup != 1)
            return;
          // Mode 1 timeline, starting from 5 seconds. The player first waits drawn 5 levels below
          // priorityBackup, and at 2 seconds left it jumps once with a 550 impulse. When it starts
          // to descend it switches to state 8 and is drawn 5 levels above. On landing it plays the
          // ground sound and enters state 55, and at 0 controls go live.
          this.startUpTime -= gameTime.ElapsedGameTime.TotalSeconds;
          if (!this.startedFalling)
            this.spritePriority = this.priorityBackup - 5;
          if (this.startUpTime <= 0.0)
            this.playerReady = true;
          else if (this.startUpTime <= 2.0)
          {
            if (!this.jumpedFromShip)
            {
              this.spriteSpeed.Y = this.SpriteJump(550f, LuaDebug.spriteGravity);
              this.jumpedFromShip = true;
            }
            if (this.spriteSpeed.Y > 0.0 && !this.startedFalling)
            {
              this.SetState(8, false);
              this.spritePriority = this.priorityBackup + 5;
              this.startedFalling = true;
            }
            if (this.jumpedFromShip && this.startedFalling && (this.spriteHitBox != null && this.spriteHitBox.blockSettings.blockedDown) && this.spriteState != 55)
            {
              Game1.soundBankSFX.PlayCue("GroundCollision");
              this.SetState(55, true);
            }
          }
          // Both ground flags are cleared after each intro update, so the landing test above sees
          // blockedDown only when collision has set it since the last clear.
          this.blockSettings.blockedDown = false;
          this.spriteHitBox.blockSettings.blockedDown = false;
        }
        else
        {
          CollisionRectangle hitBox = (CollisionRectangle) this.spriteHitBox;
          // Width and Height here hold the camera's right and bottom edge coordinates, not its
          // size, and the tests below use them as edges. The hit box is pushed back inside, with a
          // 20-pixel margin on the left only: camera X 1000 and hit box X 1010 move the sprite 10
          // to the right.
          Rectangle cameraBounds = new Rectangle((int) cameraPos.X, (int) cameraPos.Y, (int) ((double) cameraPos.X + (double) screenDimensions.X), (int) ((double) cameraPos.Y + (double) screenDimensions.Y));
          this.offScreen = false;
          if ((double) hitBox.levelPos.X < (double) (cameraBounds.X + 20))
          {
            this.spritePosition.X += cameraBounds.X - hitBox.levelPos.X + 20f;
            this.offScreen = true;
          }
          if ((double) hitBox.levelPos.Y < (double) cameraBounds.Y)
          {
            this.spritePosition.Y += cameraBounds.Y - hitBox.levelPos.Y;
            this.offScreen = true;
          }
          if ((double) hitBox.levelPos.X + (double) hitBox.boxSize.X > (double) cameraBounds.Width)
          {
            this.spritePosition.X -= hitBox.levelPos.X + hitBox.boxSize.X - cameraBounds.Width;
            this.offScreen = true;
          }
          if ((double) hitBox.levelPos.Y + (double) hitBox.boxSize.Y > (double) cameraBounds.Height)
          {
            this.spritePosition.Y -= hitBox.levelPos.Y + hitBox.boxSize.Y - cameraBounds.Height;
            this.offScreen = true;
          }
          // The hit box is rebuilt after the shift so it matches the clamped position.
          this.SetHitBox();
        }
      }
    }

    /// <summary>
    /// Sets the aim from playerAim and the current flip, writes it and the flip to the ref
    /// arguments, and returns the muzzle point. Aiming straight down clears the flip. Starting from
    /// an offset of (25, 85), ducking adds 20 in Y (10 less for the laser). Unless aiming down,
    /// facing right adds 5 in X and facing left subtracts 45, or 25 for the laser, so a left-facing
    /// laser sits at X = position + 25 - 45 + 20. playerHurt is set during a knockback or death.
    /// </summary>
    public virtual Vector2 GetWeaponPos(ref SpriteFacing spriteFacing, ref SpriteEffects flipHorizontally, ref bool playerHurt)
    {
      if (this.spriteState >= 57 && this.spriteState <= 59 || this.playerDying)
        playerHurt = true;
      switch (this.playerAim)
      {
        case PlayerAim.Straight:
          spriteFacing = this.flipHorizontally != SpriteEffects.None ? SpriteFacing.Left : SpriteFacing.Right;
          break;
        case PlayerAim.StraightUp:
          spriteFacing = this.flipHorizontally != SpriteEffects.None ? SpriteFacing.UpLeft : SpriteFacing.UpRight;
          break;
        case PlayerAim.StraightDown:
          spriteFacing = this.flipHorizontally != SpriteEffects.None ? SpriteFacing.DownLeft : SpriteFacing.DownRight;
          break;
        case PlayerAim.Up:
          spriteFacing = SpriteFacing.Up;
          break;
        case PlayerAim.Down:
          spriteFacing = SpriteFacing.Down;
          this.flipHorizontally = SpriteEffects.None;
          break;
      }
      flipHorizontally = this.flipHorizontally;
      Vector2 weaponPos = this.spritePosition + new Vector2(25f, 85f);
      if (this.playerState == PlayerState.Ducking)
      {
        weaponPos.Y = weaponPos.Y + 20f;
        if (this.activeWeapon is LaserWeapon)
          weaponPos.Y = weaponPos.Y - 10f;
      }
      if (spriteFacing != SpriteFacing.Down)
      {
        if (flipHorizontally == SpriteEffects.None)
        {
          weaponPos.X = weaponPos.X + 5f;
        }
        else
        {
          weaponPos.X = weaponPos.X - 45f;
          if (this.activeWeapon is LaserWeapon)
            weaponPos.X = weaponPos.X + 20f;
        }
      }
      return weaponPos;
    }

    /// <summary>
    /// Ducking shortens the box from 105 to 80 and moves its top from 46 to 71. Both bottoms then
    /// sit 151 below the sprite origin, so the feet stay in place when ducking. oldPos gets the
    /// same offset as levelPos.
    /// </summary>
    public virtual void SetHitBox()
    {
      CollisionRectangle collisionRectangle = (CollisionRectangle) this.spriteHitBox;
      if (this.playerState == PlayerState.Ducking)
      {
        collisionRectangle.boxSize = new Vector2(35f, 80f);
        collisionRectangle.oldPos = this.oldPosition + new Vector2(62f, 71f);
        collisionRectangle.levelPos = this.spritePosition + new Vector2(62f, 71f);
      }
      else
      {
        collisionRectangle.boxSize = new Vector2(35f, 105f);
        collisionRectangle.oldPos = this.oldPosition + new Vector2(62f, 46f);
        collisionRectangle.levelPos = this.spritePosition + new Vector2(62f, 46f);
      }
    }

    /// <summary>
    /// Stops the walk loop whether playing or paused, and stops the laser's sounds only when the
    /// laser is the active weapon.
    /// </summary>
    public override void StopAllSounds()
    {
      if (this.soundEffectWalk != null && (this.soundEffectWalk.IsPlaying || this.soundEffectWalk.IsPaused))
        this.soundEffectWalk.Stop(AudioStopOptions.AsAuthored);
      if (!(this.activeWeapon is LaserWeapon))
        return;
      ((LaserWeapon) this.activeWeapon).StopAllSounds();
    }

    /// <summary>
    /// Pauses rather than stops, so ResumeAllSounds can continue the same cues.
    /// </summary>
    public override void PauseAllSounds()
    {
      if (this.soundEffectWalk != null && this.soundEffectWalk.IsPlaying)
        this.soundEffectWalk.Pause();
      if (!(this.activeWeapon is LaserWeapon))
        return;
      ((LaserWeapon) this.activeWeapon).PauseAllSounds();
    }

    /// <summary>
    /// Does nothing while a knockback state is still playing, so sounds paused by PlayerHit stay
    /// paused until UpdatePlayer sees the landing.
    /// </summary>
    public override void ResumeAllSounds()
    {
      if (this.spriteState >= 57 && this.spriteState <= 59 && !this.animationDone)
        return;
      if (this.soundEffectWalk != null && this.soundEffectWalk.IsPaused)
        this.soundEffectWalk.Resume();
      if (!(this.activeWeapon is LaserWeapon))
        return;
      ((LaserWeapon) this.activeWeapon).ResumeAllSounds();
    }

    /// <summary>
    /// Called after damage is subtracted. It starts a 90-update blink, pauses sounds and plays the
    /// hurt cue; if health is already 0 or less it stops there and UpdatePlayer starts the death.
    /// Otherwise it enters the knockback state for the active weapon type (57 base, 58 spread gun,
    /// 59 any other) and stops the walk loop. It then throws the player up with a 150 jump and
    /// sideways at 300.
    /// </summary>
    protected virtual void PlayerHit(SpriteEffects flipHorizontally)
    {
      this.flashTimer = (int) (flashDefault * 60.0);
      this.PauseAllSounds();
      Game1.soundBankSFX.PlayCue("PlayerHurt");
      if (this.spriteHealth <= 0.0)
        return;
      this.hitDirection = flipHorizontally;
      if (this.activeWeapon.GetType().Name == "Weapon")
        this.SetState(57, true);
      else if (this.activeWeapon.GetType().Name == "SpreadGunWeapon")
        this.SetState(58, true);
      else
        this.SetState(59, true);
      if (this.soundEffectWalk != null && this.soundEffectWalk.IsPlaying)
        this.soundEffectWalk.Stop(AudioStopOptions.AsAuthored);
      this.spriteSpeed.Y = this.SpriteJump(150f, LuaDebug.spriteGravity);
      // A FlipHorizontally hit pushes right at +300, and any other pushes left at -300.
      if (flipHorizontally == SpriteEffects.FlipHorizontally)
        this.spriteSpeed.X = 300f;
      else
        this.spriteSpeed.X = -300f;
      // The sprite and its hit box are lifted 5 pixels, and the side block flags are cleared on
      // both, so wall contact from the last update is not still set as the knockback starts.
      this.spritePosition.Y -= 5f;
      this.spriteHitBox.levelPos.Y -= 5f;
      this.spriteHitBox.oldPos.Y -= 5f;
      this.spriteHitBox.blockSettings.blockedLeft = false;
      this.spriteHitBox.blockSettings.blockedRight = false;
      this.blockSettings.blockedLeft = false;
      this.blockSettings.blockedRight = false;
    }

    /// <summary>
    /// Ignored before the player is ready, after the level is won, or without a hit box. On
    /// contact, damage comes from an enemy projectile that has not hit yet or from a living enemy,
    /// unless the player is blinking or dying; PlayerHit then runs.
    /// </summary>
    public override void CollisionTest(Sprite otherSprite)
    {
      if (this.spriteHitBox == null || this.levelWon || !this.playerReady)
        return;
      Vector2 collisionOffset = Vector2.Zero;
      if (!this.spriteHitBox.CollisionTest(otherSprite.spriteHitBox, this.spriteSpeed / 60f, this.oldSpeed, false, ref collisionOffset))
        return;
      SpriteEffects flipHorizontally = SpriteEffects.None;
      EnemySprite enemySprite = otherSprite as EnemySprite;
      if (otherSprite is Projectile)
      {
        Projectile projectile = (Projectile) otherSprite;
        if (!projectile.hitTarget && !projectile.isFriendly && (this.flashTimer <= 0 && !this.playerDying))
        {
          this.spriteHealth -= projectile.hitDamage;
          // The hit side compares the player's centre with the other sprite's left edge plus the
          // player's own box width. With the player at 100 and width 35, the centre is 117.5; an
          // enemy at 70 gives 105, so the hit is FlipHorizontally and the push goes right.
          if ((double) this.spriteHitBox.levelPos.X + (double) ((CollisionRectangle) this.spriteHitBox).boxSize.X / 2.0 > (double) otherSprite.spriteHitBox.levelPos.X + (double) ((CollisionRectangle) this.spriteHitBox).boxSize.X)
            flipHorizontally = SpriteEffects.FlipHorizontally;
          this.PlayerHit(flipHorizontally);
        }
      }
      else if (enemySprite != null && this.flashTimer <= 0 && (!enemySprite.enemyDying && !this.playerDying))
      {
        this.spriteHealth -= otherSprite.touchDamage;
        if ((double) this.spriteHitBox.levelPos.X + (double) ((CollisionRectangle) this.spriteHitBox).boxSize.X / 2.0 > (double) otherSprite.spriteHitBox.levelPos.X + (double) ((CollisionRectangle) this.spriteHitBox).boxSize.X)
          flipHorizontally = SpriteEffects.FlipHorizontally;
        this.PlayerHit(flipHorizontally);
      }
    }

    /// <summary>
    /// After the base resolve moves the player, the active weapon is moved to the new sprite
    /// position.
    /// </summary>
    public override void ResolveCollision()
    {
      base.ResolveCollision();
      if (this.activeWeapon == null)
        return;
      this.activeWeapon.AdjustWeapon(this.spritePosition);
    }

    /// <summary>
    /// One powerupList entry: a score price plus an optional function that applies the effect and
    /// reports whether it was applied.
    /// </summary>
    protected struct Powerup
    {
      public int powerupPrice;
      public Player.PowerupDelegate powerupFunction;

      public Powerup(int powerupPrice, Player.PowerupDelegate powerupFunction)
      {
        this.powerupPrice = powerupPrice;
        this.powerupFunction = powerupFunction;
      }
    }

    /// <summary>
    /// Powerup effect; a false return means nothing was bought, and UpdatePlayer then charges no
    /// score.
    /// </summary>
    public delegate bool PowerupDelegate(Player thisPlayer);
  }
}

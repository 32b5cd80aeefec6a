/*
 * Pins GameTextures to the integer slots that code indexing a 53-entry texture array relies on:
 * the enum must have 53 members, and each HUD texture listed here keeps its number.
 */
using System;
using AlienInvasion.GameCore;
using Xunit;

namespace Game.Tests
{
    public class TypeOrderTests
    {
        [Fact]
        public void TextureIndexesMatchTheNumbersTheHudDraws()
        {
            // Game1 sizes gameGraphics as 53, and the HUD's textures keep their slots.
            Assert.Equal(53, Enum.GetValues(typeof(GameTextures)).Length);
            // Adding, removing or reordering a member ahead of any listed texture shifts its value
            // and fails its assertion; members not listed here are held only by the total count.
            Assert.Equal(2, (int)GameTextures.HUDHealthBG);
            Assert.Equal(3, (int)GameTextures.HUDLaserFill);
            Assert.Equal(4, (int)GameTextures.HUDLaserShape);
            Assert.Equal(5, (int)GameTextures.HUDPlasmaFill);
            Assert.Equal(6, (int)GameTextures.HUDPlasmaShape);
            Assert.Equal(7, (int)GameTextures.HUDScoreBG);
            Assert.Equal(8, (int)GameTextures.HUDSpreadFill);
            Assert.Equal(9, (int)GameTextures.HUDSpreadShape);
            Assert.Equal(10, (int)GameTextures.HUDWeaponActiveBG);
            Assert.Equal(11, (int)GameTextures.HUDWeaponBG1);
            Assert.Equal(14, (int)GameTextures.HUDWeaponBG4);
            Assert.Equal(16, (int)GameTextures.HUDHealthFill);
            Assert.Equal(24, (int)GameTextures.HUDLaserShapeBuy);
            Assert.Equal(26, (int)GameTextures.HUDSpreadShapeBuy);
            Assert.Equal(33, (int)GameTextures.HUDIconPlasma);
            Assert.Equal(35, (int)GameTextures.HUDIconLaser);
            Assert.Equal(36, (int)GameTextures.HUDHealthHurt1);
            Assert.Equal(38, (int)GameTextures.HUDHealthHurt3);
            Assert.Equal(39, (int)GameTextures.HUDIconHealth);
        }
    }
}

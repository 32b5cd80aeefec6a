/*
 * Checks how Settings loads and saves config.xml: defaults when the file is missing, a save that
 * loads back unchanged, how map elements fill keyboard and DirectInput rows, clamping of
 * out-of-range values, and the stored DirectInput pad checked against attached pads by name. Load
 * writes the given text to a per-test temporary folder, or with null reads whatever is there, so a
 * save followed by Load(null) reads the saved file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using InputFunctions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using TeltaVan;
using XmlFiles;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>LoadSettings checks the stored pad against the attached DirectInput pads.</summary>
    [Collection("DirectInput")]
    public class SettingsTests : SimulatedPads
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own new temporary
        /// folder.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("settings").FullName;

        private Settings Load(string xml)
        {
            string path = Path.Combine(dir, "config.xml");
            if (xml != null)
                File.WriteAllText(path, xml);
            Settings settings = new Settings();
            settings.LoadSettings(path);
            return settings;
        }

        [Fact]
        public void AMissingFileGivesTheDefaults()
        {
            Settings settings = Load(null);

            // Defaults: windowed, both volumes at 100, pad 0 with no name.
            Assert.Equal((false, 100, 100, 0, ""), (settings.fullScreen, settings.volumeBGM, settings.volumeSFX, settings.directInputIndex, settings.directInputName));
            // Each gamepad phase starts with two rows, buttons then stick; each keyboard phase
            // starts with one.
            Assert.Equal(new[] { DefaultConfigs.defaultGamepad, DefaultConfigs.gamepadStick }, settings.xInputGame);
            Assert.Equal(new[] { DefaultConfigs.defaultMenuGamepad, DefaultConfigs.gamepadStick }, settings.xInputMenu);
            Assert.Equal(new[] { DefaultConfigs.defaultDIGamepad, DefaultConfigs.defaultDIGamepadStick }, settings.directInputGame);
            Assert.Equal(new[] { DefaultConfigs.defaultDIMenuGamepad, DefaultConfigs.defaultDIGamepadStick }, settings.directInputMenu);
            Assert.Equal(new[] { DefaultConfigs.defaultKeyboard }, settings.keyboardInputGame);
            Assert.Equal(new[] { DefaultConfigs.defaultMenuKeyboard }, settings.keyboardInputMenu);
        }

        [Fact]
        public void SavedSettingsLoadBackTheSame()
        {
            Settings saved = Load(null);
            saved.fullScreen = true;
            saved.volumeBGM = 40;
            saved.volumeSFX = 0;
            saved.xInput = true;
            saved.xInputIndex = PlayerIndex.Three;
            saved.directInputIndex = 1;
            saved.directInputName = "Old Pad";
            saved.xInputGame[0][4] = new ButtonConfig(ButtonType.Stick, null, new StickConfig(StickIndex.Right, StickAxis.X, StickDirection.Negative), null, null);
            saved.xInputMenu[0][5] = new ButtonConfig(ButtonType.Button, ButtonEnum.RightStick, null, null, null);
            saved.directInputGame[0][5] = new DIButtonConfig(DIButtonType.Axis, 4, DIDefaultAxis.RotationZ, StickDirection.Negative, null);
            saved.directInputMenu[0][4] = new DIButtonConfig(DIButtonType.SwitchPOV, 1, null, null, DPadDirection.Left);
            saved.keyboardInputGame[0][4] = Keys.Enter;
            // A second menu keyboard row of 16 slots, so the round trip covers more than one row.
            saved.keyboardInputMenu.Add(new Keys[16]);
            saved.keyboardInputMenu[1][4] = Keys.NumPad5;
            saved.SaveSettings(Path.Combine(dir, "config.xml"));

            // Load(null) leaves the saved file in place and reads it back.
            Settings loaded = Load(null);

            Assert.Equal((saved.fullScreen, saved.volumeBGM, saved.volumeSFX, saved.xInput, saved.xInputIndex, saved.directInputIndex, saved.directInputName),
                (loaded.fullScreen, loaded.volumeBGM, loaded.volumeSFX, loaded.xInput, loaded.xInputIndex, loaded.directInputIndex, loaded.directInputName));
            // Lists of arrays compare element by element, so every slot of every row must survive
            // the round trip.
            Assert.Equal(saved.xInputGame, loaded.xInputGame);
            Assert.Equal(saved.xInputMenu, loaded.xInputMenu);
            Assert.Equal(saved.directInputGame, loaded.directInputGame);
            Assert.Equal(saved.directInputMenu, loaded.directInputMenu);
            Assert.Equal(saved.keyboardInputGame, loaded.keyboardInputGame);
            Assert.Equal(saved.keyboardInputMenu, loaded.keyboardInputMenu);
        }

        /// <summary>
        /// A map's function picks the slot; the nth map for one function goes to the nth row. A
        /// phase with no maps empties its list; out-of-range numbers are clamped.
        /// </summary>
        [Fact]
        public void MapsFillSlotsByFunctionAndRowsByRepeat()
        {
            Settings settings = Load(@"<config>
                <game fullscreen=""yes"" bgmvolume=""150"" sfxvolume=""-5"" />
                <controls>
                    <keyboard>
                        <ingame>
                            <map function=""3"" index=""39"" />
                            <map function=""3"" index=""68"" />
                            <map function=""5"" index=""32"" />
                        </ingame>
                        <menu />
                    </keyboard>
                    <directinput index=""-2"">
                        <ingame><map function=""20"" type=""7"" index=""1"" direction=""left"" /></ingame>
                    </directinput>
                </controls>
            </config>");

            // "yes" does not set fullscreen, 150 clamps to 100, -5 to 0, and the pad index -2 to
            // 0.
            Assert.Equal((false, 100, 0, 0, ""), (settings.fullScreen, settings.volumeBGM, settings.volumeSFX, settings.directInputIndex, settings.directInputName));
            Assert.Equal(2, settings.keyboardInputGame.Count);
            // Function 3 appears twice: 39 (Keys.Right) fills row 0 and 68 (Keys.D) row 1;
            // function 5 appears once, so its row 1 slot stays Keys.None.
            Assert.Equal((Keys.Right, Keys.Space), (settings.keyboardInputGame[0][3], settings.keyboardInputGame[0][5]));
            Assert.Equal((Keys.D, Keys.None), (settings.keyboardInputGame[1][3], settings.keyboardInputGame[1][5]));
            // An empty menu element empties the list rather than keeping the defaults.
            Assert.Empty(settings.keyboardInputMenu);
            // Function 20 clamps to the last slot, 15, and type 7 clamps to SwitchPOV; the one map
            // leaves a single row.
            Assert.Equal(new DIButtonConfig(DIButtonType.SwitchPOV, 1, null, null, DPadDirection.Left), Assert.Single(settings.directInputGame)[15]);
            // A phase missing from the file keeps its defaults.
            Assert.Equal(new[] { DefaultConfigs.defaultDIMenuGamepad, DefaultConfigs.defaultDIGamepadStick }, settings.directInputMenu);
        }

        /// <summary>Content given as a CDATA section is kept in the buffer like plain text.</summary>
        [Fact]
        public void CDataContentIsKept()
        {
            Settings settings = Load(@"<config><game bgmvolume=""40""><![CDATA[x < y & z]]></game></config>");
            XmlBuffer buffer = new XmlBuffer(Path.Combine(dir, "config.xml"), XmlType.File);

            // The CDATA text comes back as written, and the attribute beside it still loads.
            Assert.Equal((40, "x < y & z"), (settings.volumeBGM, buffer["config"]["game"][0]?.elementContent));
        }

        /// <summary>
        /// A stored pad whose name no longer matches the attached pad at its index falls back to
        /// pad 0 and takes its name; an index past the attached pads is kept as it is.
        /// </summary>
        [Theory]
        [InlineData(1, "Pad B", 1, "Pad B")]
        [InlineData(1, "Pad X", 0, "Pad A")]
        [InlineData(5, "Gone", 5, "Gone")]
        public void TheStoredPadIsCheckedByName(int index, string name, int expectedIndex, string expectedName)
        {
            AttachPad("Pad A");
            // Pad A is index 0 and Pad B index 1 in the attached list.
            AttachPad("Pad B");

            Settings settings = Load("<config><controls><directinput index=\"" + index + "\" name=\"" + name + "\" /></controls></config>");

            // Case one matches by name; in case two index 1 is Pad B, not Pad X, so it falls back
            // to Pad A at 0; index 5 is past both pads and is kept.
            Assert.Equal((expectedIndex, expectedName), (settings.directInputIndex, settings.directInputName));
        }
    }
}

/*
 * Shows the launcher dialog, which edits a shared settings object before the game starts:
 * fullscreen, music and effect volume, and keyboard and gamepad bindings for 22 named functions.
 * The constructor takes one snapshot of the four XInput ports, opens a GamepadDevice for each
 * DirectInput slot, and fills the function, controller and mapping lists. After that, combo-box
 * and radio-button events keep those lists in step with the settings. Each binding table is a list
 * of rows, and each row is an array with one column per function. There are separate menu and game
 * tables for keyboard, XInput and DirectInput, and the selected function's position picks both the
 * table and the column. Adding opens a modal InputForm and stores the captured input in the first
 * empty row of that column. Removing clears an entry and shifts later entries up, and the launch
 * button sets startGame and closes the window.
 */
using CalleVo.Properties;
namespace CalleVo
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using SlimDX;
    using SlimDX.DirectInput;
    using SDXGamepad;
    using Keys = Microsoft.Xna.Framework.Input.Keys;

    #region public clas LauncherWindow
    /// <summary>
    /// The launch menu.
    /// </summary>
    public class LauncherWindow : Form
    {
        #region Private Members

        /// <summary>
        /// Each add handler creates a fresh dialog here, shows it modally, reads its captured entry
        /// and disposes it straight away, so one instance never outlives a single click.
        /// </summary>
        private InputForm inputForm; //form to put in new inputs (left menu, gameplay, etc.)

        #region Housekeeping
        /// <summary>
        /// Only the launch button handler sets this to true. Closing the window any other way
        /// leaves it at its default of false.
        /// </summary>
        public bool startGame; //whether the game should start or not upon exit
        /// <summary>
        /// Settings of the game, contains directx settings, XNA Game settings and
        /// SlimDX settings, see Settings.cs.
        /// </summary>
        public TeltaVan.Settings gameSettings;
        #endregion
        #region Controls
        /// <summary>
        /// The names of the functions played by the controller and keyboard.
        /// </summary>
        private static string[][] functionStrings = {
                                                            new []{"Cursor Up", "Move cursor up in menus"},
                                                            new []{"Cursor Down", "Move cursor down in menus"},
                                                            new []{"Cursor Left", "Move cursor left in menus"},
                                                            new []{"Cursor Right", "Move cursor right in menus"},
                                                            new []{"Confirm", "Select an option in menus"},
                                                            new []{"Cancel", "Cancel a selection in menus"},
                                                            new []{"Pause", "Pause the game"},
                                                            new []{"Aim Up", "Aim weapon up"},
                                                            new []{"Duck", "Duck down"},
                                                            new []{"Walk Left", "Walk left"},
                                                            new []{"Walk Right", "Walk right"},
                                                            new []{"Jump", "Jump (hold down to jump higher)"},
                                                            new []{"Fire", "Fire your active weapon"},
                                                            new []{"Buy Weapon", "Buy selected weapon or an instant refill if weapon is already owned"},
                                                            new []{"Previous Weapon", "Select previous weapon on list"},
                                                            new []{"Next Weapon", "Select next weapon on list"},
                                                            new []{"Buy Health", "Buy a health refill"},
                                                            new []{"Aim Diagonally Up", "Aim diagonally up"},
                                                            new []{"Aim Diagonally Down", "Aim diagonally down"},
                                                            new []{"Weapon 1", "Instantly select weapon 1"},
                                                            new []{"Weapon 2", "Instantly select weapon 2"},
                                                            new []{"Weapon 3", "Instantly select weapon 3"}
                                                        };

        /// <summary>
        /// Snapshots of the four XInput ports, with index 0 for PlayerIndex.One through index 3 for
        /// PlayerIndex.Four. They are taken once in the constructor; the name list and the add
        /// handler read IsConnected from these snapshots and never poll the pads again.
        /// </summary>
        private GamePadState[] xInputDevices = new GamePadState[4]; //4 controllers, XInput
        /// <summary>
        /// One slot per DirectInput pad index, up to GamepadDevice.numGamepads. A slot is null when
        /// its device could not be opened, and every reader checks for null before calling into it.
        /// </summary>
        private GamepadDevice[] directInputDevices; //multiple controllers, DirectInput
        #endregion

        #endregion
        #region Constructor & Load
        /// <summary>
        /// Constructor, sets the settings and fills the controls.
        /// </summary>
        /// <param name="gameSettings">Settings of the game, e.g. volume, controls, etc.</param>
        public LauncherWindow(TeltaVan.Settings gameSettings)
        {
            // Loop counter for the DirectInput device setup below.
            int i = 0;
            // Must run before anything else here: the controls touched below, and the event
            // handlers wired to them, exist only after it runs.
            InitializeComponent();

            // Assigned before any control value is set, because setting checkBoxFullscreen.Checked
            // can raise CheckedChanged, and that handler writes back into gameSettings.
            this.gameSettings = gameSettings;

            checkBoxFullscreen.Checked = this.gameSettings.fullScreen;
            // The track bars keep their default range of 0 to 10, while settings store 0 to 100,
            // so the stored value is divided by ten with integer division. A stored 75 shows as 7,
            // and a later scroll writes 70 back. The Value setter throws outside the bar's range,
            // so a stored volume of 110 (giving 11) would fail here.
            trackBarBGM.Value = this.gameSettings.volumeBGM / 10;
            // Same scale and the same integer division as the music bar.
            trackBarSFX.Value = this.gameSettings.volumeSFX / 10;

            //init and get the controller lists
            xInputDevices[0] = GamePad.GetState(PlayerIndex.One);
            // The order matters: position i holds PlayerIndex i+1. The name list and the add
            // handler assume this when they translate between list positions and PlayerIndex
            // values.
            xInputDevices[1] = GamePad.GetState(PlayerIndex.Two);
            xInputDevices[2] = GamePad.GetState(PlayerIndex.Three);
            xInputDevices[3] = GamePad.GetState(PlayerIndex.Four);

            //create the controllers for DirectInput, null if no controller
            directInputDevices = new GamepadDevice[GamepadDevice.numGamepads];
            // Opens every DirectInput slot up front, so later handlers can name devices and read
            // their objects without reopening them.
            for (i = 0; i < GamepadDevice.numGamepads; i++)
            {
                try
                {
                    // Passes the form's window handle. Reading Handle creates the handle if the
                    // form does not have one yet, even though the form is not shown until later.
                    directInputDevices[i] = new GamepadDevice(null, this.Handle, i);
                }
                catch (Exception)
                {
                    // A constructor that throws leaves this slot null. The slot then appears as
                    // "<Not Connected>" in the name list and is skipped by the mapping and add
                    // code.
                    directInputDevices[i] = null;
                }
            }
            
            //Fill all the buttons with their information laid out in the above. 
            launcherWindow_FillControls();

            //input method selection
            if (this.gameSettings.xInput)
            {
                // The designer already checks this button, so this assignment normally raises no
                // event, and the lists filled above are left as they are.
                radioButtonXInput.Checked = true;
            }
            else
            {
                // Checking DirectInput unchecks XInput, which raises
                // radioButtonXInput_CheckedChanged. That handler sets xInput to false again and
                // fills the controller names and mappings a second time, this time after the
                // constructor has finished its own fill.
                radioButtonDirectInput.Checked = true;
            }

            //credits text, keeping the font of the designer
            System.Drawing.Font creditsFont = richTextBoxCredits.Font;
            // The credits are one literal RTF document assigned in a single step. The control's
            // URL detection is on by default, so web addresses in it become links that raise
            // LinkClicked.
            richTextBoxCredits.Rtf =
                "{\\rtf1\\ansi\\deff0\\adeflang1025\r\n" +
                "{\\fonttbl{\\f0\\froman\\fprq2\\fcharset0 Times New Roman;}{\\f1\\froman\\fprq2\\fcharset0 Times New Roman;}{\\f2\\fswiss\\fprq2\\fcharset0 Arial;}{\\f3\\fswiss\\fprq2\\fcharset128 Microsoft Sans Serif;}{\\f4\\fnil\\fprq2\\fcharset0 MS PMincho;}{\\f5\\fnil\\fprq2\\fcharset0 MS PGothic;}{\\f6\\fnil\\fprq2\\fcharset0 Mangal;}{\\f7\\fnil\\fprq0\\fcharset0 Mangal;}}\r\n" +
                "{\\colortbl;\\red0\\green0\\blue0;\\red128\\green128\\blue128;}\r\n" +
                "{\\stylesheet{\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs24\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f0\\fs24\\lang1031\\loch\\f0\\fs24\\lang1031\\snext1 Normal;}\r\n" +
                "{\\s2\\sb240\\sa120\\keepn\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\afs28\\lang1081\\ltrch\\dbch\\af5\\langfe1041\\hich\\f2\\fs28\\lang1031\\loch\\f2\\fs28\\lang1031\\sbasedon1\\snext3 Heading;}\r\n" +
                "{\\s3\\sa120\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs24\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f0\\fs24\\lang1031\\loch\\f0\\fs24\\lang1031\\sbasedon1\\snext3 Body Text;}\r\n" +
                "{\\s4\\sa120\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af7\\afs24\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f0\\fs24\\lang1031\\loch\\f0\\fs24\\lang1031\\sbasedon3\\snext4 List;}\r\n" +
                "{\\s5\\sb120\\sa120\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af7\\afs24\\lang1081\\ai\\ltrch\\dbch\\af4\\langfe1041\\hich\\f0\\fs24\\lang1031\\i\\loch\\f0\\fs24\\lang1031\\i\\sbasedon1\\snext5 caption;}\r\n" +
                "{\\s6\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af7\\afs24\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f0\\fs24\\lang1031\\loch\\f0\\fs24\\lang1031\\sbasedon1\\snext6 Index;}\r\n" +
                "}\r\n" +
                "{\\info{\\author Tom Sample}{\\creatim\\yr2013\\mo6\\dy30\\hr1\\min18}{\\revtim\\yr0\\mo0\\dy0\\hr0\\min0}{\\printim\\yr0\\mo0\\dy0\\hr0\\min0}{\\comment StarWriter}{\\vern3200}}\\deftab709\r\n" +
                "{\\*\\pgdsctbl\r\n" +
                "{\\pgdsc0\\pgdscuse195\\pgwsxn11906\\pghsxn16838\\marglsxn1134\\margrsxn1134\\margtsxn1134\\margbsxn1134\\pgdscnxt0 Standard;}}\r\n" +
                "\\paperh16838\\paperw11906\\margl1134\\margr1134\\margt1134\\margb1134\\sectd\\sbknone\\pgwsxn11906\\pghsxn16838\\marglsxn1134\\margrsxn1134\\margtsxn1134\\margbsxn1134\\ftnbj\\ftnstart1\\ftnrstcont\\ftnnar\\aenddoc\\aftnrstcont\\aftnstart1\\aftnnrlc\r\n" +
                "\\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs16\\lang1081\\ab\\ltrch\\dbch\\af4\\langfe1041\\hich\\f3\\fs16\\lang1031\\b\\loch\\f3\\fs16\\lang1031\\b {\\rtlch \\ltrch\\loch\\f3\\fs16\\lang1031\\i0\\b WELTEVIA \\u169\\'3f 2013 Team Example}\r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs16\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f3\\fs16\\lang1031\\loch\\f3\\fs16\\lang1031 {\\rtlch \\ltrch\\loch\\f3\\fs16\\lang1031\\i0\\b0 http://www.team.example/?page_id=236}\r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs24\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f0\\fs24\\lang1031\\loch\\f0\\fs24\\lang1031 \r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs16\\lang1081\\ab\\ltrch\\dbch\\af4\\langfe1041\\hich\\f3\\fs16\\lang1031\\b\\loch\\f3\\fs16\\lang1031\\b {\\rtlch \\ltrch\\loch\\f3\\fs16\\lang1031\\i0\\b Example Institute Student Project}\r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs16\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f3\\fs16\\lang1031\\loch\\f3\\fs16\\lang1031 {\\rtlch \\ltrch\\loch\\f3\\fs16\\lang1031\\i0\\b0 http://www.institute.example/}\r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs24\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f0\\fs24\\lang1031\\loch\\f0\\fs24\\lang1031 \r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs16\\lang1081\\ab\\ltrch\\dbch\\af4\\langfe1041\\hich\\f3\\fs16\\lang1031\\b\\loch\\f3\\fs16\\lang1031\\b {\\rtlch \\ltrch\\loch\\f3\\fs16\\lang1031\\i0\\b The Team:}\r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs16\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f3\\fs16\\lang1031\\loch\\f3\\fs16\\lang1031 {\\rtlch \\ltrch\\loch\\f3\\fs16\\lang1031\\i0\\b0 Alex Sample - Team Lead, Art}\r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs24\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f0\\fs24\\lang1031\\loch\\f0\\fs24\\lang1031 {\\rtlch \\ltrch\\loch\\f3\\fs16\\lang1031\\i0\\b0 Chris Sample - Art}\r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs24\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f0\\fs24\\lang1031\\loch\\f0\\fs24\\lang1031 {\\rtlch \\ltrch\\loch\\f3\\fs16\\lang1031\\i0\\b0 Dana Sample - Game Design}\r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs24\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f0\\fs24\\lang1031\\loch\\f0\\fs24\\lang1031 {\\rtlch \\ltrch\\loch\\f3\\fs16\\lang1031\\i0\\b0 Tom Sample - Programming}\r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs24\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f0\\fs24\\lang1031\\loch\\f0\\fs24\\lang1031 \r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs16\\lang1081\\ab\\ltrch\\dbch\\af4\\langfe1041\\hich\\f3\\fs16\\lang1031\\b\\loch\\f3\\fs16\\lang1031\\b {\\rtlch \\ltrch\\loch\\f3\\fs16\\lang1031\\i0\\b Music:}\r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs16\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f3\\fs16\\lang1031\\loch\\f3\\fs16\\lang1031 {\\rtlch \\ltrch\\loch\\f3\\fs16\\lang1031\\i0\\b0 http://modarchive.org}\r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs24\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f0\\fs24\\lang1031\\loch\\f0\\fs24\\lang1031 {\\rtlch \\ltrch\\loch\\f3\\fs16\\lang1031\\i0\\b0 Artist One, Artist Two}\r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs24\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f0\\fs24\\lang1031\\loch\\f0\\fs24\\lang1031 \r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs16\\lang1081\\ab\\ltrch\\dbch\\af4\\langfe1041\\hich\\f3\\fs16\\lang1031\\b\\loch\\f3\\fs16\\lang1031\\b {\\rtlch \\ltrch\\loch\\f3\\fs16\\lang1031\\i0\\b Sound Effects:}\r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs16\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f3\\fs16\\lang1031\\loch\\f3\\fs16\\lang1031 {\\rtlch \\ltrch\\loch\\f3\\fs16\\lang1031\\i0\\b0 http://opengameart.org/}\r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs24\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f0\\fs24\\lang1031\\loch\\f0\\fs24\\lang1031 {\\rtlch \\ltrch\\loch\\f3\\fs16\\lang1031\\i0\\b0 http://soundbible.com/}\r\n" +
                "\\par \\pard\\plain \\ltrpar\\s1\\cf0{\\*\\hyphen2\\hyphlead2\\hyphtrail2\\hyphmax0}\\rtlch\\af6\\afs24\\lang1081\\ltrch\\dbch\\af4\\langfe1041\\hich\\f0\\fs24\\lang1031\\loch\\f0\\fs24\\lang1031 {\\rtlch \\ltrch\\loch\\f3\\fs16\\lang1031\\i0\\b0 Contributor A, Contributor B, Contributor C, Contributor D, Contributor E, Contributor F, Contributor G, Contributor H}\r\n" +
                "\\par }";
            // Restores the designer font that the RTF assignment replaced, as a selection font:
            // Mono's text layout throws on the Font setter after the RTF.
            richTextBoxCredits.SelectAll();
            richTextBoxCredits.SelectionFont = creditsFont;
        }
        #endregion
        #region Initialization Helpers
        /// <summary>
        /// Initializes controls, names available controllers,
        /// attaches layout to controller chosen above, and displays it.
        /// </summary>
        private void launcherWindow_FillControls()
        {
            // Functions are filled first because both mapping fills and both description boxes
            // index by the function boxes' SelectedIndex, which is -1 until that fill selects row
            // 0.
            launcherWindow_FillFunctions();
            // Names come before the gamepad mappings, because choosing a controller writes the
            // controller index that the DirectInput mapping fill reads.
            tabPageGamepad_FillNames();
            tabPageGamepad_FillMapping();
            tabPageKeyboard_FillMapping();
        }

        /// <summary>
        /// Writes down all the functions that can be mapped to a gamepad or keyboard button/key.
        /// </summary>
        private void launcherWindow_FillFunctions()
        {
            // On this jagged array GetLength(0) is the row count, 22. Each combo item's position
            // equals its functionStrings row, and the description lookups and the menu/game split
            // both rely on that match.
            for(int i = 0; i < functionStrings.GetLength(0); i++)
            {
                comboBoxFunctionKeyboard.Items.Add(functionStrings[i][0]);
                comboBoxFunctionGamepad.Items.Add(functionStrings[i][0]);
            }

            // Setting SelectedIndex raises SelectedIndexChanged on each box, so the handlers
            // already update the description and fill that tab's mapping list once before the
            // explicit fills that follow.
            comboBoxFunctionKeyboard.SelectedIndex = 0;
            comboBoxFunctionGamepad.SelectedIndex = 0;

            // Direct description updates, so both boxes show row 0's description text regardless
            // of what the events above did.
            tabPageGamepad_UpdateFunction();
            tabPageKeyboard_UpdateFunction();
        }

        /// <summary>
        /// Fills the gamepad names from all connected controllers.
        /// </summary>
        private void tabPageGamepad_FillNames()
        {
            // Cleared first so that switching between XInput and DirectInput never mixes entries
            // from both kinds in the list.
            comboBoxNameGamepad.Items.Clear();

            // XInput always lists exactly four ports, whether connected or not, so list positions
            // 0 to 3 equal the port positions in xInputDevices.
            if (gameSettings.xInput)
            {
                //XInput
                for (int i = 0; i < 4; i++)
                {
                    if (xInputDevices[i].IsConnected)
                        comboBoxNameGamepad.Items.Add((i + 1).ToString() + ": XBOX Controller (Port " + (i + 1).ToString() + ")");
                    else
                        comboBoxNameGamepad.Items.Add((i + 1).ToString() + ": <Not Connected>");
                }

                // Selecting the saved port raises comboBoxNameGamepad_SelectedIndexChanged, which
                // writes the same PlayerIndex back and fills the mapping list. An xInputIndex
                // outside One to Four leaves nothing selected.
                switch (gameSettings.xInputIndex)
                {
                    case PlayerIndex.One:
                        comboBoxNameGamepad.SelectedIndex = 0;
                        break;
                    case PlayerIndex.Two:
                        comboBoxNameGamepad.SelectedIndex = 1;
                        break;
                    case PlayerIndex.Three:
                        comboBoxNameGamepad.SelectedIndex = 2;
                        break;
                    case PlayerIndex.Four:
                        comboBoxNameGamepad.SelectedIndex = 3;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                //directInput
                for (int i = 0; i < GamepadDevice.numGamepads; i++)
                {
                    // One entry per slot, including empty ones, so a list position always equals a
                    // DirectInput device index.
                    if(directInputDevices[i] != null)
                        comboBoxNameGamepad.Items.Add((i + 1).ToString() + ": " + directInputDevices[i].GetGamepadName());
                    else
                        comboBoxNameGamepad.Items.Add((i + 1).ToString() + ": <Not Connected>");
                }

                //if controller present, choose the saved or default values of the settings
                //(if empty the first controller on the list is the default one). If the thing
                //unplugged it gets the last one as a default  one.
                if (comboBoxNameGamepad.Items.Count > gameSettings.directInputIndex)
                    comboBoxNameGamepad.SelectedIndex = gameSettings.directInputIndex;
                else if (comboBoxNameGamepad.Items.Count >= 1)
                {
                    // The saved index is past the end of the list, so it falls back to the last
                    // slot. For example, with three slots and a saved index of 5, the index
                    // becomes 2, and that device's name is saved if the device opened.
                    gameSettings.directInputIndex = comboBoxNameGamepad.Items.Count - 1;

                    if (directInputDevices[gameSettings.directInputIndex] != null)
                        gameSettings.directInputName = directInputDevices[gameSettings.directInputIndex].GetGamepadName();
                    // Selecting raises SelectedIndexChanged, which stores the index again and
                    // refills the mapping list for that slot.
                    comboBoxNameGamepad.SelectedIndex = comboBoxNameGamepad.Items.Count - 1;
                }
                else //no controller at all, choose null
                {
                    // Reached only when there are no slots at all. The placeholder keeps the box
                    // from being empty. Selecting it sets directInputIndex to 0, and the handler's
                    // length check then skips the name lookup on the empty device array.
                    comboBoxNameGamepad.Items.Add("1: <Not Connected>");
                    comboBoxNameGamepad.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Fills the mapping section for gamepads.
        /// </summary>
        private void tabPageGamepad_FillMapping()
        {
            // Cleared first, so when the DirectInput branch finds no usable device, the list
            // simply stays empty.
            comboBoxMapGamepad.Items.Clear();

            if (gameSettings.xInput)
            {
                //either a menu action or a game action
                List<InputFunctions.ButtonConfig[]> buttonConfigs = null;
                // Subtracted from the function position to get the column within the chosen table.
                // It stays 0 for menu functions.
                int functionOffset = 0;

                    
                // Positions below the number of MenuKeyIndex names are menu functions and use the
                // menu table; later positions use the game table. For example, if MenuKeyIndex had
                // seven names, position 7, "Aim Up", would read column 0 of the game table.
                if (comboBoxFunctionGamepad.SelectedIndex < Enum.GetNames(
                        typeof(InputFunctions.MenuKeyIndex)).GetLength(0))
                {
                    //above menu actions
                    buttonConfigs = gameSettings.xInputMenu;
                }
                else
                {
                    //above game actions
                    buttonConfigs = gameSettings.xInputGame;
                    // Game functions start counting at column 0, so the menu count is taken off
                    // the position.
                    functionOffset = Enum.GetNames(typeof(InputFunctions.MenuKeyIndex)).GetLength(0);
                }

                //16 size array of buttonConfigs
                for (int i = 0; i < buttonConfigs.Count; i++)
                {
                    //if button entry
                    if (buttonConfigs[i][comboBoxFunctionGamepad.SelectedIndex - functionOffset].buttonType != InputFunctions.ButtonType.None)
                    {
                        // A row adds a label only when its entry in this function's column is set.
                        // Empty entries are skipped, so list positions count bound entries rather
                        // than rows.
                        string buttonString = "";
                        //write string for button
                        switch (buttonConfigs[i][comboBoxFunctionGamepad.SelectedIndex - functionOffset].buttonType)
                        {
                            // Face, shoulder, stick-click and the other plain buttons each get a
                            // fixed label. A value that matches no case leaves the label empty.
                            case InputFunctions.ButtonType.Button:
                                switch (buttonConfigs[i][comboBoxFunctionGamepad.SelectedIndex - functionOffset].buttonIndex)
                                {
                                    case InputFunctions.ButtonEnum.A:
                                        buttonString = "A";
                                        break;
                                    case InputFunctions.ButtonEnum.B:
                                        buttonString = "B";
                                        break;
                                    case InputFunctions.ButtonEnum.X:
                                        buttonString = "X";
                                        break;
                                    case InputFunctions.ButtonEnum.Y:
                                        buttonString = "Y";
                                        break;
                                    case InputFunctions.ButtonEnum.Back:
                                        buttonString = "Back";
                                        break;
                                    case InputFunctions.ButtonEnum.BigButton:
                                        buttonString = "Big Button";
                                        break;
                                    case InputFunctions.ButtonEnum.LeftShoulder:
                                        buttonString = "Left Shoulder";
                                        break;
                                    case InputFunctions.ButtonEnum.RightShoulder:
                                        buttonString = "Right Shoulder";
                                        break;
                                    case InputFunctions.ButtonEnum.LeftStick:
                                        buttonString = "Left Stick Button";
                                        break;
                                    case InputFunctions.ButtonEnum.RightStick:
                                        buttonString = "Right Stick Button";
                                        break;
                                    case InputFunctions.ButtonEnum.Start:
                                        buttonString = "Start";
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            // Stick labels are built from three parts: the stick, then the axis,
                            // then a sign. For example, left stick, axis Y and direction Positive
                            // give "Left Stick Y +".
                            case InputFunctions.ButtonType.Stick:
                                switch (buttonConfigs[i][comboBoxFunctionGamepad.SelectedIndex - functionOffset].stickConfig.stickIndex)
                                {
                                    case InputFunctions.StickIndex.Left:
                                        buttonString = "Left Stick";
                                        break;
                                    case InputFunctions.StickIndex.Right:
                                        buttonString = "Right Stick";
                                        break;
                                    default:
                                        break;
                                }
                                switch (buttonConfigs[i][comboBoxFunctionGamepad.SelectedIndex - functionOffset].stickConfig.stickAxis)
                                {
                                    case InputFunctions.StickAxis.X:
                                         buttonString += " X";
                                        break;
                                    case InputFunctions.StickAxis.Y:
                                        buttonString += " Y";
                                        break;
                                    default:
                                        break;
                                }
                                // Any direction other than Positive is shown as "-".
                                if (buttonConfigs[i][comboBoxFunctionGamepad.SelectedIndex - functionOffset].stickConfig.stickDirection == InputFunctions.StickDirection.Positive)
                                    buttonString += " +";
                                else
                                    buttonString += " -";
                                break;
                            // D-pad directions and the two triggers each map to a single fixed
                            // label. An unmatched value leaves the label empty.
                            case InputFunctions.ButtonType.DPad:
                                switch (buttonConfigs[i][comboBoxFunctionGamepad.SelectedIndex - functionOffset].dPadIndex)
                                {
                                    case InputFunctions.DPadDirection.Up:
                                        buttonString = "D-Pad Up";
                                        break;
                                    case InputFunctions.DPadDirection.Down:
                                        buttonString = "D-Pad Down";
                                        break;
                                    case InputFunctions.DPadDirection.Left:
                                        buttonString = "D-Pad Left";
                                        break;
                                    case InputFunctions.DPadDirection.Right:
                                        buttonString = "D-Pad Right";
                                        break;
                                }
                                break;
                            case InputFunctions.ButtonType.Trigger:
                                switch (buttonConfigs[i][comboBoxFunctionGamepad.SelectedIndex - functionOffset].triggerIndex)
                                {
                                    case InputFunctions.TriggerEnum.Left:
                                        buttonString = "Left Trigger";
                                        break;
                                    case InputFunctions.TriggerEnum.Right:
                                        buttonString = "Right Trigger";
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                        // The label is added even when no case matched, so an unrecognised entry
                        // still takes a list position and keeps positions aligned with the bound
                        // entries.
                        comboBoxMapGamepad.Items.Add(buttonString);
                    }
                }

                //set first button mapping on the list as default if it exists
                if (comboBoxMapGamepad.Items.Count > 0)
                    comboBoxMapGamepad.SelectedIndex = 0;
            }
            else // DirectInput
            {
                //if there is at least one controller connected...
                if (directInputDevices.GetLength(0) > gameSettings.directInputIndex && directInputDevices[gameSettings.directInputIndex] != null)
                {
                    //either a menu button, or a game button
                    List<InputFunctions.DIButtonConfig[]> buttonConfigs = null;
                    // Same menu/game choice and column offset as the XInput branch, applied to the
                    // DirectInput tables.
                    int functionOffset = 0;

                    if (comboBoxFunctionGamepad.SelectedIndex < Enum.GetNames(
                            typeof(InputFunctions.MenuKeyIndex)).GetLength(0))
                    {
                        //above menu actions
                        buttonConfigs = gameSettings.directInputMenu;
                    }
                    else
                    {
                        //above game actions
                        buttonConfigs = gameSettings.directInputGame;
                        functionOffset = Enum.GetNames(typeof(InputFunctions.MenuKeyIndex)).GetLength(0);
                    }

                    // Same row and column layout as the XInput tables: a row contributes an item
                    // only when this function's column is not None.
                    for (int i = 0; i < buttonConfigs.Count; i++)
                    {
                        //if button configuration entry (16)
                        if (buttonConfigs[i][comboBoxFunctionGamepad.SelectedIndex - functionOffset].buttonType != InputFunctions.DIButtonType.None)
                        {
                            // The object index on the device that the naming calls look up. It is
                            // read before the try so that every case below can use it.
                            int objectIndex = buttonConfigs[i][comboBoxFunctionGamepad.SelectedIndex - functionOffset].objectIndex;
                            string buttonString = "";
                            // Every label here comes from the open device. Any exception from
                            // these lookups turns the entry into "<Unmapped>" instead of stopping
                            // the whole list.
                            try
                            {
                                //write down the mapping string
                                switch (buttonConfigs[i][comboBoxFunctionGamepad.SelectedIndex - functionOffset].buttonType)
                                {
                                    // Button names come straight from the device by object index.
                                    case InputFunctions.DIButtonType.Button:
                                        buttonString = directInputDevices[gameSettings.directInputIndex].GetButtonName(objectIndex);
                                        break;
                                    case InputFunctions.DIButtonType.Axis:
                                        // None means the axis was stored by object index. Any
                                        // other value names the axis through the device's default
                                        // axis names.
                                        if (buttonConfigs[i][comboBoxFunctionGamepad.SelectedIndex - functionOffset].defaultAxis == InputFunctions.DIDefaultAxis.None)
                                            buttonString = directInputDevices[gameSettings.directInputIndex].GetAxisName(objectIndex);
                                        else
                                        {
                                            // X is the starting value and is kept if defaultAxis
                                            // matches none of the cases below.
                                            DirectInputDefaultValue diValue = DirectInputDefaultValue.X;
                                            switch (buttonConfigs[i][comboBoxFunctionGamepad.SelectedIndex - functionOffset].defaultAxis)
                                            {
                                                case InputFunctions.DIDefaultAxis.X:
                                                    diValue = DirectInputDefaultValue.X;
                                                    break;
                                                case InputFunctions.DIDefaultAxis.Y:
                                                    diValue = DirectInputDefaultValue.Y;
                                                    break;
                                                case InputFunctions.DIDefaultAxis.Z:
                                                    diValue = DirectInputDefaultValue.Z;
                                                    break;
                                                case InputFunctions.DIDefaultAxis.RotationX:
                                                    diValue = DirectInputDefaultValue.RotationX;
                                                    break;
                                                case InputFunctions.DIDefaultAxis.RotationY:
                                                    diValue = DirectInputDefaultValue.RotationY;
                                                    break;
                                                case InputFunctions.DIDefaultAxis.RotationZ:
                                                    diValue = DirectInputDefaultValue.RotationZ;
                                                    break;
                                                case InputFunctions.DIDefaultAxis.SliderLeft:
                                                    diValue = DirectInputDefaultValue.SliderRight;
                                                    break;
                                                case InputFunctions.DIDefaultAxis.SliderRight:
                                                    diValue = DirectInputDefaultValue.SliderLeft;
                                                    break;
                                            }
                                            // The device supplies the name of the chosen default
                                            // axis. The sign below is appended for both the
                                            // indexed form and the default form.
                                            buttonString = directInputDevices[gameSettings.directInputIndex].GetDefaultName(diValue);
                                        }
                                        // Only Positive gives "+"; every other direction gives
                                        // "-". For example, an axis entry at object 2 with
                                        // Positive reads as the device's name for object 2
                                        // followed by " +".
                                        if (buttonConfigs[i][comboBoxFunctionGamepad.SelectedIndex - functionOffset].stickDirection == InputFunctions.StickDirection.Positive)
                                            buttonString += " +";
                                        else
                                            buttonString += " -";
                                        break;
                                    case InputFunctions.DIButtonType.SwitchPOV:
                                        // A POV label is the device's name for that POV plus an
                                        // arrow for the direction. A direction not listed leaves
                                        // the label as the name alone.
                                        buttonString = directInputDevices[gameSettings.directInputIndex].GetSwitchPOVName(objectIndex);
                                        switch (buttonConfigs[i][comboBoxFunctionGamepad.SelectedIndex - functionOffset].switchPOVDirection)
                                        {
                                            case InputFunctions.DPadDirection.Up:
                                                buttonString += " ↑";
                                                break;
                                            case InputFunctions.DPadDirection.Down:
                                                buttonString += " ↓";
                                                break;
                                            case InputFunctions.DPadDirection.Left:
                                                buttonString += " ←";
                                                break;
                                            case InputFunctions.DPadDirection.Right:
                                                buttonString += " →";
                                                break;
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                            catch(Exception)
                            {
                                buttonString = "<Unmapped>";
                            }
                            // Added after the try, so a failed lookup still contributes a list
                            // position, just like a successful one.
                            comboBoxMapGamepad.Items.Add(buttonString);
                        }

                    }
                    
                    //if items exist, choose first one as a test (activating buttons, etc.)
                    //mainly required too for later button alteration
                    if (comboBoxMapGamepad.Items.Count > 0)
                        comboBoxMapGamepad.SelectedIndex = 0;

                }
                
            }
        }

        /// <summary>
        /// Initializes the Keyboard mapping section.
        /// </summary>
        private void tabPageKeyboard_FillMapping()
        {
            // Keyboard bindings use the same row-by-column layout, holding Keys values with
            // Keys.None as the empty entry.
            comboBoxMapKeyboard.Items.Clear();
            List<Keys[]> keyboardConfigs = null;
            int functionOffset = 0;

            //either a menu action or a game action
            if (comboBoxFunctionKeyboard.SelectedIndex < Enum.GetNames(
                    typeof(InputFunctions.MenuKeyIndex)).GetLength(0))
            {
                // Same menu/game split and column offset as the gamepad tables, driven by the
                // keyboard tab's own function box.
                keyboardConfigs = gameSettings.keyboardInputMenu;
            }
            else
            {
                keyboardConfigs = gameSettings.keyboardInputGame;
                functionOffset = Enum.GetNames(typeof(InputFunctions.MenuKeyIndex)).GetLength(0);
            }

            // Only set entries are listed, each shown by its Keys enum name; for example,
            // Keys.Space shows as "Space".
            for (int i = 0; i < keyboardConfigs.Count; i++)
            {
                //if button entry
                if(keyboardConfigs[i][comboBoxFunctionKeyboard.SelectedIndex - functionOffset] != Keys.None)
                    comboBoxMapKeyboard.Items.Add(keyboardConfigs[i][comboBoxFunctionKeyboard.SelectedIndex - functionOffset].ToString());
            }

            //set first mapping item on the list as default choice (gameplay, etc.)
            if (comboBoxMapKeyboard.Items.Count > 0)
                comboBoxMapKeyboard.SelectedIndex = 0;

        }

        /// <summary>
        /// Shows function name and its description under the gamepad list
        /// </summary>
        private void tabPageGamepad_UpdateFunction()
        {
            // Shows only column 1, the description, of the selected function's row. A function
            // must be selected, because index -1 would be out of range.
            textBoxDescriptionGamepad.Lines = new []{ functionStrings[comboBoxFunctionGamepad.SelectedIndex][1] };
        }

        /// <summary>
        /// Shows function name and its description under the keyboard list
        /// </summary>
        private void tabPageKeyboard_UpdateFunction()
        {
            // Same lookup as the gamepad tab, using the keyboard tab's own function box.
            textBoxDescriptionKeyboard.Lines = new[] { functionStrings[comboBoxFunctionKeyboard.SelectedIndex][1] };
        }

        #endregion
        #region Event Handlers
        /// <summary>
        /// Click event to launch the game. Closes the window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonLaunch_Click(object sender, EventArgs e)
        {
            // Set before Close so the flag is already true when the window finishes closing.
            startGame = true;
            Close();
        }
 
        /// <summary>
        /// Tick event for the gamepad and keyboard input check timer.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void inputTimer_Tick(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Scroll event for the track bar. Updates the background music volume according
        /// to the track bar.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trackBarBGM_Scroll(object sender, EventArgs e)
        {
            // Converts the bar's 0 to 10 into the stored 0 to 100 in steps of ten; for example, 7
            // stores 70.
            gameSettings.volumeBGM = trackBarBGM.Value * 10;
        }

        /// <summary>
        /// Scroll event for the track bar. Updates the sound effect volume according
        /// to the track bar.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trackBarSFX_Scroll(object sender, EventArgs e)
        {
            // Same scale for the sound-effect volume.
            gameSettings.volumeSFX = trackBarSFX.Value * 10;
        }

        /// <summary>
        /// Checkbox event for fullscreen. Updates the fullscreen setting.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxFullscreen_CheckedChanged(object sender, EventArgs e)
        {
            // Also runs when the constructor copies the saved value into the box, which simply
            // rewrites the same value.
            gameSettings.fullScreen = checkBoxFullscreen.Checked;
        }

        /// <summary>
        /// Radio button for the controller type (XInput, DirectInput). Updates the settings
        /// and redraws the layout with new layout values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioButtonXInput_CheckedChanged(object sender, EventArgs e)
        {
            // The DirectInput radio button has no handler of its own. Checking it unchecks this
            // one, so this handler covers both choices.
            gameSettings.xInput = radioButtonXInput.Checked;
            // Names are filled first, because their selection sets the controller index that the
            // mapping fill then reads.
            tabPageGamepad_FillNames();
            tabPageGamepad_FillMapping();
        }

        /// <summary>
        /// Changes the active tab if the user clicks on any form object. Used for gamepad buttons.
        /// to avoid invoking their actions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxDescriptionGamepad_Enter(object sender, EventArgs e)
        {
            // Moves focus off the read-only description box and onto the tab page whenever the box
            // would take focus.
            ActiveControl = tabPageGamepad;
        }

        /// <summary>
        /// Invoked if a new function for a controller is called (e.g. a potential gameplay action).
        /// Updates the function, fills mapping values.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxFunctionGamepad_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Description first, then the mapping list for the newly selected function's column.
            tabPageGamepad_UpdateFunction();
            tabPageGamepad_FillMapping();
        }

        /// <summary>
        /// Invoked if another physical controller is selected from the list. Writes down its index and name.
        /// For XInput it is 1 - 4. Doesn't matter which port they use for both.
        /// Fills mapping values.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxNameGamepad_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Sets the selected controller index and name for later polling.
            //fills the additional info fields.
            if (gameSettings.xInput)
            {
                // List positions 0 to 3 map to ports One to Four. Any other index, including -1,
                // leaves xInputIndex unchanged.
                switch (comboBoxNameGamepad.SelectedIndex)
                {
                    case 0:
                        gameSettings.xInputIndex = PlayerIndex.One;
                        break;
                    case 1:
                        gameSettings.xInputIndex = PlayerIndex.Two;
                        break;
                    case 2:
                        gameSettings.xInputIndex = PlayerIndex.Three;
                        break;
                    case 3:
                        gameSettings.xInputIndex = PlayerIndex.Four;
                        break;
                }

            }
            else
            {
                // -1, meaning no selection, is ignored so the saved index is not overwritten.
                if (comboBoxNameGamepad.SelectedIndex >= 0)
                {
                    gameSettings.directInputIndex = comboBoxNameGamepad.SelectedIndex;
                    // The length check covers the case with no slots at all. An empty slot keeps
                    // the name saved earlier.
                    if (directInputDevices.GetLength(0) > 0 && directInputDevices[gameSettings.directInputIndex] != null)
                        gameSettings.directInputName = directInputDevices[gameSettings.directInputIndex].GetGamepadName();
                }
            }

            // Refills the mapping list for the newly chosen controller in either mode.
            tabPageGamepad_FillMapping();
        }

        /// <summary>
        /// Button event for adding/remapping a mapping. Asks for a button/axis/pad for the
        /// current selected physical controller and function.
        /// Polls all input sources and continues at a new mapping section position as soon
        /// as a button is pressed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonAddGamepad_Click(object sender, EventArgs e)
        {
            //XInput
            if (gameSettings.xInput)
            {
                //avoid getting inputs of unconnected controllers
                bool connected = false;
                // Uses the constructor's connection snapshot, so a pad plugged in after the window
                // opened still reads as disconnected here.
                switch (gameSettings.xInputIndex)
                {
                    case PlayerIndex.One:
                        connected = xInputDevices[0].IsConnected;
                        break;
                    case PlayerIndex.Two:
                        connected = xInputDevices[1].IsConnected;
                        break;
                    case PlayerIndex.Three:
                        connected = xInputDevices[2].IsConnected;
                        break;
                    case PlayerIndex.Four:
                        connected = xInputDevices[3].IsConnected;
                        break;
                }
                if (connected)
                {
                    //call the Input Window
                    inputForm = new InputForm(gameSettings.xInputIndex);
                    // Modal: this call blocks until the input dialog closes.
                    inputForm.ShowDialog();

                    //poll the input, one of it should be set
                    InputFunctions.ButtonConfig tempEntry = inputForm.xInputEntry;
                    // The captured entry is read before Dispose, and the dialog is not used again.
                    inputForm.Dispose();
                    // None means the dialog closed without a captured input, so nothing is stored.
                    if (tempEntry.buttonType != InputFunctions.ButtonType.None && comboBoxFunctionGamepad.SelectedIndex >= 0)
                    {
                        //correct offset
                        int buttonIndex = 0;
                        //menu or game input
                        List<InputFunctions.ButtonConfig[]> buttonConfigs = gameSettings.xInputMenu;
                        // Starts as the full function position and is reduced below for game
                        // functions.
                        int functionOffset = comboBoxFunctionGamepad.SelectedIndex;

                        if (comboBoxFunctionGamepad.SelectedIndex >= Enum.GetNames(
                                typeof(InputFunctions.MenuKeyIndex)).GetLength(0))
                        {
                            buttonConfigs = gameSettings.xInputGame;
                            functionOffset -= Enum.GetNames(
                                    typeof(InputFunctions.MenuKeyIndex)).GetLength(0);
                        }

                        // Guards the column against the row width, since new rows are built with
                        // numKeys entries. The loop after this then scans rows from the top for
                        // the first row whose entry in this column is empty.
                        if(functionOffset < InputFunctions.PlayerInput.numKeys)
                        {
                            //...find an empty slot, or alter the existing one
                            while (buttonIndex < buttonConfigs.Count &&
                                buttonConfigs[buttonIndex][functionOffset].buttonType != InputFunctions.ButtonType.None)
                                buttonIndex++;
                            // Reuses the first empty row if there is one. For example, if the
                            // column holds A, B and then an empty entry, the new entry goes into
                            // row 2.
                            if (buttonIndex < buttonConfigs.Count)
                            {
                                buttonConfigs[buttonIndex][functionOffset] = tempEntry;
                            }
                            else
                            {
                                // A new row starts with all 16 columns None, so other functions
                                // see no binding from it.
                                InputFunctions.ButtonConfig bConfig = new InputFunctions.ButtonConfig(InputFunctions.ButtonType.None, null, null, null, null);
                                // The new row is added at the end, so the entry takes the next
                                // list position after the existing ones.
                                buttonConfigs.Add(Enumerable.Repeat(bConfig, InputFunctions.PlayerInput.numKeys).ToArray());
                                buttonConfigs[buttonConfigs.Count - 1][functionOffset] = tempEntry;
                            }

                            //add new value to gamepad mapping
                            tabPageGamepad_FillMapping();

                            //set last map item as default
                            if(comboBoxMapGamepad.Items.Count > 0)
                                comboBoxMapGamepad.SelectedIndex = comboBoxMapGamepad.Items.Count - 1;    
                        }
                        
                       
                    }
                }
            }
            else //DirectInput
            {
                //avoid getting controller inputs that are unconnected
                if (gameSettings.directInputIndex < GamepadDevice.numGamepads && directInputDevices[gameSettings.directInputIndex] != null)
                {
                    //create the input window and poll input there.
                    inputForm = new InputForm(gameSettings.directInputIndex);
                    // Same modal capture as the XInput branch, passing the DirectInput index
                    // instead of a PlayerIndex.
                    inputForm.ShowDialog();

                    //input was given?
                    InputFunctions.DIButtonConfig tempEntry = inputForm.directInputEntry;
                    // The result is read before the dialog is disposed.
                    inputForm.Dispose();
                    // None means nothing was captured.
                    if (tempEntry.buttonType != InputFunctions.DIButtonType.None && comboBoxFunctionGamepad.SelectedIndex >= 0)
                    {
                        int buttonIndex = 0;
                        //menu or game button
                        List<InputFunctions.DIButtonConfig[]> buttonConfigs = gameSettings.directInputMenu;
                        // Full function position, reduced below for game functions as in the
                        // XInput branch.
                        int functionOffset = comboBoxFunctionGamepad.SelectedIndex;

                        if (comboBoxFunctionGamepad.SelectedIndex >= Enum.GetNames(
                                typeof(InputFunctions.MenuKeyIndex)).GetLength(0))
                        {
                            buttonConfigs = gameSettings.directInputGame;
                            functionOffset -= Enum.GetNames(
                                    typeof(InputFunctions.MenuKeyIndex)).GetLength(0);
                        }

                        // The same row-width guard and first-empty-row search as the XInput
                        // branch, over DirectInput entries.
                        if (functionOffset < InputFunctions.PlayerInput.numKeys)
                        {     

                            //find an empty slot or alter the existing one
                            while (buttonIndex < buttonConfigs.Count &&
                                buttonConfigs[buttonIndex][functionOffset].buttonType != InputFunctions.DIButtonType.None)
                                buttonIndex++;
                            if (buttonIndex < buttonConfigs.Count)
                            {
                                buttonConfigs[buttonIndex][functionOffset] = tempEntry;
                            }
                            else
                            {
                                // New row of 16 None entries with object index 0.
                                InputFunctions.DIButtonConfig bConfig = new InputFunctions.DIButtonConfig(InputFunctions.DIButtonType.None, 0, null, null, null);
                                // Appended when every existing row already has an entry in this
                                // column.
                                buttonConfigs.Add(Enumerable.Repeat(bConfig, InputFunctions.PlayerInput.numKeys).ToArray());
                                buttonConfigs[buttonConfigs.Count - 1][functionOffset] = tempEntry;
                            }

                            // Rebuilds the list so the new entry shows up as the last item, which
                            // is then selected.
                            tabPageGamepad_FillMapping();

                            //set last map item as default
                            if (comboBoxMapGamepad.Items.Count > 0)
                                comboBoxMapGamepad.SelectedIndex = comboBoxMapGamepad.Items.Count - 1;    
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes selected mapping on the list from the physical controller for the selected
        /// function.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonRemoveGamepad_Click(object sender, EventArgs e)
        {
            // Removal uses the selected mapping's list position as the row index. Because add
            // fills the first empty row and removal moves later entries up, a function's entries
            // sit in the leading rows, so list positions and row indices line up.
            if (gameSettings.xInput)
            {
                //Similar as above, only for removal
                List<InputFunctions.ButtonConfig[]> buttonConfigs = gameSettings.xInputMenu;
                int functionOffset = comboBoxFunctionGamepad.SelectedIndex;

                if (comboBoxFunctionGamepad.SelectedIndex >= Enum.GetNames(
                        typeof(InputFunctions.MenuKeyIndex)).GetLength(0))
                {
                    buttonConfigs = gameSettings.xInputGame;
                    functionOffset -= Enum.GetNames(
                            typeof(InputFunctions.MenuKeyIndex)).GetLength(0);
                }

                // Checks the list position against the row count and the column against the row
                // width. With nothing selected, nothing changes.
                if (comboBoxMapGamepad.SelectedIndex >= 0 && comboBoxMapGamepad.SelectedIndex < buttonConfigs.Count && functionOffset < InputFunctions.PlayerInput.numKeys)
                {
                    // Clears the chosen entry; the loop after this closes the gap it leaves.
                    buttonConfigs[comboBoxMapGamepad.SelectedIndex][functionOffset] = new InputFunctions.ButtonConfig(InputFunctions.ButtonType.None, null, null, null, null);
                    // A single forward pass: at each empty row it copies the next row's entry up
                    // and marks the next row empty. For example, A, B, C with A removed become
                    // empty, B, C, then B, empty, C, then B, C, empty.
                    for (int i = 0; i < buttonConfigs.Count - 1; i++)
                    {
                        if (buttonConfigs[i][functionOffset].buttonType == InputFunctions.ButtonType.None)
                        {
                            buttonConfigs[i][functionOffset] = buttonConfigs[i + 1][functionOffset];
                            buttonConfigs[i + 1][functionOffset].buttonType = InputFunctions.ButtonType.None;
                        }
                    }

                    //show mapings again
                    tabPageGamepad_FillMapping();
                    //set last map item as default
                    if (comboBoxMapGamepad.Items.Count > 0)
                        comboBoxMapGamepad.SelectedIndex = comboBoxMapGamepad.Items.Count - 1; 
                }
            }
            else
            {
                // Same table choice for the DirectInput tables.
                List<InputFunctions.DIButtonConfig[]> buttonConfigs = gameSettings.directInputMenu;
                int functionOffset = comboBoxFunctionGamepad.SelectedIndex;

                if (comboBoxFunctionGamepad.SelectedIndex >= Enum.GetNames(
                        typeof(InputFunctions.MenuKeyIndex)).GetLength(0))
                {
                    buttonConfigs = gameSettings.directInputGame;
                    functionOffset -= Enum.GetNames(
                            typeof(InputFunctions.MenuKeyIndex)).GetLength(0);
                }

                if (comboBoxMapGamepad.SelectedIndex >= 0 && comboBoxMapGamepad.SelectedIndex < buttonConfigs.Count && functionOffset < InputFunctions.PlayerInput.numKeys)
                {
                    // Empty DirectInput entries use object index 0, matching the ones created for
                    // appended rows.
                    buttonConfigs[comboBoxMapGamepad.SelectedIndex][functionOffset] = new InputFunctions.DIButtonConfig(InputFunctions.DIButtonType.None, 0, null, null, null);
                    // The same single forward pass as the XInput branch.
                    for (int i = 0; i < buttonConfigs.Count - 1; i++)
                    {
                        if (buttonConfigs[i][functionOffset].buttonType == InputFunctions.DIButtonType.None)
                        {
                            buttonConfigs[i][functionOffset] = buttonConfigs[i + 1][functionOffset];
                            buttonConfigs[i + 1][functionOffset].buttonType = InputFunctions.DIButtonType.None;
                        }
                    }

                    // Rebuilds the list, then selects the last remaining entry if one is left.
                    tabPageGamepad_FillMapping();

                    //set last map item as default
                    if (comboBoxMapGamepad.Items.Count > 0)
                        comboBoxMapGamepad.SelectedIndex = comboBoxMapGamepad.Items.Count - 1; 
                }
                
            }
        }

        /// <summary>
        /// Switches back to keyboard tab if the description is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxDescriptionKeyboard_Enter(object sender, EventArgs e)
        {
            // Same focus move as the gamepad description box, onto the keyboard tab page.
            ActiveControl = tabPageKeyboard;
        }

        /// <summary>
        /// Changes functions, shows mappings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxFunctionKeyboard_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Description first, then the keyboard mapping list for the new function's column.
            tabPageKeyboard_UpdateFunction();
            tabPageKeyboard_FillMapping();
        }

        /// <summary>
        /// If a new input was applied, adds it to the selected menu/game function.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonAddKeyboard_Click(object sender, EventArgs e)
        {
            //same as before, only for keyboard
            inputForm = new InputForm(Keys.None);
            // Modal: blocks until one key is captured or the dialog is closed.
            inputForm.ShowDialog();
            Keys tempEntry = inputForm.keyboardEntry;
            inputForm.Dispose();
            // Keys.None means nothing was captured, and a selection of -1 is rejected as well.
            if(tempEntry != Keys.None && comboBoxFunctionKeyboard.SelectedIndex >= 0)
            {
                int keyIndex = 0;
                List<Keys[]> keyboardConfigs = gameSettings.keyboardInputMenu;
                int functionOffset = comboBoxFunctionKeyboard.SelectedIndex;

                // Menu and game split, as on the gamepad tab.
                if (comboBoxFunctionKeyboard.SelectedIndex >= Enum.GetNames(
                        typeof(InputFunctions.MenuKeyIndex)).GetLength(0))
                {
                    keyboardConfigs = gameSettings.keyboardInputGame;
                    functionOffset -= Enum.GetNames(
                            typeof(InputFunctions.MenuKeyIndex)).GetLength(0);
                }

                // The row-width guard, followed by a top-down search for the first row whose key
                // in this column is Keys.None.
                if(functionOffset < InputFunctions.PlayerInput.numKeys)
                {

                    while (keyIndex < keyboardConfigs.Count &&
                        keyboardConfigs[keyIndex][functionOffset] != Keys.None)
                        keyIndex++;
                    if (keyIndex < keyboardConfigs.Count)
                    {
                        keyboardConfigs[keyIndex][functionOffset] = tempEntry;
                    }
                    else
                    {
                        // When every row already holds a key for this function, a new row of
                        // Keys.None is added, and only this column is filled.
                        keyboardConfigs.Add(Enumerable.Repeat(Keys.None, InputFunctions.PlayerInput.numKeys).ToArray());
                        keyboardConfigs[keyboardConfigs.Count - 1][functionOffset] = tempEntry;
                    }

                    // Rebuilds the list and selects its last item, which is the key just added.
                    tabPageKeyboard_FillMapping();

                    //set last map item as default
                    if (comboBoxMapKeyboard.Items.Count > 0)
                        comboBoxMapKeyboard.SelectedIndex = comboBoxMapKeyboard.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// Removes keyboard mapping entries, shows the new map afterwards.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonRemoveKeyboard_Click(object sender, EventArgs e)
        {
            //similar as above, only for removal
            List<Keys[]> keyboardConfigs = gameSettings.keyboardInputMenu;
            int functionOffset = comboBoxFunctionKeyboard.SelectedIndex;

            if (comboBoxFunctionKeyboard.SelectedIndex >= Enum.GetNames(
                    typeof(InputFunctions.MenuKeyIndex)).GetLength(0))
            {
                keyboardConfigs = gameSettings.keyboardInputGame;
                functionOffset -= Enum.GetNames(
                        typeof(InputFunctions.MenuKeyIndex)).GetLength(0);
            }

            // Checks the list position against the row count and the column against the row width.
            // Without a selection, nothing changes.
            if (comboBoxMapKeyboard.SelectedIndex >= 0 && comboBoxMapKeyboard.SelectedIndex < keyboardConfigs.Count && functionOffset < InputFunctions.PlayerInput.numKeys)
            {
                keyboardConfigs[comboBoxMapKeyboard.SelectedIndex][functionOffset] = Keys.None;
                // The same single forward pass as the gamepad removal. For example, keys W, Up,
                // Space with W removed end as Up, Space, None.
                for (int i = 0; i < keyboardConfigs.Count - 1; i++)
                {
                    if (keyboardConfigs[i][functionOffset] == Keys.None)
                    {
                        keyboardConfigs[i][functionOffset] = keyboardConfigs[i + 1][functionOffset];
                        keyboardConfigs[i + 1][functionOffset] = Keys.None;
                    }
                }

                // Rebuilds the list and selects its last remaining key, if any.
                tabPageKeyboard_FillMapping();

                //set last map item as default
                if (comboBoxMapKeyboard.Items.Count > 0)
                    comboBoxMapKeyboard.SelectedIndex = comboBoxMapKeyboard.Items.Count - 1;
            }
        }
        
        /// <summary>
        /// Hyperlink event for the credits tab. Opens the clicked link with the system's
        /// default handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void richTextBoxCredits_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            try
            {
                // Starts the link text through the shell, which opens it with the system's default
                // handler. Any failure is swallowed, so a link that cannot open leaves the
                // launcher running.
                System.Diagnostics.Process.Start(e.LinkText);
            }
            catch (Exception)
            {
            }
            
        }
        #endregion

        #region Initialize Component
        /// <summary>
        /// Designer container; Dispose releases it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageSettings;
        private System.Windows.Forms.TabPage tabPageKeyboard;
        private System.Windows.Forms.Button buttonLaunch;
        private System.Windows.Forms.TabPage tabPageGamepad;
        private System.Windows.Forms.TabPage tabPageCredits;
        private System.Windows.Forms.TrackBar trackBarSFX;
        private System.Windows.Forms.TrackBar trackBarBGM;
        private System.Windows.Forms.Label labelSFX;
        private System.Windows.Forms.Label labelBGM;
        private System.Windows.Forms.Label labelFull2;
        private System.Windows.Forms.Label labelEmpty2;
        private System.Windows.Forms.Label labelFull1;
        private System.Windows.Forms.Label labelEmpty1;
        private System.Windows.Forms.CheckBox checkBoxFullscreen;
        private System.Windows.Forms.Label labelGamepadInput;
        private System.Windows.Forms.RadioButton radioButtonDirectInput;
        private System.Windows.Forms.RadioButton radioButtonXInput;
        private System.Windows.Forms.ComboBox comboBoxNameGamepad;
        private System.Windows.Forms.Label labelNameGamepad;
        private System.Windows.Forms.ComboBox comboBoxMapGamepad;
        private System.Windows.Forms.Label labelMapGamepad;
        private System.Windows.Forms.ComboBox comboBoxFunctionGamepad;
        private System.Windows.Forms.Label labelFunctionGamepad;
        private System.Windows.Forms.Button buttonRemoveGamepad;
        private System.Windows.Forms.Button buttonAddGamepad;
        private System.Windows.Forms.Label labelDescriptionGamepad;
        private System.Windows.Forms.TextBox textBoxDescriptionGamepad;
        private System.Windows.Forms.Label labelDescriptionKeyboard;
        private System.Windows.Forms.TextBox textBoxDescriptionKeyboard;
        private System.Windows.Forms.Button buttonRemoveKeyboard;
        private System.Windows.Forms.Button buttonAddKeyboard;
        private System.Windows.Forms.ComboBox comboBoxMapKeyboard;
        private System.Windows.Forms.Label labelMapKeyboard;
        private System.Windows.Forms.ComboBox comboBoxFunctionKeyboard;
        private System.Windows.Forms.Label labelFunctionKeyboard;
        private System.Windows.Forms.RichTextBox richTextBoxCredits;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on explicit disposal, when disposing is true.
            // The base class cleanup runs in every case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls of the window.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LauncherWindow));
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageSettings = new System.Windows.Forms.TabPage();
            this.checkBoxFullscreen = new System.Windows.Forms.CheckBox();
            this.labelFull2 = new System.Windows.Forms.Label();
            this.labelEmpty2 = new System.Windows.Forms.Label();
            this.labelFull1 = new System.Windows.Forms.Label();
            this.labelEmpty1 = new System.Windows.Forms.Label();
            this.trackBarSFX = new System.Windows.Forms.TrackBar();
            this.trackBarBGM = new System.Windows.Forms.TrackBar();
            this.labelSFX = new System.Windows.Forms.Label();
            this.labelBGM = new System.Windows.Forms.Label();
            this.tabPageKeyboard = new System.Windows.Forms.TabPage();
            this.labelDescriptionKeyboard = new System.Windows.Forms.Label();
            this.textBoxDescriptionKeyboard = new System.Windows.Forms.TextBox();
            this.buttonRemoveKeyboard = new System.Windows.Forms.Button();
            this.buttonAddKeyboard = new System.Windows.Forms.Button();
            this.comboBoxMapKeyboard = new System.Windows.Forms.ComboBox();
            this.labelMapKeyboard = new System.Windows.Forms.Label();
            this.comboBoxFunctionKeyboard = new System.Windows.Forms.ComboBox();
            this.labelFunctionKeyboard = new System.Windows.Forms.Label();
            this.tabPageGamepad = new System.Windows.Forms.TabPage();
            this.labelDescriptionGamepad = new System.Windows.Forms.Label();
            this.textBoxDescriptionGamepad = new System.Windows.Forms.TextBox();
            this.buttonRemoveGamepad = new System.Windows.Forms.Button();
            this.buttonAddGamepad = new System.Windows.Forms.Button();
            this.comboBoxNameGamepad = new System.Windows.Forms.ComboBox();
            this.labelNameGamepad = new System.Windows.Forms.Label();
            this.comboBoxMapGamepad = new System.Windows.Forms.ComboBox();
            this.labelMapGamepad = new System.Windows.Forms.Label();
            this.comboBoxFunctionGamepad = new System.Windows.Forms.ComboBox();
            this.labelFunctionGamepad = new System.Windows.Forms.Label();
            this.labelGamepadInput = new System.Windows.Forms.Label();
            this.radioButtonDirectInput = new System.Windows.Forms.RadioButton();
            this.radioButtonXInput = new System.Windows.Forms.RadioButton();
            this.tabPageCredits = new System.Windows.Forms.TabPage();
            this.buttonLaunch = new System.Windows.Forms.Button();
            this.richTextBoxCredits = new System.Windows.Forms.RichTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabPageSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSFX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarBGM)).BeginInit();
            this.tabPageKeyboard.SuspendLayout();
            this.tabPageGamepad.SuspendLayout();
            this.tabPageCredits.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pictureBoxLogo.Image = Resources.WELTEVIALogoSmall;
            this.pictureBoxLogo.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxLogo.InitialImage")));
            this.pictureBoxLogo.Location = new System.Drawing.Point(12, 12);
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.Size = new System.Drawing.Size(368, 99);
            this.pictureBoxLogo.TabIndex = 0;
            this.pictureBoxLogo.TabStop = false;
            // 
            // tabControl
            // 
            this.tabControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tabControl.Controls.Add(this.tabPageSettings);
            this.tabControl.Controls.Add(this.tabPageKeyboard);
            this.tabControl.Controls.Add(this.tabPageGamepad);
            this.tabControl.Controls.Add(this.tabPageCredits);
            this.tabControl.Location = new System.Drawing.Point(12, 117);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(368, 275);
            this.tabControl.TabIndex = 1;
            // 
            // tabPageSettings
            // 
            this.tabPageSettings.Controls.Add(this.checkBoxFullscreen);
            this.tabPageSettings.Controls.Add(this.labelFull2);
            this.tabPageSettings.Controls.Add(this.labelEmpty2);
            this.tabPageSettings.Controls.Add(this.labelFull1);
            this.tabPageSettings.Controls.Add(this.labelEmpty1);
            this.tabPageSettings.Controls.Add(this.trackBarSFX);
            this.tabPageSettings.Controls.Add(this.trackBarBGM);
            this.tabPageSettings.Controls.Add(this.labelSFX);
            this.tabPageSettings.Controls.Add(this.labelBGM);
            this.tabPageSettings.Location = new System.Drawing.Point(4, 22);
            this.tabPageSettings.Name = "tabPageSettings";
            this.tabPageSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSettings.Size = new System.Drawing.Size(360, 249);
            this.tabPageSettings.TabIndex = 0;
            this.tabPageSettings.Text = "Settings";
            this.tabPageSettings.UseVisualStyleBackColor = true;
            // 
            // checkBoxFullscreen
            // 
            this.checkBoxFullscreen.AutoSize = true;
            this.checkBoxFullscreen.Location = new System.Drawing.Point(16, 81);
            this.checkBoxFullscreen.Name = "checkBoxFullscreen";
            this.checkBoxFullscreen.Size = new System.Drawing.Size(136, 17);
            this.checkBoxFullscreen.TabIndex = 8;
            this.checkBoxFullscreen.Text = "Fullscreen (1280 x 720)";
            this.checkBoxFullscreen.UseVisualStyleBackColor = true;
            this.checkBoxFullscreen.CheckedChanged += new System.EventHandler(this.checkBoxFullscreen_CheckedChanged);
            // 
            // labelFull2
            // 
            this.labelFull2.AutoSize = true;
            this.labelFull2.Location = new System.Drawing.Point(317, 54);
            this.labelFull2.Name = "labelFull2";
            this.labelFull2.Size = new System.Drawing.Size(25, 13);
            this.labelFull2.TabIndex = 7;
            this.labelFull2.Text = "100";
            // 
            // labelEmpty2
            // 
            this.labelEmpty2.AutoSize = true;
            this.labelEmpty2.Location = new System.Drawing.Point(199, 54);
            this.labelEmpty2.Name = "labelEmpty2";
            this.labelEmpty2.Size = new System.Drawing.Size(13, 13);
            this.labelEmpty2.TabIndex = 6;
            this.labelEmpty2.Text = "0";
            // 
            // labelFull1
            // 
            this.labelFull1.AutoSize = true;
            this.labelFull1.Location = new System.Drawing.Point(141, 54);
            this.labelFull1.Name = "labelFull1";
            this.labelFull1.Size = new System.Drawing.Size(25, 13);
            this.labelFull1.TabIndex = 5;
            this.labelFull1.Text = "100";
            // 
            // labelEmpty1
            // 
            this.labelEmpty1.AutoSize = true;
            this.labelEmpty1.Location = new System.Drawing.Point(23, 54);
            this.labelEmpty1.Name = "labelEmpty1";
            this.labelEmpty1.Size = new System.Drawing.Size(13, 13);
            this.labelEmpty1.TabIndex = 4;
            this.labelEmpty1.Text = "0";
            // 
            // trackBarSFX
            // 
            this.trackBarSFX.BackColor = System.Drawing.Color.White;
            this.trackBarSFX.Location = new System.Drawing.Point(191, 24);
            this.trackBarSFX.Name = "trackBarSFX";
            this.trackBarSFX.Size = new System.Drawing.Size(152, 45);
            this.trackBarSFX.TabIndex = 3;
            this.trackBarSFX.Value = 10;
            this.trackBarSFX.Scroll += new System.EventHandler(this.trackBarSFX_Scroll);
            // 
            // trackBarBGM
            // 
            this.trackBarBGM.BackColor = System.Drawing.Color.White;
            this.trackBarBGM.Location = new System.Drawing.Point(16, 24);
            this.trackBarBGM.Name = "trackBarBGM";
            this.trackBarBGM.Size = new System.Drawing.Size(152, 45);
            this.trackBarBGM.TabIndex = 2;
            this.trackBarBGM.Value = 10;
            this.trackBarBGM.Scroll += new System.EventHandler(this.trackBarBGM_Scroll);
            // 
            // labelSFX
            // 
            this.labelSFX.AutoSize = true;
            this.labelSFX.Location = new System.Drawing.Point(188, 8);
            this.labelSFX.Name = "labelSFX";
            this.labelSFX.Size = new System.Drawing.Size(65, 13);
            this.labelSFX.TabIndex = 1;
            this.labelSFX.Text = "SFX Volume";
            // 
            // labelBGM
            // 
            this.labelBGM.AutoSize = true;
            this.labelBGM.Location = new System.Drawing.Point(13, 8);
            this.labelBGM.Name = "labelBGM";
            this.labelBGM.Size = new System.Drawing.Size(69, 13);
            this.labelBGM.TabIndex = 0;
            this.labelBGM.Text = "BGM Volume";
            // 
            // tabPageKeyboard
            // 
            this.tabPageKeyboard.Controls.Add(this.labelDescriptionKeyboard);
            this.tabPageKeyboard.Controls.Add(this.textBoxDescriptionKeyboard);
            this.tabPageKeyboard.Controls.Add(this.buttonRemoveKeyboard);
            this.tabPageKeyboard.Controls.Add(this.buttonAddKeyboard);
            this.tabPageKeyboard.Controls.Add(this.comboBoxMapKeyboard);
            this.tabPageKeyboard.Controls.Add(this.labelMapKeyboard);
            this.tabPageKeyboard.Controls.Add(this.comboBoxFunctionKeyboard);
            this.tabPageKeyboard.Controls.Add(this.labelFunctionKeyboard);
            this.tabPageKeyboard.Location = new System.Drawing.Point(4, 22);
            this.tabPageKeyboard.Name = "tabPageKeyboard";
            this.tabPageKeyboard.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageKeyboard.Size = new System.Drawing.Size(360, 249);
            this.tabPageKeyboard.TabIndex = 1;
            this.tabPageKeyboard.Text = "Keyboard";
            this.tabPageKeyboard.UseVisualStyleBackColor = true;
            // 
            // labelDescriptionKeyboard
            // 
            this.labelDescriptionKeyboard.AutoSize = true;
            this.labelDescriptionKeyboard.Location = new System.Drawing.Point(168, 8);
            this.labelDescriptionKeyboard.Name = "labelDescriptionKeyboard";
            this.labelDescriptionKeyboard.Size = new System.Drawing.Size(60, 13);
            this.labelDescriptionKeyboard.TabIndex = 20;
            this.labelDescriptionKeyboard.Text = "Description";
            // 
            // textBoxDescriptionKeyboard
            // 
            this.textBoxDescriptionKeyboard.BackColor = System.Drawing.Color.White;
            this.textBoxDescriptionKeyboard.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxDescriptionKeyboard.Cursor = System.Windows.Forms.Cursors.Default;
            this.textBoxDescriptionKeyboard.Location = new System.Drawing.Point(171, 25);
            this.textBoxDescriptionKeyboard.Multiline = true;
            this.textBoxDescriptionKeyboard.Name = "textBoxDescriptionKeyboard";
            this.textBoxDescriptionKeyboard.ReadOnly = true;
            this.textBoxDescriptionKeyboard.Size = new System.Drawing.Size(180, 94);
            this.textBoxDescriptionKeyboard.TabIndex = 19;
            this.textBoxDescriptionKeyboard.Text = "Description goes here\r\nYOLO!";
            this.textBoxDescriptionKeyboard.Enter += new System.EventHandler(this.textBoxDescriptionKeyboard_Enter);
            // 
            // buttonRemoveKeyboard
            // 
            this.buttonRemoveKeyboard.Location = new System.Drawing.Point(90, 96);
            this.buttonRemoveKeyboard.Name = "buttonRemoveKeyboard";
            this.buttonRemoveKeyboard.Size = new System.Drawing.Size(75, 23);
            this.buttonRemoveKeyboard.TabIndex = 18;
            this.buttonRemoveKeyboard.Text = "Remove";
            this.buttonRemoveKeyboard.UseVisualStyleBackColor = true;
            this.buttonRemoveKeyboard.Click += new System.EventHandler(this.buttonRemoveKeyboard_Click);
            // 
            // buttonAddKeyboard
            // 
            this.buttonAddKeyboard.Location = new System.Drawing.Point(6, 96);
            this.buttonAddKeyboard.Name = "buttonAddKeyboard";
            this.buttonAddKeyboard.Size = new System.Drawing.Size(75, 23);
            this.buttonAddKeyboard.TabIndex = 17;
            this.buttonAddKeyboard.Text = "Add/Map";
            this.buttonAddKeyboard.UseVisualStyleBackColor = true;
            this.buttonAddKeyboard.Click += new System.EventHandler(this.buttonAddKeyboard_Click);
            // 
            // comboBoxMapKeyboard
            // 
            this.comboBoxMapKeyboard.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMapKeyboard.FormattingEnabled = true;
            this.comboBoxMapKeyboard.Location = new System.Drawing.Point(6, 69);
            this.comboBoxMapKeyboard.Name = "comboBoxMapKeyboard";
            this.comboBoxMapKeyboard.Size = new System.Drawing.Size(159, 21);
            this.comboBoxMapKeyboard.TabIndex = 16;
            // 
            // labelMapKeyboard
            // 
            this.labelMapKeyboard.AutoSize = true;
            this.labelMapKeyboard.Location = new System.Drawing.Point(3, 53);
            this.labelMapKeyboard.Name = "labelMapKeyboard";
            this.labelMapKeyboard.Size = new System.Drawing.Size(53, 13);
            this.labelMapKeyboard.TabIndex = 15;
            this.labelMapKeyboard.Text = "Mappings";
            // 
            // comboBoxFunctionKeyboard
            // 
            this.comboBoxFunctionKeyboard.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFunctionKeyboard.FormattingEnabled = true;
            this.comboBoxFunctionKeyboard.Location = new System.Drawing.Point(6, 24);
            this.comboBoxFunctionKeyboard.Name = "comboBoxFunctionKeyboard";
            this.comboBoxFunctionKeyboard.Size = new System.Drawing.Size(159, 21);
            this.comboBoxFunctionKeyboard.TabIndex = 14;
            this.comboBoxFunctionKeyboard.SelectedIndexChanged += new System.EventHandler(this.comboBoxFunctionKeyboard_SelectedIndexChanged);
            // 
            // labelFunctionKeyboard
            // 
            this.labelFunctionKeyboard.AutoSize = true;
            this.labelFunctionKeyboard.Location = new System.Drawing.Point(3, 8);
            this.labelFunctionKeyboard.Name = "labelFunctionKeyboard";
            this.labelFunctionKeyboard.Size = new System.Drawing.Size(48, 13);
            this.labelFunctionKeyboard.TabIndex = 13;
            this.labelFunctionKeyboard.Text = "Function";
            // 
            // tabPageGamepad
            // 
            this.tabPageGamepad.Controls.Add(this.labelDescriptionGamepad);
            this.tabPageGamepad.Controls.Add(this.textBoxDescriptionGamepad);
            this.tabPageGamepad.Controls.Add(this.buttonRemoveGamepad);
            this.tabPageGamepad.Controls.Add(this.buttonAddGamepad);
            this.tabPageGamepad.Controls.Add(this.comboBoxNameGamepad);
            this.tabPageGamepad.Controls.Add(this.labelNameGamepad);
            this.tabPageGamepad.Controls.Add(this.comboBoxMapGamepad);
            this.tabPageGamepad.Controls.Add(this.labelMapGamepad);
            this.tabPageGamepad.Controls.Add(this.comboBoxFunctionGamepad);
            this.tabPageGamepad.Controls.Add(this.labelFunctionGamepad);
            this.tabPageGamepad.Controls.Add(this.labelGamepadInput);
            this.tabPageGamepad.Controls.Add(this.radioButtonDirectInput);
            this.tabPageGamepad.Controls.Add(this.radioButtonXInput);
            this.tabPageGamepad.Location = new System.Drawing.Point(4, 22);
            this.tabPageGamepad.Name = "tabPageGamepad";
            this.tabPageGamepad.Size = new System.Drawing.Size(360, 249);
            this.tabPageGamepad.TabIndex = 2;
            this.tabPageGamepad.Text = "Gamepad";
            this.tabPageGamepad.UseVisualStyleBackColor = true;
            // 
            // labelDescriptionGamepad
            // 
            this.labelDescriptionGamepad.AutoSize = true;
            this.labelDescriptionGamepad.Location = new System.Drawing.Point(168, 131);
            this.labelDescriptionGamepad.Name = "labelDescriptionGamepad";
            this.labelDescriptionGamepad.Size = new System.Drawing.Size(60, 13);
            this.labelDescriptionGamepad.TabIndex = 12;
            this.labelDescriptionGamepad.Text = "Description";
            // 
            // textBoxDescriptionGamepad
            // 
            this.textBoxDescriptionGamepad.BackColor = System.Drawing.Color.White;
            this.textBoxDescriptionGamepad.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxDescriptionGamepad.Cursor = System.Windows.Forms.Cursors.Default;
            this.textBoxDescriptionGamepad.Location = new System.Drawing.Point(171, 148);
            this.textBoxDescriptionGamepad.Multiline = true;
            this.textBoxDescriptionGamepad.Name = "textBoxDescriptionGamepad";
            this.textBoxDescriptionGamepad.ReadOnly = true;
            this.textBoxDescriptionGamepad.Size = new System.Drawing.Size(180, 94);
            this.textBoxDescriptionGamepad.TabIndex = 11;
            this.textBoxDescriptionGamepad.Text = "Description goes here\r\nYOLO!";
            this.textBoxDescriptionGamepad.Enter += new System.EventHandler(this.textBoxDescriptionGamepad_Enter);
            // 
            // buttonRemoveGamepad
            // 
            this.buttonRemoveGamepad.Location = new System.Drawing.Point(90, 219);
            this.buttonRemoveGamepad.Name = "buttonRemoveGamepad";
            this.buttonRemoveGamepad.Size = new System.Drawing.Size(75, 23);
            this.buttonRemoveGamepad.TabIndex = 10;
            this.buttonRemoveGamepad.Text = "Remove";
            this.buttonRemoveGamepad.UseVisualStyleBackColor = true;
            this.buttonRemoveGamepad.Click += new System.EventHandler(this.buttonRemoveGamepad_Click);
            // 
            // buttonAddGamepad
            // 
            this.buttonAddGamepad.Location = new System.Drawing.Point(6, 219);
            this.buttonAddGamepad.Name = "buttonAddGamepad";
            this.buttonAddGamepad.Size = new System.Drawing.Size(75, 23);
            this.buttonAddGamepad.TabIndex = 9;
            this.buttonAddGamepad.Text = "Add/Map";
            this.buttonAddGamepad.UseVisualStyleBackColor = true;
            this.buttonAddGamepad.Click += new System.EventHandler(this.buttonAddGamepad_Click);
            // 
            // comboBoxNameGamepad
            // 
            this.comboBoxNameGamepad.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxNameGamepad.FormattingEnabled = true;
            this.comboBoxNameGamepad.Location = new System.Drawing.Point(6, 96);
            this.comboBoxNameGamepad.Name = "comboBoxNameGamepad";
            this.comboBoxNameGamepad.Size = new System.Drawing.Size(345, 21);
            this.comboBoxNameGamepad.TabIndex = 8;
            this.comboBoxNameGamepad.SelectedIndexChanged += new System.EventHandler(this.comboBoxNameGamepad_SelectedIndexChanged);
            // 
            // labelNameGamepad
            // 
            this.labelNameGamepad.AutoSize = true;
            this.labelNameGamepad.Location = new System.Drawing.Point(3, 80);
            this.labelNameGamepad.Name = "labelNameGamepad";
            this.labelNameGamepad.Size = new System.Drawing.Size(53, 13);
            this.labelNameGamepad.TabIndex = 7;
            this.labelNameGamepad.Text = "Gamepad";
            // 
            // comboBoxMapGamepad
            // 
            this.comboBoxMapGamepad.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMapGamepad.FormattingEnabled = true;
            this.comboBoxMapGamepad.Location = new System.Drawing.Point(6, 192);
            this.comboBoxMapGamepad.Name = "comboBoxMapGamepad";
            this.comboBoxMapGamepad.Size = new System.Drawing.Size(159, 21);
            this.comboBoxMapGamepad.TabIndex = 6;
            // 
            // labelMapGamepad
            // 
            this.labelMapGamepad.AutoSize = true;
            this.labelMapGamepad.Location = new System.Drawing.Point(3, 176);
            this.labelMapGamepad.Name = "labelMapGamepad";
            this.labelMapGamepad.Size = new System.Drawing.Size(53, 13);
            this.labelMapGamepad.TabIndex = 5;
            this.labelMapGamepad.Text = "Mappings";
            // 
            // comboBoxFunctionGamepad
            // 
            this.comboBoxFunctionGamepad.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFunctionGamepad.FormattingEnabled = true;
            this.comboBoxFunctionGamepad.Location = new System.Drawing.Point(6, 147);
            this.comboBoxFunctionGamepad.Name = "comboBoxFunctionGamepad";
            this.comboBoxFunctionGamepad.Size = new System.Drawing.Size(159, 21);
            this.comboBoxFunctionGamepad.TabIndex = 4;
            this.comboBoxFunctionGamepad.SelectedIndexChanged += new System.EventHandler(this.comboBoxFunctionGamepad_SelectedIndexChanged);
            // 
            // labelFunctionGamepad
            // 
            this.labelFunctionGamepad.AutoSize = true;
            this.labelFunctionGamepad.Location = new System.Drawing.Point(3, 131);
            this.labelFunctionGamepad.Name = "labelFunctionGamepad";
            this.labelFunctionGamepad.Size = new System.Drawing.Size(48, 13);
            this.labelFunctionGamepad.TabIndex = 3;
            this.labelFunctionGamepad.Text = "Function";
            // 
            // labelGamepadInput
            // 
            this.labelGamepadInput.AutoSize = true;
            this.labelGamepadInput.Location = new System.Drawing.Point(3, 9);
            this.labelGamepadInput.Name = "labelGamepadInput";
            this.labelGamepadInput.Size = new System.Drawing.Size(58, 13);
            this.labelGamepadInput.TabIndex = 2;
            this.labelGamepadInput.Text = "Input Type";
            // 
            // radioButtonDirectInput
            // 
            this.radioButtonDirectInput.AutoSize = true;
            this.radioButtonDirectInput.Location = new System.Drawing.Point(6, 48);
            this.radioButtonDirectInput.Name = "radioButtonDirectInput";
            this.radioButtonDirectInput.Size = new System.Drawing.Size(159, 17);
            this.radioButtonDirectInput.TabIndex = 1;
            this.radioButtonDirectInput.Text = "DirectInput (Other Controller)";
            this.radioButtonDirectInput.UseVisualStyleBackColor = true;
            // 
            // radioButtonXInput
            // 
            this.radioButtonXInput.AutoSize = true;
            this.radioButtonXInput.Checked = true;
            this.radioButtonXInput.Location = new System.Drawing.Point(6, 25);
            this.radioButtonXInput.Name = "radioButtonXInput";
            this.radioButtonXInput.Size = new System.Drawing.Size(141, 17);
            this.radioButtonXInput.TabIndex = 0;
            this.radioButtonXInput.TabStop = true;
            this.radioButtonXInput.Text = "XInput (XBOX Controller)";
            this.radioButtonXInput.UseVisualStyleBackColor = true;
            this.radioButtonXInput.CheckedChanged += new System.EventHandler(this.radioButtonXInput_CheckedChanged);
            // 
            // tabPageCredits
            // 
            this.tabPageCredits.Controls.Add(this.richTextBoxCredits);
            this.tabPageCredits.Location = new System.Drawing.Point(4, 22);
            this.tabPageCredits.Name = "tabPageCredits";
            this.tabPageCredits.Size = new System.Drawing.Size(360, 249);
            this.tabPageCredits.TabIndex = 3;
            this.tabPageCredits.Text = "Credits";
            this.tabPageCredits.UseVisualStyleBackColor = true;
            // 
            // buttonLaunch
            // 
            this.buttonLaunch.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonLaunch.Location = new System.Drawing.Point(282, 398);
            this.buttonLaunch.Name = "buttonLaunch";
            this.buttonLaunch.Size = new System.Drawing.Size(98, 23);
            this.buttonLaunch.TabIndex = 2;
            this.buttonLaunch.Text = "LAUNCH GAME";
            this.buttonLaunch.UseVisualStyleBackColor = true;
            this.buttonLaunch.Click += new System.EventHandler(this.buttonLaunch_Click);
            // 
            // richTextBoxCredits
            // 
            this.richTextBoxCredits.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxCredits.Location = new System.Drawing.Point(3, 3);
            this.richTextBoxCredits.Name = "richTextBoxCredits";
            this.richTextBoxCredits.Size = new System.Drawing.Size(354, 243);
            this.richTextBoxCredits.TabIndex = 0;
            this.richTextBoxCredits.Text = "";
            this.richTextBoxCredits.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.richTextBoxCredits_LinkClicked);
            // 
            // LauncherWindow
            // 
            this.AcceptButton = this.buttonLaunch;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(392, 427);
            this.Controls.Add(this.buttonLaunch);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.pictureBoxLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(408, 465);
            this.MinimumSize = new System.Drawing.Size(408, 465);
            this.Name = "LauncherWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WELTEVIA Launcher";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabPageSettings.ResumeLayout(false);
            this.tabPageSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSFX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarBGM)).EndInit();
            this.tabPageKeyboard.ResumeLayout(false);
            this.tabPageKeyboard.PerformLayout();
            this.tabPageGamepad.ResumeLayout(false);
            this.tabPageGamepad.PerformLayout();
            this.tabPageCredits.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
    #endregion
}

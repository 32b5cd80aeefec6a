/*
 * Loads and saves the game's user settings as an XML file: the fullscreen flag, music and effects
 * volume, and input bindings for XInput pads, one DirectInput pad and the keyboard. LoadSettings
 * fills every binding list with copies of the DefaultConfigs arrays and detects connected XInput
 * pads. It then lets ReadFromXMLFile overwrite whatever the file supplies, and finally checks that
 * the saved DirectInput index still points at a device with the saved name. SaveSettings writes
 * the same element layout by hand through a StringBuilder and three writer helpers, so a saved
 * file can be read back by ReadFromXMLFile. Bindings are stored in layers: each array is indexed
 * by function number, and further arrays hold extra bindings for the same function.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SlimDX;
using SlimDX.DirectInput;
using SDXGamepad;
using InputFunctions;
using XmlFiles;

namespace TeltaVan
{
    /// <summary>
    /// Holds the settings state shared by the loader and the writer; the binding lists stay null
    /// until LoadSettings runs, so it must be called before SaveSettings or any use of those lists.
    /// </summary>
    public class Settings
    {
        /************************
        * INSTANCE FIELDS
        ************************/
        public bool fullScreen;
        /// <summary>
        /// After loading, this is clamped to 0..100, and it keeps its current value when the file
        /// gives no usable bgmvolume.
        /// </summary>
        public int volumeBGM = 100;
        /// <summary>
        /// Same range and fallback as volumeBGM, read from the sfxvolume attribute.
        /// </summary>
        public int volumeSFX = 100;

        /// <summary>
        /// LoadSettings sets this to true when any of the four XInput pads is connected. The
        /// controls element's xinput attribute then overrides it when that attribute is "1" or "0".
        /// </summary>
        public bool xInput;
        /// <summary>
        /// Read from the xinput element's index attribute, where "0" through "3" select
        /// PlayerIndex.One through Four; any other value leaves it unchanged.
        /// </summary>
        public PlayerIndex xInputIndex;
        /// <summary>
        /// Each array is one layer of bindings indexed by function number. Layer 0 holds the first
        /// binding of each function, and later layers hold further bindings for the same function;
        /// a None entry means no binding in that layer.
        /// </summary>
        public List<ButtonConfig[]> xInputGame;
        /// <summary>
        /// Same layered layout as xInputGame, used for the menu phase.
        /// </summary>
        public List<ButtonConfig[]> xInputMenu;

        /// <summary>
        /// Never negative after loading, because the value read from the file is floored at 0.
        /// LoadSettings resets it to 0 when the device at this index reports a different name.
        /// </summary>
        public int directInputIndex;
        /// <summary>
        /// Saved together with the index so that LoadSettings can tell whether the same DirectInput
        /// device still sits at that index; it is empty when no name is known.
        /// </summary>
        public string directInputName = "";
        /// <summary>
        /// Layered like xInputGame, but each entry names a DirectInput object by number, along with
        /// its button, axis or POV type.
        /// </summary>
        public List<DIButtonConfig[]> directInputGame;
        /// <summary>
        /// Menu-phase counterpart of directInputGame, with the same layout.
        /// </summary>
        public List<DIButtonConfig[]> directInputMenu;

        /// <summary>
        /// Layered like the other lists; each entry is a Keys value, and Keys.None marks an empty
        /// slot that is neither used nor saved.
        /// </summary>
        public List<Keys[]> keyboardInputGame;
        public List<Keys[]> keyboardInputMenu;

        /************************
        * FUNCTIONS: INSTANCE
        ************************/

        public void LoadSettings(string filePath)
        {
            // Every list is rebuilt from clones of the DefaultConfigs arrays, so writing into a
            // slot here does not change the shared default arrays. ReadFromXMLFile later replaces
            // the whole list for each phase the file defines.
            xInputGame = new List<ButtonConfig[]>();
            // The in-game pad starts with two layers, the default button layout and the stick
            // layout, so each function can have a button and a stick binding.
            xInputGame.Add((ButtonConfig[])DefaultConfigs.defaultGamepad.Clone());
            xInputGame.Add((ButtonConfig[])DefaultConfigs.gamepadStick.Clone());

            xInputMenu = new List<ButtonConfig[]>();
            // The menu pad starts with the menu button layout plus the same stick layout used in
            // game.
            xInputMenu.Add((ButtonConfig[])DefaultConfigs.defaultMenuGamepad.Clone());
            xInputMenu.Add((ButtonConfig[])DefaultConfigs.gamepadStick.Clone());

            directInputGame = new List<DIButtonConfig[]>();
            // DirectInput defaults mirror the XInput ones: a button layer followed by a stick
            // layer.
            directInputGame.Add((DIButtonConfig[])DefaultConfigs.defaultDIGamepad.Clone());
            directInputGame.Add((DIButtonConfig[])DefaultConfigs.defaultDIGamepadStick.Clone());

            directInputMenu = new List<DIButtonConfig[]>();
            directInputMenu.Add((DIButtonConfig[])DefaultConfigs.defaultDIMenuGamepad.Clone());
            directInputMenu.Add((DIButtonConfig[])DefaultConfigs.defaultDIGamepadStick.Clone());

            keyboardInputGame = new List<Keys[]>();
            // The keyboard starts with a single layer per phase, whereas each pad list starts with
            // two.
            keyboardInputGame.Add((Keys[])DefaultConfigs.defaultKeyboard.Clone());

            keyboardInputMenu = new List<Keys[]>();
            keyboardInputMenu.Add((Keys[])DefaultConfigs.defaultMenuKeyboard.Clone());

            // Pad detection can only set xInput to true. It runs before the file is read, so an
            // explicit xinput="0" or "1" in the file takes precedence over what is connected.
            GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);
            if (gamePadState.IsConnected == true)
                xInput = true;
            gamePadState = GamePad.GetState(PlayerIndex.Two);
            if (gamePadState.IsConnected == true)
                xInput = true;
            gamePadState = GamePad.GetState(PlayerIndex.Three);
            if (gamePadState.IsConnected == true)
                xInput = true;
            gamePadState = GamePad.GetState(PlayerIndex.Four);
            if (gamePadState.IsConnected == true)
                xInput = true;

            // Any failure to open the file is swallowed inside ReadFromXMLFile, so a missing file
            // leaves the defaults set above.
            ReadFromXMLFile(filePath);

            // The device check runs only when the saved index is below GamepadDevice.numGamepads;
            // otherwise the index and name are left exactly as read.
            if (directInputIndex < GamepadDevice.numGamepads)
            {
                // Exceptions from opening the device at the saved index are caught by the outer
                // handler, which leaves both the index and the name unchanged.
                GamepadDevice gamepad = null;
                try
                {
                    // Opening the device at the saved index and comparing its name catches a
                    // different pad now sitting at that slot. For example, a saved name of ""
                    // against a device that reports a non-empty name counts as a mismatch and
                    // triggers the fallback.
                    gamepad = new GamepadDevice(null, IntPtr.Zero, directInputIndex);
                    if (directInputName != gamepad.GetGamepadName())
                    {
                        // On a mismatch the setting falls back to device 0 and adopts its name, so
                        // the next save records the pad actually in use.
                        directInputIndex = 0;
                        try
                        {
                            gamepad = new GamepadDevice(null, IntPtr.Zero, 0);
                            directInputName = gamepad.GetGamepadName();
                        }
                        catch (Exception e)
                        {
                            // If device 0 cannot be opened, the index stays 0 and the name is
                            // cleared.
                            directInputName = "";
                        }
                    }
                }
                catch (Exception e)
                {

                }
            }
        }

        /// <summary>
        /// Applies the XML file's values on top of the current state, changing only the fields for
        /// which the file holds a recognised value. Under a root "config" element, "game" carries
        /// the fullscreen and volume attributes. "controls" holds "xinput", "directinput" and
        /// "keyboard" children, each with phase children whose "map" elements carry one binding
        /// apiece.
        /// </summary>
        private void ReadFromXMLFile(string filePath)
        {
            //read xml file
            XmlBuffer configSettings = null;
            // A file that cannot be loaded leaves configSettings null, and the method then changes
            // nothing.
            try
            {
                configSettings = new XmlBuffer(filePath, XmlType.File);
            }
            catch (Exception e)
            {

            }

            if (configSettings != null)
            {
                // Without a config root element nothing further is read.
                XmlBuffer.XmlElement configBlock = configSettings["config"];
                if (configBlock != null)
                {
                    XmlBuffer.XmlAttribute temp;
                    //game settings
                    XmlBuffer.XmlElement gameBlock = configBlock["game"];
                    // A missing game element keeps the current fullscreen and volume values.
                    if (gameBlock != null)
                    {
                        //fullscreen
                        temp = gameBlock.GetAttribute("fullscreen");
                        // Only the exact strings "1" and "0" are recognised; any other value,
                        // including a missing attribute, keeps the current setting.
                        if (temp.attributeValue == "1")
                            fullScreen = true;
                        else if (temp.attributeValue == "0")
                            fullScreen = false;
                        //bgmvolume
                        temp = gameBlock.GetAttribute("bgmvolume");
                        // The current volume is passed as the fallback, so a missing or
                        // unparseable attribute keeps it. For example, "150" clamps to 100, "-5"
                        // clamps to 0, and "55.7" becomes 55 because the cast to int truncates.
                        volumeBGM = (int)MathHelper.Clamp((float)GetAttributeDouble(temp, volumeBGM),
                            0f, 100f);
                        //sfxvolume
                        temp = gameBlock.GetAttribute("sfxvolume");
                        // Same parsing, clamping and truncation as the music volume.
                        volumeSFX = (int)MathHelper.Clamp((float)GetAttributeDouble(temp, volumeSFX),
                            0f, 100f);
                    }
                    //controller settings
                    XmlBuffer.XmlElement controlsBlock = configBlock["controls"];
                    //xinput
                    if (controlsBlock != null)
                    {
                        // This override runs after pad detection in LoadSettings, so xinput="0"
                        // turns XInput off even when a pad is connected.
                        temp = controlsBlock.GetAttribute("xinput");
                        if (temp.attributeValue == "1")
                            xInput = true;
                        else if (temp.attributeValue == "0")
                            xInput = false;
                    }
                    if (controlsBlock != null)
                    {
                        //read subelements
                        for (int i = 0; i < controlsBlock.subElements.Count; i++)
                        {
                            // Each child of controls is one device section; the order of sections
                            // does not matter, and a repeated section overwrites the earlier one's
                            // results.
                            XmlBuffer.XmlElement controller = controlsBlock.subElements[i];
                            // Section names are matched case-insensitively, and unrecognised names
                            // are skipped.
                            switch (controller.elementName.ToLower())
                            {
                                #region xinput
                                //XInput Settings
                                case "xinput":

                                    //xinput index
                                    temp = controller.GetAttribute("index");
                                    // Only "0" to "3" are mapped; any other index value keeps the
                                    // previous xInputIndex.
                                    switch (temp.attributeValue)
                                    {
                                        case "0":
                                            xInputIndex = PlayerIndex.One;
                                            break;
                                        case "1":
                                            xInputIndex = PlayerIndex.Two;
                                            break;
                                        case "2":
                                            xInputIndex = PlayerIndex.Three;
                                            break;
                                        case "3":
                                            xInputIndex = PlayerIndex.Four;
                                            break;
                                    }

                                    int index;
                                    string deviceString = null;

                                    // Each child of the xinput element is a phase. Its bindings
                                    // are rebuilt from scratch with a fresh list and fresh
                                    // per-function counters, so nothing carries over between
                                    // phases or from the defaults.
                                    for (int j = 0; j < controller.subElements.Count; j++)
                                    {
                                        // buttonCountXIn[f] counts how many maps for function f
                                        // this phase has seen so far, which decides the layer that
                                        // binding goes into.
                                        int[] buttonCountXIn = Enumerable.Repeat<int>(0, PlayerInput.numKeys).ToArray();
                                        XmlBuffer.XmlElement phase = controller.subElements[j];
                                        List<ButtonConfig[]> configList = new List<ButtonConfig[]>();

                                        XmlBuffer.XmlElement mapping = phase["map"];

                                        // The loop ends only when phase["map"] yields null,
                                        // because that same expression is re-evaluated at the
                                        // bottom of each pass. It therefore relies on that indexer
                                        // returning the next map element on each call.
                                        while (mapping != null)
                                        {
                                            //find function index
                                            temp = mapping.GetAttribute("function");
                                            // Function numbers are clamped to 0..15, and a missing
                                            // or unparseable value becomes 0. The counter array
                                            // and every layer have PlayerInput.numKeys entries, so
                                            // that count must exceed 15.
                                            index = (int)MathHelper.Clamp((float)(GetAttributeDouble(temp, 0f)), 0, 15);
                                            // The n-th map for a function goes into layer n-1, and
                                            // a new layer is appended when n exceeds the current
                                            // layer count. Example: maps for functions 3, 3, 5
                                            // give counts 1, 2, 1. Layer 0 is created for the
                                            // first 3, layer 1 for the second 3, and function 5
                                            // lands in layer 0.
                                            buttonCountXIn[index]++;
                                            //expand list if necessary
                                            if (buttonCountXIn[index] > configList.Count)
                                            {
                                                // Each new layer starts with every slot set to a
                                                // None config, so a function with fewer bindings
                                                // than there are layers stays unbound in the higher
                                                // layers.
                                                ButtonConfig newConfigXIn = new ButtonConfig(ButtonType.None, null, null, null, null);
                                                configList.Add(Enumerable.Repeat<ButtonConfig>(newConfigXIn, PlayerInput.numKeys).ToArray());
                                            }
                                            //get button to bind
                                            temp = mapping.GetAttribute("index");
                                            // Device names are matched case-insensitively. An
                                            // unknown or missing name leaves the slot at None but
                                            // still uses up that layer, so a later map for the
                                            // same function goes one layer higher.
                                            deviceString = temp.attributeValue;
                                            switch (deviceString?.ToLower())
                                            {
                                                case "a":
                                                    configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Button, ButtonEnum.A, null, null, null);
                                                    break;
                                                case "b":
                                                    configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Button, ButtonEnum.B, null, null, null);
                                                    break;
                                                case "x":
                                                    configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Button, ButtonEnum.X, null, null, null);
                                                    break;
                                                case "y":
                                                    configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Button, ButtonEnum.Y, null, null, null);
                                                    break;
                                                case "back":
                                                    configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Button, ButtonEnum.Back, null, null, null);
                                                    break;
                                                case "bigbutton":
                                                    configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Button, ButtonEnum.BigButton, null, null, null);
                                                    break;
                                                case "leftshoulder":
                                                    configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Button, ButtonEnum.LeftShoulder, null, null, null);
                                                    break;
                                                case "rightshoulder":
                                                    configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Button, ButtonEnum.RightShoulder, null, null, null);
                                                    break;
                                                case "leftstickbutton":
                                                    // "leftstickbutton" is a click of the stick, kept
                                                    // distinct from the "leftstickx" and "leftsticky"
                                                    // axis names that WriteXInputConfig writes.
                                                    configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Button, ButtonEnum.LeftStick, null, null, null);
                                                    break;
                                                case "rightstickbutton":
                                                    configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Button, ButtonEnum.RightStick, null, null, null);
                                                    break;
                                                case "start":
                                                    configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Button, ButtonEnum.Start, null, null, null);
                                                    break;
                                                case "leftstickx":
                                                    // A stick axis also needs a direction attribute of
                                                    // "positive" or "negative", in any case; anything
                                                    // else leaves the slot at None.
                                                    temp = mapping.GetAttribute("direction");
                                                    deviceString = temp.attributeValue?.ToLower();
                                                    if (deviceString == "positive")
                                                    {
                                                        configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Stick, null, new StickConfig(StickIndex.Left, StickAxis.X, StickDirection.Positive), null, null);
                                                    }
                                                    else if (deviceString == "negative")
                                                    {
                                                        configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Stick, null, new StickConfig(StickIndex.Left, StickAxis.X, StickDirection.Negative), null, null);
                                                    }
                                                    break;
                                                case "leftsticky":
                                                    temp = mapping.GetAttribute("direction");
                                                    deviceString = temp.attributeValue?.ToLower();
                                                    if (deviceString == "positive")
                                                    {
                                                        configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Stick, null, new StickConfig(StickIndex.Left, StickAxis.Y, StickDirection.Positive), null, null);
                                                    }
                                                    else if (deviceString == "negative")
                                                    {
                                                        configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Stick, null, new StickConfig(StickIndex.Left, StickAxis.Y, StickDirection.Negative), null, null);
                                                    }
                                                    break;
                                                case "rightstickx":
                                                    temp = mapping.GetAttribute("direction");
                                                    deviceString = temp.attributeValue?.ToLower();
                                                    if (deviceString == "positive")
                                                    {
                                                        configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Stick, null, new StickConfig(StickIndex.Right, StickAxis.X, StickDirection.Positive), null, null);
                                                    }
                                                    else if (deviceString == "negative")
                                                    {
                                                        configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Stick, null, new StickConfig(StickIndex.Right, StickAxis.X, StickDirection.Negative), null, null);
                                                    }
                                                    break;
                                                case "rightsticky":
                                                    temp = mapping.GetAttribute("direction");
                                                    deviceString = temp.attributeValue?.ToLower();
                                                    if (deviceString == "positive")
                                                    {
                                                        configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Stick, null, new StickConfig(StickIndex.Right, StickAxis.Y, StickDirection.Positive), null, null);
                                                    }
                                                    else if (deviceString == "negative")
                                                    {
                                                        configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Stick, null, new StickConfig(StickIndex.Right, StickAxis.Y, StickDirection.Negative), null, null);
                                                    }
                                                    break;
                                                case "dpadup":
                                                    // D-pad and trigger bindings need no further
                                                    // attributes; the direction or side is part of the
                                                    // name.
                                                    configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.DPad, null, null, DPadDirection.Up, null);
                                                    break;
                                                case "dpaddown":
                                                    configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.DPad, null, null, DPadDirection.Down, null);
                                                    break;
                                                case "dpadleft":
                                                    configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.DPad, null, null, DPadDirection.Left, null);
                                                    break;
                                                case "dpadright":
                                                    configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.DPad, null, null, DPadDirection.Right, null);
                                                    break;
                                                case "lefttrigger":
                                                    configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Trigger, null, null, null, TriggerEnum.Left);
                                                    break;
                                                case "righttrigger":
                                                    configList[buttonCountXIn[index] - 1][index] = new ButtonConfig(ButtonType.Trigger, null, null, null, TriggerEnum.Right);
                                                    break;
                                            }
                                            //move to next mapping
                                            mapping = phase["map"];
                                        }

                                        // Only phases named "ingame" or "menu" are stored, and
                                        // other names are parsed and discarded. The new list
                                        // replaces the whole default list, so a phase present in
                                        // the file but with no maps ends up with no layers at all.
                                        switch (phase.elementName.ToLower())
                                        {
                                            case "ingame":
                                                xInputGame = configList;
                                                break;
                                            case "menu":
                                                xInputMenu = configList;
                                                break;
                                        }
                                    }
                                    break;
                                #endregion
                                #region directinput
                                case "directinput":
                                    //directinput index
                                    temp = controller.GetAttribute("index");
                                    // The index is floored at 0 and keeps its current value when
                                    // missing; LoadSettings checks it against connected devices
                                    // afterwards.
                                    directInputIndex = (int)MathHelper.Max((float)(GetAttributeDouble(temp, directInputIndex)),
                                        0);
                                    //directinput name
                                    temp = controller.GetAttribute("name");
                                    // A missing name clears directInputName. The later name check
                                    // in LoadSettings then falls back to device 0 unless the
                                    // device at the saved index also reports an empty name.
                                    if (temp.attributeValue != null)
                                    {
                                        directInputName = temp.attributeValue;
                                    }
                                    else
                                    {
                                        directInputName = "";
                                    }
                                    for (int j = 0; j < controller.subElements.Count; j++)
                                    {
                                        // Uses the same per-function layering as the XInput
                                        // branch, including clamping the function to 0..15 and
                                        // creating a new layer on each repeat.
                                        int[] buttonCountDI = Enumerable.Repeat<int>(0, PlayerInput.numKeys).ToArray();
                                        XmlBuffer.XmlElement phase = controller.subElements[j];
                                        List<DIButtonConfig[]> configList = new List<DIButtonConfig[]>();
                                        // Type numbers are 0 for a button, 1 for an axis and 2 for
                                        // a POV switch, matching what WriteDirectInputConfig
                                        // writes.
                                        int buttonType = 0;
                                        string defaultAxis = "";

                                        XmlBuffer.XmlElement mapping = phase["map"];

                                        while (mapping != null)
                                        {
                                            //find function index
                                            temp = mapping.GetAttribute("function");
                                            index = (int)MathHelper.Clamp((float)(GetAttributeDouble(temp, 0f)), 0, 15);
                                            buttonCountDI[index]++;
                                            //expand list if necessary
                                            if (buttonCountDI[index] > configList.Count)
                                            {
                                                // New DirectInput layers start with None entries
                                                // whose object number is 0.
                                                DIButtonConfig newConfigDI = new DIButtonConfig(DIButtonType.None, 0, null, null, null);
                                                configList.Add(Enumerable.Repeat<DIButtonConfig>(newConfigDI, PlayerInput.numKeys).ToArray());
                                            }
                                            //get button to bind
                                            temp = mapping.GetAttribute("index");
                                            // The DirectInput object number; negative or missing
                                            // values become 0.
                                            int bIndex = (int)MathHelper.Max((float)(GetAttributeDouble(temp, 0f)), 0);
                                            //get button type
                                            temp = mapping.GetAttribute("type");
                                            // Out-of-range types are clamped, so type="5" is read
                                            // as a POV switch and type="-1" as a button.
                                            buttonType = (int)MathHelper.Clamp((float)(GetAttributeDouble(temp, 0f)), 0, 2);
                                            //get default axis
                                            temp = mapping.GetAttribute("default");
                                            // The default attribute is lowercased for matching and
                                            // is only used for axis bindings.
                                            if (temp.attributeValue != null)
                                            {
                                                defaultAxis = temp.attributeValue.ToLower();
                                            }
                                            else
                                                defaultAxis = "";

                                            switch (buttonType)
                                            {
                                                case 0:
                                                    configList[buttonCountDI[index] - 1][index] = new DIButtonConfig(DIButtonType.Button, bIndex, null, null,
                                                        null);
                                                    break;
                                                case 1:
                                                    temp = mapping.GetAttribute("direction");
                                                    deviceString = temp.attributeValue?.ToLower();
                                                    // An axis defaults to the positive direction unless
                                                    // the map says "negative", and to no default axis
                                                    // when the default attribute is missing or
                                                    // unrecognised. Example: type="1" index="2"
                                                    // default="RotationZ" with no direction gives axis
                                                    // object 2, default RotationZ, positive direction.
                                                    DIDefaultAxis defaultAxisEnum = DIDefaultAxis.None;
                                                    StickDirection dir = StickDirection.Positive;
                                                    if (deviceString == "negative")
                                                        dir = StickDirection.Negative;
                                                    switch (defaultAxis)
                                                    {
                                                        case "x":
                                                            defaultAxisEnum = DIDefaultAxis.X;
                                                            break;
                                                        case "y":
                                                            defaultAxisEnum = DIDefaultAxis.Y;
                                                            break;
                                                        case "z":
                                                            defaultAxisEnum = DIDefaultAxis.Z;
                                                            break;
                                                        case "rotationx":
                                                            defaultAxisEnum = DIDefaultAxis.RotationX;
                                                            break;
                                                        case "rotationy":
                                                            defaultAxisEnum = DIDefaultAxis.RotationY;
                                                            break;
                                                        case "rotationz":
                                                            defaultAxisEnum = DIDefaultAxis.RotationZ;
                                                            break;
                                                        case "sliderleft":
                                                            defaultAxisEnum = DIDefaultAxis.SliderLeft;
                                                            break;
                                                        case "sliderright":
                                                            defaultAxisEnum = DIDefaultAxis.SliderRight;
                                                            break;

                                                    }
                                                    configList[buttonCountDI[index] - 1][index] = new DIButtonConfig(DIButtonType.Axis, bIndex, defaultAxisEnum, dir,
                                                        null);
                                                    break;
                                                case 2:
                                                    temp = mapping.GetAttribute("direction");
                                                    deviceString = temp.attributeValue?.ToLower();
                                                    // A POV binding defaults to Up unless its direction
                                                    // is "down", "left" or "right".
                                                    DPadDirection dpDir = DPadDirection.Up;
                                                    if (deviceString == "down")
                                                        dpDir = DPadDirection.Down;
                                                    else if (deviceString == "left")
                                                        dpDir = DPadDirection.Left;
                                                    else if (deviceString == "right")
                                                        dpDir = DPadDirection.Right;
                                                    configList[buttonCountDI[index] - 1][index] = new DIButtonConfig(DIButtonType.SwitchPOV, bIndex, null, null,
                                                        dpDir);
                                                    break;
                                            }
                                            //move to next mapping
                                            mapping = phase["map"];
                                        }

                                        // As with XInput, only "ingame" and "menu" phases replace
                                        // the stored lists.
                                        switch (phase.elementName.ToLower())
                                        {
                                            case "ingame":
                                                directInputGame = configList;
                                                break;
                                            case "menu":
                                                directInputMenu = configList;
                                                break;
                                        }
                                    }
                                    break;
                                #endregion
                                #region keyboard
                                case "keyboard":
                                    for (int j = 0; j < controller.subElements.Count; j++)
                                    {
                                        // Keyboard phases use the same layer-per-repeat scheme,
                                        // but each slot is a plain Keys value.
                                        int[] buttonCountK = Enumerable.Repeat<int>(0, PlayerInput.numKeys).ToArray();
                                        XmlBuffer.XmlElement phase = controller.subElements[j];
                                        List<Keys[]> configList = new List<Keys[]>();

                                        XmlBuffer.XmlElement mapping = phase["map"];

                                        while (mapping != null)
                                        {
                                            //find function index
                                            temp = mapping.GetAttribute("function");
                                            index = (int)MathHelper.Clamp((float)(GetAttributeDouble(temp, 0f)), 0, 15);
                                            buttonCountK[index]++;
                                            //expand list if necessary
                                            if (buttonCountK[index] > configList.Count)
                                            {
                                                // Empty keyboard slots are Keys.None, which
                                                // WriteKeyboardConfig skips on save.
                                                Keys newConfigK = Keys.None;
                                                configList.Add(Enumerable.Repeat<Keys>(newConfigK, PlayerInput.numKeys).ToArray());
                                            }
                                            //get key to bind
                                            temp = mapping.GetAttribute("index");
                                            // The index attribute holds the numeric Keys value.
                                            // Negative or missing values become 0, which is
                                            // Keys.None, so that slot counts as unbound.
                                            int kIndex = (int)MathHelper.Max((float)(GetAttributeDouble(temp, 0f)), 0);

                                            // The cast accepts any non-negative number, including
                                            // numbers that match no named Keys member.
                                            configList[buttonCountK[index] - 1][index] = (Keys)kIndex;
                                            //move to next mapping
                                            mapping = phase["map"];
                                        }

                                        switch (phase.elementName.ToLower())
                                        {
                                            case "ingame":
                                                keyboardInputGame = configList;
                                                break;
                                            case "menu":
                                                keyboardInputMenu = configList;
                                                break;
                                        }
                                    }
                                    break;
                                    #endregion
                            }
                        }
                    }
                }
            }
        }

        private double GetAttributeDouble(XmlBuffer.XmlAttribute attribute, float fail)
        {
            if (attribute.attributeValue != null && attribute.attributeValue != "")
            {
                try
                {
                    return Convert.ToDouble(attribute.attributeValue);
                }
                catch (Exception e)
                {
                    
                }
            }
            // Callers pass the current value as fail when a missing attribute should leave a
            // setting unchanged, and 0 when it should select the first function, object or type.
            return fail;
        }

        /// <summary>
        /// Writes all settings to filePath as XML in the layout ReadFromXMLFile reads. The whole
        /// document is built in memory before the file is opened, and any write error propagates to
        /// the caller.
        /// </summary>
        public void SaveSettings(string filePath)
        {
            //write settings to xml file
            //initialize StringBuilder
            StringBuilder output = new StringBuilder();
            //top line
            output.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            output.AppendLine();

            //<config>
            output.AppendLine("<config>");
            // Booleans are written as "1" or "0", the only values the reader accepts for them.
            int tempInt = 0;
            //game settings
            if (fullScreen)
                tempInt = 1;
            // Produces a line such as <game fullscreen="1" bgmvolume="80" sfxvolume="100" />.
            output.AppendLine("    <game fullscreen=\"" + tempInt + "\" bgmvolume=\"" + volumeBGM + "\" sfxvolume=\""
                + volumeSFX + "\" />");
            output.AppendLine();

            //<controls
            tempInt = 0;
            if (xInput)
                tempInt = 1;
            output.AppendLine("    <controls xinput=\"" + tempInt + "\">");

            //<xinput index="x">
            string tempString = "0";
            // PlayerIndex One to Four are written as "0" to "3", the inverse of the reader's
            // mapping.
            switch (xInputIndex)
            {
                case PlayerIndex.One:
                    tempString = "0";
                    break;
                case PlayerIndex.Two:
                    tempString = "1";
                    break;
                case PlayerIndex.Three:
                    tempString = "2";
                    break;
                case PlayerIndex.Four:
                    tempString = "3";
                    break;
            }
            output.AppendLine("        <xinput index=\"" + tempString + "\">");

            //<ingame>
            output.AppendLine("            <ingame>");

            //xinput InGame config
            WriteXInputConfig(xInputGame, output);

            //</ingame>
            output.AppendLine("            </ingame>");
            output.AppendLine();

            //<menu>
            output.AppendLine("            <menu>");

            //xinput Menu config
            WriteXInputConfig(xInputMenu, output);

            //</menu>
            output.AppendLine("            </menu>");
            //</xinput>
            output.AppendLine("        </xinput>");
            output.AppendLine();

            //<directinput index="x" name="y">
            output.AppendLine("        <directinput index=\"" + directInputIndex + "\" name=\"" + System.Security.SecurityElement.Escape(directInputName)
                    + "\">");

            //<ingame>
            output.AppendLine("            <ingame>");

            //directinput InGame config
            WriteDirectInputConfig(directInputGame, output);

            //</ingame>
            output.AppendLine("            </ingame>");
            output.AppendLine();

            //<menu>
            output.AppendLine("            <menu>");

            //directinput Menu config
            WriteDirectInputConfig(directInputMenu, output);

            //</menu>
            output.AppendLine("            </menu>");
            //</directinput>
            output.AppendLine("        </directinput>");
            output.AppendLine();

            //<keyboard>
            output.AppendLine("        <keyboard>");

            //<ingame>
            output.AppendLine("            <ingame>");

            //keyboard InGame config
            WriteKeyboardConfig(keyboardInputGame, output);

            //</ingame>
            output.AppendLine("            </ingame>");
            output.AppendLine();

            //<menu>
            output.AppendLine("            <menu>");

            //keyboard Menu config
            WriteKeyboardConfig(keyboardInputMenu, output);

            //</menu>
            output.AppendLine("            </menu>");
            //</keyboard>
            output.AppendLine("        </keyboard>");
            //</controls>
            output.AppendLine("    </controls>");

            //</config>
            output.AppendLine("</config>");

            //write content to file at filePath
            try
            {
                // StreamWriter opened with only a path overwrites any existing file and encodes as
                // UTF-8, which matches the declaration on the first line.
                using (var writer = new StreamWriter(filePath))
                {
                    writer.Write(output.ToString());
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Emits one map element per bound slot, walking the layers in order and the functions
        /// within each layer. Reloading rebuilds layers by counting repeats per function, so the
        /// k-th saved binding of a function lands in layer k-1 again. A function unbound in layer 0
        /// but bound in layer 1 therefore comes back in layer 0.
        /// </summary>
        private void WriteXInputConfig(List<ButtonConfig[]> buttonList, StringBuilder sb)
        {
            for (int i = 0; i < buttonList.Count; i++)
            {
                for (int j = 0; j < buttonList[i].GetLength(0); j++)
                {
                    // None slots are skipped, which keeps empty layer entries out of the file.
                    if (buttonList[i][j].buttonType != ButtonType.None)
                    {
                        string temp = "";
                        string direction = "";

                        switch (buttonList[i][j].buttonType)
                        {
                            case ButtonType.Button:
                                // Button names are written in the casing shown; the reader
                                // lowercases before matching, so the case is only cosmetic.
                                switch (buttonList[i][j].buttonIndex)
                                {
                                    case ButtonEnum.A:
                                        temp = "A";
                                        break;
                                    case ButtonEnum.B:
                                        temp = "B";
                                        break;
                                    case ButtonEnum.X:
                                        temp = "X";
                                        break;
                                    case ButtonEnum.Y:
                                        temp = "Y";
                                        break;
                                    case ButtonEnum.Back:
                                        temp = "Back";
                                        break;
                                    case ButtonEnum.BigButton:
                                        temp = "BigButton";
                                        break;
                                    case ButtonEnum.LeftShoulder:
                                        temp = "LeftShoulder";
                                        break;
                                    case ButtonEnum.RightShoulder:
                                        temp = "RightShoulder";
                                        break;
                                    case ButtonEnum.LeftStick:
                                        temp = "LeftStickButton";
                                        break;
                                    case ButtonEnum.RightStick:
                                        temp = "RightStickButton";
                                        break;
                                    case ButtonEnum.Start:
                                        temp = "Start";
                                        break;
                                }
                                break;
                            // The stick name is built from the stick and the axis; for example,
                            // Left plus X gives "LeftStickX", which matches the reader's
                            // "leftstickx" case.
                            case ButtonType.Stick:
                                switch (buttonList[i][j].stickConfig.stickIndex)
                                {
                                    case StickIndex.Left:
                                        temp = "LeftStick";
                                        break;
                                    case StickIndex.Right:
                                        temp = "RightStick";
                                        break;
                                }
                                switch (buttonList[i][j].stickConfig.stickAxis)
                                {
                                    case StickAxis.X:
                                        temp = temp + "X";
                                        break;
                                    case StickAxis.Y:
                                        temp = temp + "Y";
                                        break;
                                }
                                // The direction text begins by closing the index attribute's
                                // quote, so the final line reads, for example, <map function="2"
                                // index="LeftStickX" direction="Positive"/>.
                                if (buttonList[i][j].stickConfig.stickDirection == StickDirection.Positive)
                                    direction = "\" direction=\"Positive";
                                else
                                    direction = "\" direction=\"Negative";
                                break;
                            case ButtonType.DPad:
                                switch (buttonList[i][j].dPadIndex)
                                {
                                    case DPadDirection.Up:
                                        temp = "DPadUp";
                                        break;
                                    case DPadDirection.Down:
                                        temp = "DPadDown";
                                        break;
                                    case DPadDirection.Left:
                                        temp = "DPadLeft";
                                        break;
                                    case DPadDirection.Right:
                                        temp = "DPadRight";
                                        break;
                                }
                                break;
                            case ButtonType.Trigger:
                                switch (buttonList[i][j].triggerIndex)
                                {
                                    case TriggerEnum.Left:
                                        temp = "LeftTrigger";
                                        break;
                                    case TriggerEnum.Right:
                                        temp = "RightTrigger";
                                        break;
                                }
                                break;
                        }

                        // Button, D-pad and trigger bindings leave direction empty, giving lines
                        // such as <map function="0" index="A"/>. An enum value with no case above
                        // writes index="", which the reader treats as unbound.
                        sb.AppendLine("                <map function=\"" + j + "\" index=\"" + temp+ direction + "\"/>");
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same traversal as WriteXInputConfig, writing the type number, the object number
        /// and, where set, the default axis and direction.
        /// </summary>
        private void WriteDirectInputConfig(List<DIButtonConfig[]> buttonList, StringBuilder sb)
        {
            for (int i = 0; i < buttonList.Count; i++)
            {
                for (int j = 0; j < buttonList[i].GetLength(0); j++)
                {
                    if (buttonList[i][j].buttonType != DIButtonType.None)
                    {
                        string direction = "";
                        // Type strings are the numbers the reader expects: 0 for a button, 1 for
                        // an axis, 2 for a POV switch.
                        string type = "0";
                        string defaultAxis = "";

                        switch (buttonList[i][j].buttonType)
                        {
                            case DIButtonType.Button:
                                type = "0";
                                break;
                            case DIButtonType.Axis:
                                type = "1";
                                // Axis direction is written as Positive or Negative, the two
                                // values the reader recognises.
                                if (buttonList[i][j].stickDirection == StickDirection.Positive)
                                    direction = "\" direction=\"Positive";
                                else
                                    direction = "\" direction=\"Negative";
                                break;
                            case DIButtonType.SwitchPOV:
                                type = "2";
                                // POV directions are written as Up, Down, Left or Right; the
                                // reader treats anything else as Up.
                                switch (buttonList[i][j].switchPOVDirection)
                                {
                                    case DPadDirection.Up:
                                        direction = "\" direction=\"Up";
                                        break;
                                    case DPadDirection.Down:
                                        direction = "\" direction=\"Down";
                                        break;
                                    case DPadDirection.Left:
                                        direction = "\" direction=\"Left";
                                        break;
                                    case DPadDirection.Right:
                                        direction = "\" direction=\"Right";
                                        break;
                                }
                                break;
                        }
                        // The default axis is written for any binding type that has one, although
                        // the reader only uses it for axes.
                        if (buttonList[i][j].defaultAxis != DIDefaultAxis.None)
                        {
                            switch (buttonList[i][j].defaultAxis)
                            {
                                case DIDefaultAxis.X:
                                    defaultAxis = "\" default=\"X";
                                    break;
                                case DIDefaultAxis.Y:
                                    defaultAxis = "\" default=\"Y";
                                    break;
                                case DIDefaultAxis.Z:
                                    defaultAxis = "\" default=\"Z";
                                    break;
                                case DIDefaultAxis.RotationX:
                                    defaultAxis = "\" default=\"RotationX";
                                    break;
                                case DIDefaultAxis.RotationY:
                                    defaultAxis = "\" default=\"RotationY";
                                    break;
                                case DIDefaultAxis.RotationZ:
                                    defaultAxis = "\" default=\"RotationZ";
                                    break;
                                case DIDefaultAxis.SliderLeft:
                                    defaultAxis = "\" default=\"SliderLeft";
                                    break;
                                case DIDefaultAxis.SliderRight:
                                    defaultAxis = "\" default=\"SliderRight";
                                    break;
                            }
                        }
                        // Attributes are written in the order function, type, index, default,
                        // direction, for example <map function="4" type="1" index="0" default="X"
                        // direction="Negative"/>.
                        sb.AppendLine("                <map function=\"" + j 
                            + "\" type=\"" + type 
                            + "\" index=\"" + buttonList[i][j].objectIndex + defaultAxis + direction 
                            + "\"/>");
                    }
                }
            }
        }

        /// <summary>
        /// Writes each bound key as the integer value of its Keys member, the same number the
        /// reader casts back to Keys.
        /// </summary>
        private void WriteKeyboardConfig(List<Keys[]> keyList, StringBuilder sb)
        {
            for (int i = 0; i < keyList.Count; i++)
            {
                for (int j = 0; j < keyList[i].GetLength(0); j++)
                {
                    // Keys.None slots are not written, so unbound entries in higher layers leave
                    // no trace in the file.
                    if (keyList[i][j] != Keys.None)
                    {
                        sb.AppendLine("                <map function=\"" + j + "\" index=\"" + (int)keyList[i][j] + "\"/>");
                    }
                }
            }
        }
    }
}

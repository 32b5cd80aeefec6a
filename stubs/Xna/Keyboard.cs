// Stand-in for XNA 4.0's Keyboard, KeyboardState and Keys for the net48 launcher and
// InputFunctions: only the members they call. Keys keeps XNA's numeric values (config.xml stores
// keys as integers that the game reads back through MonoGame). Keyboard.GetState reads the keys
// held on the X display named by DISPLAY (libX11's XQueryKeymap) and maps their keysyms to Keys.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Input
{
    public enum Keys
    {
        None = 0, Back = 8, Tab = 9, Enter = 13, Pause = 19, CapsLock = 20, Kana = 21, Kanji = 25,
        Escape = 27, ImeConvert = 28, ImeNoConvert = 29, Space = 32, PageUp = 33, PageDown = 34,
        End = 35, Home = 36, Left = 37, Up = 38, Right = 39, Down = 40, Select = 41, Print = 42,
        Execute = 43, PrintScreen = 44, Insert = 45, Delete = 46, Help = 47,
        D0 = 48, D1 = 49, D2 = 50, D3 = 51, D4 = 52, D5 = 53, D6 = 54, D7 = 55, D8 = 56, D9 = 57,
        A = 65, B = 66, C = 67, D = 68, E = 69, F = 70, G = 71, H = 72, I = 73, J = 74, K = 75,
        L = 76, M = 77, N = 78, O = 79, P = 80, Q = 81, R = 82, S = 83, T = 84, U = 85, V = 86,
        W = 87, X = 88, Y = 89, Z = 90, LeftWindows = 91, RightWindows = 92, Apps = 93, Sleep = 95,
        NumPad0 = 96, NumPad1 = 97, NumPad2 = 98, NumPad3 = 99, NumPad4 = 100, NumPad5 = 101,
        NumPad6 = 102, NumPad7 = 103, NumPad8 = 104, NumPad9 = 105, Multiply = 106, Add = 107,
        Separator = 108, Subtract = 109, Decimal = 110, Divide = 111,
        F1 = 112, F2 = 113, F3 = 114, F4 = 115, F5 = 116, F6 = 117, F7 = 118, F8 = 119, F9 = 120,
        F10 = 121, F11 = 122, F12 = 123, F13 = 124, F14 = 125, F15 = 126, F16 = 127, F17 = 128,
        F18 = 129, F19 = 130, F20 = 131, F21 = 132, F22 = 133, F23 = 134, F24 = 135,
        NumLock = 144, Scroll = 145, LeftShift = 160, RightShift = 161, LeftControl = 162,
        RightControl = 163, LeftAlt = 164, RightAlt = 165, BrowserBack = 166, BrowserForward = 167,
        BrowserRefresh = 168, BrowserStop = 169, BrowserSearch = 170, BrowserFavorites = 171,
        BrowserHome = 172, VolumeMute = 173, VolumeDown = 174, VolumeUp = 175, MediaNextTrack = 176,
        MediaPreviousTrack = 177, MediaStop = 178, MediaPlayPause = 179, LaunchMail = 180,
        SelectMedia = 181, LaunchApplication1 = 182, LaunchApplication2 = 183, OemSemicolon = 186,
        OemPlus = 187, OemComma = 188, OemMinus = 189, OemPeriod = 190, OemQuestion = 191,
        OemTilde = 192, ChatPadGreen = 202, ChatPadOrange = 203, OemOpenBrackets = 219,
        OemPipe = 220, OemCloseBrackets = 221, OemQuotes = 222, Oem8 = 223, OemBackslash = 226,
        ProcessKey = 229, OemCopy = 242, OemAuto = 243, OemEnlW = 244, Attn = 246, Crsel = 247,
        Exsel = 248, EraseEof = 249, Play = 250, Zoom = 251, Pa1 = 253, OemClear = 254
    }

    public struct KeyboardState
    {
        private Keys[] pressedKeys;

        public KeyboardState(params Keys[] keys)
        {
            pressedKeys = keys;
        }

        public bool IsKeyDown(Keys key)
        {
            return pressedKeys != null && Array.IndexOf(pressedKeys, key) >= 0;
        }

        public Keys[] GetPressedKeys()
        {
            return pressedKeys ?? new Keys[0];
        }
    }

    public static class Keyboard
    {
        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr displayName);

        [DllImport("libX11.so.6")]
        private static extern int XQueryKeymap(IntPtr display, byte[] keysReturn);

        [DllImport("libX11.so.6")]
        private static extern UIntPtr XkbKeycodeToKeysym(IntPtr display, uint keycode, int group, int level);

        private static IntPtr display;

        /// <summary>X keysyms (unshifted, first group) that are not letters, digits or F keys.</summary>
        private static readonly Dictionary<uint, Keys> keysymToKeys = new Dictionary<uint, Keys>
        {
            { 0x20, Keys.Space }, { 0x27, Keys.OemQuotes }, { 0x2c, Keys.OemComma },
            { 0x2d, Keys.OemMinus }, { 0x2e, Keys.OemPeriod }, { 0x2f, Keys.OemQuestion },
            { 0x3b, Keys.OemSemicolon }, { 0x3c, Keys.OemPipe }, { 0x3d, Keys.OemPlus },
            { 0x5b, Keys.OemOpenBrackets }, { 0x5c, Keys.OemPipe }, { 0x5d, Keys.OemCloseBrackets },
            { 0x60, Keys.OemTilde }, { 0xff08, Keys.Back }, { 0xff09, Keys.Tab },
            { 0xff0d, Keys.Enter }, { 0xff13, Keys.Pause }, { 0xff14, Keys.Scroll },
            { 0xff1b, Keys.Escape }, { 0xff50, Keys.Home }, { 0xff51, Keys.Left }, { 0xff52, Keys.Up },
            { 0xff53, Keys.Right }, { 0xff54, Keys.Down }, { 0xff55, Keys.PageUp },
            { 0xff56, Keys.PageDown }, { 0xff57, Keys.End }, { 0xff60, Keys.Select },
            { 0xff61, Keys.PrintScreen }, { 0xff62, Keys.Execute }, { 0xff63, Keys.Insert },
            { 0xff67, Keys.Apps }, { 0xff6a, Keys.Help }, { 0xff7f, Keys.NumLock },
            { 0xff8d, Keys.Enter }, { 0xff95, Keys.NumPad7 }, { 0xff96, Keys.NumPad4 },
            { 0xff97, Keys.NumPad8 }, { 0xff98, Keys.NumPad6 }, { 0xff99, Keys.NumPad2 },
            { 0xff9a, Keys.NumPad9 }, { 0xff9b, Keys.NumPad3 }, { 0xff9c, Keys.NumPad1 },
            { 0xff9d, Keys.NumPad5 }, { 0xff9e, Keys.NumPad0 }, { 0xff9f, Keys.Decimal },
            { 0xffaa, Keys.Multiply }, { 0xffab, Keys.Add }, { 0xffac, Keys.Separator },
            { 0xffad, Keys.Subtract }, { 0xffae, Keys.Decimal }, { 0xffaf, Keys.Divide },
            { 0xffe1, Keys.LeftShift }, { 0xffe2, Keys.RightShift }, { 0xffe3, Keys.LeftControl },
            { 0xffe4, Keys.RightControl }, { 0xffe5, Keys.CapsLock }, { 0xffe9, Keys.LeftAlt },
            { 0xffea, Keys.RightAlt }, { 0xfe03, Keys.RightAlt }, { 0xffeb, Keys.LeftWindows },
            { 0xffec, Keys.RightWindows }, { 0xffff, Keys.Delete }
        };

        /// <summary>
        /// The keys held now on the X display, in keycode order; none when no display opens.
        /// </summary>
        public static KeyboardState GetState()
        {
            // Unlike XNA, which reads the Windows keyboard, the display is opened on first use and
            // kept; if it cannot be opened, the call reports no key held and the next call tries
            // again.
            if (display == IntPtr.Zero)
                display = XOpenDisplay(IntPtr.Zero);
            if (display == IntPtr.Zero)
                return new KeyboardState();

            byte[] keymap = new byte[32];
            XQueryKeymap(display, keymap);
            List<Keys> pressed = new List<Keys>();
            // X reports one bit per keycode, with keycode k at bit k % 8 of byte k / 8 (keycode 38
            // is byte 4, bit 6), and uses no keycodes below 8.
            for (uint keycode = 8; keycode < 256; keycode++)
            {
                if ((keymap[keycode / 8] & (1 << (int)(keycode % 8))) == 0)
                    continue;
                // Only the unshifted keysym of the first group is read, and a keysym with no
                // mapping yields None and is dropped, so unlike XNA some held keys are never
                // reported; two keycodes giving one key list it once.
                Keys key = ToKeys((uint)XkbKeycodeToKeysym(display, keycode, 0, 0));
                if (key != Keys.None && !pressed.Contains(key))
                    pressed.Add(key);
            }
            return new KeyboardState(pressed.ToArray());
        }

        private static Keys ToKeys(uint keysym)
        {
            if (keysym >= 'a' && keysym <= 'z')
                return (Keys)(keysym - 'a' + 'A');
            if ((keysym >= 'A' && keysym <= 'Z') || (keysym >= '0' && keysym <= '9'))
                return (Keys)keysym;
            if (keysym >= 0xffb0 && keysym <= 0xffb9) // keypad 0-9
                return (Keys)(keysym - 0xffb0 + (uint)Keys.NumPad0);
            if (keysym >= 0xffbe && keysym <= 0xffd5) // F1-F24
                return (Keys)(keysym - 0xffbe + (uint)Keys.F1);
            Keys key;
            return keysymToKeys.TryGetValue(keysym, out key) ? key : Keys.None;
        }
    }
}

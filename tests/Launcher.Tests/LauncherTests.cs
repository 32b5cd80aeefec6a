/*
 * Drives the launcher's WinForms window in xUnit tests, each in a fresh temporary folder that
 * becomes the process's current directory; parallel runs are off because that directory is shared
 * by the whole process. RunLauncher runs the launcher's real entry point and acts on the window
 * from a timer tick, while ShowLauncher wraps a Settings object the test keeps, so its edits can
 * be checked or saved afterwards. Shell scripts written to the folder record when the launcher
 * starts them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using CalleVo;
using InputFunctions;
using SlimDX.DirectInput;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Launcher.Tests
{
    /// <summary>
    /// The launcher's jobs as a player does them, on the X display in DISPLAY. Each test works in
    /// its own empty folder, which is the current directory that the launcher reads and writes.
    /// </summary>
    public class LauncherTests : IDisposable
    {
        /// <summary>
        /// xUnit constructs a new instance for each test, so this holds the directory that was
        /// current before this test changed it.
        /// </summary>
        private readonly string oldDirectory = Environment.CurrentDirectory;
        /// <summary>
        /// The "N" format gives the GUID's 32 hex digits without hyphens, so every test instance
        /// gets its own folder name under the temp path.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid().ToString("N"));

        public LauncherTests()
        {
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
        }

        public void Dispose()
        {
            // The old directory is restored before the recursive delete so the process is not left
            // inside a removed folder.
            Environment.CurrentDirectory = oldDirectory;
            Directory.Delete(folder, true);
        }

        [Fact]
        public void Start_ShowsTheValuesOfConfigXml()
        {
            TeltaVan.Settings saved = LoadedSettings();
            saved.fullScreen = true;
            saved.volumeBGM = 50;
            saved.volumeSFX = 30;
            saved.xInput = true;
            saved.SaveSettings("config.xml");

            bool fullscreen = false, xInput = false;
            int bgm = 0, sfx = 0;
            // The control values are copied out and checked after RunLauncher returns; closing the
            // window lets Main return.
            RunLauncher(window =>
            {
                fullscreen = Find<CheckBox>(window, "checkBoxFullscreen").Checked;
                bgm = Find<TrackBar>(window, "trackBarBGM").Value;
                sfx = Find<TrackBar>(window, "trackBarSFX").Value;
                xInput = Find<RadioButton>(window, "radioButtonXInput").Checked;
                window.Close();
            });

            Assert.True(fullscreen);
            // The track bars show tenths of the stored volume: 50 reads as 5 and 30 as 3.
            Assert.Equal(5, bgm);
            Assert.Equal(3, sfx);
            Assert.True(xInput);
        }

        [Fact]
        public void Settings_WithoutConfigXmlStartFromDefaults_AndClosingWritesTheChanges()
        {
            bool fullscreen = true, directInput = false;
            int bgm = 0;
            List<string> dialogs = RunLauncher(window =>
            {
                fullscreen = Find<CheckBox>(window, "checkBoxFullscreen").Checked;
                bgm = Find<TrackBar>(window, "trackBarBGM").Value;
                directInput = Find<RadioButton>(window, "radioButtonDirectInput").Checked;

                Find<CheckBox>(window, "checkBoxFullscreen").Checked = true;
                // Scroll raises the event a drag would; the values 4 and 2 are stored as volumes
                // 40 and 20, as the config.xml check shows.
                Scroll(Find<TrackBar>(window, "trackBarBGM"), 4);
                Scroll(Find<TrackBar>(window, "trackBarSFX"), 2);
                window.Close();
            });

            Assert.False(fullscreen);
            Assert.Equal(10, bgm);
            Assert.True(directInput);
            Assert.Empty(dialogs);
            // Only closing the window happened, yet config.xml now holds the edits, with
            // fullscreen written as "1".
            Assert.Contains("<game fullscreen=\"1\" bgmvolume=\"40\" sfxvolume=\"20\" />", File.ReadAllText("config.xml"));
        }

        [Fact]
        public void Keyboard_AddCapturesTheKeyHeldInTheDialog_AndRemoveDropsTheSelectedOne()
        {
            TeltaVan.Settings settings = LoadedSettings();
            using (LauncherWindow window = ShowLauncher(settings, "tabPageKeyboard"))
            {
                Find<ComboBox>(window, "comboBoxFunctionKeyboard").SelectedIndex = 11; // Jump
                ComboBox mappings = Find<ComboBox>(window, "comboBoxMapKeyboard");

                // While Q is held down the add dialog captures it, and it is listed after the
                // existing Space mapping.
                WhileKeyHeld(0x71 /* XK_q */, () => Find<Button>(window, "buttonAddKeyboard").PerformClick());
                Assert.Equal(new[] { "Space", "Q" }, mappings.Items.Cast<string>());

                mappings.SelectedIndex = 0;
                Find<Button>(window, "buttonRemoveKeyboard").PerformClick();
                Assert.Equal(new[] { "Q" }, mappings.Items.Cast<string>());
            }

            settings.SaveSettings("config.xml");
            string config = File.ReadAllText("config.xml");
            // Jump is stored as function 4; Keys.Q is 81 and Keys.Space is 32, so Q was added and
            // the default Space removed.
            Assert.Contains("<map function=\"4\" index=\"81\"/>", config);
            Assert.DoesNotContain("<map function=\"4\" index=\"32\"/>", config);
        }

        [Fact]
        public void Keyboard_DialogTimingOutWithNoKeyAddsNothing()
        {
            TeltaVan.Settings settings = LoadedSettings();
            using (LauncherWindow window = ShowLauncher(settings, "tabPageKeyboard"))
            {
                Find<Button>(window, "buttonAddKeyboard").PerformClick();

                Assert.Equal(new[] { "Up" }, Find<ComboBox>(window, "comboBoxMapKeyboard").Items.Cast<string>());
                // The list still has one row, so the timed-out capture added nothing.
                Assert.Single(settings.keyboardInputMenu);
            }
        }

        [Fact]
        public void Gamepad_WithNoPadListsNoneConnected_AddRecordsNothing_RemoveDropsAMapping()
        {
            TeltaVan.Settings settings = LoadedSettings();
            using (LauncherWindow window = ShowLauncher(settings, "tabPageGamepad"))
            {
                ComboBox names = Find<ComboBox>(window, "comboBoxNameGamepad");
                ComboBox mappings = Find<ComboBox>(window, "comboBoxMapGamepad");
                Assert.Equal(new[] { "1: <Not Connected>" }, names.Items.Cast<string>());
                // Row arrays are cloned so the comparison after Add runs against a copy, not the
                // arrays Add could change.
                DIButtonConfig[][] rows = settings.directInputGame.Concat(settings.directInputMenu).Select(row => (DIButtonConfig[])row.Clone()).ToArray();
                Find<Button>(window, "buttonAddGamepad").PerformClick();
                Assert.Equal(rows, settings.directInputGame.Concat(settings.directInputMenu));

                Find<RadioButton>(window, "radioButtonXInput").PerformClick();
                Assert.True(settings.xInput);
                Assert.Equal(4, names.Items.Cast<string>().Count(name => name.EndsWith("<Not Connected>")));
                Assert.Equal(new[] { "D-Pad Up", "Left Stick Y +" }, mappings.Items.Cast<string>());

                // With no XInput pad connected this Add records nothing; the removal below then
                // leaves exactly one mapping.
                Find<Button>(window, "buttonAddGamepad").PerformClick();
                mappings.SelectedIndex = 0;
                Find<Button>(window, "buttonRemoveGamepad").PerformClick();
                Assert.Equal(new[] { "Left Stick Y +" }, mappings.Items.Cast<string>());
                // The stick mapping, once the second entry, now fills the Up slot of the first
                // menu row: rows shift up on removal.
                Assert.Equal(ButtonType.Stick, settings.xInputMenu[0][(int)MenuKeyIndex.UpKey].buttonType);
            }
        }

        [Fact]
        public void Gamepad_DirectInputAddRecordsThePressedButton_AndSlidersShowTheAxisTheGameReads()
        {
            // Both axes share the slider usage, so only their order tells the first slider from
            // the second.
            DeviceInstance pad = new DeviceInstance { ProductName = "Test Pad" };
            pad.Objects.Add(new DeviceObjectInstance { Name = "Fire Button", ObjectType = ObjectDeviceType.PushButton });
            pad.Objects.Add(new DeviceObjectInstance { Name = "First Slider", ObjectType = ObjectDeviceType.AbsoluteAxis, UsagePage = 1, Usage = 0x36 });
            pad.Objects.Add(new DeviceObjectInstance { Name = "Second Slider", ObjectType = ObjectDeviceType.AbsoluteAxis, UsagePage = 1, Usage = 0x36 });
            DirectInput.Attach(pad);
            try
            {
                TeltaVan.Settings settings = LoadedSettings();
                // The game (Input.cs) reads DIDefaultAxis.SliderLeft from the device's first slider.
                settings.directInputGame[0][(int)KeyIndex.JumpKey] = new DIButtonConfig(
                    DIButtonType.Axis, 0, DIDefaultAxis.SliderLeft, StickDirection.Positive, null);
                using (LauncherWindow window = ShowLauncher(settings, "tabPageGamepad"))
                {
                    Find<ComboBox>(window, "comboBoxFunctionGamepad").SelectedIndex = 11; // Jump
                    ComboBox mappings = Find<ComboBox>(window, "comboBoxMapGamepad");
                    Assert.Equal("1: Test Pad", Find<ComboBox>(window, "comboBoxNameGamepad").Items[0]);
                    // The stored SliderLeft axis shows as the first slider's name, with "+" for
                    // the positive direction.
                    Assert.Contains("First Slider +", mappings.Items.Cast<string>());

                    // This presses the Fire Button in the pad's state before Add polls it.
                    pad.State.GetButtons()[0] = true;
                    Find<Button>(window, "buttonAddGamepad").PerformClick();
                    Assert.Contains("Fire Button", mappings.Items.Cast<string>());
                }
            }
            finally
            {
                // Detaching in finally keeps the pad out of the shared device list even when an
                // assertion fails.
                DirectInput.Detach(pad);
            }
        }

        [Fact]
        public void Credits_TabShowsTheCredits_AndAClickedLinkIsStarted()
        {
            string link = Path.Combine(folder, "link.sh");
            File.WriteAllText(link, "#!/bin/sh\necho \"$0\" > \"" + folder + "/link-opened\"\n");
            Process("chmod", "+x " + link);

            using (LauncherWindow window = ShowLauncher(LoadedSettings(), "tabPageCredits"))
            {
                RichTextBox credits = Find<RichTextBox>(window, "richTextBoxCredits");
                Application.DoEvents();
                Assert.Contains("The Team:", credits.Text);

                // OnLinkClicked is protected, so reflection raises LinkClicked with the script
                // path as the clicked link text.
                typeof(RichTextBox).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(credits, new object[] { new LinkClickedEventArgs(link) });
            }

            // The script runs as a separate process, so its output file is polled for rather than
            // checked at once.
            Assert.True(WaitForFile("link-opened"));
        }

        [Fact]
        public void Launch_SavesConfigXmlAndStartsTheGameInTheCurrentDirectory()
        {
            File.WriteAllText("WELTEVIA.exe", "#!/bin/sh\npwd > started\n");
            Process("chmod", "+x WELTEVIA.exe");

            List<string> dialogs = RunLauncher(window => Find<Button>(window, "buttonLaunch").PerformClick());

            Assert.Empty(dialogs);
            Assert.True(File.Exists("config.xml"));
            Assert.True(WaitForFile("started"));
            // Trim drops the newline pwd prints; the text equals the folder only if the game
            // started in the current directory.
            Assert.Equal(folder, File.ReadAllText("started").Trim());
        }

        [Fact]
        public void Launch_WithNoGameInTheCurrentDirectoryShowsTheLaunchersError()
        {
            // Without WELTEVIA.exe the launcher opens an error window titled File Not Found, which
            // RunLauncher records and closes; config.xml is still written.
            List<string> dialogs = RunLauncher(window => Find<Button>(window, "buttonLaunch").PerformClick());

            Assert.Equal(new[] { "File Not Found" }, dialogs);
            Assert.True(File.Exists("config.xml"));
        }

        /// <summary>Settings as Program.Main loads them, from config.xml in the current directory.</summary>
        private static TeltaVan.Settings LoadedSettings()
        {
            TeltaVan.Settings settings = new TeltaVan.Settings();
            settings.LoadSettings("config.xml");
            return settings;
        }

        private static LauncherWindow ShowLauncher(TeltaVan.Settings settings, string tabPage)
        {
            LauncherWindow window = new LauncherWindow(settings);
            window.Show();
            Find<TabControl>(window, "tabControl").SelectedTab = Find<TabPage>(window, tabPage);
            // DoEvents processes the messages queued by Show and the tab switch before the
            // controls are used.
            Application.DoEvents();
            return window;
        }

        /// <summary>
        /// Runs the launcher's Main. Once its window is up, user acts on it; any other window that
        /// opens (a message box) is recorded by its title and closed, as the player would.
        /// </summary>
        private static List<string> RunLauncher(Action<LauncherWindow> user)
        {
            List<string> dialogs = new List<string>();
            Exception failure = null;
            bool acted = false;
            // A WinForms timer ticks on this thread's message loop, so ticks run every 100 ms
            // while Main's loop is running.
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    // OpenForms is copied to a list first because closing a form removes it from
                    // the collection.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (!(form is LauncherWindow))
                        {
                            dialogs.Add(form.Text);
                            form.Close();
                        }
                        else if (!acted && form.Visible)
                        {
                            // acted is set before user runs, so a tick from a nested loop, such as
                            // a modal window opened by user's action, closes that window instead
                            // of calling user again.
                            acted = true;
                            // Closing the window on failure lets Main return, so the exception is
                            // rethrown instead of the test hanging.
                            try { user((LauncherWindow)form); }
                            catch (Exception ex) { failure = ex; form.Close(); }
                        }
                    }
                };
                timer.Start();
                // This blocks until Main returns; passing no arguments needs a parameterless Main.
                typeof(LauncherWindow).Assembly.EntryPoint.Invoke(null, null);
            }
            if (failure != null)
                throw new Exception("The user's actions failed", failure);
            return dialogs;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // The true flag searches nested controls such as tab pages; Single throws unless
            // exactly one control has the name.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>Moves the slider as a drag does: sets the value, then raises Scroll.</summary>
        private static void Scroll(TrackBar trackBar, int value)
        {
            // Setting Value alone does not raise Scroll, and OnScroll is protected, so reflection
            // calls it.
            trackBar.Value = value;
            typeof(TrackBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(trackBar, new object[] { EventArgs.Empty });
        }

        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr displayName);

        [DllImport("libX11.so.6")]
        private static extern byte XKeysymToKeycode(IntPtr display, UIntPtr keysym);

        [DllImport("libX11.so.6")]
        private static extern int XFlush(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);

        /// <summary>
        /// isPress is 1 for a press and 0 for a release; a delay of zero sends the event at once.
        /// </summary>
        [DllImport("libXtst.so.6")]
        private static extern int XTestFakeKeyEvent(IntPtr display, uint keycode, int isPress, UIntPtr delay);

        /// <summary>Holds a key down on the X display (XTEST) while action runs.</summary>
        private static void WhileKeyHeld(uint keysym, Action action)
        {
            // A null display name opens the display named in the DISPLAY environment variable.
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            uint keycode = XKeysymToKeycode(display, (UIntPtr)keysym);
            XTestFakeKeyEvent(display, keycode, 1, UIntPtr.Zero);
            // Xlib buffers requests, so the press is flushed to the server before action runs.
            XFlush(display);
            try { action(); }
            finally
            {
                // Releasing in finally never leaves the key held; XCloseDisplay flushes the
                // release.
                XTestFakeKeyEvent(display, keycode, 0, UIntPtr.Zero);
                XCloseDisplay(display);
            }
        }

        private static void Process(string fileName, string arguments)
        {
            // WaitForExit makes sure chmod has finished before the script is run.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fileName, arguments) { UseShellExecute = false }).WaitForExit();
        }

        private static bool WaitForFile(string path)
        {
            // Up to 50 checks 100 ms apart, about five seconds in all.
            for (int i = 0; i < 50 && !File.Exists(path); i++)
                Thread.Sleep(100);
            return File.Exists(path);
        }
    }
}

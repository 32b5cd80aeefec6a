/*
 * Loads settings from config.xml, shows a launcher window that shares the same settings object,
 * writes the settings back once the window closes, then starts the game executable only if the
 * launcher set its startGame flag.
 */
using System;
using System.Windows.Forms;

namespace CalleVo
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Both calls must come before any window is created; WinForms throws if this one runs
            // afterwards.
            Application.SetCompatibleTextRenderingDefault(false);
            
            TeltaVan.Settings WELTEVIAConfig = new TeltaVan.Settings();
            WELTEVIAConfig.LoadSettings("config.xml");
            
            LauncherWindow launcher=new LauncherWindow(WELTEVIAConfig);
            // Blocks until the launcher closes, so the save below captures any edits made in it.
            Application.Run(launcher);

            // A failed save is only reported, and the game launch still proceeds.
            try { WELTEVIAConfig.SaveSettings("config.xml"); }
            catch (Exception) { MessageBox.Show("Error!\nUnable to save settings to XML file!", "File Save Error", MessageBoxButtons.OK, MessageBoxIcon.Error); }

            
            // Relative paths resolve against the current working directory, which is checked
            // before its WELTEVIA subfolder.
            if (launcher.startGame)
                if (System.IO.File.Exists("WELTEVIA.exe")) System.Diagnostics.Process.Start("WELTEVIA.exe");
                else if (System.IO.File.Exists("WELTEVIA\\WELTEVIA.exe")) System.Diagnostics.Process.Start("WELTEVIA\\WELTEVIA.exe");
                else MessageBox.Show("Error!\nApplication file \"WELTEVIA.exe\" not found!", "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}

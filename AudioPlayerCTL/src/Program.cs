/*
 * Runs the player as the application's main window: a fixed-border form with no maximize box,
 * whose client area is sized to the player control.
 */
using System;
using System.Windows.Forms;
using AudioPlayerCTL;

namespace AudioPlayer
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(CreateWindow());
        }

        /// <summary>
        /// A window that hosts the player and follows its height (90 with the playlist hidden,
        /// 200 shown).
        /// </summary>
        internal static Form CreateWindow()
        {
            Form window = new Form();
            window.Text = "Audio Player";
            window.FormBorderStyle = FormBorderStyle.FixedSingle;
            window.MaximizeBox = false;
            AudioControlEX player = new AudioControlEX();
            window.Controls.Add(player);
            window.ClientSize = player.Size;
            // Keeps the window matched to the player whenever the player resizes, such as when the
            // playlist is shown or hidden.
            player.SizeChanged += (sender, e) => window.ClientSize = player.Size;
            return window;
        }
    }
}

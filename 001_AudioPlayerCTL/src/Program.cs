using System;
using System.Windows.Forms;
using AudioPlayerCTL;

namespace AudioPlayer
{
    static class Program
    {
        /// <summary>
        /// A window that hosts the player and follows its height (90 with the playlist hidden,
        /// 200 shown).
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Form window = new Form();
            window.Text = "Audio Player";
            window.FormBorderStyle = FormBorderStyle.FixedSingle;
            window.MaximizeBox = false;
            AudioControlEX player = new AudioControlEX();
            window.Controls.Add(player);
            window.ClientSize = player.Size;
            player.SizeChanged += (sender, e) => window.ClientSize = player.Size;
            Application.Run(window);
        }
    }
}

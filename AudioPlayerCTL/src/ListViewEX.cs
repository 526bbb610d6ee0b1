using System.Windows.Forms;

namespace AudioPlayerCTL
{
    /// <summary>
    /// ListView drawn double-buffered, so lists redrawn while they fill do not flicker.
    /// </summary>
    public class ListViewEX : ListView
    {
        public ListViewEX()
        {
            DoubleBuffered = true;
        }
    }
}

using System;

namespace AudioPlayerCTL
{
    public delegate void VolumeEXChangedEventHandler(object sender, VolumeEXChangedEventArgs e);

    /// <summary>
    /// Carries the new volume (0 to 100) of a VolumeEXChanged event.
    /// </summary>
    public class VolumeEXChangedEventArgs : EventArgs
    {
        public VolumeEXChangedEventArgs(int volume)
        {
            Volume = volume;
        }

        public int Volume { get; private set; }
    }
}

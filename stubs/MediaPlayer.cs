// Stand-in for WPF's System.Windows.Media.MediaPlayer (with System.Windows.Duration and
// ExceptionEventArgs), which does not exist under Mono. It reads a file's length with TagLibSharp,
// keeps a play clock that Position reads, and raises the player's events on the thread that called
// Open. It makes no sound: the audio device is not rebuilt.
using System.Diagnostics;
using System.Threading;

namespace System.Windows
{
    public struct Duration
    {
        private readonly TimeSpan? timeSpan;

        public Duration(TimeSpan timeSpan)
        {
            this.timeSpan = timeSpan;
        }

        public bool HasTimeSpan { get { return timeSpan.HasValue; } }

        public TimeSpan TimeSpan
        {
            get
            {
                if (!timeSpan.HasValue) throw new InvalidOperationException("This Duration has no TimeSpan.");
                return timeSpan.Value;
            }
        }

        public static implicit operator Duration(TimeSpan timeSpan)
        {
            return new Duration(timeSpan);
        }
    }
}

namespace System.Windows.Media
{
    public class ExceptionEventArgs : EventArgs
    {
    }

    public class MediaPlayer
    {
        private readonly Stopwatch clock = new Stopwatch();
        private TimeSpan start;
        private Duration length;
        private Timer endTimer;
        private SynchronizationContext context;
        /// <summary>
        /// Counts opens and closes, so an event posted for media since closed is dropped.
        /// </summary>
        private int generation;

        public event EventHandler MediaOpened;
        public event EventHandler MediaEnded;
        public event EventHandler<ExceptionEventArgs> MediaFailed;

        public MediaPlayer()
        {
            Volume = 0.5;
        }

        public Uri Source { get; private set; }
        public Duration NaturalDuration { get { return length; } }
        public double Volume { get; set; }
        public bool IsMuted { get; set; }

        /// <summary>
        /// Where the clock is, held at the media's length once it is reached.
        /// </summary>
        public TimeSpan Position
        {
            get
            {
                TimeSpan position = start + clock.Elapsed;
                return length.HasTimeSpan && position > length.TimeSpan ? length.TimeSpan : position;
            }
            set
            {
                start = value;
                if (clock.IsRunning) clock.Restart(); else clock.Reset();
                ScheduleEnd();
            }
        }

        /// <summary>
        /// Reads the length now; MediaOpened, or MediaFailed when the file can't be read, follows
        /// once the calling thread is free.
        /// </summary>
        public void Open(Uri source)
        {
            Close();
            Source = source;
            context = SynchronizationContext.Current ?? new SynchronizationContext();
            try
            {
                using (TagLib.File file = TagLib.File.Create(source.LocalPath))
                {
                    length = file.Properties.Duration;
                }
                Post(() => { if (MediaOpened != null) MediaOpened(this, EventArgs.Empty); });
            }
            catch (Exception)
            {
                length = new Duration();
                Post(() => { if (MediaFailed != null) MediaFailed(this, new ExceptionEventArgs()); });
            }
        }

        public void Play()
        {
            if (Source == null) return;
            clock.Start();
            ScheduleEnd();
        }

        public void Pause()
        {
            clock.Stop();
            ScheduleEnd();
        }

        public void Stop()
        {
            clock.Reset();
            start = TimeSpan.Zero;
            ScheduleEnd();
        }

        public void Close()
        {
            Stop();
            Source = null;
            length = new Duration();
            generation++;
        }

        private void Post(Action raise)
        {
            int posted = generation;
            context.Post(state => { if (posted == generation) raise(); }, null);
        }

        /// <summary>
        /// While the clock runs, sets a timer for the end of the media, which raises MediaEnded once
        /// and holds the clock there. A timer that fires before the clock gets there is set again.
        /// </summary>
        private void ScheduleEnd()
        {
            if (endTimer != null) endTimer.Dispose();
            endTimer = null;
            if (!clock.IsRunning || !length.HasTimeSpan) return;
            TimeSpan remaining = length.TimeSpan - Position;
            endTimer = new Timer(state => Post(() =>
            {
                if (!clock.IsRunning) return;
                if (Position < length.TimeSpan) { ScheduleEnd(); return; }
                start = length.TimeSpan;
                clock.Reset();
                if (MediaEnded != null) MediaEnded(this, EventArgs.Empty);
            }), null, remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero, Timeout.InfiniteTimeSpan);
        }
    }
}

using System;

using Android.OS;

namespace BeamAnalysisGlobal
{
    /// <summary>
    /// A timer whose events run on the UI thread (posted to its looper through a Handler). In Tick mode it
    /// raises Tick every Interval until the app ends; in CountDown mode it raises Tick every Interval and
    /// CountdownCompleted once TimeLeft reaches zero.
    /// </summary>
    public class PersistentTimer
    {
        // Enums
        public enum TimerMode { Tick, CountDown }

        // Events
        public event Action Tick;
        public event Action CountdownCompleted;

        // Variables
        private readonly Handler UIHandler = new Handler();
        private readonly TimerMode Mode;
        private readonly long Interval;
        private long TimeLeft;
        private bool IsRunning;

        // Constructors
        /// <summary>
        /// Duration and TimeLeft (milliseconds) apply to CountDown mode: the countdown starts from TimeLeft,
        /// limited to Duration.
        /// </summary>
        public PersistentTimer(TimerMode Mode, long Interval, long Duration, long TimeLeft, bool AutoStart = false)
        {
            this.Mode = Mode;
            this.Interval = Interval;
            this.TimeLeft = Math.Min(TimeLeft, Duration);

            if (AutoStart) Start();
        }

        // Methods
        /// <summary>
        /// Starts the timer, or lets it run on when it is already running. TickNow raises the first Tick at
        /// once instead of after one Interval.
        /// </summary>
        public void Start(bool TickNow = false)
        {
            if (IsRunning) return;
            IsRunning = true;

            if (TickNow) UIHandler.Post(OnTick);
            else UIHandler.PostDelayed(OnTick, Interval);
        }

        private void OnTick()
        {
            Tick?.Invoke();

            if (Mode == TimerMode.CountDown)
            {
                TimeLeft -= Interval;
                if (TimeLeft <= 0)
                {
                    IsRunning = false;
                    CountdownCompleted?.Invoke();
                    return;
                }
            }

            UIHandler.PostDelayed(OnTick, Interval);
        }
    }
}

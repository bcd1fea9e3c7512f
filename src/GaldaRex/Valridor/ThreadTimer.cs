using System;
using System.Threading;

namespace GaldaRex.Valridor
{
	/// <summary>
    /// Wrapping System.Threading.Timer in Controllable C# class for Visual Studio .Net users.
	/// No Context Switching.
    /// </summary>
    /// <usage>
    ///    Dim myTicker As New GaldaRex.Valridor.ThreadTimer
    ///    
    ///    Sub Init() 
    ///       myTicker.Interval = 10
    ///       AddHandler myTicker.Tick, AddressOf TimerTick
    ///       myTicker.Enabled = True
    ///    End Sub
    ///    
    ///    Sub TimerTick(ByVal sender As Object, ByVal e As System.EventArgs) 
    ///       'This event handler is called once every 10 milliseconds
    ///    End Sub
    ///
    /// </usage> 
    public class ThreadTimer: IDisposable
    {
        private bool _Enabled;
        private int _Interval = 100;
        private Timer stateTimer;
        private TimerCallback timerDelegate;
        AutoResetEvent autoEvent = new AutoResetEvent(false);

        public ThreadTimer()
        {
        }

        public int Interval
        {
            get { return _Interval; }
            set 
            {
                if (value < 0)
                    throw new Exception("ThreadTimer error: Negative interval is not allowed.");
                _Interval = value;

                if (_Enabled)
                {
                    // Toggling off and on disposes the old Timer and builds a new one, so a
                    // changed interval takes effect at once and restarts the count from zero.
                    Enabled = false;
                    Enabled = true;
                }
            }
        }

        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                // Setting the current value again does nothing, so a Timer is only created or
                // disposed on a real change.
                if (value != _Enabled)
                {
                    if (value)//start the tick timer
                    {
                        timerDelegate = new TimerCallback(RunTickEvent);
                        // Due time and period are both _Interval, so the first tick comes one full
                        // interval after enabling. With an interval of 0 the callback runs once
                        // straight away and does not repeat.
                        stateTimer = new Timer(timerDelegate,autoEvent,_Interval,_Interval);
                    }
                    else
                        stateTimer.Dispose();
                    _Enabled = value;
                }
            }
        }

         
        /// <summary>
        /// This runs on a thread-pool thread, so Tick handlers must marshal any UI work themselves.
        /// </summary>
        private void RunTickEvent(Object stateInfo)
        {
            //run the tick event
            EventArgs e = new EventArgs();
            // A copy, so a handler removed or a Dispose on another thread cannot null it in between.
            EventHandler tick = Tick;
            if (tick != null)
            {
                tick(this, e);
            }
        }

  #region IDisposable Members

        // This protected method implements the Disposable Pattern
        // It can be overridden in derived classes
        // The boolean indicates whether the call came from the destructor
	    // or from Dispose.

        protected virtual void Dispose(bool disposing)
        {
            // When disabled, stateTimer has already been disposed or was never created.
            if (disposing && _Enabled)
            {
                // Disposing managed resources.
                stateTimer.Dispose();
                Tick = null;
            }
        }

        // Dispose() calls Dispose(true)
        public void Dispose()
        {
            Dispose(true);
            // Stop garbage collector from calling finalize on an object that's already been disposed.
            GC.SuppressFinalize(this);
        }

        ~ThreadTimer()
        {
            // Finalizer calls Dispose(false)
            Dispose(false);
        }
        #endregion IDisposable Members

        public event EventHandler Tick;
    } // End of class
} // End of namespace

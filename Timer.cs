using System;

#pragma warning disable 109


namespace Avatar_Showdown {
	/// <summary>
	/// Update walks the shared list backwards, so a Fire handler can Stop its own timer without
	/// skipping another.
	/// </summary>
	internal class Timer {
		public static System.Collections.Generic.List<Timer> Timers = new System.Collections.Generic.List<Timer>();
		
		public delegate void NotifyHandler();
		
		double timeRemaining;
		
		double interval;
		
		public event NotifyHandler Fire;
		
		// Returns current counter value. 
		public double TimeRemaining {
			get {
				return timeRemaining;
			}
		}
		
		// Returns true if counter has stopped.
		public bool HasStopped {
			get {
				return (timeRemaining <= 0);
			}
		}
		
		// Starts a Counter and fires it's 
		// Fire event at each intervals. 
		public void Start(double interval) {
			// Epsilon keeps HasStopped false, and the timer fires on the next Update.
			if ((interval == 0)) {
				interval = System.Double.Epsilon;
			}
			// Remove first, so a restart never leaves the timer listed twice.
			Timers.Remove(this);
			Timers.Add(this);
			this.interval = interval;
			timeRemaining = interval;
		}
		
		// Stops the counter. 
		public void Stop() {
			timeRemaining = 0;
			Timers.Remove(this);
		}
		
		// Decrements the timer, called once in a frame. 
		// Implemented as static for sake of simplicity. 
		// gameTime: pass game time object. 
		// Timers: List of Counters that will be watched. 
		public static void Update(Microsoft.Xna.Framework.GameTime gameTime) {
			for (var i = (Timers.Count - 1); (i >= 0); i--) {
				Timer timer = Timers[i];
				timer.timeRemaining = (timer.timeRemaining - gameTime.ElapsedGameTime.TotalSeconds);
				if ((timer.timeRemaining <= 0)) {
					// Reloads the interval so the timer repeats, before Fire so that a handler's
					// Stop holds. Overshoot is dropped: remaining -0.2 with interval 1 goes back to 1.
					timer.timeRemaining = timer.interval;
					timer.Fire();
				}
			}
		}
	}
}

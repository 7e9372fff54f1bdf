using System;
using Android.OS;

namespace Blendwerk {

	/// <summary>
	/// Invokes a callback on the UI-Thread
	/// </summary>
	public class AndroidTimer {

		private Handler handler;
		private Action callback;

		public int Interval { get; private set; }
		public bool Enabled { get; private set; }

		/// <summary>
		/// Sets up a new timer instance.
		/// </summary>
		/// <param name='interval'>
		/// The invocation interval in milliseconds.
		/// </param>
		/// <param name='callback'>
		/// The callback to execute regularly.
		/// </param>
		/// <exception cref='ArgumentOutOfRangeException'>
		/// Is thrown when the interval is less than 0.
		/// </exception>
		/// <exception cref='ArgumentNullException'>
		/// Is thrown when the callback is null.
		/// </exception>
		public AndroidTimer(int interval, Action callback) {
			// Zero is accepted and posts the callback with no delay.
			if (interval < 0) {
				throw new ArgumentOutOfRangeException("interval", "Interval must be greater than 0");
			}
			if (callback == null) {
				throw new ArgumentNullException("callback");
			}
			this.Interval = interval;
			this.handler = new Handler();
			this.callback = callback;
		}

		/// <summary>
		/// Starts the timer's invocation. The first invocation will happen after the interval has passed.
		/// </summary>
		public void Start() {
			this.Enabled = true;
			// Each start posts one delayed run; a repeat is posted only after the callback has
			// finished.
			this.handler.PostDelayed(HandlerAction, Interval);
		}

		/// <summary>
		/// Stops the timer's invocation. The current callback is executed as usual.
		/// </summary>
		public void Stop() {
			this.Enabled = false;
			this.handler.RemoveCallbacks(HandlerAction);
		}

		private void HandlerAction() {
			// Removes any other pending run so that calling Start from the callback never queues
			// the action twice.
			this.handler.RemoveCallbacks(HandlerAction);
			this.callback();
			// The callback may call Stop, which prevents the next run.
			if (Enabled) {
				Start();
			}
		}
	}
}

using System;

namespace Discord
{
	/// <summary>
	/// Only secondsLeft, isPaused, type and handlerName are persisted. The fraction starts at zero
	/// after loading.
	/// </summary>
	[DataSerializableClass]
	public class Timer
	{
		[DataSerializableField("secondsLeft")]
		private int secondsLeft;
		[DataSerializableField("isPaused")]
		private bool isPaused;
		[DataSerializableField("type")]
		private TimeType type;
		[DataSerializableField("handlerName")]
		private string handlerName;

		private float secondsLeftFraction;

		public Timer()
		{
		}

		public Timer(int secondsLeft, TimeType type, string handlerName)
		{
			this.secondsLeft = secondsLeft;
			this.secondsLeftFraction = 0.0f;
			this.type = type;
			this.handlerName = handlerName;
			this.isPaused = false;
		}

		/// <summary>
		/// Counts down through a negative fraction. With 0.4 s frames the fraction goes -0.4, -0.8,
		/// -1.2. At -1.2, ds is -1, so secondsLeft drops by one and the fraction becomes -0.2.
		/// Reports due at zero or below, even when created that way.
		/// </summary>
		public bool Process(float deltaTime) {
			if(isPaused) {
				return false;
			}

			secondsLeftFraction -= deltaTime;
			if(secondsLeftFraction < -1.0f) {
				int ds = (int)secondsLeftFraction;
				secondsLeftFraction -= ds;

				secondsLeft += ds;
				Log.Info("left " + secondsLeft);
			}

			if(secondsLeft <= 0) {
				return true;
			} else {
				return false;
			}
		}

		public void CorrectTime(float correctDeltaSeconds)
		{
			// Feeds the correction into the fraction, which counts down, so a forward jump brings
			// the end nearer in whole seconds on later Process calls, as it moves a watch on.
			secondsLeftFraction -= correctDeltaSeconds;
		}

		public bool Paused {
			get {
				return isPaused;
			}
			set {
				isPaused = value;
			}
		}
		
		public int SecondsLeft {
			get {
				return secondsLeft;
			}
		}

		public string HandlerName {
			get {
				return handlerName;
			}
		}

		public TimeType Type {
			get {
				return type;
			}
		}
	}
}

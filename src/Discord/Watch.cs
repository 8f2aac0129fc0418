/*
 * Stopwatch that counts whole elapsed seconds from frame deltas and keeps the sub-second part in a
 * separate fraction.
 */
using System;

namespace Discord
{
	[DataSerializableClass]
	public class Watch
	{
		[DataSerializableField("elapsedSeconds")]
		private int elapsedSeconds;
		[DataSerializableField("type")]
		private TimeType _type;
		[DataSerializableField("isPaused")]
		private bool isPaused;

		private float elapsedSecondFraction;

		public Watch()
		{
		}

		public Watch(TimeType type)
		{
			this.elapsedSeconds = 0;
			this.elapsedSecondFraction = 0.0f;
			this._type = type;
			this.isPaused = false;
		}

		public void Process(float deltaTime)
		{
			if(isPaused) {
				return;
			}

			elapsedSecondFraction += deltaTime;
			// Whole seconds move over only once the fraction passes 1.0. For example, 0.9 plus 0.3
			// gives 1.2, which adds 1 and leaves 0.2.
			if(elapsedSecondFraction > 1.0f) {
				int ds = (int)elapsedSecondFraction;
				elapsedSecondFraction -= ds;

				elapsedSeconds += ds;
			}
		}

		public void CorrectTime(float correctDeltaSeconds)
		{
			// Applies even while paused. A negative correction lowers the fraction and delays the
			// next whole second, but it never reduces elapsedSeconds directly.
			elapsedSecondFraction += correctDeltaSeconds;
		}

		public bool Paused {
			get {
				return isPaused;
			}
			set {
				isPaused = value;
			}
		}

		public int ElapsedSeconds {
			get {
				return elapsedSeconds;
			}
		}

		public TimeType Type {
			get {
				return _type;
			}
		}
	}
}

/*
 * Schedules countdown timers and stopwatches keyed by string tokens and advances them on the
 * core's frame updates. Timers reference their handler by a registered name, so a handler must be
 * added with AddTimerHandler before ScheduleTimer accepts it. When a timer reaches zero, it is
 * removed and its handler is called with the token. Server time jumps reported through CorrectTime
 * are forwarded to every timer and watch, and stopping the core clears both maps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityDI;

namespace Discord
{
	public class TimeManager : Container
	{
		[Dependency]
		protected Core core;

		public TimeManager() : base("playerTime")
		{
		}

		public override void OnInjected()
		{
			base.OnInjected();
			
			core.onReady	+= Load;
			core.onUpdate	+= Update;
			core.onStop		+= Stop;
		}

		public delegate void TimerHandler(string timerName);

		private Dictionary<string, TimerHandler> timerHandlers = new Dictionary<string, TimerHandler>();
		private Dictionary<string, Timer> timers = new Dictionary<string, Timer>();
		private Dictionary<string, Watch> watches = new Dictionary<string, Watch>();

		public void AddTimerHandler(TimerHandler handler, string handlerName)
		{
			// A handler already registered under any name is ignored, while a new handler under an
			// existing name throws from Dictionary.Add.
			if(!timerHandlers.ContainsValue(handler)) {
				timerHandlers.Add(handlerName, handler);
			}
		}

		public void RemoveTimerHandler(TimerHandler handler)
		{
            string handlerName = GetTimerHandlerName(handler);
            if (handlerName != null)
            {
                timerHandlers.Remove(handlerName);
            }
		}

		public bool ScheduleTimer(string token, TimeType type, int seconds, TimerHandler handler)
		{
			if(timers.ContainsKey(token)) {
				return false;
			}

			// An unregistered handler is refused, and the token stays free.
			string handlerName = GetTimerHandlerName(handler);
			if(handlerName == null) {
				return false;
			}

			timers.Add(token, new Timer(seconds, type, handlerName));
			return true;
		}
		
		public bool UnscheduleTimer(string token)
		{
			return timers.Remove(token);
		}

		public bool IsTimerExist(string token)
		{
			return timers.ContainsKey(token);
		}

		public int GetTimerRemainingTime(string token)
		{
			// -1 marks an unknown token.
			if(IsTimerExist(token)) {
				return timers[token].SecondsLeft;
			} else {
				return -1;
			}
		}

		public bool PauseTimer(string token, bool value)
		{
			if(IsTimerExist(token)) {
				timers[token].Paused = value;
				return true;
			} else {
				return false;
			}
		}

		public bool StartWatch(string token, TimeType type)
		{
			if(watches.ContainsKey(token)) {
				return false;
			}

			watches.Add(token, new Watch(type));
			return true;
		}

		public bool StopWatch(string token)
		{
			return watches.Remove(token);
		}

		public bool IsWatchExist(string token)
		{
			return watches.ContainsKey(token);
		}

		public int GetWatchTime(string token)
		{
			if(IsWatchExist(token)) {
				return watches[token].ElapsedSeconds;
			} else {
				return -1;
			}
		}

		public bool PauseWatch(string token, bool value)
		{
			if(IsWatchExist(token)) {
				watches[token].Paused = value;
				return true;
			} else {
				return false;
			}
		}

		private void Stop()
		{
			// Handler registrations survive a stop; only timers and watches are cleared.
			timers.Clear();
			watches.Clear();
		}

		private void Load()
		{
			// Time-jump corrections are subscribed only once the core is ready, not at injection.
			time.CorrectTime += CorrectTime;
		}

		private void Update()
		{
			float deltaTime = UnityEngine.Time.deltaTime;
			UpdateTimers(deltaTime);
			UpdateWatches(deltaTime);
		}

		private void CorrectTime(float diffInSeconds)
		{
			foreach(KeyValuePair<string, Timer> entry in timers) {
				entry.Value.CorrectTime(diffInSeconds);
			}

			foreach(KeyValuePair<string, Watch> entry in watches) {
				entry.Value.CorrectTime(diffInSeconds);
			}
		}

		private void UpdateTimers(float deltaTime)
		{
			// The loop runs over the frame's old map while timers holds a copy, so a handler may
			// schedule or unschedule timers during the loop without breaking the enumeration.
			Dictionary<string, Timer> tempTimers = timers;
			timers = new Dictionary<string, Timer>(tempTimers);

			foreach(KeyValuePair<string, Timer> entry in tempTimers) {
				// A timer that a handler unscheduled or replaced in this pass is skipped.
				Timer current;
				if(!timers.TryGetValue(entry.Key, out current) || current != entry.Value) {
					continue;
				}
				if(entry.Value.Process(deltaTime)) {
					// A due timer whose handler name is no longer registered stays scheduled and
					// is checked again every frame. It fires if that name is added back.
					if(timerHandlers.ContainsKey(entry.Value.HandlerName)) {
						var handler = timerHandlers[entry.Value.HandlerName];
						// Removing the entry before the call lets the handler schedule the same
						// token again, for example to repeat a 5-second timer.
						timers.Remove(entry.Key);
						handler(entry.Key);
					}
				}
			}
		}

		private string GetTimerHandlerName(TimerHandler handler)
		{
			string handlerName = null;
		
			foreach(KeyValuePair<string, TimerHandler> entry in timerHandlers) {
				// Delegate equality compares target and method, so a fresh delegate for the same
				// method on the same object matches.
				if(entry.Value == handler) {
					handlerName = entry.Key;
					break;
				}
			}
			
			return handlerName;
		}

		private void UpdateWatches(float deltaTime)
		{
			// Watches are advanced after timers in each frame, so watches started by a timer
			// handler already count this frame's delta.
			foreach(KeyValuePair<string, Watch> entry in watches) {
				entry.Value.Process(deltaTime);
			}
		}

		private Dictionary<string, Timer> Timers {
			get {
				return timers;
			}
			set {
				timers = value;
			}
		}

		private Dictionary<string, Watch> Watches {
			get {
				return watches;
			}
			set {
				watches = value;
			}
		}
	}
}

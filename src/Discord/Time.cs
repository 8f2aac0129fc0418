/*
 * Keeps a server clock for the "time" component. It asks the server for the time, sets the clock
 * from each reply and asks again at once. Between replies it advances the clock by Unity's frame
 * delta. Until the first reply or an RPC error the clock is invalid, and ServerNow falls back to
 * the device's UTC time. Jumps between the running clock and a new reply are raised through
 * CorrectTime.
 */
using System;
using UnityDI;
using UnityEngine;

namespace Discord
{
	[InjectableObject(Scope = InjectableScope.Singleton)]
	[RPCComponent("time")]
	public class Time : IDependent
	{
		[Dependency]
		protected Core core;
		[Dependency]
		protected IRpcClient rpc;
		[Dependency]
		protected RpcSystem system;

		DateTime customServerTime;
		DateTime now;

		DateTime savedNow;

		public Time()
		{
		}

		public void OnInjected()
		{
			core.onReady += Ready;
			core.onUpdate += Update;
			
			core.WatchForReadiness(IsServerTimeValid);

			system.onRpcError += onRpcError;
			
			// An empty handler lets CorrectTime be raised without a null check.
			CorrectTime += delegate { };
			
			// DateTime.MinValue marks the clock as not yet valid; see IsServerTimeValid.
			now									= DateTime.MinValue;
			customServerTime 						= new DateTime(1970, 1, 1);
			
			GetServerTime();
		}
		
		public event CorrectTimeDelegate CorrectTime;
		public delegate void CorrectTimeDelegate(float dt);

		public DateTime ServerNow {
			get {
				if(IsServerTimeValid()) {
					return now;
				} else {
					return ClientNow;
				}
			}
		}

		public long Timestamp {
			get {
				if(IsServerTimeValid()) {
					return (long) now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
				} else {
					return (long) ClientNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
				}
			}
		}
		
		public long TimestampCustom {
			get {
				if(IsServerTimeValid()) {
					long customTimestamp = (long)customServerTime.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
					// The custom time keeps its start value, the epoch, until a reply arrives. A
					// clock made valid only by an RPC error therefore still yields -1.
					if(customTimestamp==0)
					{		
						return -1;	
					}
					return customTimestamp;
				} else {
					return -1;
				}
			}
		}

		public DateTime ClientNow {
			get {
				return DateTime.UtcNow;
			}
		}

		private void Ready()
		{
			CorrectTime((float)(now.Subtract(savedNow).TotalSeconds));
		}

		private void Update()
		{
			float dt = UnityEngine.Time.deltaTime;
			if(IsServerTimeValid()) {
				now = now.AddSeconds(dt);
			}
		}

		private int CurTime {
			get {
				return (int)(Timestamp);
			}
			set {
				savedNow = new DateTime(1970, 1, 1).AddSeconds(value);
			}
		}
		
		bool IsServerTimeValid()
		{
			return now != DateTime.MinValue;
		}
		
		void GetServerTime()
		{
			rpc.Send("time", "getServerTime", new GetServerTimeArguments() {
				setServerTime	= new Callback("time", "setServerTime")
			});
		}
		
		[RPCHandler("setServerTime")]
		void SetServerTime(SetServerTimeArguments arguments)
		{
			DateTime oldTime = now;
			DateTime newTime = new DateTime(1970, 1, 1).AddSeconds(arguments.serverTime);

			if(IsServerTimeValid()) {
				// For example, a running clock at 100 seconds and a reply of 103 raise CorrectTime
				// with 3.
				CorrectTime((float)(newTime.Subtract(oldTime).TotalSeconds));
			}

			now = newTime;
			customServerTime = newTime;
			
			// Requesting again from the reply handler keeps polling for as long as replies arrive.
			GetServerTime();
		}
		
		public void onRpcError(ErrorArguments error)
		{
			// Any error except SessionOutdated makes the clock valid from the device's UTC time,
			// as the server's is, so ServerNow keeps advancing.
			if(error.errorName != RPCError.SessionOutdated) {
				now = DateTime.UtcNow;
			}
			
			if(error.invocation != null && error.invocation.componentName == "time") {
				GetServerTime();
			}
		}
	}
}

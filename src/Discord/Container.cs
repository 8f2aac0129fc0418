/*
 * Mirrors a string key/value store with a named server component. On injection it asks the server
 * for the data, sending its local timestamp. Each Put updates the local map and sends that one
 * pair. When the server answers outdated, the whole local map is sent back.
 */
using System.Collections.Generic;
using UnityDI;

namespace Discord
{
	abstract public class Container : UnityDI.IDependent
	{
		private readonly string componentName;

		[Dependency]
		protected IRpcClient rpc;

		[Dependency]
		protected Time time;

		/// <summary>
		/// Local copy that PutAll sends in full; only Put adds to it.
		/// </summary>
		private Dictionary<string, string> data = new Dictionary<string, string>();

		protected Container(string componentName)
		{
			this.componentName = componentName;
		}

		public virtual void OnInjected()
		{
			GetAll();
		}

		public void Put(string key, string value)
		{
			// A repeated key replaces the stored value, and the new value is sent.
			data[key] = value;

			DataTable putInfo = new DataTable();
			putInfo.Add("key", key);
			putInfo.Add("value", value);
			putInfo.Add("timestamp", (int)time.Timestamp);
			rpc.Send(new Invocation(componentName, "put", putInfo));
		}

		private void GetAll()
		{
			rpc.Send(componentName, "get", new GetArguments
			{
				timestamp = (int)time.Timestamp,
				setAll = new Callback(componentName, "setAll"),
				outdated = new Callback(componentName, "outdated")
			});
		}

        private void PutAll()
		{
			DataTable putAllInfo = new DataTable();
			DataTable putAllData = new DataTable();
			putAllInfo.Add("data", putAllData);
			putAllInfo.Add("timestamp", (int)time.Timestamp);

			// An empty map still sends putAll, with an empty data table.
			foreach (var pair in data)
			{
				putAllData.Add(pair.Key, pair.Value);
			}

			rpc.Send(componentName, "putAll", putAllInfo);
		}

		[RPCHandler("outdated")]
		private void Outdated(DataTable data)
		{
			PutAll();
		}

		[RPCHandler("setAll")]
		private void SetAll(DataTable data)
		{
		}
	}
}

/*
 * Persistent key-value store whose values are compressed JSON strings. The values are kept in
 * memory and mirrored to storage.db under Unity's persistent data path. The file is read lazily on
 * the first Load, Save or Remove. Every change schedules a write on the core's coroutine runner,
 * and several changes in one frame share that single write.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using FullSerializer;
using UnityEngine;
using UnityDI;

namespace Discord
{
	[InjectableObject(Scope = InjectableScope.Singleton)]
	public class Storage
	{
		[Dependency]
		protected Core core;
		
		public Storage()
		{
		}
		
		private static string storagePath = Application.persistentDataPath;
		
		private Dictionary<string, string> cache;
		
		public T Load<T>(string key) where T : class, new()
		{
			if (cache == null) {
				ReadCache();
			}
			
			T result = null;
			if (cache.ContainsKey(key)) {
				fsSerializer serializer = new fsSerializer();

				fsData data = fsJsonParser.Parse(cache[key]);
				serializer.TryDeserialize(data, ref result).AssertSuccessWithoutWarnings();
			}
			return result;
		}

		public void Save<T>(string key, T data) where T : class, new()
		{
			if (cache == null) {
				ReadCache();
			}
			
			fsSerializer serializer = new fsSerializer();

			fsData serializedData;
			serializer.TrySerialize(data, out serializedData).AssertSuccessWithoutWarnings();
			cache[key] = fsJsonPrinter.CompressedJson(serializedData);
			
			WriteCache();
		}

		public void Remove(string key)
		{
			if (cache == null) {
				ReadCache();
			}
			
			if (cache.ContainsKey(key) && cache.Remove(key)) {
				WriteCache();
			}
		}

		public void ClearAll()
		{
			cache = new Dictionary<string, string>();
			WriteCache();
		}

		/// <summary>
		/// Deletes only the file; an instance's loaded map stays and is written back on its next
		/// change.
		/// </summary>
		public static void RemoveStorage()
		{
			File.Delete(storagePath + "/storage.db");
		}
		
		private void ReadCache()
		{
			cache = new Dictionary<string, string>();
			
			try {
				using (StreamReader storageFile = new StreamReader(storagePath + "/storage.db")) {
					// The file alternates key and value lines, and a repeated key throws from
					// Dictionary.Add. A trailing key with no value line gets a null value, since
					// ReadLine returns null at the end of the stream.
					while (!storageFile.EndOfStream) {
						var key = storageFile.ReadLine();
						var value = storageFile.ReadLine();
						cache.Add(key, value);
					}
				}
			} catch (FileNotFoundException) {
			}
		}
		
		Coroutine writeCacheCoroutine;
		
		private void WriteCache()
		{
			// While a write is pending, no second one starts; that write stores the map as it
			// stands at the end of the frame.
			if (writeCacheCoroutine == null) {
				writeCacheCoroutine = core.StartCoroutine(WriteCacheImpl());	
			}
		}
		
		private IEnumerator WriteCacheImpl()
		{
			yield return new WaitForEndOfFrame();
			
			using (StreamWriter storageFile = new StreamWriter(storagePath + "/storage.db")) {
				foreach (KeyValuePair<string, string> entry in cache) {
					storageFile.WriteLine(entry.Key);
					storageFile.WriteLine(entry.Value);
				}
			}
			
			// Cleared only after the file is written, so a change made later starts a new write.
			writeCacheCoroutine = null;
		}
	}
}

/*
 * Keeps objects as JSON files in Unity's temporary cache folder, one file per key, named by an MD5
 * hash of the key. Save serializes with FullSerializer and overwrites the key's file. Load reads
 * the file back and returns null when no file exists. Any serializer failure or warning throws.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using FullSerializer;
using UnityDI;
using UnityEngine;

namespace Discord
{
	[InjectableObject(Scope = InjectableScope.Singleton)]
	public class Cache
	{
		[Dependency]
		private Core core;
		
		private string storagePath = Application.temporaryCachePath;

		public Cache()
		{
		}

		/// <summary>
		/// Hashes the UTF-8 bytes of the key. Each of the 16 hash bytes becomes two lowercase hex
		/// digits, so every key maps to a 32-character name.
		/// </summary>
		public string GetFileName(string key)
		{
			var encoding = new UTF8Encoding();
			byte[] keyBytes = encoding.GetBytes(key);

			var md5 = new MD5CryptoServiceProvider();
			byte[] computedHash = md5.ComputeHash(keyBytes);

			string hash = string.Empty;
			for (int i = 0; i < computedHash.Length; i++) {
				hash += Convert.ToString (computedHash [i], 16).PadLeft(2, '0');
			}

			return hash.PadLeft(32, '0');
		}

		public T Load<T>(string key) where T : class, new()
		{
			T result = null;
			string serializedCache = ReadCacheFile(GetFileName(key));
			if (serializedCache != null) {
				fsSerializer serializer = new fsSerializer();

				fsData data = fsJsonParser.Parse(serializedCache);
				serializer.TryDeserialize(data, ref result).AssertSuccessWithoutWarnings();
			}
			return result;
		}

		public void Save<T>(string key, T data) where T : class, new()
		{
			fsSerializer serializer = new fsSerializer();

			fsData serializedCacheData;
			serializer.TrySerialize(data, out serializedCacheData).AssertSuccessWithoutWarnings();

			WriteCacheFile(GetFileName(key), fsJsonPrinter.CompressedJson(serializedCacheData));
		}

		private string ReadCacheFile(string fileName)
		{
			try {
				// Only a missing file counts as an empty entry; other read errors propagate to the
				// caller.
				using (StreamReader storageFile = new StreamReader(Path.Combine(storagePath, fileName))) {
					return storageFile.ReadToEnd();
				}
			} catch (FileNotFoundException) {
			}
			return null;
		}

		private void WriteCacheFile(string fileName, string value)
		{
			using (StreamWriter storageFile = new StreamWriter(Path.Combine(storagePath, fileName))) {
				storageFile.WriteLine(value);
			}
		}
	}
}

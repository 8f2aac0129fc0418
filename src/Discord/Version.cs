/*
 * Registers as the "version" component. On injection it reads the current version string from the
 * injected configuration's Version entry and resets savedVersion to empty. The nested Config holds
 * the release, build and current version strings.
 */
using System;
using UnityDI;

namespace Discord
{
	[InjectableObject(Scope = InjectableScope.Singleton)]
	[RPCComponent("version")]
	public class Version : UnityDI.IDependent
	{
		[UnityDI.Dependency]
		protected Discord.Config config;

		[DataSerializableField("savedVersion")]
		private string savedVersion;

		public Version()
		{
		}
		
		public void OnInjected()
		{
			savedVersion = string.Empty;
            _currentVersion = config.Version.CurrentVersion;
		}

        private string _currentVersion;
		/// <summary>
		/// Stays null until OnInjected has run.
		/// </summary>
		public string CurrentVersion {
			get {
				return _currentVersion;
			}
		}

		[RPCHandler("setServerVersion")]
		private void setServerVersion(SetServerVersionArguments arguments)
		{
			
		}

        [Serializable]
        public class Config
        {
            public string ReleaseVersion;
            public string BuildVersion;
            public string CurrentVersion;
        }
	}
}

/*
 * Payload for the version component's setServerVersion handler: a version string and an update
 * flag.
 */
namespace Discord
{
	class SetServerVersionArguments
	{
		public SetServerVersionArguments()
		{
		}

		public string serverVersion { get; set; }
		public bool needUpdate { get; set; }
	}
}

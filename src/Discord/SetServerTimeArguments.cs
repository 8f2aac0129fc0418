/*
 * Server reply carrying the time as whole seconds since the Unix epoch.
 */
namespace Discord
{
	class SetServerTimeArguments
	{
		public int serverTime;	
	}
}

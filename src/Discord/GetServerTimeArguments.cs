/*
 * Request payload naming the callback that receives the server's time reply.
 */
namespace Discord
{
	class GetServerTimeArguments
	{
		public GetServerTimeArguments ()
		{
		}
		
		public Callback setServerTime { get; set; }
	}
}

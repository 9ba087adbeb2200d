// Stand-in for the GameAnalytics SDK's GA entry point (GA.API.Design; nothing is sent anywhere).
public static class GA
{
	private static readonly GA_API api = new GA_API();

	public static GA_API API
	{
		get { return api; }
	}

	public class GA_API
	{
		public GA_Design Design = new GA_Design();
	}
}

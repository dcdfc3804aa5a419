// Stands in for the Flurry analytics SDK (FlurryAgent): accepts calls, records nothing.
public class FlurryAgent
{
	static readonly FlurryAgent instance = new FlurryAgent();
	public static FlurryAgent Instance { get { return instance; } }
	public void onStartSession(string apiKey) { }
	public void onPageView() { }
	public void onEndSession() { }
}

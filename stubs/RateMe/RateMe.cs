// Stands in for the "rate this app" prompt plug-in (RateMe): no store page to open, the prompt is never shown.
public static class RateMe
{
	public static void askToRate(string bundleId, string title, string message, string yes, string later, string no) { }
}

// Stands in for the PlayHaven reward SDK's reward record; no reward is ever given here.
namespace PlayHaven
{
	public class Reward { public string name; public int quantity; }
}

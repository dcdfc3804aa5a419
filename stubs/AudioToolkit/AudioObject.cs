// Stands in for the audio toolkit's AudioObject: a silent handle on one playing sound.
public class AudioObject
{
	public readonly string audioID, category;
	public AudioObject(string audioID, string category) { this.audioID = audioID; this.category = category; }
	public void FadeIn(float fadeInTime) { }
	public void Stop() { AudioController.Remove(this); }
	public void Stop(float fadeOutLength) { Stop(); }
}

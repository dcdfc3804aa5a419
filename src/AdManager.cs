/*
 * Downloads image ads for three uses (news feed, loading screen and a fixed set of adboards) and
 * caches them under the app's persistent data folder, so later runs reuse saved files instead of
 * downloading them again. Awake picks a platform-specific base address and default ads, then
 * starts one coroutine that fetches news feed ads, then loading screen ads, then adboards, each
 * finishing before the next begins. Each fetch reads a '|'-separated name list from the server,
 * reconciles it with the AdsSaved.txt record of the last run, downloads only new names and
 * rewrites the record. Callers draw random ads without repeats until a pool is used up, and get
 * the defaults while a pool is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class AdManager : MonoBehaviour
{
	#region Data structures
	/// <summary>
	/// Pairs an ad image with the link text that goes with it; both fields are fixed at
	/// construction.
	/// </summary>
	public class ClickableAd
	{
		public ClickableAd(Texture2D texture, string link)
		{ 
			m_link = link;
			m_texture = texture; 
		}
		public readonly string m_link;
		public readonly Texture2D m_texture;
	}
	#endregion
	
	#region Attributes
	/// <summary>
	/// Holds the most recently awakened component; the public getters read their pools through it
	/// rather than through this.
	/// </summary>
	static AdManager instance;
	
	public Texture2D m_defaultNewsFeedAdTexture;
	public Texture2D m_defaultLoadingAdTexture;
	
	private ClickableAd m_defaultNewsFeedAd;
	private ClickableAd m_defaultLoadingAd;
	
	/// <summary>
	/// Awake appends a platform folder to this to form m_basePlatformSpecificURL.
	/// </summary>
	string m_baseURL = "http://ads.example/Ads/MVP";
	/// <summary>
	/// Replaced in Awake before any request is made.
	/// </summary>
	string m_basePlatformSpecificURL = "Other";
	
	const string m_newsFeedAdsURL = "/NewsFeed";
	const string m_loadingScreenAdsURL = "/LoadingScreen";
	
	/// <summary>
	/// Each path is both a server folder and a cache subfolder; its last four characters, such as
	/// "Ads2", become the texture name that GetAdboardTexture looks up.
	/// </summary>
	readonly string[] m_adBoardURLs = {"/Adboards/Ads2",
									 "/Adboards/AdsH",
									 "/Adboards/AdsI",
							   		 "/Adboards/AdsJ"};
	#endregion
	
	#region Models
	List<Texture2D> m_adboardTextures = new List<Texture2D>();
	List<ClickableAd> m_newsFeedAds = new List<ClickableAd>();
	List<ClickableAd> m_loadingScreenAds = new List<ClickableAd>();
	
	/// <summary>
	/// Indices into m_newsFeedAds not yet handed out in the current cycle; filled alongside the
	/// list and refilled by GetUnusedAd when emptied.
	/// </summary>
	List<int> m_unusedNewsFeedAdsIdx = new List<int>();
	List<int> m_unusedLoadingScreenAds = new List<int>();
	#endregion
	
	#region Accessors
	public static AdManager Instance { get { return instance; } }
	#endregion
	
	#region Initialization
	void Awake()
	{
		instance = this;
		// The three branches differ only in the folder suffix appended to the base address.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			m_basePlatformSpecificURL = m_baseURL + "/iOS";
			m_defaultNewsFeedAd = new ClickableAd(m_defaultNewsFeedAdTexture, "http://promo.example/bpe");
			m_defaultLoadingAd = new ClickableAd(m_defaultLoadingAdTexture, "http://promo.example/bpe");
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			m_basePlatformSpecificURL = m_baseURL + "/Android";
			m_defaultNewsFeedAd = new ClickableAd(m_defaultNewsFeedAdTexture, "http://promo.example/bpe");
			m_defaultLoadingAd = new ClickableAd(m_defaultLoadingAdTexture, "http://promo.example/bpe");
		}
		else
		{
			m_basePlatformSpecificURL = m_baseURL + "/Other";
			m_defaultNewsFeedAd = new ClickableAd(m_defaultNewsFeedAdTexture, "http://promo.example/bpe");
			m_defaultLoadingAd = new ClickableAd(m_defaultLoadingAdTexture, "http://promo.example/bpe");
		}
			
		// Downloads run over later frames, so the getters return the default ads until the pools
		// fill.
		StartCoroutine(RetrieveAllAds());
	}
	#endregion
	
	#region Public methods
	public ClickableAd GetNewsFeedAd()
	{
		// GetUnusedAd removes the chosen index, so repeated calls walk through the pool without
		// repeats.
		return instance.GetUnusedAd(instance.m_newsFeedAds, instance.m_unusedNewsFeedAdsIdx, instance.m_defaultNewsFeedAd);
	}
	
	public ClickableAd GetLoadingScreenAd()
	{
		return instance.GetUnusedAd(instance.m_loadingScreenAds, instance.m_unusedLoadingScreenAds, instance.m_defaultLoadingAd);
	}
	
	/// <summary>
	/// Returns the first texture whose name matches, in the order cached and downloaded textures
	/// were added, or null if none has loaded yet.
	/// </summary>
	public Texture2D GetAdboardTexture(string name)
	{
		foreach (Texture2D t in instance.m_adboardTextures)
		{
			if (t.name == name)
			{
				return t;
			}
		}
		
		return null;
	}
	#endregion
	
	#region Private methods
	IEnumerator RetrieveAdboards() 
	{
		foreach (string adboardPath in m_adBoardURLs)
		{
			// The folder must exist before the image and the record are written into it.
			Directory.CreateDirectory(Application.persistentDataPath + "/Ads" + adboardPath);
			WWW adboardWWW = new WWW(m_basePlatformSpecificURL + adboardPath + "/getAds.php");
            yield return adboardWWW;
			
			// check for errors
            if (string.IsNullOrEmpty(adboardWWW.error))
			{
                // Keeps only plain ".png" file names, so a trailing '|' or any entry containing a
                // path never reaches a file or request path.
                List<string> ads = new List<string>(adboardWWW.text.Split('|'));
				for (int i = ads.Count - 1; i >= 0; --i)
				{
					if (!ads[i].EndsWith(".png") || !IsPlainFileName(ads[i]))
						ads.RemoveAt(i);
				}
				
				// Trace: server lists a.png and b.png and a.png is cached; the check loads a.png
				// and leaves ads as [b.png], so saved becomes [a.png], and after b.png downloads
				// it is [a.png, b.png].
				List<string> saved = new List<string>(ads);
				VerifyCurrentAdsAgainstCachedAds(Application.persistentDataPath + "/Ads" + adboardPath, ads, m_adboardTextures);
				saved.RemoveAll(x => ads.Contains(x));
				// Only the first remaining new name is fetched for each board.
				if (ads.Count > 0)
				{
					adboardWWW = new WWW(m_basePlatformSpecificURL + adboardPath + "/" + ads[0]);
            		yield return adboardWWW;
					
					if (string.IsNullOrEmpty(adboardWWW.error))
					{
                		Texture2D adboardTexture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
						  
						// assign the downloaded image to the main texture of the object
						adboardWWW.LoadImageIntoTexture(adboardTexture);
						
						// Names the texture after the board, not the file, so GetAdboardTexture
						// can find it by board.
						adboardTexture.name = adboardPath.Substring(adboardPath.Length-4);
						m_adboardTextures.Add(adboardTexture);
						
						// Re-encoded to PNG so the cached file can be read back with LoadImage on
						// a later run.
						File.WriteAllBytes(Application.persistentDataPath + "/Ads" + adboardPath + "/" + ads[0], adboardTexture.EncodeToPNG());
						saved.Add(ads[0]);
					}
				}
				
				// Each name is followed by '|', so the split on read yields a trailing empty entry
				// that the check skips.
				string record = string.Empty;
				foreach (string ad in saved)
				{
					record += ad + "|";
				}
				
				File.WriteAllText(Application.persistentDataPath + "/Ads" + adboardPath + "/AdsSaved.txt", record);
            }
		}
	}
	
	/// <summary>
	/// Loads cached adboard images that the server still lists into ads and removes them from
	/// adsToDownload; cached names no longer listed have their image deleted.
	/// </summary>
	void VerifyCurrentAdsAgainstCachedAds(string path, List<string> adsToDownload, List<Texture2D> ads)
	{
		if (File.Exists(path + "/AdsSaved.txt"))
		{
			string previouslyLoadedAds = File.ReadAllText(path + "/AdsSaved.txt");
			string[] previouslyNamedAds = previouslyLoadedAds.Split('|');
			foreach (string previouslyLoadedAd in previouslyNamedAds)
			{
				if (string.IsNullOrEmpty(previouslyLoadedAd))
					continue;
				
				if (!IsPlainFileName(previouslyLoadedAd))
					continue;
				if (!adsToDownload.Contains(previouslyLoadedAd))
					File.Delete(path + "/" + previouslyLoadedAd);
				else
				{
					adsToDownload.Remove(previouslyLoadedAd);
					byte[] imageBits = File.ReadAllBytes(path + "/" + previouslyLoadedAd);
					Texture2D newTexture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
					newTexture.LoadImage(imageBits);
					// As in RetrieveAdboards, the name is the last four characters of the cache
					// folder path.
					newTexture.name = path.Substring(path.Length-4);
					ads.Add(newTexture);
				}
			}
		}
	}
	
	/// <summary>
	/// Fills one ad pool: cached ads are added first, then every new listed ad is downloaded with
	/// its link; each added ad's index goes into unusedList.
	/// </summary>
	IEnumerator RetrieveAdsAtLink(string baseLocation, string adsPath, List<ClickableAd> list, List<int> unusedList) 
	{
		Directory.CreateDirectory(Application.persistentDataPath + "/Ads" + adsPath);
		WWW adsWWW = new WWW(baseLocation + adsPath + "/getAds.php");
        yield return adsWWW;
		
		// check for errors
        if (string.IsNullOrEmpty(adsWWW.error))
		{
            List<string> ads = new List<string>(adsWWW.text.Split('|'));
			for (int i = ads.Count-1; i >= 0; --i)
			{
				if (!ads[i].EndsWith(".png") || !IsPlainFileName(ads[i]))
					ads.RemoveAt(i);
			}
			
			// Cached ads enter the pool first, so they take the lowest indices.
			VerifyCurrentAdsAgainstCachedAds(Application.persistentDataPath + "/Ads" + adsPath, ads, list, unusedList);
			
			foreach (string adFileName in ads)
			{
                Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
				adsWWW = new WWW(m_basePlatformSpecificURL + adsPath + "/" + adFileName);
            	yield return adsWWW;
				
				if (string.IsNullOrEmpty(adsWWW.error))
				{
					adsWWW.LoadImageIntoTexture(texture);
					texture.name = adFileName;
					
					// Strips the four-character ".png" extension, so "promo.png" looks for
					// "promo.txt".
					string linkName = adFileName.Remove(adFileName.Length-4) + ".txt";
					adsWWW = new WWW(m_basePlatformSpecificURL + adsPath + "/" + linkName);
            		yield return adsWWW;
					
					string linkStr = string.Empty;
					if (string.IsNullOrEmpty(adsWWW.error))
					{
						linkStr = adsWWW.text;
					}
					else
					{
						// Used when the link file can't be fetched, so the ad still enters the
						// pool.
						linkStr = @"http://www.league.example";
					}
					
					list.Add(new ClickableAd(texture, linkStr));
					// Index of the ad just added, making it available to GetUnusedAd.
					unusedList.Add(list.Count-1);
					
                    // Image and link are saved side by side so the cache check can rebuild the ad
                    // without network access.
                    File.WriteAllBytes(Application.persistentDataPath + "/Ads" + adsPath + "/" + texture.name, texture.EncodeToPNG());
					File.WriteAllText(Application.persistentDataPath + "/Ads" + adsPath + "/" +  texture.name.Replace(".png", ".txt"), linkStr);
					
					var parameters = new Dictionary<string, string>();
				    parameters.Add(FlurryEvents.Ad_Served_PName, texture.name);
				    parameters.Add(FlurryEvents.Ad_Served_PAddress, linkStr);
					// An analytics event is logged only for downloaded ads, not for ones loaded
					// from the cache.
					FlurryEvents.LogEvent(FlurryEvents.Ad_Served, parameters, false);
				}
			}
			
			// The record lists every ad now in the pool, cached and new, which is what the next
			// run's check compares against.
			string record = string.Empty;
			foreach (ClickableAd ad in list)
			{
				record += ad.m_texture.name + "|";
			}
			
			File.WriteAllText(Application.persistentDataPath + "/Ads" + adsPath + "/AdsSaved.txt", record);
		}
	}
	
	/// <summary>
	/// Same reconciliation as the adboard version, but each image has a ".txt" link file beside it
	/// that is deleted or read along with it.
	/// </summary>
	void VerifyCurrentAdsAgainstCachedAds(string path, List<string> adsToDownload, List<ClickableAd> ads, List<int> unusedAds)
	{
		if (File.Exists(path + "/AdsSaved.txt"))
		{
			string previouslyLoadedAds = File.ReadAllText(path + "/AdsSaved.txt");
			string[] previouslyNamedAds = previouslyLoadedAds.Split('|');
			foreach (string previouslyLoadedAd in previouslyNamedAds)
			{
				if (string.IsNullOrEmpty(previouslyLoadedAd))
					continue;
				
				if (!IsPlainFileName(previouslyLoadedAd))
					continue;
				if (!adsToDownload.Contains(previouslyLoadedAd))
				{
					File.Delete(path + "/" + previouslyLoadedAd);
					File.Delete(path + "/" + previouslyLoadedAd.Replace(".png", ".txt"));
				}
				else
				{
					adsToDownload.Remove(previouslyLoadedAd);
					byte[] imageBits = File.ReadAllBytes(path + "/" + previouslyLoadedAd);
					Texture2D newTexture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
					newTexture.LoadImage(imageBits);
					newTexture.name = previouslyLoadedAd;
					
					// The link comes from the sidecar file written when the ad was downloaded.
					string linkStr = File.ReadAllText(path + "/" + previouslyLoadedAd.Replace(".png", ".txt"));
					
					ads.Add(new ClickableAd(newTexture, linkStr));
					unusedAds.Add(ads.Count-1);
				}
			}
		}
	}

	IEnumerator RetrieveAllAds()
	{
		yield return StartCoroutine(RetrieveAdsAtLink(m_basePlatformSpecificURL, m_newsFeedAdsURL, m_newsFeedAds, m_unusedNewsFeedAdsIdx));
		yield return StartCoroutine(RetrieveAdsAtLink(m_basePlatformSpecificURL, m_loadingScreenAdsURL, m_loadingScreenAds, m_unusedLoadingScreenAds));
		yield return StartCoroutine(RetrieveAdboards());
	}
	
	/// <summary>
	/// Trace with three ads and unused [0,1,2]: Range(0,3) may pick 1, so ad 1 is returned and
	/// unused becomes [0,2]; once the last index is taken the list is refilled with 0..2, so the
	/// next cycle can start with the ad just shown.
	/// </summary>
	ClickableAd GetUnusedAd(List<ClickableAd> adsList, List<int> unusedAdsList, ClickableAd defaultAd)
	{
		ClickableAd retVal = defaultAd;
		if (adsList.Count > 0)
		{
			// The integer overload of Random.Range excludes its upper bound, so unusedIndex is
			// always a valid position.
			int unusedIndex = UnityEngine.Random.Range(0, unusedAdsList.Count);
			int adIndex = unusedAdsList[unusedIndex];
			unusedAdsList.RemoveAt(unusedIndex);
			
			if (unusedAdsList.Count == 0)
			{
				for (int i = 0; i < adsList.Count; ++i)
				{
					unusedAdsList.Add(i);
				}
			}
			retVal = adsList[adIndex];
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Accepts only a bare file name with no separators, invalid characters or "."/".." segments,
	/// so server or record entries can't point outside the cache folder.
	/// </summary>
	static bool IsPlainFileName(string name)
	{
		return !string.IsNullOrEmpty(name)
			&& name != "." && name != ".."
			&& name.IndexOf('/') < 0 && name.IndexOf('\\') < 0
			&& name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0
			&& name == System.IO.Path.GetFileName(name);
	}
	#endregion
}

/*
 * Loads credits text from an XML asset into a CreditsData object held on this Unity component.
 * Start or Init parses the asset, reading the Legal and Title text under CYVERA/CreditsData. It
 * builds one CreditsDataCreditsGroup per group element, each holding its GroupName and every
 * DeveloperName value in document order.
 */
using System.Collections.Generic;

namespace ObjectPersistence
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;
	using UnityEngine;

	public class CreditsDB : MonoBehaviour
    {
		public TextAsset creditsXml;
		public CreditsData m_creditsData = null;
		
		private bool m_creditsLoaded = false;

		private void Start() 
		{
			LoadCreditsData();
		}

		public void Init() 
		{
			LoadCreditsData();
		}

		private void LoadCreditsData() 
		{
			// The flag is set before parsing, so whichever of Start or Init runs first does the
			// work and later calls return at once; if parsing throws, the flag stays true and
			// m_creditsData stays null.
			if(!m_creditsLoaded) 
			{
				m_creditsLoaded = true;
				var document = XDocument.Parse(creditsXml.text);

				string legal = document.Element("CYVERA").Element("CreditsData").Element("Legal").Value;
				string title = document.Element("CYVERA").Element("CreditsData").Element("Title").Value;

				var creditsGroups = document.Element("CYVERA")
				                   .Element("CreditsData")
				                   .Elements("CreditsDataCreditsGroup")
				                   .Select(creditsGroup => CreateCreditsGroup(creditsGroup))
				                   .ToList();

				m_creditsData 					= new CreditsData();
				m_creditsData.CreditsDataCreditsGroups = creditsGroups;
				m_creditsData.Legal 		    = legal;
				m_creditsData.Title 			= title;
			}
		}

		private CreditsDataCreditsGroup CreateCreditsGroup(XElement creditsGroup) 
		{
			return new CreditsDataCreditsGroup {
				GroupName = creditsGroup.Element("GroupName").Value,
				DeveloperNames = creditsGroup.Elements("DeveloperName").Select(
					developerName => developerName.Value                 
				).ToList<string>()
			};
		}
	}//end class
}//end namespace



public class CreditsData
{
	public List<CreditsDataCreditsGroup> CreditsDataCreditsGroups { get; set; }
	public string Legal { get; set; }
	public string Title { get; set; }
}


public class CreditsDataCreditsGroup
{
	public string GroupName { get; set; }
	public List<string> DeveloperNames { get; set; }
}

using UnityEngine;
using System.Xml.Linq;

public class TermsAndConditionsDB : MonoBehaviour
{
	public TextAsset termsXml;

	public TermsAndConditionsData m_termsData;
	
	private bool m_termsLoaded = false;
	
	private void Start()
	{
		LoadTermsData();
	}
	
	public void Init()
	{
		LoadTermsData();
	}
	
	private void LoadTermsData()
	{
		if( !m_termsLoaded )
		{
			// The flag is set before parsing, so if parsing throws, later calls do not retry.
			m_termsLoaded = true;
			
			// load DB
			var _xDoc = XDocument.Parse(termsXml.text, LoadOptions.None);
			XElement _parsedTermsData = _xDoc.Element("CYVERA").Element("TermsAndConditions");
	
			m_termsData = new TermsAndConditionsData();
			m_termsData.Text = _parsedTermsData.Element("Text").Value;
			m_termsData.Copyright = _parsedTermsData.Element("Copyright").Value;
		}		
	}
	
}

public class TermsAndConditionsData
{
	public string Text {get; set;}
	public string Copyright {get; set;}
	
}

/*
 * Keeps franchises in an in-memory list that is replaced whole when XML text, from a string or a
 * Unity text asset, is parsed. Saving builds a fresh template document, appends one Franchise
 * element per entry and hands it to the encryption helper. Query methods return new lists holding
 * the same franchise objects, so callers may change a list without changing the store.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System.Globalization;

namespace ObjectPersistence
{
    public class FranchiseStore : IFranchiseProvider
    {
		public FranchiseStore()
		{
			_franchises = new List<IFranchise>();
		}

		private List<IFranchise> _franchises;

		private static readonly string CYVERA_ROOT_XML = "CYVERA";

		/// <summary>
		/// Id goes in an attribute and the rest in child elements; League is always written, even
		/// when empty.
		/// </summary>
		private static XElement XmlSerializeFranchise(IFranchise franchise)
		{
			return new XElement("Franchise", 
                                new XAttribute("id", franchise.Id), 
                                new XElement("Name", franchise.Name), 
                                new XElement("Location", franchise.Location), 
                                new XElement("League", franchise.League), 
                                new XElement("Weight", franchise.Weight)
								);
		}

		/// <summary>
		/// Id, Name, Location and Weight must be present, or reading their Value throws; only a
		/// missing League is tolerated and becomes an empty string.
		/// </summary>
		private static IFranchise createFranchiseFromElement(XElement franchiseElement)
		{
			// Weight is written in invariant form, so it is read back with the invariant culture
			// whatever the current culture is.
			return new Franchise(Convert.ToInt32(franchiseElement.Attribute("id").Value), 
								 franchiseElement.Element("Name").Value, 
								 franchiseElement.Element("Location").Value,
								 (franchiseElement.Element("League") == null) ? String.Empty : franchiseElement.Element("League").Value,
								 Convert.ToSingle(franchiseElement.Element("Weight").Value, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// The root holds one empty Franchises element, which SaveToFile fills and LoadFromDocument
		/// reads back.
		/// </summary>
		private static XDocument getTemplateDocument()
		{
			return new XDocument(new XDeclaration("1.0", "utf-8", "yes"), 
									new XComment("Team storage"), 
									new XElement(CYVERA_ROOT_XML, 
										new XElement("Franchises")
									)
			);
		}

		public void LoadFromDocument(XDocument document)
		{
			// Only the first Franchises element is read; a missing CYVERA root or Franchises
			// element throws rather than leaving an empty list.
			_franchises = document.Element(CYVERA_ROOT_XML).Elements("Franchises").First().Elements("Franchise").Select(
				franchiseElement => createFranchiseFromElement(franchiseElement)).ToList<IFranchise>();
		}

		public void LoadFromString(string text)
		{
			LoadFromDocument(XDocument.Parse(text));
		}

		public void LoadFromTextAsset(UnityEngine.TextAsset asset)
		{
			LoadFromDocument(XDocument.Parse(asset.text));
		}

		public void SaveToFile(string pathToFile)
		{
			List<XElement> franchiseElements = _franchises.Select(franchise => XmlSerializeFranchise(franchise)).ToList<XElement>();
			XDocument saveDocument = getTemplateDocument();
			// Entries go into the template's only Franchises element, the first one that loading
			// reads.
			saveDocument.Element(CYVERA_ROOT_XML).Element("Franchises").Add(franchiseElements.ToArray());
			Encryption.EncryptAndSaveXDocument(saveDocument, pathToFile);
		}



		public List<IFranchise> GetFranchises()
		{
			// A new list each call, holding the same franchise references.
			return _franchises.Select(franchise => franchise).ToList<IFranchise>();
		}

        public IFranchise GetFranchiseById(int id)
        {
            // Returns null when no id matches, and the earliest entry if ids repeat.
            return _franchises.Where(franchise => franchise.Id == id).ToList<IFranchise>().FirstOrDefault();
        }

        public List<IFranchise> GetFranchisesByName(string name)
        {
            // Exact, case-sensitive string match; no match gives an empty list.
            return _franchises.Where(franchise => franchise.Name == name).ToList<IFranchise>();
        }


        public List<IFranchise> GetFranchisesByLocation(string location)
        {
			return _franchises.Where(franchise => franchise.Location == location).ToList<IFranchise>();
        }
    }
}

/*
 * Holds each team's list of colours read from XML and hands them out either as integer RGB values
 * or as Unity Color values. The file, TextAsset and string loaders all parse into an XDocument and
 * pass it to LoadFromDocument. That method builds the team-id dictionary that every getter reads,
 * so a load must run before any colour is requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace ObjectPersistence
{
    public struct RGB
    {
        public int R;
        public int G;
        public int B;

        public string ToDebugString()
        {
            return "r: " + R + ", g: " + G + ", b: " + B;
        }
    }

    public class TeamColourStore
    {
        /// <summary>
        /// Maps a team id to its colours in document order; the numeric value of a ColorComponent
        /// is the index into each array.
        /// </summary>
        private Dictionary<int, RGB[]> _rgb;

        public TeamColourStore() { }

        public RGB GetTeamRGB(ITeam team, ColorComponent component)
        {
            // Indexing throws KeyNotFoundException for an unknown team id, and
            // IndexOutOfRangeException when the component's value is past the colours listed for
            // that team.
            return _rgb[team.Id][Convert.ToInt32(component)];
        }

        public RGB GetTeamRGB(int teamId, ColorComponent component)
        {
            return _rgb[teamId][Convert.ToInt32(component)];
        }

        public Color GetUnityColor(ITeam team, ColorComponent component)
        {
            RGB rgb = GetTeamRGB(team, component);
            // Each channel is divided by 256, so a stored 128 becomes 0.5; this three-argument
            // Color constructor sets alpha to 1.
            return new Color( rgb.R / 256f, rgb.G / 256f, rgb.B / 256f);
        }

        public Color GetUnityColor(int teamId, ColorComponent component)
        {
            RGB rgb = GetTeamRGB(teamId, component);
            return new Color(rgb.R / 256f, rgb.G / 256f, rgb.B / 256f);
        }

        /// <summary>
        /// Load and map the colours of the teams from a given XML file
        /// </summary>
        public void LoadFromFile(string fileName)
        {
            XDocument doc = XDocument.Load(fileName);
            LoadFromDocument(doc);
        }

        public void LoadFromTextAsset(TextAsset asset)
        {
            XDocument doc = XDocument.Parse(asset.text);
            LoadFromDocument(doc);
        }

        public void LoadFromString(string text)
        {
            XDocument doc = XDocument.Parse(text);
            LoadFromDocument(doc);
        }

        /// <summary>
        /// Load and map the colours of the teams from a given document
        /// </summary>
        public void LoadFromDocument(XDocument doc)
        {
            // Expects a CYVERA root holding a TeamColours element, and each child of that element
            // is a team entry whose element name is not checked; a missing CYVERA or TeamColours
            // element makes this line throw.
            XElement[] RankingEntries = doc.Element("CYVERA").Element("TeamColours").Elements().ToArray();

            // A new dictionary replaces any earlier load, so colours from separate calls are never
            // merged.
            _rgb = new Dictionary<int, RGB[]>(RankingEntries.Length);

            foreach (XElement colourEntry in RankingEntries)
            {
                XElement[] comps = colourEntry.Elements().ToArray();
                // The id attribute must parse as an integer, and Add below throws if two entries
                // share an id.
                int teamId = System.Convert.ToInt32(colourEntry.Attribute("id").Value);
                // Each child element is one colour with integer r, g and b attributes, kept at the
                // position it has in the document.
                RGB[] rgbs = new RGB[comps.Length];
                for (int i = 0; i < comps.Length; i++)
                {
                    rgbs[i].R = System.Convert.ToInt32(comps[i].Attribute("r").Value);
                    rgbs[i].G = System.Convert.ToInt32(comps[i].Attribute("g").Value);
                    rgbs[i].B = System.Convert.ToInt32(comps[i].Attribute("b").Value);
                }
                _rgb.Add(teamId, rgbs);
            }
        }
    }
}

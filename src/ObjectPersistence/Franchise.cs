/*
 * Holds a franchise's id, name, location, league and weight, plus one team slot per Tier value.
 * The slots start empty and are read through Teams, which hands out the array itself so callers
 * can fill it, or through MainTeam.
 */
using UnityEngine;
using System;

namespace ObjectPersistence {
	public class Franchise : IFranchise {
		private string _name;
		private string _location;
		private ITeam[] _teams;
		private string _league;
		private int _id = -1;
		private float _weight = -1f;

		public Franchise(int id, string name, string location, string league, float weight) {
			this._id = id;
			this._name = name;
			this._location = location;
			this._league = league;
			
			// The length equals the number of Tier members, and MainTeam indexes by the integer
			// value of Tier.CYVERA, so that value must be below the member count.
			this._teams = new ITeam[Convert.ToInt32(Enum.GetValues(typeof(Tier)).Length)];
			this._weight = weight;
		}
		
		/// <summary>
		/// Passes -1 as the id, the same value the field starts with.
		/// </summary>
		public Franchise(string name, string location, string league, float weight) : this(-1, name, location, league, weight) {
		}
		
		public int Id {
			get { return this._id; }
			set { this._id = value; }
		}
		
		public string Name {
			get { return this._name; }
			set { this._name = value; }
		}
		
		public string Location {
			get { return this._location; }
			set { this._location = value; }
		}
		
		public string League {
			get { return this._league; }
			set { this._league = value; }
		}
		
		public ITeam[] Teams {
			get { return this._teams; }
		}
		
		public ITeam MainTeam {
			// Null until a team has been placed in the CYVERA slot.
			get { return this._teams[Convert.ToInt32(Tier.CYVERA)]; }
		}

		public float Weight {
			get { return this._weight; }
			set { this._weight = value; }
		}
	}
}

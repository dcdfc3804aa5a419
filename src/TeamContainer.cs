/*
 * One selectable team entry in a list. It shows the team name and icon, swaps its backing and
 * check icon on selection, and raises an event carrying its ITeam when clicked.
 */
using System;
using UnityEngine;
using ObjectPersistence;

	public class TeamContainer : MonoBehaviour 
	{
		[SerializeField] private UILabel teamNameLabel;
		[SerializeField] private UISprite teamIconSprite;

		[SerializeField] private UISprite activatedIcon;
		[SerializeField] private bool isSelected = false;

		[SerializeField] private UISlicedSprite normalBacking;
		[SerializeField] private UISlicedSprite SelectedBacking;

		public ITeam Team { get; set; }

		public event EventHandler<TeamContainerEventArgs> TeamContainerClickedEventHandler;

		public string TeamIconName
		{
			get
			{
				return teamIconSprite.spriteName;
			}
			set
			{
				teamIconSprite.spriteName = value;
			}
		}

		public string FullTeamName
		{
			get
			{
				return teamNameLabel.text;
			}
			set
			{
				teamNameLabel.text = value;
			}
		}

		/// <summary>
		/// The setter shows the check icon and exactly one of the two backings; the serialized
		/// isSelected does not reach the visuals until this setter runs.
		/// </summary>
		public bool Selected
		{
			get
			{
				return isSelected;
			}

			set
			{
				isSelected = value;
				  NGUITools.SetActiveSelf(activatedIcon.gameObject, isSelected);
				NGUITools.SetActiveSelf(normalBacking.gameObject, isSelected ? false: true);
				NGUITools.SetActiveSelf(SelectedBacking.gameObject, isSelected ? true : false);
				
			}
		}

		/// <summary>
		/// NGUI sends OnClick by message. The event args carry whatever Team holds at that moment,
		/// which is null if Team was never set.
		/// </summary>
		private void OnClick()
		{
			if(TeamContainerClickedEventHandler != null)
			{
				TeamContainerClickedEventHandler(this, new TeamContainerEventArgs(this.Team));
			}
		}
	}

	public class TeamContainerEventArgs : EventArgs
	{
		public TeamContainerEventArgs(ObjectPersistence.ITeam team)
		{
			this.Team = team;
		}

		public ObjectPersistence.ITeam Team { get; private set; }
	}

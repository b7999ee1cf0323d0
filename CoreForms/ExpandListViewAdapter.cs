using System.Collections.Generic;
using Android.Widget;
using Java.Lang;

using Android.Content;
using Android.Views;
using GUILayer;

namespace CoreForms
{
	public class ExpandListViewAdapter : BaseExpandableListAdapter
	{
		private Context context;

		/// <summary>
		/// List aller Gruppennamen z.B. Kurzanleitung, Tipps
		/// </summary>
		private List<string> listGroup;

		/// <summary>
		/// Liste Gruppenname: Kürzel für Items
		/// </summary>
		private Dictionary<string, List<GroupItem>> lstChild;

		/// <summary>
		/// Constructor für den Adapter
		/// </summary>
		/// <param name="context"></param>
		/// <param name="listGroup">Gruppe des Menüs</param>
		/// <param name="lstChild">ChildElemente der Gruppe</param>
		public ExpandListViewAdapter (Context context, List<string> listGroup, Dictionary<string, List<GroupItem>> lstChild)
		{
			this.context = context;
			this.listGroup = listGroup;
			this.lstChild = lstChild;
		}

		/// <summary>
		/// Returline Anzahl der Gruppen
		/// </summary>
		/// <value>The group count.</value>
		public override int GroupCount
		{
			get 
			{
				return listGroup.Count;
			}
		}

		/// <summary>
		/// Hat stabil IDs
		/// </summary>
		/// <value><c>true</c> if this instance has stable identifiers; otherwise, <c>false</c>.</value>
		public override bool HasStableIds
		{
			get 
			{
				// Ids are plain positions, so they are not stable across changes.
				return false;
			}
		}

		/// <summary>
		/// Return eines Child-Items
		/// </summary>
		/// <returns>The child.</returns>
		/// <param name="groupPosition">Gruppendposition.</param>
		/// <param name="childPosition">Child Postion.</param>
		public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
		{
			List<GroupItem> IteamChild = new List<GroupItem>();
			// TryGetValue sets IteamChild to null when the group has no entry, so a group name
			// with no key in lstChild throws on the next line.
			lstChild.TryGetValue(listGroup[groupPosition], out IteamChild);
			// Only the label key is returned; GetChildView turns it into display text.
			return IteamChild[childPosition].psLabel;
		}

		/// <summary>
		/// Returns the child identifier.
		/// </summary>
		/// <returns>The child identifier.</returns>
		/// <param name="groupPosition">Gruppenposition.</param>
		/// <param name="childPosition">Childpostion.</param>
		public override long GetChildId(int groupPosition, int childPosition)
		{
			return childPosition;
		}

		/// <summary>
		/// Returns the children count.
		/// </summary>
		/// <returns>The children count.</returns>
		/// <param name="groupPosition">Gruppenposition.</param>
		public override int GetChildrenCount(int groupPosition)
		{
			List<GroupItem> IteamChild = new List<GroupItem>();
			// A group missing from lstChild leaves IteamChild null and Count throws.
			lstChild.TryGetValue(listGroup[groupPosition], out IteamChild);

			return IteamChild.Count;
		}

		/// <summary>
		/// Gets the child view.
		/// </summary>
		/// <returns>The child view.</returns>
		/// <param name="groupPosition">Group position.</param>
		/// <param name="childPosition">Child position.</param>
		/// <param name="isLastChild">If set to <c>true</c> is last child.</param>
		/// <param name="convertView">Convert view.</param>
		/// <param name="parent">Parent.</param>
		public override Android.Views.View GetChildView(int groupPosition, int childPosition, bool isLastChild, Android.Views.View convertView, ViewGroup parent)
		{
			if (convertView == null)
			{
				// Inflates only when no recycled view is given; otherwise the old view is reused.
				LayoutInflater inflater = (LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService);
				convertView = inflater.Inflate(PIResources.GetLayoutResource("item_tut"), null);
			}

			TextView item = convertView.FindViewById<TextView>(PIResourceExternal.GetId("item"));

			string childText = (string)GetChild(groupPosition, childPosition);

			// The label is a string-resource key, not the text shown.
			item.Text = GetRes(childText);

			return convertView;
		}

		/// <summary>
		/// Gets the group.
		/// </summary>
		/// <returns>The group.</returns>
		/// <param name="groupPosition">Group position.</param>
		public override Java.Lang.Object GetGroup(int groupPosition) 
		{
			return listGroup[groupPosition];
		}

		/// <summary>
		/// Gets the group identifier.
		/// </summary>
		/// <returns>The group identifier.</returns>
		/// <param name="groupPosition">Group position.</param>
		public override long GetGroupId(int groupPosition) 
		{
			return groupPosition;
		}

		/// <summary>
		/// Gets the group view.
		/// </summary>
		/// <returns>The group view.</returns>
		/// <param name="groupPosition">Group position.</param>
		/// <param name="isExpanded">If set to <c>true</c> is expanded.</param>
		/// <param name="convertView">Convert view.</param>
		/// <param name="parent">Parent.</param>
		public override Android.Views.View GetGroupView(int groupPosition, bool isExpanded, Android.Views.View convertView, ViewGroup parent) 
		{
			if (convertView == null)
			{
				LayoutInflater inflater = (LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService);
				convertView = inflater.Inflate(PIResources.GetLayoutResource("group_tut_item"), null);
			}

			string GroupName= (string)GetGroup(groupPosition);
			TextView item = convertView.FindViewById<TextView>(PIResourceExternal.GetId("group"));


			// Group names are resource keys as well, resolved on every bind.
			item.Text = GetRes(GroupName);

			return convertView;
		}

		/// <summary>
		/// Determines whether this instance is child selectable the specified groupPosition childPosition.
		/// </summary>
		/// <returns><c>true</c> if this instance is child selectable the specified groupPosition childPosition; otherwise, <c>false</c>.</returns>
		/// <param name="groupPosition">Group position.</param>
		/// <param name="childPosition">Child position.</param>
		public override bool IsChildSelectable(int groupPosition, int childPosition) 
		{
            return true;
		}

		public string GetRes(string res)
		{
			PIResourceStrings tRes = new PIResourceStrings();
			return tRes.GetStringResource(res);
		}
	}
}

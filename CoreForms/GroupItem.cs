namespace CoreForms
{
        /// <summary>
        /// Standard Gruppenobjekt für ExpandableListView
        /// </summary>
        public class GroupItem
        {
            /// <summary>
            /// Resource key that ExpandListViewAdapter resolves for display.
            /// </summary>
            public string psLabel { get; set; }
            public string psUrl { get; set; }

        }
}

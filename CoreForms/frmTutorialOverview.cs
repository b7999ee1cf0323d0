/*
 * Shows the help menu as an expandable list whose groups are menu titles and whose children are
 * submenu entries, each leading to a tutorial video. InitForm reads colors from the current
 * driver, wires the child click and the back button, and then calls FillData. FillData reads the
 * help XML stored on the device and fills the group list and the title-to-items map. A child click
 * looks up the group title by position and opens frmTutorial with the chosen entry's URL.
 * pbIsDefaultHelp decides which of the device's two help documents is read, so it has to be set
 * before InitForm runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using GUILayer;
using Android.Content.PM;
using DatabaseLib;
using ThreadInterface;
using Android;
using Android.Content.Res;
using Android.Media;
using Android.Graphics;
using static Android.Media.MediaPlayer;
using Fennenix.Mobil.BaseLib;
using System.Xml;
using AndroidX.RecyclerView.Widget;
using System.Threading;

namespace CoreForms
{
    public class frmTutorialOverview : PIForm
    {
        private ExpandListViewAdapter mAdapter;
        private ExpandableListView expandableListView;

        List<string> group = new List<string>();
        /// <summary>
        /// Maps each group title to its submenu entries. The keys match the entries of group, so a
        /// group position can be used to find them.
        /// </summary>
        private Dictionary<String, List<GroupItem>> dicMyMap = new Dictionary<String, List<GroupItem>>();

        private PIButton btnGoBack;
        private PILabel lblTitle;

        /// <summary>
        /// Holds the most recently initialized instance.
        /// </summary>
        public static frmTutorialOverview pInstance { get; set; }

        string pItemColor = "";
        string pTextColor = "";

        public bool pbIsDefaultHelp { get; set; }

        public override void InitForm()
        {
            pInstance = this;
            // Get own text and background color if present
            if (CDriver.GetCurrentDriver() != null)
            {
                // Three customer settings take their colors from pOU's app color record; all
                // others take them from pOU's own color fields. Without a current driver, both
                // colors stay empty.
                if (Application.peCustomerSetting == Application.ECustomerSetting.QUAVEVIO
                    || Application.peCustomerSetting == Application.ECustomerSetting.TEST2
                    || Application.peCustomerSetting == Application.ECustomerSetting.JALVARO)
                {
                    var appColor = CDriver.GetCurrentDriver().pOU.GetAppColor;
                    if (appColor != null)
                    {
                        pItemColor = appColor.psPopupBackgroundColor;
                        pTextColor = appColor.psButtonTextColor;
                    }
                }
                else
                {
                    pItemColor = CDriver.GetCurrentDriver().pOU.psColor;
                    pTextColor = CDriver.GetCurrentDriver().pOU.psTextColor;
                }
            }
            expandableListView = ((Activity)GetMForm()).FindViewById<ExpandableListView>(PIResourceExternal.GetId("expList"));

            expandableListView.SetOnChildClickListener(new ChildClick((groupPos, childPos) =>
            {
                List<GroupItem> xlGroup = null;
                // A group title that is missing from the map makes the click do nothing. childPos
                // indexes that group's item list, which follows the XML's submenu order.
                if (dicMyMap.TryGetValue(group[groupPos], out xlGroup))
                {
                    var selectedItem = xlGroup[childPos];
                    frmTutorial form = (frmTutorial)CreateForm(typeof(frmTutorial));
                    form.psUrl = selectedItem.psUrl;
                    // psUrl is set before Show so the tutorial's FormShown handler can build the
                    // video link.
                    form.Show(false);
                }

            }));

            btnGoBack = GetControl<PIButton>("btnGoBack");
            btnGoBack.Click += BtnGoBack_Click;

            lblTitle = GetControl<PILabel>("lblTitle");
            lblTitle.pText = GetRes("HelpTitle");

            // FillData must run before the adapter is set, because it creates the adapter from the
            // parsed groups and map.
            FillData(out mAdapter);
            expandableListView.SetAdapter (mAdapter);
        }

        private void BtnGoBack_Click(object sender, EventArgs e)
        {
            Close(true);
        }

        private void FillData(out ExpandListViewAdapter mAdapter)
        {
            // The device record is read while holding the database lock, which is released when
            // the using block ends.
            using (CSQL.LockDb())
            {

                CDevice device = CDevice.GetDevice();
                // An empty or missing XML string leaves the menu empty, so the list shows no
                // groups.
                if (pbIsDefaultHelp)
                {
                    if (!String.IsNullOrEmpty(device.psHelpDefaultXml))
                    {
                        XmlDocument xmlDocument = new XmlDocument();
                        // A null resolver keeps the parser from fetching external DTDs or entities
                        // referenced by the stored XML.
                        xmlDocument.XmlResolver = null;
                        xmlDocument.LoadXml(device.psHelpDefaultXml);
                        CreateHelpMenu(xmlDocument);
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(device.psHelpXml))
                    {
                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.XmlResolver = null;
                        xmlDocument.LoadXml(device.psHelpXml);
                        CreateHelpMenu(xmlDocument);
                    }
                }
               

            }

            mAdapter = new ExpandListViewAdapter(GetMForm(), group, dicMyMap);
        }

        private void CreateHelpMenu(XmlDocument doc)
        {
            Dictionary<String, List<GroupItem>> tmpMap = new Dictionary<String, List<GroupItem>>();
            // Expects the shape <help><menu title=...><submenu title=... url=.../></menu></help>.
            // A missing title or url attribute throws NullReferenceException, and two menus with
            // the same title make Dictionary.Add throw.
            var menu = doc.SelectNodes("/help/menu");
            List < string > titles = new List<string>();
            foreach (XmlNode node in menu)
            {
                string title = node.Attributes["title"].InnerText;
                titles.Add(title);
                List<GroupItem> items = new List<GroupItem>();
                foreach (XmlNode subMenu in node.SelectNodes("submenu"))
                {
                    GroupItem groupItem = new GroupItem();
                    groupItem.psLabel = subMenu.Attributes["title"].InnerText;
                    groupItem.psUrl = subMenu.Attributes["url"].InnerText;
                    items.Add(groupItem);
                }
                // group is replaced only when at least one menu exists. With menu A (two submenus)
                // and menu B (one), group becomes [A, B] and the map holds A with two items and B
                // with one.
                group = titles;
                tmpMap.Add(title, items);
            }
            dicMyMap = tmpMap;
        }

        public override int FormTag
        {
            get
            {
                return 1234444;
            }
        }

        public override List<Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }

        public override List<IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId) { }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
        }

        /// <summary>
        /// Adapts a C# callback to the Java child-click listener interface.
        /// </summary>
        private class ChildClick : Java.Lang.Object, ExpandableListView.IOnChildClickListener
        {
            public Action<int, int> pChildClick { get; set; }
            public ChildClick(Action<int, int> childClick)
            {
                pChildClick = childClick;
            }
            /// <summary>
            /// Returns true so the list treats the click as handled.
            /// </summary>
            public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
            {
                pChildClick(groupPosition, childPosition);
                return true;
            }
        }
    }
}

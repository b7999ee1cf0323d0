/*
 * Pairs tab buttons with page containers and shows one page at a time. The constructor reads its
 * child containers, gives each button an orientation and a localization key, wraps each button and
 * page in a PITabPage and activates the first. A button click goes through pTabButton_Click to
 * SetActivePage, which sets every page's button background and visibility and records the active
 * index, then raises ActivePageChanged.
 */
using Android.Widget;
using Android.Views;
using System.Collections.Generic;
using System.Linq;

namespace GUILayer
{
    public class PITabControl : PIContainer
    {
        #region Konstruktor & OnActivePageChanged

        /// <summary>
        /// Raised after every tab button click, even when no page matches the sender; setting
        /// pi4ActivePage does not raise it.
        /// </summary>
        public event System.EventHandler ActivePageChanged;

        /*!
        \details
            A PITabControl has one or two children.

            A tab control that has a tab bar and multiple contents:
            - Two children, both containers.
            - The first child holds the tab buttons (PIButton instances).
            - The first button is oriented "Left", the last one "Right", all others "Normal".
            - Each button must have a matching page in the second child.
              The pages are shown or hidden automatically when a tab button is clicked.

            A tab control with no tab bar:
            - One child, a container that holds the pages.
        */
        internal PITabControl(PIForm parent, Android.Views.View view)
          : base(parent, view)
        {
            PIControl[] ArrayControls = pControls.ToArray();
            #region Prüfung auf korrekte Elementestruktur
            if ((ArrayControls.Length != 2) && (ArrayControls.Length != 1))
            {
                throw new Exceptions.CGUIException("A tab control must have one or two children");
            }

            PIControl[] xlButtons;
            PIControl[] xlPages;
            bool bHasSwitchingButtons = false;
            if (ArrayControls.Length == 2)
            {
                // Both children are cast as containers: the first supplies the buttons and the
                // second the pages.
                var TabContainer = ArrayControls[0] as PIContainer;
                var PageContainer = ArrayControls[1] as PIContainer;
                
                xlButtons = TabContainer.pControls.ToArray();
                xlPages = PageContainer.pControls.ToArray();
                bHasSwitchingButtons = true;
            }
            else
            {
                xlPages = (ArrayControls[0] as PIContainer).pControls.ToArray();
                xlButtons = new PIControl[0];
                bHasSwitchingButtons = false;
            }

            // The count check is skipped when either side is empty. For example, 3 buttons with 0
            // pages pass, while 3 buttons with 2 pages throw.
            if ((xlButtons.Length != xlPages.Length) && (xlPages.Length != 0) && (xlButtons.Length != 0))
            {
                throw new Exceptions.CGUIException("Button count does not match page count");
            }
            #endregion

            m_xlPages = new List<PITabPage>();
            // Looping over the larger count gives each entry of the non-empty side its own
            // PITabPage, with null for the missing button or page.
            for (int i = 0; i < System.Math.Max(xlButtons.Length, xlPages.Length); ++i)
            {
                // Ausrichtung für die evtl vorhandenen Reiter-Button-Oriantierungen richten
                if ((bHasSwitchingButtons == true) && (i < xlButtons.Length))
                {
                    // gibt es ueberhaupt Buttons?
                    if (i == 0)
                    {
                        // Erster Button im Button-Array: OK!
                        ((PIButton)xlButtons[0]).pButtonOrientation = PIButton.ETabButtonOrientation.Left;
                    }
                    else if (i == xlButtons.Length - 1)
                    {
                        // letzter Button im Button-Array wird als "Right" geroutet
                        ((PIButton)xlButtons[i]).pButtonOrientation = PIButton.ETabButtonOrientation.Right;
                    }
                    else
                    {
                        // ein beliebiger - also ein normaler Button im Bereich Links-Rechts
                        ((PIButton)xlButtons[i]).pButtonOrientation = PIButton.ETabButtonOrientation.Normal;
                    }
                }
                // Past the end of the button array Button is null, which PITabPage and
                // SetPageActive both allow.
                PIButton Button = (i < xlButtons.Length) ? xlButtons[i] as PIButton : null;

                // The key comes from the button's tag, so a button tagged Details gets
                // TabButton_Details.
                if (xlButtons.Length != 0)
                {
                    // Button Title aus Form.xml lokalisieren
                    Button.pLocalizeText = "TabButton_" + Button.pTabButtonTag;
                }
                var Page = new PITabPage((i < xlPages.Length) ? xlPages[i] as PIContainer : null, Button);
                // Only the first page starts active; the others start hidden with the inactive
                // button background.
                Page.SetPageActive(i == 0);
                m_xlPages.Add(Page);

                if (Button != null)
                {
                    // All buttons share one click handler, which finds its page by comparing the
                    // sender.
                    Page.pTabButton.Click += pTabButton_Click;
                }
            }
        }
        private void pTabButton_Click(object sender, System.EventArgs e)
        {
            // Each button belongs to a single page, so SingleOrDefault finds at most one match.
            PITabPage page = (from p in m_xlPages where p.pTabButton == sender select p).SingleOrDefault<PITabPage>();
            if (page != null)
            {
                // neue Seite aktivieren
                SetActivePage(page);
            }
            if (ActivePageChanged != null)
            {
                ActivePageChanged(this, new System.EventArgs());
            }
        }
        #endregion

        #region Pages
        /// <summary>
        /// The setter ignores indexes at or beyond the page count, and the getter returns the index
        /// SetActivePage stored last.
        /// </summary>
        public int pi4ActivePage
        {
            get
            {
                return m_i4ActivePage;
            }
            set
            {
                if (value < m_xlPages.Count)
                {
                    SetActivePage(m_xlPages[value]);
                }
            }
        }
        /// <summary>
        /// Switches every page in one pass and records the index of the active one. For each
        /// inactive page, the control's own view is also redrawn and toggled Gone and then Visible.
        /// </summary>
        private void SetActivePage(PITabPage ActivePage)
        {
            // Seite aktivieren, alle anderen deaktivieren
            foreach (var Page in m_xlPages)
            {
                Page.SetPageActive(Page == ActivePage);

                if (Page == ActivePage)
                {
                    // Aktiven Pagin merken
                    m_i4ActivePage = m_xlPages.IndexOf(Page);
                }
                else
                {
                    pView.DestroyDrawingCache();
                    pView.Invalidate();
                    pView.PostInvalidate();
                    pView.RefreshDrawableState();
                    // RefreshView
                    pView.Visibility = ViewStates.Gone;
                    pView.Visibility = ViewStates.Visible;
                }
            }

        }
        #endregion

        #region Members
        /// <summary>
        /// One entry per button and page pair, in child order; SetActivePage and pi4ActivePage
        /// index into it.
        /// </summary>
        private List<PITabPage> m_xlPages;
        private int m_i4ActivePage = 0;
        #endregion

        #region Assisting Classes
        public class PITabPage
        {
            public PIControl pTabContents
            {
                get;
                private set;
            }

            public PIButton pTabButton
            {
                get;
                private set;
            }

            internal PITabPage(PIControl Contents, PIButton Button)
            {
                pTabButton = Button;
                pTabContents = Contents;
            }

            /// <summary>
            /// A Right button gets its own active and inactive backgrounds, while Left and Normal
            /// buttons share the other pair. A page without contents only changes its button.
            /// </summary>
            internal void SetPageActive(bool bActive)
            {
                if (pTabButton != null)
                {
                    if (bActive)
                    {
                        if (pTabButton.pButtonOrientation == PIButton.ETabButtonOrientation.Right)
                        {
                            pTabButton.SetNormalButtonBackgroundResource(PIResourceExternal.GetIdForResource("button_tab_white"));
                        }
                        else
                        {
                            pTabButton.SetNormalButtonBackgroundResource(PIResourceExternal.GetIdForResource("button_tab_white_right"));
                        }
                    }
                    else
                    {

                        if (pTabButton.pButtonOrientation == PIButton.ETabButtonOrientation.Right)
                        {
                            pTabButton.SetNormalButtonBackgroundResource(PIResourceExternal.GetIdForResource("button_grey"));
                        }
                        else
                        {
                            pTabButton.SetNormalButtonBackgroundResource(PIResourceExternal.GetIdForResource("button_grey_right"));
                        }
                    }
                }
                if (pTabContents != null)
                {
                    pTabContents.pbVisible = bActive;
                }
            }
        }
        #endregion
    }
}

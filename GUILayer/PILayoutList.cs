/*
 * Builds an editable list of package rows inside a LinearLayout and keeps each row's values in a
 * matching DataItem. InitLayout picks the row layout and creates the list, so it must run before
 * Clear or Add. Add appends a DataItem, inflates one row for it, fills the row's labels, text
 * boxes and status combo box, and attaches handlers that write edits back into that item.
 */
using System.Collections.Generic;
using System;
using Android.Views;
using System.Linq;
using System.Drawing;

namespace GUILayer
{
    public class PILayoutList : PIControl
    {
        #region Variablen

        /// <summary>
        /// Layout resource id of one row, resolved by name in InitLayout.
        /// </summary>
        private int m_pi4ResourceId;
        #endregion

        #region Properties

        public List<DataItem> dataItems;
        private Android.Widget.LinearLayout pLinearLayoutView => pView as Android.Widget.LinearLayout;

        #endregion

        #region Constructor

        /// <summary>
        /// Instances are not created with new outside this class; Add obtains a wrapper for each
        /// inflated row through PIControl.FromView.
        /// </summary>
        private PILayoutList(PIForm parent, View btn) : base(parent, btn)
        {

        }
        #endregion

        #region public Methods

        public void InitLayout(string resource)
        {
            m_pi4ResourceId = PIResources.GetLayoutResource(resource);
            dataItems = new List<DataItem>();
        }

        public void Clear()
        {
            // Emptying both the list and the views keeps row indexes in step, so the next Add gets
            // tag 0 again.
            dataItems.Clear();
            pLinearLayoutView.RemoveAllViews();
        }

        public void Add(DataItem newItem)
        {
            dataItems.Add(newItem);

            // The layout is passed as parent only for layout parameters (attachToRoot false); the
            // row is added at the end of Add, once fully set up. The inflater comes from
            // ELActivity.pLastCreatedForm, not from pForm.
            var layoutResourcesPackageItem = ((Android.App.Activity)ELActivity.pLastCreatedForm).LayoutInflater.Inflate(m_pi4ResourceId, pLinearLayoutView, false);
            var layoutResourcesPackageItemView = PIControl.FromView<PILayoutList>(pForm, layoutResourcesPackageItem);

            layoutResourcesPackageItemView.GetControl<PILabel>("lblHeaderType").pLocalizeText = "Package_Typ";
            layoutResourcesPackageItemView.GetControl<PILabel>("lblHeaderNumber").pLocalizeText = "Package_NumberLabel";
            layoutResourcesPackageItemView.GetControl<PILabel>("lblHeaderReject").pLocalizeText = "Packagel_ReturnLabel";
            layoutResourcesPackageItemView.GetControl<PILabel>("lblHeaderNoExchange").pLocalizeText = "Package_NotExchangeable";
            layoutResourcesPackageItemView.GetControl<PILabel>("lblType").pText = newItem.pTyp;


            var txtAnzahl = layoutResourcesPackageItemView.GetControl<PITextBox>("txtAnzahl");
            // The tag is the new item's index in dataItems, for example 0 for the first Add; the
            // text listeners below parse it back to find the item to update.
            txtAnzahl.pTag = dataItems.Count() - 1;
            txtAnzahl.SetSelectFocus(true);
            

            var txtZurueck = layoutResourcesPackageItemView.GetControl<PITextBox>("txtZurueck");
            txtZurueck.SetSelectFocus(true);
            txtZurueck.pTag = dataItems.Count() - 1;

            var txtNichtTausch = layoutResourcesPackageItemView.GetControl<PITextBox>("txtNichtTausch");
            txtNichtTausch.pTag = dataItems.Count() - 1;
            txtNichtTausch.SetSelectFocus(true);

           // Comment
            var txtComment = layoutResourcesPackageItemView.GetControl<PITextBox>("txtComment");
            txtComment.pTag = dataItems.Count() - 1;

            var lblReason = layoutResourcesPackageItemView.GetControl<PILabel>("lblReason");
            lblReason.pLocalizeText = "Package_Reason";

            var cmbState = layoutResourcesPackageItemView.GetControl<PIComboBox<string>>("cmbPackageStatus");
            // The combo box gets one entry per pReasonStatus pair, built from its Value and Key,
            // and starts on the item's pTauschStatus.
            cmbState.Fill(newItem.pReasonStatus.Select(Code => new PIComboBoxItem<string>(Code.Value, Code.Key)).ToList());
            cmbState.pSelectedValue = newItem.pTauschStatus;

            cmbState.ValueChanged += (b, c) =>
            {
                // newItem is captured directly, so the status write-back needs no index lookup.
                newItem.pTauschStatus = cmbState.pSelectedValue;
                _ = cmbState.pSelectedValue;
            };

            lblReason.pColor = System.Drawing.Color.LightGray;

            // The status "-1" disables the combo box here, but the read-only check below sets
            // pbEnabled again and decides its final state.
            if (cmbState.pSelectedValue != "-1")
            {
                cmbState.pbEnabled = true;
            }
            else
            {
                cmbState.pbEnabled = false;
            }

            txtAnzahl.pText = newItem.pAnzahl.ToString();
            txtZurueck.pText = newItem.pZurueck.ToString();
            txtNichtTausch.pText = newItem.pNichtTausch.ToString();
            if (!String.IsNullOrEmpty(newItem.psComment))
            {
                txtComment.pText = newItem.psComment;
            }

            txtAnzahl.DisableKeyboard();
            txtZurueck.DisableKeyboard();
            txtNichtTausch.DisableKeyboard();

            // disable when Receipt for order
            if (newItem.pbReadOnly)
            {
                txtComment.pbEnabled = false;
                txtAnzahl.pbEnabled = false;
                txtNichtTausch.pbEnabled = false;
                txtZurueck.pbEnabled = false;
                cmbState.pbEnabled = false;
            }
            else
            {
                txtComment.pbEnabled = true;
                txtAnzahl.pbEnabled = true;
                txtNichtTausch.pbEnabled = true;
                txtZurueck.pbEnabled = true;
                cmbState.pbEnabled = true;
            }

            // Listeners are attached only after the initial values are written, so filling the
            // boxes does not pass through them. Text that does not parse as an integer, an empty
            // box included, is stored as 0.
            txtAnzahl.SetOnTextChangedListener(()=>
            {
                int result = 0;
                int.TryParse(txtAnzahl.pText, out result);
                System.Console.WriteLine(result);
                // The parsed tag and ElementAt locate the row's item, which relies on dataItems
                // keeping its order and size after the row was added, except through Clear, which
                // removes the rows too.
                dataItems.ElementAt(int.Parse(txtAnzahl.pTag.ToString())).pAnzahl = result;
            });
            txtZurueck.SetOnTextChangedListener(() =>
            {
                int result = 0;
                int.TryParse(txtZurueck.pText, out result);
                System.Console.WriteLine(result);
                dataItems.ElementAt(int.Parse(txtZurueck.pTag.ToString())).pZurueck = result;
            });
            txtNichtTausch.SetOnTextChangedListener(() =>
            {
                int result = 0;
                int.TryParse(txtNichtTausch.pText, out result);
                System.Console.WriteLine(result);
                dataItems.ElementAt(int.Parse(txtNichtTausch.pTag.ToString())).pNichtTausch = result;
            });

            txtComment.SetOnTextChangedListener(() =>
            {
               dataItems.ElementAt(int.Parse(txtComment.pTag.ToString())).psComment = txtComment.pText;
            });


                    pLinearLayoutView.AddView(layoutResourcesPackageItem);
        }

        #endregion
    }

    /// <summary>
    /// Values for one package row: the counts and comment are edited through Add's handlers,
    /// pTauschStatus through the combo box, and pbReadOnly disables every field of the row.
    /// </summary>
    public class DataItem
    {
        public Dictionary<string, string> pReasonStatus { get; set; }
        public string pTyp { get; set; }
        public string pTauschStatus { get; set; }
        public int pAnzahl { get; set; }
        public int pZurueck { get; set; }
        public int pNichtTausch { get; set; }
        public bool pbReadOnly { get; set; }
        public int pi4ServerOId { get; set; }
        public string psComment { get; set; }
        public string psRegType { get; set; }

        public DataItem()
        {

        }
        /// <summary>
        /// tauschStatus defaults to "-1", which Add treats as disabling the combo box before its
        /// read-only check; comment defaults to an empty string, which Add does not write into the
        /// comment box.
        /// </summary>
        public DataItem(Dictionary<string,string> reasonStatus, string Typ, int Anzahl, int Zurueck, int NichtTausch, int serverOId, string regType, string tauschStatus = "-1", bool ronly = false, string comment = "")
        {
            this.pi4ServerOId = serverOId;
            this.pReasonStatus = reasonStatus;
            this.pTyp = Typ;
            this.pAnzahl = Anzahl;
            this.pZurueck = Zurueck;
            this.pNichtTausch = NichtTausch;
            this.pTauschStatus = tauschStatus;
            this.pbReadOnly = ronly;
            this.psRegType = regType;
            this.psComment = comment;
        }
    }
}

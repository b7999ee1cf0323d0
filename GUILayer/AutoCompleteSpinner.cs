/*
 * Replaces the spinner's own pop-up with a dialog that holds a search box and a filtered list. A
 * tap copies the spinner's items into a new drop-down adapter and attaches a text watcher that
 * re-filters it on every edit. It also wires the cancel and accept buttons to the listeners set
 * beforehand and shows the dialog with the keyboard open. Picking a row maps it back to an index
 * in the spinner's own items through the current filter's suggestions. The spinner then selects
 * that index, closes the dialog and runs the check action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using static Android.Widget.AdapterView;
using Android.Text;

namespace GUILayer
{
	public class AutoCompleteSpinner : Android.Widget.Spinner, IOnItemClickListener
    {
        /// <summary>
        /// The open search dialog; set in PerformClick and reset to null after an item is picked.
        /// </summary>
        private Android.App.AlertDialog mDialog;
        /// <summary>
        /// Must be set before the spinner is tapped, because PerformClick attaches whatever
        /// listener is stored at that moment.
        /// </summary>
        private Android.Views.View.IOnClickListener btnCancelClickListener;
        private Android.Views.View.IOnClickListener btnAcceptClickListener;
        Android.Views.View v;
        ListView lv;
        LinearLayout listmainview1;
        public EditText txtTitle;

        /// <summary>
        /// Drop-down list using a Spinner.
        /// </summary>
        public AutoCompleteSpinner(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Handles the cancel click action.
        /// </summary>
        public void setBtnCancelClickListener(Android.Views.View.IOnClickListener listener)
        {
            this.btnCancelClickListener = listener;
        }

        /// <summary>
        /// Handles the accept click action.
        /// </summary>
        public void setBtnAcceptClickListener(Android.Views.View.IOnClickListener listener)
        {
            this.btnAcceptClickListener = listener;
        }

        /// <summary>
        /// Closes the dialog.
        /// </summary>
        public void Close()
        {
            if (mDialog != null)
            {
                mDialog.Dismiss();
            }
        }

        /// <summary>
        /// Snapshot of the spinner's items taken when the dialog opens. OnItemClick searches it to
        /// turn a picked suggestion into a spinner position.
        /// </summary>
        private List<PIAutoCompleteItem<string>> masterlistItems;
        public string pTextTitle { get; set; }

        /// <summary>
        /// Returns true without calling the base method, so the dialog below is shown instead of
        /// the spinner's usual pop-up.
        /// </summary>
        public override bool PerformClick()
        {
            Context context = this.Context;
            Android.Views.View v = LayoutInflater.From(base.Context).Inflate(PIResources.GetLayoutResource("autocompspinner"), null);
            lv = (ListView)v.FindViewById(PIResources.GetIdResource("list1"));
            listmainview1 = (LinearLayout)v.FindViewById(PIResources.GetIdResource("listmainview1"));
            txtTitle = v.FindViewById<EditText>(PIResources.GetIdResource("txtTitle"));
            lv.OnItemClickListener = this;

            if (!string.IsNullOrEmpty(this.pTextTitle))
            {
                this.txtTitle.Text = this.pTextTitle;
            }

            masterlistItems = new List<PIAutoCompleteItem<string>>();
            // Each item in the spinner's adapter must be a PIAutoCompleteItem<string>, or the cast
            // throws.
            for (int i = 0; i < Count; i++)
            {
                masterlistItems.Add((PIAutoCompleteItem<string>)Adapter.GetItem(i));
            }

            lv.Adapter = new AutoCompleteDropDownAdapter<string>(Android.App.Application.Context, PIResources.GetLayoutResource("layout_box2"), masterlistItems);
            txtTitle.AddTextChangedListener(new PITextWatcher(onTextChangedAction, (AutoCompleteDropDownAdapter<string>)lv.Adapter));
            lv.OnItemClickListener = (IOnItemClickListener)this;

            var imgBtnCancel = (Android.Views.View)((ImageButton)v.FindViewById(PIResources.GetIdResource("btnCancel")));
            // Tags 0 for cancel and 1 for accept let a listener tell the two buttons apart from
            // the view's Tag.
            imgBtnCancel.Tag = 0;
            imgBtnCancel.SetOnClickListener(btnCancelClickListener);

            var imgBtnAccept = (Android.Views.View)((ImageButton)v.FindViewById(PIResources.GetIdResource("btnAccept")));
            imgBtnAccept.Tag = 1;
            imgBtnAccept.SetOnClickListener(btnAcceptClickListener);

            Android.App.AlertDialog.Builder builder = new AlertDialog.Builder(context);

            if (Prompt != null)
                builder.SetTitle(Prompt);

            mDialog = builder.SetView(v).Create();
            // Keeps the soft keyboard up so the user can type into the search box straight away.
            mDialog.Window.SetSoftInputMode(SoftInput.StateAlwaysVisible);
            mDialog.Show();
            return true;
        }

        private void onTextChangedAction()
        {
        }

        public System.Action pCheckAction { get; set; }

        /// <summary>
        /// Assigns the action run after an item has been selected.
        /// </summary>
        public void CheckAction(System.Action action)
        {
            pCheckAction = action;
        }

        /// <summary>
        /// Static, so every spinner shares it. The filter sets it to null at the start of each run
        /// and to the match list after a non-empty search.
        /// </summary>
        public static List<PIAutoCompleteItem<string>> pSuggestions
        {
            get;
            set;
        }

        public void OnItemClick(AdapterView parent, Android.Views.View view, int position, long id)
        {
            AutoCompleteDropDownAdapter<string> adapter = (AutoCompleteDropDownAdapter<string>)((ListView)parent).Adapter;
            AutoCompleteNameFilter filter = (AutoCompleteNameFilter)adapter.CurrenFilter();

            if (filter != null)
            {
                List<PIAutoCompleteItem<string>> suggestions = filter.suggestions;

                if (suggestions != null)
                {
                    // A row position at or past the end of suggestions is used as the spinner
                    // position unchanged. After an empty search, suggestions is empty, so every
                    // tap lands here, and the list then shows all items in their original order.
                    if (position >= suggestions.Count)
                    {
                        SetSelection(position);
                    }
                    else
                    {
                        PIAutoCompleteItem<string> item = suggestions[position];

                        if (item != null)
                        {
                            // Matches on internal value rather than position, since a filtered
                            // row's position differs from its spinner position; for example, row 0
                            // showing Anna may be item 5 of the spinner. If nothing matches, no
                            // selection is made but the dialog still closes.
                            int pos_ = masterlistItems.FindIndex(p => p.poInternalValue == item.poInternalValue);

                            if (pos_ > -1)
                            {
                                //Get the value of the list index
                                SetSelection(pos_);
                            }
                        }
                    }
                }
                else
                {
                    // Without suggestions the list is unfiltered, so the row position is the
                    // spinner position; the search text is cleared.
                    this.txtTitle.Text = "";
                    SetSelection(position);
                }
            }
            else
            {
                this.txtTitle.Text = "";
                SetSelection(position);
            }

            if (mDialog != null)
            {
                mDialog.Dismiss();
                mDialog = null;
            }

            // Runs after the selection is set and the dialog is gone, so the action sees the new
            // selection.
            if (pCheckAction != null)
            {
                pCheckAction.Invoke();
            }
        }
    }
}

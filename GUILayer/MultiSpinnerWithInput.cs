/*
 * Replaces the spinner's own popup with a dialog that shows two lists in turn. The first list
 * shows the spinner's adapter items. Picking a code whose entry has sub-codes fades that list out
 * and fills the second list with those sub-codes. A pick with no sub-codes is stored in
 * SelectedStatusCode, and a posted Run then reports it through the static
 * OnStatusChangedClickListener and closes the dialog. Lookups use the static statusCodesDict and
 * dict, which is the sub-code table of the last expanded entry. PerformClick must run first,
 * because it creates the dialog view that the other handlers reuse.
 */
using System;
using Android.Widget;
using Android.App;
using Android.Views;
using Android.Content;
using Android.Util;
using System.Collections.Generic;
using System.Linq;
using Android.Views.Animations;
using Android.Runtime;

namespace GUILayer
{
    public class MultiSpinnerWithInput : Spinner, AdapterView.IOnItemClickListener, View.IOnClickListener, Android.Views.Animations.Animation.IAnimationListener
    {
        AlertDialog mDialog;
        
        /// <summary>
        /// Static, so every instance and DoubleArrayAdapterWithInput share one table keyed by code
        /// string. If it is null, any item click just closes the dialog.
        /// </summary>
        public static Dictionary<string, CPIStatusCodeWithInput> statusCodesDict { get; set; } 

        /// <summary>
        /// Both fades report back to this instance, and this instance is the default accept-button
        /// listener. OnClick therefore handles btnAccept1 and btnAccept2 unless
        /// setBtnAcceptClickListener replaces it.
        /// </summary>
        public MultiSpinnerWithInput(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            fadeOut = AnimationUtils.LoadAnimation(context, PIResources.GetAnimationResource("fade_out"));
            fadeIn = AnimationUtils.LoadAnimation(context, PIResources.GetAnimationResource("fade_in"));

            fadeOut.SetAnimationListener(this);
            fadeIn.SetAnimationListener(this);

            setBtnAcceptClickListener(this);
            pContext = context;
            pSpinner = this;
        }

        public void SetMulitAdapter(ArrayAdapter<PISpinnerMultiWithInputItem<string>> paSpinnerArrayAdapter)
        {
            base.Adapter = paSpinnerArrayAdapter;
        }

        IOnClickListener btnAcceptClickListener;

        /// <summary>
        /// The listener is attached to the buttons only when PerformClick or a sub-code expansion
        /// wires them, so a replacement applies from the next attachment on.
        /// </summary>
        public void setBtnAcceptClickListener(IOnClickListener listener)
        {
            btnAcceptClickListener = listener;
        }

       

        /// <summary>
        /// Dismisses the dialog created by PerformClick, if any.
        /// </summary>
        public void Close()
        {
            if (mDialog != null)
            {

                mDialog.Dismiss();
            }
        }

        /// <summary>
        /// Adding a handler subscribes it to the base ItemSelected event. Remove is empty, so a
        /// handler added here stays subscribed.
        /// </summary>
        public event EventHandler<ItemSelectedEventArgs> ValueChanged
        {
            add
            {
                base.ItemSelected += value;
            }
            remove { }
        }

        public bool pbEnabled
        {
            get
            {
                return this.Enabled;
            }
            set
            {
                this.Enabled = value;
            }
        }

        CPIStatusCodeWithInput sSelectedStatusCode;
        public CPIStatusCodeWithInput SelectedStatusCode
        {
            get
            {
                return sSelectedStatusCode;
            }
            set
            {
                sSelectedStatusCode = value;
            }
        }

        public bool pbNoneSelected
        {
            get
            {
                if (this.SelectedItem == null)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// The getter returns the selected item's internal value, or "-1" when nothing is selected.
        /// The setter acts only when the value is a key of statusCodesDict. It then selects each
        /// adapter position whose internal value matches, so with duplicates the last match stays
        /// selected.
        /// </summary>
        public string pSelectedValue
        {
            get
            {
                if (this.SelectedItem != null)
                {
                    return ((PISpinnerMultiWithInputItem<string>)this.SelectedItem).poInternalValue;
                }

                return "-1";
            }
            set
            {
                if (statusCodesDict.Keys.ToList().IndexOf(value) != -1)
                {
                    for (int i = 0; i < this.Adapter.Count; i++)
                    {
                        if (((PISpinnerMultiWithInputItem<string>)this.Adapter.GetItem(i)).poInternalValue == value)
                        {
                            this.SetSelection(i, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returning true marks the click as handled, so the platform's own spinner popup never
        /// opens. Each call inflates a fresh doublespinner layout and replaces v, lv, listmainview1
        /// and lblTitle. list1 shows the spinner's own adapter, wrapped in
        /// MultiDropDownAdapterWithInput.
        /// </summary>
        public override Boolean PerformClick()
        {
            LayoutInflater inflater = LayoutInflater.From(this.Context);
            v = inflater.Inflate(PIResources.GetLayoutResource("doublespinner"), null);

            lv = (ListView)v.FindViewById(PIResources.GetIdResource("list1"));
            listmainview1 = (LinearLayout)v.FindViewById(PIResources.GetIdResource("listmainview1"));

            lv.Adapter = new MultiDropDownAdapterWithInput(this.Adapter);

            lblTitle = v.FindViewById<TextView>(PIResources.GetIdResource("lblTitle"));

            lblTitle.Text = GetRes("PleaseSelect");

            lv.OnItemClickListener = this;


            ((ImageButton)v.FindViewById(PIResources.GetIdResource("btnAccept1"))).SetOnClickListener(btnAcceptClickListener);

            var dialog = new AlertDialog.Builder(pContext);
            if (this.Prompt != null)
                dialog.SetTitle(this.Prompt);
            mDialog = dialog.SetView(v).Create();
            mDialog.Show();
            return true;
        }

        /// <summary>
        /// Static, so one assigned callback receives the selections of every instance. Run calls it
        /// only when SelectedStatusCode is set.
        /// </summary>
        public static Action<CPIStatusCodeWithInput> OnStatusChangedClickListener;

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            string selectedId = "-1";

            if (statusCodesDict != null)
            {
                CPIStatusCodeWithInput selectedItem = null;
                // A click from list2 is a sub-code pick resolved through dict. A click from any
                // other list is a top-level pick: the spinner moves to that position and the code
                // is resolved through statusCodesDict.
                if (view.Parent is ListView
                    && ((ListView)view.Parent).Id == PIResources.GetIdResource("list2"))
                {
                    int count = ((ListView)view.Parent).Adapter.Count;
                    List<PISpinnerMultiWithInputItem<string>> spinnerItems = new List<PISpinnerMultiWithInputItem<string>>();

                    for (int i = 0; i < count; i++)
                    {
                        spinnerItems.Add(((PISpinnerMultiWithInputItem<string>)((ListView)view.Parent).Adapter.GetItem(i)));
                    }

                    selectedId = spinnerItems[position].poInternalValue;

                    dict.TryGetValue(selectedId, out selectedItem);

                    // The spinner is moved to the picked id's index in statusCodesDict's
                    // enumeration order, which assumes the spinner's adapter lists codes in that
                    // same order. Example: with keys "A", "B", "C", picking "C" stops the loop
                    // with counter 2.
                    int counter = 0;
                    foreach (KeyValuePair<string, CPIStatusCodeWithInput> kvp in statusCodesDict)
                    {
                        if (kvp.Key == selectedId)
                        {
                            break;
                        }
                        counter++;
                    }

                    this.SetSelection(counter);
                }
                else
                {
                    ((Spinner)this).SetSelection(position);
                    selectedId = ((PISpinnerMultiWithInputItem<string>)this.SelectedItem).poInternalValue;
                    statusCodesDict.TryGetValue(selectedId, out selectedItem);
                }

                if (selectedItem != null)
                {
                    SelectedStatusCode = selectedItem;
                    if (selectedItem.hasStatusCodes())
                    {
                        // dict is rebuilt from the expanded entry's sub-codes, so the next list2
                        // click resolves against this deeper level. Duplicate psStatusCode values
                        // among the sub-codes make Add throw.
                        dict = new Dictionary<string, CPIStatusCodeWithInput>();

                        foreach (var item in selectedItem.pxlStatusCodes)
                        {
                            dict.Add(item.psStatusCode, item);
                        }

                        lv2 = (ListView)v.FindViewById(PIResources.GetIdResource("list2"));
                        lblTitle2 = v.FindViewById<TextView>(PIResources.GetIdResource("lblTitle2"));

                        lblTitle2.Text = selectedItem.psText;

                        // Entries keyed "-1" stay in dict but are left out of list2.
                        ISpinnerAdapter spinnerAdapter = Fill(lv2, dict.Where(c => c.Key != "-1").Select(Code => new PISpinnerMultiWithInputItem<string>(Code.Value.psText, Code.Key, Code.Value.pbShowAsRoot)).ToList());
                           
                        lv2.Adapter = new MultiDropDownAdapterWithInput(spinnerAdapter);

                        listmainview2 = (LinearLayout)v.FindViewById(PIResources.GetIdResource("listmainview2"));
                        lv2.OnItemClickListener = this;

                        ((ImageButton)v.FindViewById(PIResources.GetIdResource("btnAccept1"))).SetOnClickListener(btnAcceptClickListener);
                        ((ImageButton)v.FindViewById(PIResources.GetIdResource("btnAccept2"))).SetOnClickListener(btnAcceptClickListener);

                        // isGone makes OnAnimationEnd show list2 once list1 has faded out.
                        // Returning here keeps the dialog open for the sub-code pick.
                        isGone = true;
                        listmainview1.StartAnimation(fadeOut);

                        return;
                    }

                    // Posting queues Run on the spinner's message queue, so the report and the
                    // dismissal happen after this click handler returns.
                    pSpinner.Post(new RunnableWithInput(() => Run()));
                }
            }
            else
            {
                if (mDialog != null)
                {
                    mDialog.Dismiss();
                    mDialog = null;
                }
            }


        }

        /// <summary>
        /// Runs the refresh on the UI thread of ELActivity.pLastCreatedForm. The adapter must be an
        /// ArrayAdapter of PISpinnerMultiWithInputItem&lt;string&gt;, or the cast throws.
        /// </summary>
        public void NotifySpinner()
        {
            ELActivity.pLastCreatedForm.RunOnUiThread(() =>
            {              
                ((ArrayAdapter<PISpinnerMultiWithInputItem<string>>)this.Adapter).NotifyDataSetChanged();
            });
        }

        public void Run()
        {
            if (SelectedStatusCode != null)
            {
                MultiSpinnerWithInput.OnStatusChangedClickListener(SelectedStatusCode);

            }

            if (mDialog != null)
            {
                mDialog.Dismiss();
                mDialog = null;
            }

        }

        private TextView lblTitle;
        private TextView lblTitle2;

        /// <summary>
        /// Both fades end here. isGone true leaves only list2's panel visible after the fade-out;
        /// false leaves only list1's panel after the fade-in started by btnAccept2. The list that
        /// becomes visible is redrawn first.
        /// </summary>
        public void OnAnimationEnd(Animation animation)
        {
            if (isGone)
            {
                lv2.InvalidateViews();
                listmainview2.Visibility = ViewStates.Visible;
                listmainview1.Visibility = ViewStates.Gone;
            }
            else
            {
                lv.InvalidateViews();
                listmainview2.Visibility = ViewStates.Gone;
                listmainview1.Visibility = ViewStates.Visible;
            }

        }

        public void OnAnimationRepeat(Animation animation)
        {
        }

        public void OnAnimationStart(Animation animation)
        {
        }

        public string GetRes(string res)
        {
            PIResourceStrings strings = new PIResourceStrings();
            return (strings.GetStringResource(res));
        }

        /// <summary>
        /// Gives list a plain ArrayAdapter over xlContent, using spinnerview rows built on
        /// pLastCreatedForm's application context, and posts a change notification to the UI
        /// thread. The caller then wraps the returned adapter and assigns the wrapper to the same
        /// list.
        /// </summary>
        public ISpinnerAdapter Fill(ListView list, List<PISpinnerMultiWithInputItem<string>> xlContent)
        {
            list.Adapter = null;
            ArrayAdapter<PISpinnerMultiWithInputItem<string>> adapter = null;
            adapter = new ArrayAdapter<PISpinnerMultiWithInputItem<string>>(ELActivity.pLastCreatedForm.ApplicationContext, PIResources.GetLayoutResource("spinnerview"), xlContent);
            adapter.Clear();
            adapter.AddAll(xlContent);
            adapter.SetDropDownViewResource(PIResources.GetLayoutResource("double_dropdownlist"));
            list.Adapter = adapter;

            ELActivity.pLastCreatedForm.RunOnUiThread(() =>
            {
                ((ArrayAdapter<PISpinnerMultiWithInputItem<string>>)list.Adapter).NotifyDataSetChanged();
            });

            return adapter;
        }

        Context pContext;

        View v;
        ListView lv;
        ListView lv2;
        private Animation fadeIn;
        private Animation fadeOut;
        private LinearLayout listmainview1;
        private LinearLayout listmainview2;

        MultiSpinnerWithInput pSpinner;
        bool isGone = false;

        Dictionary<string, CPIStatusCodeWithInput> dict;

        /// <summary>
        /// btnAccept1 closes the dialog. btnAccept2 goes back from the sub-codes to list1 by fading
        /// it in, and OnAnimationEnd then hides list2. Any exception is written to the console and
        /// not rethrown.
        /// </summary>
        public void OnClick(View v)
        {
            try
            {
                if (v is ImageButton && ((ImageButton)v).Id == PIResources.GetIdResource("btnAccept1"))
                {
                    if (mDialog != null)
                    {
                        mDialog.Dismiss();
                        mDialog = null;
                    }
                }
                else if (v is ImageButton && ((ImageButton)v).Id == PIResources.GetIdResource("btnAccept2"))
                {
                    isGone = false;
                    listmainview1.Visibility = ViewStates.Visible;
                    listmainview1.StartAnimation(fadeIn);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception PIMultiSpinner close:" + e.StackTrace);
            }

        }
    }

    /// <summary>
    /// Adapts a managed Action to Java's IRunnable so that View.Post can queue it.
    /// </summary>
    class RunnableWithInput : Java.Lang.Object, Java.Lang.IRunnable
    {
        Action action;

        public RunnableWithInput(Action action)
        {
            this.action = action;
        }

        public void Run()
        {
            action();
        }
    }
}

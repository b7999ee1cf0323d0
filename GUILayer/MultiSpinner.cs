using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Java.Interop;
using Java.Lang;

namespace GUILayer
{
    /// <summary>
    /// Represents the MultiSpinner in the app
    /// </summary>
    /// <seealso cref="Android.Widget.Spinner" />
    /// <seealso cref="Android.Widget.AdapterView.IOnItemClickListener" />
    /// <seealso cref="Android.Views.Animations.Animation.IAnimationListener" />
    /// <seealso cref="Android.Views.View.IOnClickListener" />
    public class MultiSpinner : Android.Widget.Spinner, AdapterView.IOnItemClickListener, Android.Views.Animations.Animation.IAnimationListener, Android.Views.View.IOnClickListener
    {
        /// <summary>
        /// The instance of this class
        /// </summary>
        public static MultiSpinner m_cInstance = null;

        /// <summary>
        /// Null while no dialog is open.
        /// </summary>
        public AlertDialog mDialog;

        private View.IOnClickListener btnAcceptClickListener;

        /// <summary>
        /// True while the sub-code list is shown or fading in.
        /// </summary>
        private bool isGone = false;

        private CPIStatusCode sSelectedStatusCode;

        private Android.Views.View v;

        private Animation fadeOut;

        private ListView lv2;

        private ListView lv;

        private Animation fadeIn;

        /// <summary>
        /// Sub-codes of the parent opened last, keyed by psStatusCode; null until a parent with
        /// sub-codes is tapped.
        /// </summary>
        private Dictionary<string, CPIStatusCode> dict = null;

        private Android.Widget.LinearLayout listmainview1;
        private Android.Widget.LinearLayout listmainview2;

        private TextView lblTitle;
        private TextView lblTitle2;

        private MultiSpinner pSpinner;
        public Context pContext;
        /// <summary>
        /// Gets or sets the status codes dictionary.
        /// </summary>
        /// <value>
        /// The status codes dictionary.
        /// </value>
        public static Dictionary<string, CPIStatusCode> statusCodesDict { get; set; }
        /// <summary>
        /// Gets or sets the current remark for the edited StatusCode.
        /// </summary>
        /// <value>
        /// The current remark for the edited StatusCode.
        /// </value>
        public string psRemark { get; set; }

        public static Action<CPIStatusCode> OnStatusChangedClickListener;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiSpinner"/> class.
        /// </summary>
        /// <param name="context">The activity context for the current form.</param>
        /// <param name="attrs">The XML attributes for the current class.</param>
        public MultiSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // The last constructed MultiSpinner wins; mpAlertDialog and the static listener are
            // shared by every instance.
            m_cInstance = this;
            fadeOut = AnimationUtils.LoadAnimation(context, PIResources.GetAnimationResource("fade_out"));
            fadeIn = AnimationUtils.LoadAnimation(context, PIResources.GetAnimationResource("fade_in"));
            // Both animations report here; OnAnimationEnd uses isGone, not the animation argument,
            // to decide which list ends up visible.
            fadeOut.SetAnimationListener(this);
            fadeIn.SetAnimationListener(this);
            // By default this control handles both accept buttons in OnClick; a listener set later
            // replaces that for every dialog opened afterwards.
            setBtnAcceptClickListener(this);
            pContext = context;
            pSpinner = this;

        }

        /// <summary> 
        /// Singleton property for accessing outside of class
        /// </summary>
        public static AlertDialog mpAlertDialog
        {
            // Throws if no MultiSpinner has been constructed yet, and returns null before the
            // first PerformClick or after a dismiss that clears mDialog.
            get { return m_cInstance.mDialog; }
        }

        /// <summary>
        /// Sets the multi adapter for this widget.
        /// </summary>
        /// <param name="paSpinnerArrayAdapter">The ArrayAdapter for the widget.</param>
        public void SetMulitAdapter(ArrayAdapter<PISpinnerMultiItem<string>> paSpinnerArrayAdapter)
        {
            Adapter = paSpinnerArrayAdapter;
        }


        /// <summary>
        /// Sets the on button accept click listener.
        /// </summary>
        /// <param name="listener">The listener event.</param>
        public void setBtnAcceptClickListener(View.IOnClickListener listener)
        {
            this.btnAcceptClickListener = listener;
        }

        /// <summary>
        /// Closes the spinner dialog this for this class.
        /// </summary>
        public void Close()
        {
            // Unlike the other dismiss paths this keeps mDialog set, so mpAlertDialog still
            // returns the dismissed dialog.
            if (mDialog != null)
            {
                mDialog.Dismiss();
            }
        }

        public new event EventHandler<AdapterView.ItemSelectedEventArgs> ValueChanged
        {
            // Handlers go to the base ItemSelected event, so they also fire for SetSelection calls
            // made in OnItemClick and pSelectedValue.
            add { base.ItemSelected += value; }
            remove { }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Spinner"/> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool pbEnabled
        {
            get { return this.Enabled; }
            set
            {
                this.Enabled = value;
            }
        }
        /// <summary>
        /// Gets or sets the selected status code.
        /// </summary>
        /// <value>
        /// The selected status code.
        /// </value>
        public CPIStatusCode SelectedStatusCode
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
        /// <summary>
        /// Gets a value indicating whether [none selected].
        /// </summary>
        /// <value>
        /// <c>true</c> if [none selected]; otherwise, <c>false</c>.
        /// </value>
        public bool pbNoneSelected
        {
            get
            {
                return this.SelectedItem == null;
            }
        }

        /// <summary>
        /// Gets or sets the object that holds the selected value.
        /// </summary>
        /// <value>
        /// The p selected value.
        /// </value>
        public string pSelectedValue
        {
            get
            {
                if (this.SelectedItem == null)
                {
                    // "-1" is the no-selection value; OnItemClick starts from it and GetView skips
                    // it.
                    return "-1";
                }
                return ((PISpinnerMultiItem<string>)this.SelectedItem).poInternalValue;
            }
            set
            {
                // If several items share the value the last match is selected; with no match the
                // selection stays as it was.
                for (int i = 0; i < Adapter.Count; i++)
                {
                    if (((PISpinnerMultiItem<string>)Adapter.GetItem(i)).poInternalValue == value)
                    {
                        this.SetSelection(i, true);
                    }
                }
            }
        }

        /// <summary>
        /// Performs the click function for the Spinner.
        /// </summary>
        /// <returns></returns>
        public override bool PerformClick()
        {
            // Replaces the Spinner's own popup. Each tap inflates a fresh view and dialog, so v,
            // lv and listmainview1 always refer to the latest dialog.
            LayoutInflater inflater = LayoutInflater.From(Context);
            v = inflater.Inflate(PIResources.GetLayoutResource("doublespinner"), null);
            lv = (Android.Widget.ListView)v.FindViewById(PIResources.GetIdResource("list1"));
            listmainview1 = (Android.Widget.LinearLayout)v.FindViewById(PIResources.GetIdResource("listmainview1"));
            lv.Adapter = new MultiDropDownAdapter(Adapter);

            lblTitle = v.FindViewById<TextView>(PIResources.GetIdResource("lblTitle"));
            lblTitle.Text = GetRes("PleaseSelect");

            lv.OnItemClickListener = this;

            var button = (ImageButton)v.FindViewById(PIResources.GetIdResource("btnAccept1"));
            button.SetOnClickListener(btnAcceptClickListener);

            var builder = new AlertDialog.Builder(pContext);
            if (Prompt != null)
            {
                builder.SetTitle(Prompt);
            }

            mDialog = builder.SetView(v)
                .Create();
            mDialog.Show();
            return true;
        }
        public void CloseAndUpdateWithRemark(string remark)
        {
            // The remark is written onto the shared CPIStatusCode object, which is the same object
            // held in statusCodesDict or its parent's sub-code list.
            SelectedStatusCode.psRemark = remark;
            // Posting defers reporting and closing to the UI thread after this call returns.
            // SelectedStatusCode must not be null when this is called.
            pSpinner.Post((Runnable)new Runnable(Run));
        }
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {

            string value = "-1";

            if (statusCodesDict != null)
            {
                CPIStatusCode statusCode = null;
                // The second list is told apart from the first by the id of the tapped row's
                // parent; both lists share this listener.
                if (view.Parent is ListView && ((ListView)view.Parent).Id == PIResources.GetIdResource("list2"))
                {
                    // Every item is copied so the tapped position can be indexed directly.
                    int count = ((ListView)view.Parent).Adapter.Count;
                    List<PISpinnerMultiItem<string>> lxItems = new List<PISpinnerMultiItem<string>>();
                    for (int i = 0; i < count; i++)
                    {
                        lxItems.Add((PISpinnerMultiItem<string>)((ListView)view.Parent).Adapter.GetItem(i));
                    }
                    value = lxItems[position].poInternalValue;
                    // Sub-codes are looked up in dict, which holds only the children of the parent
                    // code tapped last, not in statusCodesDict.
                    dict.TryGetValue(value,
                                   out statusCode);
                    int pos = 0;
                    // The spinner is set to the sub-code key's index in statusCodesDict's
                    // enumeration order, so that order must match the spinner adapter's item order
                    // for the right row to show.
                    foreach (KeyValuePair<string, CPIStatusCode> pair in statusCodesDict)
                    {
                        if (pair.Key == value)
                        {
                            break;
                        }
                        pos++;
                    }

                    this.SetSelection(pos);
                }
                else
                {
                    // list1 wraps the spinner's own adapter, so a list1 position is also a valid
                    // spinner position.
                    this.SetSelection(position);
                    value = ((PISpinnerMultiItem<string>)this.SelectedItem).poInternalValue;
                    statusCodesDict.TryGetValue(value,
                                    out statusCode);
                }

                if (statusCode != null)
                {
                    SelectedStatusCode = statusCode;
                    if (statusCode.hasStatusCodes())
                    {
                        // Rebuilt on every parent tap; Add throws if two sub-codes share a
                        // psStatusCode.
                        dict = new Dictionary<string, CPIStatusCode>();

                        foreach (CPIStatusCode cpi in statusCode.pxlStatusCodes)
                        {
                            dict.Add(cpi.psStatusCode, cpi);
                        }

                        lv2 = (ListView)v.FindViewById(PIResources.GetIdResource("list2"));

                        lblTitle2 = v.FindViewById<TextView>(PIResources.GetIdResource("lblTitle2"));
                        lblTitle2.Text = statusCode.psText;

                        // Entries keyed "-1" are left out of the second list, since "-1" is the
                        // no-selection value.
                        var SpinnerAdapter = Fill(lv2,dict.Where(c => c.Key != "-1").Select(Code => new PISpinnerMultiItem<string>(Code.Value.psText, Code.Key, Code.Value.pbShowAsRoot)).ToList());
                        lv2.Adapter = new MultiDropDownAdapter(SpinnerAdapter);

                        listmainview2 = (Android.Widget.LinearLayout)v.FindViewById(PIResources.GetIdResource("listmainview2"));
                        lv2.OnItemClickListener = this;

                        Android.Widget.ImageButton button = (Android.Widget.ImageButton)v.FindViewById(PIResources.GetIdResource("btnAccept1"));
                        button.SetOnClickListener(btnAcceptClickListener);

                        Android.Widget.ImageButton button2 = (Android.Widget.ImageButton)v.FindViewById(PIResources.GetIdResource("btnAccept2"));
                        button2.SetOnClickListener(btnAcceptClickListener);

                        // The flag must be set before the animation starts, because OnAnimationEnd
                        // reads it to decide which list to show.
                        this.isGone = true;
                        listmainview1.StartAnimation(fadeOut);
                        // Opening the second list reports nothing and keeps the dialog open; a
                        // code is only reported once a code without sub-codes is picked.
                        return;
                    }
                    // Run is posted to the spinner's queue, so the listener fires and the dialog
                    // closes after this click handler returns.
                    pSpinner.Post((Runnable)new Runnable(Run));
                    return;
                }
            }
            else
            { 
                this.SetSelection(position);
                pSpinner.Post((Runnable)new Runnable(Run));

                if (mDialog != null)
                {
                    mDialog.Dismiss();
                    mDialog = null;
                }

            }
        }

        /// <summary>
        /// The cast requires the spinner's adapter to be the ArrayAdapter passed to
        /// SetMulitAdapter.
        /// </summary>
        public void NotifySpinner()
        { 
            ((Android.App.Activity)ELActivity.pLastCreatedForm).RunOnUiThread(() => {
                    ((ArrayAdapter<PISpinnerMultiItem<string>>)((Spinner)this).Adapter).NotifyDataSetChanged();
                    return;
           });
        }

        public void Run()
        {
            if (SelectedStatusCode != null)
            {
                string value = SelectedStatusCode.psStatusCode;
                // The listener is static and is called without a null check, so it must be
                // assigned before any code is picked.
                OnStatusChangedClickListener(SelectedStatusCode);
            }
            
                // The dialog is closed even when no code was selected.
                if (mDialog != null)
                {
                    mDialog.Dismiss();
                    mDialog = null;
                }
           
        }

        public void OnAnimationEnd(Animation animation)
        {
            if (this.isGone)
            {

                // isGone true means fadeOut on the first list just ended, so the second list takes
                // its place; false means fadeIn brought the first list back.
                this.lv2.InvalidateViews();
                listmainview2.Visibility = Android.Views.ViewStates.Visible;
                listmainview1.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                this.lv.InvalidateViews();
                listmainview2.Visibility = Android.Views.ViewStates.Gone;
                listmainview1.Visibility = Android.Views.ViewStates.Visible;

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
            PIResourceStrings pIResourceStrings = new PIResourceStrings();
            return pIResourceStrings.GetStringResource(res);
        }

        public Android.Widget.ISpinnerAdapter Fill(Android.Widget.ListView list, List<PISpinnerMultiItem<string>> xlContent)
        {
            ((Android.Widget.AdapterView)list).Adapter = null;
            Android.Widget.ArrayAdapter<PISpinnerMultiItem<string>> arrayAdapter = null;
            // Built on the application context of the last created form, with "spinnerview" for
            // rows and "double_dropdownlist" for drop-downs.
            arrayAdapter = new Android.Widget.ArrayAdapter<PISpinnerMultiItem<string>>(((Android.Content.Context)ELActivity.pLastCreatedForm).ApplicationContext, PIResources.GetLayoutResource("spinnerview"), xlContent);
            ((Android.Widget.ArrayAdapter)arrayAdapter).Clear();
            ((Android.Widget.ArrayAdapter)arrayAdapter).AddAll(xlContent);
            ((Android.Widget.ArrayAdapter)arrayAdapter).SetDropDownViewResource(PIResources.GetLayoutResource("double_dropdownlist"));
            ((Android.Widget.AdapterView)list).Adapter = arrayAdapter;
            ((Android.App.Activity)ELActivity.pLastCreatedForm).RunOnUiThread(() =>
            {
                ((Android.Widget.ArrayAdapter<PISpinnerMultiItem<string>>)((Android.Widget.AdapterView)list).Adapter).NotifyDataSetChanged();
                return;
            });
            // The caller wraps this adapter in a MultiDropDownAdapter and sets that on the list
            // instead.
            return arrayAdapter;
        }

        public void OnClick(View v)
        {
            try
            {
                // btnAccept1 closes the dialog without reporting a code; btnAccept2 returns from
                // the sub-code list to the first list.
                if (v is Android.Widget.ImageButton && (v as Android.Widget.ImageButton).Id == PIResources.GetIdResource("btnAccept1"))
                {
                    if (mDialog != null)
                    {
                        mDialog.Dismiss();
                        mDialog = null;
                    }
                }
                else if (v is Android.Widget.ImageButton && (v as Android.Widget.ImageButton).Id == PIResources.GetIdResource("btnAccept2"))
                {
                    // Cleared before fading in so OnAnimationEnd restores the first list and hides
                    // the second; the first list is shown first, as a gone view runs no animation.
                    isGone = false;
                    listmainview1.Visibility = Android.Views.ViewStates.Visible;
                    listmainview1.StartAnimation(fadeIn);
                }
            }
            catch (System.Exception e)
            {
                // Exceptions are only logged, so a failed close leaves the dialog as it was.
                Console.WriteLine("Exception PIMultiSpinner close:" + e.StackTrace);
            }
        }
    }

    /// <summary>
    /// Wraps an Action as a Java IRunnable so it can be handed to View.Post; the Java.Lang.Object
    /// base supplies the Java peer.
    /// </summary>
    class Runnable : Java.Lang.Object, Java.Lang.IRunnable
    {
        Action action;
        public Runnable(Action action)
        {
            this.action = action;
        }
        public void Run()
        {
            action();
        }
    }

    /// <summary>
    /// Represents the each status code for the spinner
    /// </summary>
    public class CPIStatusCode
    {

        /// <summary>
        /// Gets or sets the ps status code.
        /// </summary>
        /// <value>
        /// The status code.
        /// </value>
        public string psStatusCode
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the value shown in the spinner.
        /// </summary>
        /// <value>
        /// The value shown in the spinner.
        /// </value>
        public string psText
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the list of associated sub status codes.
        /// </summary>
        /// <value>
        /// The list of sub status codes.
        /// </value>
        public List<CPIStatusCode> pxlStatusCodes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [PB show as root].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [PB show as root]; otherwise, <c>false</c>.
        /// </value>
        public bool pbShowAsRoot
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the position that represents this status code.
        /// </summary>
        /// <value>
        /// The position that represents this status code.
        /// </value>
        public int pi4Position
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="CPIStatusCode"/> is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool isVisible
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ps remark.
        /// </summary>
        /// <value>
        /// The ps remark.
        /// </value>
        public string psRemark
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CPIStatusCode"/> class.
        /// </summary>
        /// <param name="statuscode">The status code.</param>
        /// <param name="text">The text.</param>
        /// <param name="showAsRoot">if set to <c>true</c> [show as root].</param>
        /// <param name="position">The position in the list.</param>
        public CPIStatusCode(string statuscode, string text, bool showAsRoot, int position, List<CPIStatusCode> statusCodes = null, bool visible = false)
        {
            // statusCodes defaults to null, which hasStatusCodes treats as having no sub-codes.
            pi4Position = position;
            pbShowAsRoot = showAsRoot;
            psStatusCode = statuscode;
            psText = text;
            isVisible = visible;
            pxlStatusCodes = statusCodes;
        }
        /// <summary>
        /// Checks if the status code object has to be shown as a first level item
        /// see: parentcode and PBROOTV tags in the DB
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [show as root]; otherwise, <c>false</c>.
        /// </returns>
        public bool ShowAsRoot()
        {
            return pbShowAsRoot;
        }
        /// <summary>
        /// Checks if the StatusCode contains subcodes.
        /// </summary>
        /// <returns> if the status code has subcodes</returns>
        public bool hasStatusCodes()
        {
            // Null and empty both count as no sub-codes; only a non-empty list opens the second
            // list.
            if (pxlStatusCodes != null && pxlStatusCodes.Count > 0)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Represents the ArrayAdapter for the <see cref="CPIStatusCode"/>.
    /// </summary>
    public class DoubleArrayAdapter : ArrayAdapter<PISpinnerMultiItem<string>>
    {
        private LayoutInflater inflater;
        private List<PISpinnerMultiItem<string>> items;

        /// <summary>
        /// Initializes a new instance of the <see cref="DoubleArrayAdapter"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="resource">The resource: doublespinner/doublespinnerview.xml</param>
        /// <param name="textViewResourceId">The text view resource identifier: Id of the textview.</param>
        /// <param name="objects">The objects.</param>
        public DoubleArrayAdapter(Context context, int resource, int textViewResourceId, List<PISpinnerMultiItem<string>> objects)
                    : base(context, resource, textViewResourceId, objects)
        {
            items = objects;
            inflater = LayoutInflater.From(Context);
        }

        /// <summary>
        /// Gets a View that displays in the drop down popup the data at the specified position in the data set.
        /// </summary>
        /// <param name="position">The position fo the view that needs to be shown as drop down.</param>
        /// <param name="convertView">The convert view.</param>
        /// <param name="parent">The parent.</param>
        /// <returns>
        /// A <see cref="View" /> that displays the data in the drop down list for the given position.
        /// </returns>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View v = convertView;
            // Rows are always inflated afresh so the button starts from the layout's own
            // visibility for the current item.
            {

                v = inflater.Inflate(PIResources.GetLayoutResource("double_dropdownlist"), null);
                ImageView btn = v.FindViewById<ImageView>(PIResources.GetIdResource("btnNext"));
                if (btn != null && items != null && MultiSpinner.statusCodesDict != null)
                {
                    CPIStatusCode status = null;
                    string value = items.ElementAt(position).poInternalValue;
                    // Empty and "-1" values skip the lookup, so their rows get the button hidden.
                    if (!string.IsNullOrEmpty(value) && value != "-1")
                    {
                        MultiSpinner.statusCodesDict.TryGetValue(value,
                                        out status);
                    }
                    if (status != null)
                    {
                        // A code without sub-codes leaves the button at the layout's own
                        // visibility.
                        if (status.hasStatusCodes())
                        {
                            btn.Visibility = ViewStates.Visible;
                        }

                    }
                    else
                    {
                        btn.Visibility = ViewStates.Gone;
                    }
                }

            }

            return v;
        }
        /// <summary>
        /// Gets a View that displays in the drop down popup the data at the specified position in the data set.
        /// </summary>
        /// <param name="position">The position fo the view that needs to be shown as drop down</param>
        /// <param name="convertView">The convert view.</param>
        /// <param name="parent">The parent.</param>
        /// <returns>A <see cref="View" /> from the adapter</returns>
        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            View view = base.GetDropDownView(position, convertView, parent);

            return view;
        }
    }

    class ViewHolder : Java.Lang.Object
    {
        public TextView View { get; set; }
        public EditText EditView { get; set; }

        public ImageView Icon { get; set; }
    }

    class ViewHolderList : Java.Lang.Object
    {
        public TextView Text { get; set; }
        public CheckBox CheckBox { get; set; }

        public ImageView Icon { get; set; }
    }
}

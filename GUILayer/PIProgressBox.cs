/*
 * Shows a modal progress dialog made of a percentage bar, a label and a list of status texts. All
 * of its references are held in static fields, so a second Show replaces the ones kept from the
 * first. Show inflates the layout, fills the list from a key-sorted dictionary, starts the given
 * worker thread and then displays the dialog. SetActualStatus scrolls the list to a status key,
 * pProgressLabel sets the label, and Close dismisses the dialog. Close, pProgressLabel and
 * SetActualStatus's scrolling all require that Show ran first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

using Android.Content;
using Android.Util;
using Android.Widget;
using Android.OS;
using Android.App;
using Android.Views;
using Android.Content.Res;
using Java.Lang.Reflect;
using Java.Lang;
using Android.Views.Animations;
using Java.Util;
namespace GUILayer
{
    public class PIProgressBox
    {
        /// <summary>
        /// Kept from Show so that SetActualStatus can map a key to its list row. It is null until
        /// Show runs.
        /// </summary>
        static SortedDictionary<int, string> statusDict = null;
        private static ProgressBar _progressBar = null;
        private static CustomAlertDialog alertDialog = null;
        private static ListView list = null;
        private static TextView tv;

        public static ProgressBar pProgress
        {
            get
            {
                return _progressBar;
            }
        }

        /// <summary>
        /// Setter only. It throws a NullReferenceException until Show has assigned tv, and the new
        /// text must be set on the UI thread, as with any Android view.
        /// </summary>
        public static string pProgressLabel
        {
            set {
                tv.Text = value;
            }
        }

        public static void Close()
        {
            alertDialog.Dismiss();
        }

        /// <summary>
        /// The worker thread is started before the dialog is shown, so it may report progress
        /// before the dialog is visible. The bar starts at 1 of 100 and the label at "1%".
        /// </summary>
        public static void Show(PIForm form, SortedDictionary<int, string> dict, System.Threading.Thread delegaterThread)
        {
            var context = form.m_form;
            statusDict = dict;
            View view = ((LayoutInflater)context.GetSystemService("layout_inflater")).Inflate(PIResources.GetLayoutResource("custom_layout"), null);
            view.SetPadding(0, 0, 0, 0);
            var progressBarMax = view.FindViewById<ProgressBar>(PIResources.GetIdResource("progressBarToday"));
            _progressBar = progressBarMax;
            tv = view.FindViewById<TextView>(PIResources.GetIdResource("tv_progress_circle"));
            tv.Text = "1%";
            list = view.FindViewById<ListView>(PIResources.GetIdResource("List"));
            // The list ignores drag moves, so the user cannot scroll it. Only SetActualStatus
            // moves it.
            list.SetOnTouchListener(ListOnTouchListerner());
            list.Adapter = new HomeScreenAdapter(context, dict);

            alertDialog = new CustomAlertDialog(context);
            progressBarMax.Progress = 1;
            int maxValue = 100;
            progressBarMax.Max = maxValue;
            delegaterThread.Start();
            alertDialog.SetView(view);
            // Because the dialog is not cancelable, the back key and taps outside it leave it open
            // until Close is called.
            alertDialog.SetCancelable(false);
            alertDialog.Show();


        }

        private static Android.Views.View.IOnTouchListener ListOnTouchListerner()
        {
            return new ListOnTouchListener();
        }

        /// <summary>
        /// A key that is not in the dictionary, or a call made before Show, is ignored.
        /// </summary>
        public static void SetActualStatus(int p)
        {
            if (statusDict != null)
            {
                if (statusDict.ContainsKey(p))
                {
                    var pos = GetIndex(statusDict,p);
                    if (pos != -1)
                    {
                        list.SmoothScrollToPosition(pos);
                        TextView element = list.FindViewById<TextView>(PIResources.GetIdResource("Text1"));
                    }
                }
            }
        }
        /// <summary>
        /// Returns the 1-based position of ikey in ascending key order, or -1 if the key is absent.
        /// With keys 10, 20 and 30, the key 20 gives 2.
        /// </summary>
        public static int GetIndex(SortedDictionary<int, string> dictionary, int ikey)
        {
            int index = 1;
            foreach (KeyValuePair<int, string> item in dictionary)
            {
                if (item.Key == ikey)
                {
                    return index;
                }
                index++;
            }
            return -1;
        }
    }
    public class ListOnTouchListener : Java.Lang.Object, Android.Views.View.IOnTouchListener
    {
        /// <summary>
        /// Consumes only move events, so the list cannot be dragged while presses and releases
        /// still pass through.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            if (e.Action == MotionEventActions.Move)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Rows follow the dictionary's ascending key order. ElementAt walks the dictionary from its
    /// start on each call, so each row lookup costs time linear in the row's position.
    /// </summary>
    public class HomeScreenAdapter : BaseAdapter<string>
    {
        SortedDictionary<int, string> items;
        Context context;
        public HomeScreenAdapter(Context context, SortedDictionary<int, string> items)
            : base()
        {
            this.context = context;
            this.items = items;
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override string this[int position]
        {
            get { return items.ElementAt(position).Value; }
        }
        public override int Count
        {
            get { return items.Count; }
        }
        /// <summary>
        /// Reuses convertView when the list supplies one and inflates a new row only otherwise. The
        /// status text is shown in upper case.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
            {
                view = ((LayoutInflater)context.GetSystemService("layout_inflater")).Inflate(PIResources.GetLayoutResource("customview"), null);
            }
            view.FindViewById<TextView>(PIResources.GetIdResource("Text1")).Text = items.ElementAt(position).Value.ToUpperInvariant();
            return view;
        }
    }
}

// For the device host: prints the visible view tree and acts on views as a user would (tap, long tap, type, check,
// pick an item of an adapter view or the options menu). Each action runs on the UI thread and waits till it is idle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Runtime;
using Android.Widget;

namespace Android.Views
{
    public static class ViewHost
    {
        /// <summary>The view's id as named in the layout / Resource.Id ("" without one).</summary>
        public static string IdName(View v)
        {
            if (v.m_IdName != null) return v.m_IdName;
            string n = v.Id == 0 || v.Id == -1 ? null : AppResources.Name(v.Id);
            return n == null ? (v.Id > 0 ? v.Id.ToString() : "") : n.Substring(n.IndexOf('/') + 1);
        }

        static bool Shown(View v) => v.Visibility == ViewStates.Visible;

        /// <summary>The children that are on screen: a view animator and a pager show one.</summary>
        static IEnumerable<View> ShownChildren(View v)
        {
            if (v is ViewAnimator a) return a.CurrentView == null ? new View[0] : new[] { a.CurrentView };
            if (v is AndroidX.ViewPager.Widget.ViewPager p) return p.CurrentPage == null ? new View[0] : new[] { p.CurrentPage };
            if (v is AndroidX.DrawerLayout.Widget.DrawerLayout d) return d.m_Children.Where((c, i) => i == 0 || d.IsDrawerOpen(c)).ToArray();
            if (v is ViewGroup g) return g.m_Children.ToArray();
            return new View[0];
        }

        /// <summary>The first text shown in a view's subtree.</summary>
        static string FirstText(View v) => v is TextView t ? t.Text : ShownChildren(v).Select(FirstText).FirstOrDefault(s => !string.IsNullOrEmpty(s));

        /// <summary>One line: type, id, text and state of a view.</summary>
        public static string Describe(View v)
        {
            var sb = new StringBuilder(v.GetType().Name);
            string id = IdName(v);
            if (id != "") sb.Append(" #").Append(id);
            if (v is CompoundButton cb) sb.Append(cb.Checked ? " [x]" : " [ ]");
            if (v is TextView tv)
            {
                string text = tv.TransformationMethod is Android.Text.Method.PasswordTransformationMethod ? new string('*', tv.Text.Length) : tv.Text;
                if (text != "") sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
                else if (!string.IsNullOrEmpty(tv.Hint)) sb.Append(" (hint \"").Append(tv.Hint).Append("\")");
            }
            if (v is Spinner sp) sb.Append(" = \"").Append(sp.SelectedView == null ? sp.SelectedItem?.ToString() : FirstText(sp.SelectedView)).Append("\" (").Append(sp.Count).Append(" items)");
            if (v is ImageView iv && iv.Drawable != null) sb.Append(" img=").Append(iv.Drawable);
            if (v is ProgressBar pb) sb.Append(' ').Append(pb.Progress).Append('/').Append(pb.Max);
            if (v is Android.Webkit.WebView wv) sb.Append(" url=").Append(wv.Url).Append(" \"").Append(new string(Android.Text.Html.FromHtml(wv.Html ?? "").ToString().Take(120).ToArray()).Replace("\n", " ")).Append('"');
            if (v is AndroidX.ViewPager.Widget.ViewPager vp) sb.Append(" page ").Append(vp.CurrentItem);
            if (v is Android.InputMethodServices.KeyboardView kv && kv.Keyboard != null) sb.Append(" keys ").Append(string.Join(" ", kv.Keyboard.Keys.Select((k, i) => "#" + i + "=" + k.Label)));
            if (!v.Enabled) sb.Append(" disabled");
            if (v.IsFocused) sb.Append(" focused");
            if (v.Tag is Java.Lang.String tag) sb.Append(" tag=").Append(tag);
            return sb.ToString();
        }

        /// <summary>The visible tree under root, one view a line, indented; items of adapter views numbered.</summary>
        public static string Dump(View root)
        {
            var sb = new StringBuilder();
            StandIn.Run(() => Dump(root, 0, null, sb));
            return sb.ToString();
        }

        static void Dump(View v, int depth, string prefix, StringBuilder sb)
        {
            if (!Shown(v)) return;
            sb.Append(' ', depth * 2).Append(prefix).Append(Describe(v)).Append('\n');
            if (v is Spinner sp && sp.IsDropDownShowing)
                for (int i = 0; i < sp.Count; i++) sb.Append(' ', depth * 2 + 2).Append('#').Append(i).Append(' ').Append(FirstText(sp.Adapter.GetDropDownView(i, null, sp)) ?? sp.Adapter.GetItem(i)?.ToString()).Append('\n');
            if (v is AutoCompleteTextView ac && ac.IsPopupShowing && ac.Adapter != null)
                for (int i = 0; i < ac.Adapter.Count; i++) sb.Append(' ', depth * 2 + 2).Append('#').Append(i).Append(' ').Append(ac.Adapter.GetItem(i)).Append('\n');
            if (v is Spinner) return;
            int n = 0;
            foreach (View c in ShownChildren(v)) Dump(c, depth + 1, v is AdapterView ? "#" + n++ + " " : null, sb);
        }

        /// <summary>The n-th (from 1) visible view under root whose id name (or else text, tag, picture) is key.</summary>
        public static View Find(View root, string key, int n = 1)
        {
            View hit = null;
            Func<Func<View, bool>, View> nth = found => Walk(root).Where(found).Skip(n - 1).FirstOrDefault();
            StandIn.Run(() => hit = nth(v => IdName(v) == key) ?? nth(v => v is TextView t && t.Text == key)
                ?? nth(v => v.Tag is Java.Lang.String tag && tag.ToString() == key)
                ?? nth(v => v is ImageView iv && iv.Drawable?.ToString() == "drawable/" + key)); // an image button by its picture
            return hit;
        }

        static IEnumerable<View> Walk(View v) => Shown(v) ? new[] { v }.Concat(v is Spinner ? new View[0] : ShownChildren(v).SelectMany(Walk)) : new View[0];

        static void Act(Action a) { StandIn.Run(a); StandIn.WaitIdle(); }

        /// <summary>A tap: touch down and up, then the click (an item of a list is clicked as that item); a disabled view takes none.</summary>
        public static void Tap(View v) => Act(() =>
        {
            if (!v.Enabled) return;
            if (v.Parent is AdapterView av && !(av is Spinner) && !(av is ExpandableListView)) { int pos = av.IndexOfChild(v) - ((av as ListView)?.HeaderViewsCount ?? 0); if (pos >= 0) { v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, 0, 1, 1)); v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, 80, 1, 1)); av.PerformItemClick(v, pos, av.GetItemIdAtPosition(pos)); return; } }
            long t = Android.OS.SystemClock.UptimeMillis();
            v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, t, 1, 1));
            if (v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, t + 80, 1, 1))) return; // a touch listener took the tap
            if (v is EditText) v.RequestFocus();
            // A view that is not clickable of itself (text, image, layout) and has no click handler leaves the click to its parent.
            for (View p = v; p != null && !p.PerformClick() && !(p is Button || p is EditText || p is ImageButton); p = p.Parent as View) { }
        });

        /// <summary>A swipe from the screen's edge: opens the side drawer of the first drawer layout, or shuts it.</summary>
        public static void SwipeDrawer(View root) => Act(() =>
        {
            var d = Walk(root).OfType<AndroidX.DrawerLayout.Widget.DrawerLayout>().FirstOrDefault() ?? throw new ArgumentException("no drawer on this screen");
            if (d.IsDrawerOpen(8388611)) d.CloseDrawer(8388611); else d.OpenDrawer(8388611);
        });

        public static void LongTap(View v) => Act(() => { if (v.Enabled) v.PerformLongClick(); });

        /// <summary>Types text into a field as the keyboard does, one character at a time (clear empties it first).</summary>
        public static void Type(View v, string text, bool clear = true) => Act(() =>
        {
            var tv = (TextView)v;
            if (!tv.Enabled) return;
            tv.RequestFocus();
            if (clear && tv.Text.Length > 0) tv.Replace(0, tv.Text.Length, "");
            foreach (char c in text) tv.Replace(tv.SelectionStart, tv.SelectionEnd, c.ToString());
        });

        /// <summary>The keyboard's action key (Done/Next/... as the field's ImeOptions say).</summary>
        public static void Enter(View v) => Act(() => ((TextView)v).OnEditorAction(((TextView)v).ImeOptions == 0 ? Android.Views.InputMethods.ImeAction.Done : ((TextView)v).ImeOptions));

        public static void Check(View v, bool value) => Act(() => { if (v.Enabled && ((CompoundButton)v).Checked != value) v.PerformClick(); });

        /// <summary>Picks item position of a spinner, list, grid, auto-complete field or expandable list (its shown rows).</summary>
        public static void Pick(View v, int position) => Act(() =>
        {
            if (!v.Enabled) return;
            switch (v)
            {
                case Spinner s: s.PickItem(position); break;
                case AutoCompleteTextView a: a.PerformCompletion(position); break;
                case ExpandableListView e: e.GetChildAt(position).PerformClick(); break;
                case AdapterView l: { View row = l.GetChildAt(position + ((l as ListView)?.HeaderViewsCount ?? 0)); row.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, 0, 1, 1)); row.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, 80, 1, 1)); l.PerformItemClick(row, position, l.GetItemIdAtPosition(position)); break; } // the row is touched, then its item clicked
                case SeekBar b: b.Drag(position); break;
                case Android.Webkit.WebView w: w.ScrollTo(0, position); break;
                case Android.InputMethodServices.KeyboardView k: k.PressKey(position); break;
            }
        });

        /// <summary>The options menu of an activity, one item a line.</summary>
        public static string Menu(Android.App.Activity a)
        {
            var sb = new StringBuilder();
            StandIn.Run(() => { IMenu m = a.OptionsMenu; for (int i = 0; i < m.Size(); i++) if (((Android.Views.Menu.Item)m.GetItem(i)).Visible) sb.Append('#').Append(i).Append(' ').Append(m.GetItem(i)).Append(" (").Append(AppResources.Name(m.GetItem(i).ItemId)).Append(")\n"); });
            return sb.ToString();
        }

        public static void PickMenu(Android.App.Activity a, int index) => Act(() => a.OnOptionsItemSelected(a.OptionsMenu.GetItem(index)));
    }
}

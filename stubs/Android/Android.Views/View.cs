// Stand-in for Android.Views.View and ViewGroup: headless views that keep their state (id, tag, visibility,
// enabled, focus, layout params, background, children) and raise real .NET events.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum LayerType { None = 0, Software = 1, Hardware = 2 }
    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }
    [Flags] public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterVertical = 16, CenterHorizontal = 1, Center = 17, Start = 8388611, End = 8388613, FillHorizontal = 7, FillVertical = 112, Fill = 119 }

    public partial interface IViewParent { }

    public partial class View : Java.Lang.Object, IViewParent
    {
        Context m_Context;
        internal string m_IdName;
        static View s_Focused;
        IOnClickListener m_ClickListener;
        IOnTouchListener m_TouchListener;

        /// <summary>
        /// The attribute set and style arguments are ignored. Android's View constructor reads
        /// attributes from them; here the inflater sets only a few after construction.
        /// </summary>
        public View(Context context) { m_Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context => m_Context ?? Android.App.Application.Context;
        public Android.Content.Res.Resources Resources => Context.Resources;
        public int Id { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public float Alpha { get; set; } = 1f;
        /// <summary>
        /// Clickable, Focusable and FocusableInTouchMode start true on every view here; a plain
        /// Android View starts with them false, and widgets such as Button turn them on.
        /// </summary>
        public bool Clickable { get; set; } = true;
        public bool Focusable { get; set; } = true;
        public bool FocusableInTouchMode { get; set; } = true;
        public bool IsFocused => s_Focused == this;
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public IViewParent Parent { get; internal set; }
        public View RootView { get { View v = this; while (v.Parent is View p) v = p; return v; } }
        public Drawable Background { get; set; }
        public int PaddingLeft, PaddingTop, PaddingRight, PaddingBottom;
        /// <summary>
        /// Sizes are computed from the layout params each time they are read; Android reports 0
        /// until a measure and layout pass has run.
        /// </summary>
        public int MeasuredWidth => Width;
        public int MeasuredHeight => Height;
        /// <summary>The size its layout params give: match_parent the screen's, wrap_content an eighth of it.</summary>
        public int Width => Px(LayoutParameters?.Width ?? 0, Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels);
        public int Height => Px(LayoutParameters?.Height ?? 0, Android.Content.Res.Resources.System.DisplayMetrics.HeightPixels);
        static int Px(int v, int full) => v == ViewGroup.LayoutParams.MatchParent ? full : v == ViewGroup.LayoutParams.WrapContent ? full / 8 : v;
        public bool DrawingCacheEnabled { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public IBinder WindowToken => null;
        public Android.Views.Animations.Animation Animation { get; private set; }
        public int NextFocusForwardId { get; set; }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;
        public event EventHandler<ViewAttachedToWindowEventArgs> ViewAttachedToWindow;
        public event EventHandler<ViewDetachedFromWindowEventArgs> ViewDetachedFromWindow;

        // A view is attached while it hangs below the decor view of a window whose activity is not destroyed.
        internal bool m_WindowRoot;
        public bool IsAttachedToWindow => RootView.m_WindowRoot;
        internal void DispatchAttached(bool attached)
        {
            if (attached) ViewAttachedToWindow?.Invoke(this, new ViewAttachedToWindowEventArgs());
            else ViewDetachedFromWindow?.Invoke(this, new ViewDetachedFromWindowEventArgs());
            if (this is ViewGroup g) foreach (View child in g.m_Children.ToArray()) child.DispatchAttached(attached);
        }

        public void SetOnClickListener(IOnClickListener l) => m_ClickListener = l;
        public void SetOnTouchListener(IOnTouchListener l) => m_TouchListener = l;

        public virtual bool PerformClick()
        {
            bool done = m_ClickListener != null || Click != null;
            m_ClickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return done;
        }

        public bool PerformLongClick()
        {
            if (LongClick == null) return false;
            var e = new LongClickEventArgs(true);
            LongClick(this, e);
            return e.Handled;
        }

        /// <summary>Delivers a touch as Android does: Touch event / listener first, then OnTouchEvent.</summary>
        public bool DispatchTouchEvent(MotionEvent e)
        {
            // The Touch event or listener runs even on a disabled view, and a ViewGroup passes
            // nothing to its children. Android skips the listener on a disabled view and
            // dispatches to the child views.
            if (Touch != null) { var a = new TouchEventArgs(true, e); Touch(this, a); if (a.Handled) return true; }
            else if (m_TouchListener != null && m_TouchListener.OnTouch(this, e)) return true;
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public bool RequestFocus()
        {
            // Focus is a single static for the whole process. Android keeps one focused view per
            // window and also refuses focus to views that are hidden.
            if (s_Focused == this || !Focusable) return s_Focused == this;
            View old = s_Focused;
            s_Focused = this;
            old?.FocusChange?.Invoke(old, new FocusChangeEventArgs(true, false));
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, true));
            return true;
        }

        public void ClearFocus()
        {
            if (s_Focused != this) return;
            s_Focused = null;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, false));
        }


        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void SetBackgroundResource(int resid) => Background = new ResourceDrawable(resid);
        public void SetBackgroundDrawable(Drawable d) => Background = d;
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public void SetLayerType(LayerType layerType, Paint paint) { }

        /// <summary>
        /// These are empty because nothing is drawn or laid out, so invalidation and layout
        /// requests have no effect.
        /// </summary>
        public void Invalidate() { }
        public void PostInvalidate() { }
        public void RequestLayout() { }
        public void DestroyDrawingCache() { }
        public void RefreshDrawableState() { }
        /// <summary>
        /// The bounds are kept by replacing the layout params, where Android sets the view's frame
        /// and leaves its layout params alone.
        /// </summary>
        public void Layout(int l, int t, int r, int b) => LayoutParameters = new ViewGroup.LayoutParams(r - l, b - t);
        protected virtual void OnDraw(Canvas canvas) { }

        /// <summary>Draws the view into a new bitmap of its size through OnDraw.</summary>
        public Bitmap GetDrawingCache(bool autoScale)
        {
            // A fresh bitmap is made on every call, whether DrawingCacheEnabled is set or not. It
            // is filled only from a ColorDrawable background, no children are drawn, and autoScale
            // is ignored.
            Bitmap b = Bitmap.CreateBitmap(Math.Max(1, Width), Math.Max(1, Height), Bitmap.Config.Argb8888);
            if (Background is ColorDrawable cd) b.EraseColor(cd.Color);
            OnDraw(new Canvas(b));
            return b;
        }

        public void StartAnimation(Android.Views.Animations.Animation animation) { Animation = animation; animation?.Run(this); }
        public void ClearAnimation() { Animation?.Cancel(); Animation = null; }

        public bool Post(Action action) { Android.Runtime.StandIn.Post(action); return true; }
        public bool Post(Java.Lang.IRunnable action) => Post(action.Run);

        public View FindViewById(int id) => id == 0 || id == -1 ? null : FindViewTraversal(v => v.Id == id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public View FindViewWithTag(Java.Lang.Object tag) => tag == null ? null : FindViewTraversal(v => v.Tag != null && v.Tag.Equals(tag));
        internal virtual View FindViewTraversal(Predicate<View> match) => match(this) ? this : null;

        public partial interface IOnClickListener : IJavaObject { void OnClick(View v); }
        public partial interface IOnTouchListener : IJavaObject { bool OnTouch(View v, MotionEvent e); }

        public partial class LongClickEventArgs : EventArgs { public LongClickEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }
        public partial class TouchEventArgs : EventArgs { public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; } public bool Handled { get; set; } public MotionEvent Event { get; } }
        public partial class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs(bool handled, bool hasFocus) { Handled = handled; HasFocus = hasFocus; } public bool Handled { get; set; } public bool HasFocus { get; } }
        public partial class LayoutChangeEventArgs : EventArgs { }
        public partial class ViewAttachedToWindowEventArgs : EventArgs { }
        public partial class ViewDetachedFromWindowEventArgs : EventArgs { }
    }

    public partial class ViewGroup : View
    {
        internal readonly List<View> m_Children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount => m_Children.Count;
        public View GetChildAt(int index) => index >= 0 && index < m_Children.Count ? m_Children[index] : null;
        public int IndexOfChild(View child) => m_Children.IndexOf(child);

        public void AddView(View child) => AddView(child, -1, child.LayoutParameters);
        public void AddView(View child, int index) => AddView(child, index, child.LayoutParameters);
        public void AddView(View child, LayoutParams lp) => AddView(child, -1, lp);
        public virtual void AddView(View child, int index, LayoutParams lp)
        {
            // Android throws IllegalStateException here rather than InvalidOperationException.
            if (child.Parent != null) throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters = lp ?? GenerateLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            child.Parent = this;
            // An index past the end is appended here, where Android throws
            // IndexOutOfBoundsException.
            if (index < 0 || index > m_Children.Count) m_Children.Add(child); else m_Children.Insert(index, child);
            if (IsAttachedToWindow) child.DispatchAttached(true);
        }

        public void RemoveView(View view) { if (m_Children.Remove(view)) { view.Parent = null; if (IsAttachedToWindow) view.DispatchAttached(false); } }
        public virtual void RemoveAllViews() { View[] old = m_Children.ToArray(); m_Children.Clear(); foreach (View v in old) { v.Parent = null; if (IsAttachedToWindow) v.DispatchAttached(false); } }

        /// <summary>The layout params a child of this group gets (LinearLayout, RelativeLayout, ... give their own kind).</summary>
        internal virtual LayoutParams GenerateLayoutParams(int width, int height) => new MarginLayoutParams(width, height);

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        internal override View FindViewTraversal(Predicate<View> match)
        {
            if (match(this)) return this;
            foreach (View child in m_Children.ToArray())
            {
                View found = child.FindViewTraversal(match);
                if (found != null) return found;
            }
            return null;
        }

        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, FillParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }
}

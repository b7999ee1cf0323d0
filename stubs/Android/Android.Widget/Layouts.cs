// Stand-in for Android.Widget layouts and simple widgets: LinearLayout, RelativeLayout, FrameLayout, GridLayout, ScrollView,
// ViewAnimator/ViewFlipper/ViewSwitcher, ImageView/ImageButton, ProgressBar/SeekBar, VideoView and Toast (recorded).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;

namespace Android.Widget
{
    /// <summary>
    /// Layouts and widgets here mostly keep the values they are given. Each group makes its own
    /// layout params through GenerateLayoutParams, ViewAnimator keeps only a child index, SeekBar
    /// reports changes in progress to one listener, and Toast records its text.
    /// </summary>
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum LayoutRules { LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7, AlignBottom = 8, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15 }
    public enum ToastLength { Short = 0, Long = 1 }

    public partial class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Orientation Orientation { get; set; }
        /// <summary>
        /// WeightSum starts at 0 in this stub, while Android's LinearLayout starts it at -1, which
        /// means the sum of the children's weights.
        /// </summary>
        public float WeightSum { get; set; }
        public GravityFlags Gravity { get; private set; }
        /// <summary>
        /// Stores the gravity as given, while Android's LinearLayout.setGravity adds Start when no
        /// horizontal gravity is set and Top when no vertical one is.
        /// </summary>
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new partial class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public partial class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new partial class LayoutParams : MarginLayoutParams
        {
            readonly Dictionary<LayoutRules, int> m_Rules = new Dictionary<LayoutRules, int>();
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public void AddRule(LayoutRules verb, int subject) => m_Rules[verb] = subject;
        }
    }

    public partial class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new partial class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public GravityFlags Gravity { get; set; }
        }
    }

    /// <summary>A grid; the cells are the children with their row and column specs.</summary>
    public partial class GridLayout : ViewGroup
    {
        public GridLayout(Context context) : base(context) { }
        public GridLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int RowCount { get; set; }
        public int ColumnCount { get; set; }
        public Orientation Orientation { get; set; }
        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams { Width = width, Height = height };
        public static Spec InvokeSpec(int start) => new Spec(start, 1, 0);
        public static Spec InvokeSpec(int start, float weight) => new Spec(start, 1, weight);
        public static Spec InvokeSpec(int start, int size) => new Spec(start, size, 0);
        public static Spec InvokeSpec(int start, int size, float weight) => new Spec(start, size, weight);

        public partial class Spec : Java.Lang.Object
        {
            public Spec(int start, int size, float weight) { Start = start; Size = size; Weight = weight; }
            public int Start { get; } public int Size { get; } public float Weight { get; }
        }

        public new partial class LayoutParams : MarginLayoutParams
        {
            /// <summary>
            /// RowSpec and ColumnSpec stay null here, while Android's GridLayout.LayoutParams()
            /// uses the undefined spec for both.
            /// </summary>
            public LayoutParams() : base(WrapContent, WrapContent) { }
            public LayoutParams(Spec rowSpec, Spec columnSpec) : this() { RowSpec = rowSpec; ColumnSpec = columnSpec; }
            public Spec RowSpec { get; set; }
            public Spec ColumnSpec { get; set; }
        }
    }

    public partial class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
        public int ScrollX { get; private set; }
        public int ScrollY { get; private set; }
        /// <summary>
        /// Sets the position at once and exactly as given, while Android's ScrollView animates the
        /// move, clamps it to the child's scroll range and does nothing when there is no child.
        /// </summary>
        public void SmoothScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
        public virtual bool OnInterceptHoverEvent(MotionEvent e) => false;
    }

    /// <summary>Shows one child at a time (the others are not on screen).</summary>
    public partial class ViewAnimator : FrameLayout
    {
        int m_Displayed;
        public ViewAnimator(Context context) : base(context) { }
        public ViewAnimator(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public View CurrentView => GetChildAt(m_Displayed);
        /// <summary>
        /// Only the index changes in this stub, while Android's ViewAnimator also shows the chosen
        /// child, hides the others and runs the in and out animations.
        /// </summary>
        public int DisplayedChild
        {
            get => m_Displayed;
            set
            {
                int n = ChildCount;
                m_Displayed = n == 0 ? 0 : value >= n ? 0 : value < 0 ? n - 1 : value;
            }
        }
        public void ShowNext() => DisplayedChild = m_Displayed + 1;
        public void ShowPrevious() => DisplayedChild = m_Displayed - 1;
        public override void RemoveAllViews() { base.RemoveAllViews(); m_Displayed = 0; }
    }

    public partial class ViewFlipper : ViewAnimator
    {
        public ViewFlipper(Context context) : base(context) { }
        public ViewFlipper(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class ViewSwitcher : ViewAnimator
    {
        public ViewSwitcher(Context context) : base(context) { }
        public ViewSwitcher(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Drawable Drawable { get; private set; }
        public ScaleType GetScaleType() => m_ScaleType;
        ScaleType m_ScaleType = ScaleType.FitCenter;
        public int ImageAlpha { get; private set; } = 255;
        public void SetImageResource(int resId) => Drawable = new ResourceDrawable(resId);
        public void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable(bm);
        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
        public void SetScaleType(ScaleType scaleType) => m_ScaleType = scaleType;
        public void SetAlpha(int alpha) => ImageAlpha = alpha;
        /// <summary>
        /// The body is empty here, while Android's ImageView applies the color as a filter to its
        /// drawable.
        /// </summary>
        public void SetColorFilter(Color color) { }

        public sealed partial class ScaleType : Java.Lang.Object
        {
            readonly string m_Name;
            ScaleType(string name) { m_Name = name; }
            public static readonly ScaleType Center = new ScaleType("CENTER"), CenterCrop = new ScaleType("CENTER_CROP"), CenterInside = new ScaleType("CENTER_INSIDE"),
                FitCenter = new ScaleType("FIT_CENTER"), FitEnd = new ScaleType("FIT_END"), FitStart = new ScaleType("FIT_START"), FitXy = new ScaleType("FIT_XY"), Matrix = new ScaleType("MATRIX");
            public override string ToString() => m_Name;
        }
    }

    public partial class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class ProgressBar : View
    {
        int m_Progress;
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        /// <summary>
        /// Setting Max does not clamp the current progress here, while Android's setMax lowers a
        /// larger progress to the new maximum.
        /// </summary>
        public int Max { get; set; } = 100;
        public int Progress { get => m_Progress; set => SetProgress(value, false); }
        internal virtual void SetProgress(int progress, bool fromUser, bool animate) => m_Progress = Math.Max(0, Math.Min(Max, progress));
        public void SetProgress(int progress, bool animate) => SetProgress(progress, false, animate);
    }

    /// <summary>A progress bar the user drags; changes go to the listener / ProgressChanged with fromUser.</summary>
    public partial class SeekBar : ProgressBar
    {
        IOnSeekBarChangeListener m_Listener;
        public SeekBar(Context context) : base(context) { }
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void SetOnSeekBarChangeListener(IOnSeekBarChangeListener l) => m_Listener = l;
        internal override void SetProgress(int progress, bool fromUser, bool animate)
        {
            int old = Progress;
            base.SetProgress(progress, fromUser, animate);
            if (old == Progress) return;
            m_Listener?.OnProgressChanged(this, Progress, fromUser);
        }
        /// <summary>The user drags the thumb to progress.</summary>
        public void Drag(int progress)
        {
            m_Listener?.OnStartTrackingTouch(this);
            SetProgress(progress, true, false);
            m_Listener?.OnStopTrackingTouch(this);
        }

        public partial interface IOnSeekBarChangeListener : IJavaObject
        {
            void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser);
            void OnStartTrackingTouch(SeekBar seekBar);
            void OnStopTrackingTouch(SeekBar seekBar);
        }
    }

    public partial class VideoView : SurfaceView
    {
        public VideoView(Context context) : base(context) { }
        public VideoView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>A toast is recorded as device output when shown.</summary>
    public partial class Toast : Java.Lang.Object
    {
        readonly string m_Text;
        Toast(string text, ToastLength duration) { m_Text = text; Duration = duration; }
        public ToastLength Duration { get; set; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);
        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => new Toast(text?.ToString(), duration);
        /// <summary>
        /// An unknown resource id gives "#" followed by the id here, while Android throws
        /// Resources.NotFoundException.
        /// </summary>
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(AppResources.String(AppResources.Name(resId)?.Substring(7) ?? "") ?? "#" + resId, duration);
        public void Show() => Android.Runtime.StandIn.Record("toast", m_Text);
    }
}

// Stand-in for Android.Views.Animations: view animations run in real time on the UI thread; only their start and end
// (reported to the listener) matter headless. AnimationUtils reads the duration from Resources/anim XML.
using System;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;

namespace Android.Views.Animations
{
    public enum Dimension { Absolute = 0, RelativeToSelf = 1, RelativeToParent = 2 }
    public enum RepeatMode { Restart = 1, Reverse = 2 }

    public partial interface IInterpolator : IJavaObject { }
    public partial class LinearInterpolator : Java.Lang.Object, IInterpolator { }

    public partial class Animation : Java.Lang.Object
    {
        public const int Infinite = -1;
        IAnimationListener m_Listener;
        int m_Run;
        bool m_Running;
        public Animation() { }
        public long Duration { get; set; }
        public long StartOffset { get; set; }
        public int RepeatCount { get; set; }
        public RepeatMode RepeatMode { get; set; } = RepeatMode.Restart;
        public IInterpolator Interpolator { get; set; }
        public bool FillAfter { get; set; }
        public bool HasStarted => m_Run > 0;
        public bool HasEnded => m_Run > 0 && !m_Running;
        public void SetAnimationListener(IAnimationListener listener) => m_Listener = listener;

        /// <summary>Starts the animation on view: start now, end after its duration (never while repeating infinitely).</summary>
        internal void Run(View view)
        {
            int run = ++m_Run;
            m_Running = true;
            StandIn.Post(() => { if (run == m_Run) m_Listener?.OnAnimationStart(this); });
            // OnAnimationRepeat is never called in this stub, whereas Android calls it at each
            // repeat.
            if (RepeatCount != Infinite) StandIn.PostDelayed(() => End(run), StartOffset + Duration * (RepeatCount + 1));
        }
        void End(int run) { if (run != m_Run || !m_Running) return; m_Running = false; m_Listener?.OnAnimationEnd(this); }
        public void Cancel() { if (m_Running) { m_Running = false; StandIn.Post(() => m_Listener?.OnAnimationEnd(this)); } m_Run++; }
        public void Reset() { m_Running = false; m_Run++; }

        public partial interface IAnimationListener : IJavaObject
        {
            void OnAnimationEnd(Animation animation);
            void OnAnimationRepeat(Animation animation);
            void OnAnimationStart(Animation animation);
        }
    }

    public partial class AlphaAnimation : Animation { public AlphaAnimation(float fromAlpha, float toAlpha) { } }
    public partial class RotateAnimation : Animation
    {
        /// <summary>
        /// Both constructors ignore their arguments here; on Android they set the rotation range
        /// and pivot.
        /// </summary>
        public RotateAnimation(float fromDegrees, float toDegrees) { }
        public RotateAnimation(float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) { }
    }

    public static partial class AnimationUtils
    {
        /// <summary>An animation from Resources/anim: its length is the longest startOffset + duration of its parts.</summary>
        public static Animation LoadAnimation(Context context, int id)
        {
            XElement root = XDocument.Load(AppResources.File(id)).Root;
            long Attr(XElement e, string n) => long.TryParse((string)e.Attributes().FirstOrDefault(a => a.Name.LocalName == n), out long v) ? v : 0;
            var parts = root.DescendantsAndSelf().Where(e => e.Name.LocalName != "set").DefaultIfEmpty(root);
            var a = new Animation();
            a.Duration = parts.Max(e => Attr(e, "startOffset") + Attr(e, "duration"));
            a.RepeatCount = (int)parts.Min(e => Attr(e, "repeatCount"));
            return a;
        }
    }
}

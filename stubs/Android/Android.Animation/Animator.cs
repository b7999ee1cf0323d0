// Stand-in for Android.Animation: property animators run in real time on the UI thread; listeners get start and end.
using System.Linq;
using Android.Runtime;

namespace Android.Animation
{
    public abstract partial class Animator : Java.Lang.Object
    {
        readonly System.Collections.Generic.List<IAnimatorListener> m_Listeners = new System.Collections.Generic.List<IAnimatorListener>();
        int m_Run;
        internal abstract long TotalDuration { get; }
        public bool IsRunning { get; private set; }
        public void AddListener(IAnimatorListener listener) => m_Listeners.Add(listener);

        /// <summary>Runs in real time on the UI thread: start now, end after the duration.</summary>
        public virtual void Start()
        {
            int run = ++m_Run;
            IsRunning = true;
            Android.Runtime.StandIn.Post(() => { if (run == m_Run) foreach (var l in m_Listeners.ToArray()) l.OnAnimationStart(this); });
            Android.Runtime.StandIn.PostDelayed(() => { if (run != m_Run) return; IsRunning = false; foreach (var l in m_Listeners.ToArray()) l.OnAnimationEnd(this); }, TotalDuration);
        }
        public virtual void Cancel()
        {
            if (!IsRunning) return;
            IsRunning = false; m_Run++;
            foreach (var l in m_Listeners.ToArray()) { l.OnAnimationCancel(this); l.OnAnimationEnd(this); }
        }

        public partial interface IAnimatorListener : IJavaObject
        {
            void OnAnimationCancel(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationRepeat(Animator animation);
            void OnAnimationStart(Animator animation);
        }
    }

    public partial class ObjectAnimator : Animator
    {
        long m_Duration = 300;
        public Java.Lang.Object Target { get; private set; }
        public string PropertyName { get; private set; }
        /// <summary>
        /// The values are ignored and the target's property never changes, unlike Android, which
        /// animates it.
        /// </summary>
        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) => new ObjectAnimator { Target = target, PropertyName = propertyName };
        public ObjectAnimator SetDuration(long duration) { m_Duration = duration; return this; }
        internal override long TotalDuration => m_Duration;
    }

    /// <summary>Plays animators one after the other (Play(a).After(b): b, then a).</summary>
    public partial class AnimatorSet : Animator
    {
        readonly System.Collections.Generic.List<Animator> m_Sequence = new System.Collections.Generic.List<Animator>();
        /// <summary>
        /// Durations are summed as if every animator ran in turn, even ones added by Play alone,
        /// which Android starts together; the child animators themselves are never started.
        /// </summary>
        internal override long TotalDuration => m_Sequence.Sum(a => a.TotalDuration);
        public Builder Play(Animator anim) { if (!m_Sequence.Contains(anim)) m_Sequence.Add(anim); return new Builder(this, anim); }

        public partial class Builder : Java.Lang.Object
        {
            readonly AnimatorSet m_Set; readonly Animator m_Anim;
            internal Builder(AnimatorSet set, Animator anim) { m_Set = set; m_Anim = anim; }
            public Builder After(Animator anim) { m_Set.m_Sequence.Remove(anim); m_Set.m_Sequence.Insert(m_Set.m_Sequence.IndexOf(m_Anim), anim); return this; }
        }
    }
}

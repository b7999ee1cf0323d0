// Stand-in for Android.Views input types: MotionEvent, KeyEvent, Keycode, GestureDetector, SurfaceView/ISurfaceHolder.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6 }
    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }
    public enum Keycode
    {
        Unknown = 0, Back = 4, Num0 = 7, Num1, Num2, Num3, Num4, Num5, Num6, Num7, Num8, Num9, Star = 17, Pound = 18,
        A = 29, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Comma = 55, Period = 56, Space = 62, Enter = 66, Del = 67, Minus = 69, Equals = 70, Slash = 76, At = 77, Plus = 81, Menu = 82, Search = 84
    }

    public partial class MotionEvent : Java.Lang.Object
    {
        readonly float[] m_X, m_Y;
        public MotionEvent(MotionEventActions action, long eventTime, params float[] xy)
        {
            Action = action; EventTime = eventTime;
            m_X = new float[Math.Max(1, xy.Length / 2)]; m_Y = new float[m_X.Length];
            for (int i = 0; i + 1 < xy.Length; i += 2) { m_X[i / 2] = xy[i]; m_Y[i / 2] = xy[i + 1]; }
        }
        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action;
        public long EventTime { get; }
        public int PointerCount => m_X.Length;
        public float GetX() => m_X[0];
        public float GetY() => m_Y[0];
        public float GetX(int pointerIndex) => m_X[pointerIndex];
        public float GetY(int pointerIndex) => m_Y[pointerIndex];
    }

    public partial class KeyEvent : Java.Lang.Object
    {
        /// <summary>
        /// downTime, eventTime and repeat are discarded in this stub; Android's KeyEvent exposes
        /// them as DownTime, EventTime and RepeatCount.
        /// </summary>
        public KeyEvent(long downTime, long eventTime, KeyEventActions action, Keycode code, int repeat) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        public int UnicodeChar
        {
            get
            {
                int k = (int)KeyCode;
                if (k >= (int)Keycode.Num0 && k <= (int)Keycode.Num9) return '0' + k - (int)Keycode.Num0;
                if (k >= (int)Keycode.A && k <= (int)Keycode.Z) return 'a' + k - (int)Keycode.A;
                switch (KeyCode)
                {
                    case Keycode.Comma: return ','; case Keycode.Period: return '.'; case Keycode.Space: return ' ';
                    case Keycode.Minus: return '-'; case Keycode.Equals: return '='; case Keycode.Slash: return '/';
                    case Keycode.At: return '@'; case Keycode.Plus: return '+'; case Keycode.Star: return '*'; case Keycode.Pound: return '#';
                    case Keycode.Enter: return '\n';
                }
                return 0;
            }
        }
    }

    /// <summary>Recognises down, single tap and fling from the touches handed to OnTouchEvent.</summary>
    public partial class GestureDetector : Java.Lang.Object
    {
        readonly IOnGestureListener m_Listener;
        MotionEvent m_Down;
        public GestureDetector(IOnGestureListener listener) { m_Listener = listener; }

        public bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down: m_Down = e; return m_Listener.OnDown(e);
                case MotionEventActions.Up:
                    if (m_Down == null) return false;
                    MotionEvent down = m_Down; m_Down = null;
                    float dx = e.GetX() - down.GetX(), dy = e.GetY() - down.GetY();
                    // The tap area is a fixed 10 pixels here, where Android uses the device's
                    // touch slop, and any larger move becomes a fling with no minimum velocity,
                    // which Android requires.
                    if (Math.Abs(dx) < 10 && Math.Abs(dy) < 10) return m_Listener.OnSingleTapUp(e);
                    float dt = Math.Max(1, e.EventTime - down.EventTime) / 1000f;
                    return m_Listener.OnFling(down, e, dx / dt, dy / dt);
                case MotionEventActions.Move:
                    // The scroll distances here are the negated current coordinates, not the
                    // movement since the previous event as on Android; this stub never calls
                    // OnLongPress or OnShowPress.
                    return m_Down != null && m_Listener.OnScroll(m_Down, e, -e.GetX(), -e.GetY());
            }
            return false;
        }

        public partial interface IOnGestureListener : IJavaObject
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }
    }

    public enum SurfaceType { Normal = 0, Hardware = 1, Gpu = 2, PushBuffers = 3 }

    public partial interface ISurfaceHolder : IJavaObject
    {
        void AddCallback(ISurfaceHolderCallback callback);
        void SetType(SurfaceType type);
        void SetFixedSize(int width, int height);
        Surface Surface { get; }
    }

    /// <summary>A holder's surface: valid from SurfaceCreated until SurfaceDestroyed.</summary>
    public partial class Surface : Java.Lang.Object
    {
        public bool IsValid { get; internal set; }
    }

    public partial interface ISurfaceHolderCallback : IJavaObject
    {
        void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height);
        void SurfaceCreated(ISurfaceHolder holder);
        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    /// <summary>A surface is there as soon as someone listens, while its activity is visible: the callback gets
    /// SurfaceCreated and SurfaceChanged on the UI thread, SurfaceDestroyed when the activity is stopped or finished,
    /// and the first two again when a stopped activity comes back (ShowSurfaces).</summary>
    public partial class SurfaceView : View
    {
        static readonly List<SurfaceHolder> s_Holders = new List<SurfaceHolder>();
        public SurfaceView(Context context) : base(context) { Holder = new SurfaceHolder(this); }
        public SurfaceView(Context context, IAttributeSet attrs) : base(context, attrs) { Holder = new SurfaceHolder(this); }
        public ISurfaceHolder Holder { get; }

        // The activity's surfaces go when it is hidden and come back when it is shown; a finishing one's are forgotten.
        internal static void ShowSurfaces(Android.App.Activity activity, bool shown)
        {
            List<SurfaceHolder> hs;
            lock (s_Holders) { hs = s_Holders.FindAll(h => h.m_View.Context == activity); if (activity.IsFinishing) s_Holders.RemoveAll(hs.Contains); }
            foreach (var h in hs) h.Show(shown);
        }

        class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
        {
            internal readonly SurfaceView m_View;
            readonly List<ISurfaceHolderCallback> m_Callbacks = new List<ISurfaceHolderCallback>();
            int m_W, m_H;
            bool m_Shown = true;
            public SurfaceHolder(SurfaceView v) { m_View = v; }
            public void AddCallback(ISurfaceHolderCallback cb)
            {
                m_Callbacks.Add(cb);
                lock (s_Holders) if (!s_Holders.Contains(this)) s_Holders.Add(this);
                Android.Runtime.StandIn.Post(() => { if (m_Shown) Create(cb); });
            }
            public Surface Surface { get; } = new Surface();
            void Create(ISurfaceHolderCallback cb) { Surface.IsValid = true; cb.SurfaceCreated(this); cb.SurfaceChanged(this, Format.Rgb565, m_W > 0 ? m_W : m_View.Width, m_H > 0 ? m_H : m_View.Height); }
            internal void Show(bool shown)
            {
                if (shown == m_Shown) return;
                m_Shown = shown;
                if (!shown) Surface.IsValid = false;
                foreach (var cb in m_Callbacks.ToArray()) if (shown) Create(cb); else cb.SurfaceDestroyed(this);
            }
            public void SetType(SurfaceType type) { }
            /// <summary>
            /// The size is only stored for the next SurfaceChanged; on Android, setting a fixed
            /// size resizes the live surface and brings a new SurfaceChanged.
            /// </summary>
            public void SetFixedSize(int width, int height) { m_W = width; m_H = height; }
        }
    }
}

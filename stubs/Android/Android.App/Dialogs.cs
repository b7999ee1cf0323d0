// Stand-in for Android.App dialogs: a shown dialog is listed in StandIn.Dialogs (and recorded) until dismissed;
// an alert dialog's buttons are real buttons that the device host can click.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public partial class Dialog : Java.Lang.Object
    {
        public Dialog(Context context) { Context = context; }
        /// <summary>
        /// The theme id is ignored, whereas Android builds the dialog with that theme.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context) { }
        public Context Context { get; }
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public string Title { get; private set; }
        public void SetTitle(string title) => Title = title;
        public void SetCancelable(bool flag) => Cancelable = flag;
        public virtual void Show()
        {
            if (IsShowing) return;
            IsShowing = true;
            lock (StandIn.Dialogs) StandIn.Dialogs.Add(this);
            StandIn.Record("dialog", Describe());
        }
        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            lock (StandIn.Dialogs) StandIn.Dialogs.Remove(this);
        }
        public virtual void Cancel() => Dismiss();
        protected virtual string Describe() => Title ?? GetType().Name;
    }

    public partial class AlertDialog : Dialog
    {
        readonly Dictionary<int, Button> m_buttons = new Dictionary<int, Button>();
        protected AlertDialog(Context context) : base(context) { }
        public string Message { get; private set; }
        public int IconId { get; private set; }
        public View View { get; private set; }
        // The buttons by DialogButtonType (Positive -1, Negative -2, Neutral -3), for the host to list and click.
        public IReadOnlyDictionary<int, Button> Buttons => m_buttons;
        /// <summary>
        /// Buttons exist from Create on, so this returns them before Show, whereas Android returns
        /// null until the dialog has been created by showing it.
        /// </summary>
        public Button GetButton(int whichButton) { m_buttons.TryGetValue(whichButton, out var b); return b; }
        public void SetMessage(string message) => Message = message;
        protected override string Describe() => string.Join(" | ", new[] { Title, Message }.Where(s => !string.IsNullOrEmpty(s)).Concat(m_buttons.OrderBy(b => b.Key).Select(b => "[" + b.Value.Text + "]")));

        void AddButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var b = new Button(Context) { Text = text };
            b.Click += (s, e) => { handler?.Invoke(this, new DialogClickEventArgs((int)which)); Dismiss(); };
            m_buttons[(int)which] = b;
        }

        public partial class Builder : Java.Lang.Object
        {
            readonly Context m_context;
            string m_title, m_message; int m_icon; View m_view; bool m_cancelable = true;
            readonly List<Tuple<DialogButtonType, string, EventHandler<DialogClickEventArgs>>> m_buttons = new List<Tuple<DialogButtonType, string, EventHandler<DialogClickEventArgs>>>();
            public Builder(Context context) { m_context = context; }
            public Builder SetTitle(string title) { m_title = title; return this; }
            public Builder SetMessage(string message) { m_message = message; return this; }
            public Builder SetIcon(int iconId) { m_icon = iconId; return this; }
            public Builder SetView(View view) { m_view = view; return this; }
            public Builder SetCancelable(bool cancelable) { m_cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { m_buttons.Add(Tuple.Create(DialogButtonType.Positive, text, handler)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { m_buttons.Add(Tuple.Create(DialogButtonType.Negative, text, handler)); return this; }
            public AlertDialog Create()
            {
                var d = new AlertDialog(m_context) { Message = m_message, IconId = m_icon, View = m_view };
                d.SetTitle(m_title); d.SetCancelable(m_cancelable);
                foreach (var b in m_buttons) d.AddButton(b.Item1, b.Item2, b.Item3);
                return d;
            }
        }
    }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    public partial class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public ProgressDialogStyle Style { get; private set; }
        public int Progress { get; set; }
        public void SetProgressStyle(ProgressDialogStyle style) => Style = style;
    }
}

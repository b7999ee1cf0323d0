// Stand-in for Android.Widget text widgets: TextView, EditText, AutoCompleteTextView, Button and the compound buttons
// (CheckBox, RadioButton, ToggleButton, Switch) with RadioGroup. Text edits run through input filters and watchers.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
    public partial class TextView : View
    {
        /// <summary>
        /// Text lives in one string. Every edit, whether through Text, Append or Replace, runs the
        /// input filters in order. It then tells the watchers and events before, during and after
        /// the change, and moves the caret to the end of the inserted text.
        /// </summary>
        string m_Text = "";
        readonly List<ITextWatcher> m_Watchers = new List<ITextWatcher>();
        IInputFilter[] m_Filters = new IInputFilter[0];

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public string Text { get => m_Text; set => Replace(0, m_Text.Length, value ?? "", true); }
        public ICharSequence TextFormatted { get => new Java.Lang.String(m_Text); set => Text = value?.ToString(); }
        IEditable EditableText => new SpannableStringBuilder(m_Text, s => Text = s);
        public string Hint { get; set; }
        public Color CurrentTextColor { get; private set; } = Color.Black;
        public Color HintTextColor { get; private set; } = Color.Gray;
        public float TextSize { get; set; } = 14;
        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; }
        public ImeAction ImeOptions { get; set; }
        public ITransformationMethod TransformationMethod { get; set; }
        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }
        public bool ShowSoftInputOnFocus { get; set; } = true;
        public bool SelectAllOnFocus { get; private set; }

        public int Length() => m_Text.Length;
        public void SetTextColor(Color color) => CurrentTextColor = color;
        public void SetHintTextColor(Color color) => HintTextColor = color;
        /// <summary>
        /// The unit is ignored and the size is kept as given, while Android converts it to pixels,
        /// and TextSize then returns pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public void SetFilters(IInputFilter[] filters) => m_Filters = filters ?? new IInputFilter[0];
        public void AddTextChangedListener(ITextWatcher watcher) => m_Watchers.Add(watcher);
        public void Append(string text) => Replace(m_Text.Length, m_Text.Length, text);
        public void SetSelectAllOnFocus(bool selectAllOnFocus) => SelectAllOnFocus = selectAllOnFocus;
        public void SelectAll() { SelectionStart = 0; SelectionEnd = m_Text.Length; }
        public void SetSelection(int index) { SelectionStart = SelectionEnd = Clamp(index); }
        public void SetSelection(int start, int stop) { SelectionStart = Clamp(start); SelectionEnd = Clamp(stop); }
        /// <summary>
        /// This throws .NET's IndexOutOfRangeException, while Android throws Java's
        /// IndexOutOfBoundsException.
        /// </summary>
        int Clamp(int i) { if (i < 0 || i > m_Text.Length) throw new IndexOutOfRangeException("setSelection " + i + " out of bounds of length " + m_Text.Length); return i; }

        /// <summary>Replaces [start, end) by text as Android does: input filters, then before/on/after change to the watchers and events.</summary>
        public void Replace(int start, int end, string text) => Replace(start, end, text, false);

        /// <summary>An edit that the filters reduce to nothing tells no one (setText, notify, always does).</summary>
        void Replace(int start, int end, string text, bool notify)
        {
            foreach (IInputFilter f in m_Filters)
            {
                ICharSequence r = f.FilterFormatted(new Java.Lang.String(text), 0, text.Length, new SpannableString(m_Text), start, end);
                if (r != null) text = r.ToString();
            }
            if (!notify && start == end && text.Length == 0) return;
            ICharSequence before = new Java.Lang.String(m_Text);
            foreach (ITextWatcher w in m_Watchers.ToArray()) w.BeforeTextChanged(before, start, end - start, text.Length);
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(m_Text, start, end - start, text.Length));
            m_Text = m_Text.Substring(0, start) + text + m_Text.Substring(end);
            // After Text is set, the caret sits at the end of the new text here, while Android's
            // EditText.setText leaves it at the start.
            SelectionStart = SelectionEnd = start + text.Length;
            ICharSequence now = new Java.Lang.String(m_Text);
            foreach (ITextWatcher w in m_Watchers.ToArray()) w.OnTextChanged(now, start, end - start, text.Length);
            TextChanged?.Invoke(this, new TextChangedEventArgs(m_Text, start, end - start, text.Length));
            IEditable ed = EditableText;
            foreach (ITextWatcher w in m_Watchers.ToArray()) w.AfterTextChanged(ed);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(ed));
        }

        /// <summary>The keyboard's action key: the EditorAction event, else Next moves the focus on and Done hides the keyboard.</summary>
        public void OnEditorAction(ImeAction actionCode)
        {
            var e = new EditorActionEventArgs(false, actionCode, null);
            EditorAction?.Invoke(this, e);
            // Any EditorAction handler stops the default here, even when Handled stays false,
            // while Android still runs the default for an unhandled action. Done has no branch, so
            // the keyboard is not hidden as it is on Android. Next only follows
            // NextFocusForwardId, with no focus search when that id is unset.
            if (e.Handled || EditorAction != null) return;
            if (actionCode == ImeAction.Next) RootView.FindViewById(NextFocusForwardId)?.RequestFocus();
        }

        public partial class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }
    }

    public partial class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    /// <summary>Text field with a drop-down of the adapter's items, filtered by the adapter's filter as the text changes.</summary>
    public partial class AutoCompleteTextView : EditText
    {
        IListAdapter m_Adapter;
        public AutoCompleteTextView(Context context) : base(context) { TextChanged += (s, e) => Filter(); }
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { TextChanged += (s, e) => Filter(); }
        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
        public IListAdapter Adapter { get => m_Adapter; set => m_Adapter = value; }
        public void SetAdapter(IListAdapter adapter) => m_Adapter = adapter;
        const int Threshold = 2;
        public int ListSelection { get; set; }
        public bool IsPopupShowing { get; private set; }
        public void ShowDropDown() => IsPopupShowing = true;
        public void DismissDropDown() => IsPopupShowing = false;
        void Filter()
        {
            if (!Enabled || m_Adapter == null) return;
            // The drop-down opens whenever the text reaches the threshold, while Android opens it
            // only once filtering finds items.
            if (Text.Length >= Threshold) { (m_Adapter as IFilterable)?.Filter.InvokeFilter(Text); IsPopupShowing = true; }
            else IsPopupShowing = false;
        }
        /// <summary>Picks a drop-down item: its text goes into the field and ItemClick is raised.</summary>
        public void PerformCompletion(int position)
        {
            Java.Lang.Object item = m_Adapter.GetItem(position);
            Text = item?.ToString();
            IsPopupShowing = false;
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, this, position, m_Adapter.GetItemId(position)));
        }
    }

    public partial class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    /// <summary>A button with a checked state; a click toggles it and raises CheckedChange.</summary>
    public abstract partial class CompoundButton : Button
    {
        bool m_Checked;
        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public bool Checked
        {
            get => m_Checked;
            set { if (m_Checked == value) return; m_Checked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); (Parent as RadioGroup)?.ChildChecked(this); }
        }
        public virtual void Toggle() => Checked = !Checked;
        public override bool PerformClick() { Toggle(); return base.PerformClick(); }

        public partial class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public partial class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public partial class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public override void Toggle() { if (!Checked) Checked = true; }
    }

    public partial class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>Keeps one of its radio buttons checked and reports the change with the checked id.</summary>
    public partial class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public int CheckedRadioButtonId { get; private set; } = -1;
        public void Check(int id) { if (FindViewById(id) is RadioButton r) r.Checked = true; }
        internal void ChildChecked(CompoundButton b)
        {
            if (!b.Checked) return;
            foreach (RadioButton r in m_Children.OfType<RadioButton>().Where(r => r != b)) r.Checked = false;
            CheckedRadioButtonId = b.Id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(b.Id));
        }
        public override void AddView(View child, int index, ViewGroup.LayoutParams lp)
        {
            base.AddView(child, index, lp);
            if (child is RadioButton r && r.Checked) ChildChecked(r);
        }

        public partial class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }
    }
}

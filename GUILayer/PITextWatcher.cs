/*
 * Connects the search box to the drop-down adapter: each edit runs the given action and then
 * re-filters the adapter with the whole current text.
 */
using System;
using Android.Widget;
using Android.Content;
using Java.Lang;
using Android.Text;

namespace GUILayer
{
    // Applies the text-changed event to the drop-down adapter's filter
    class PITextWatcher : Java.Lang.Object, Android.Text.ITextWatcher, Android.Text.INoCopySpan, Android.Runtime.IJavaObject, IDisposable, Java.Interop.IJavaPeerable
    {
        private Action m_onTextChangedAction;
        private AutoCompleteDropDownAdapter<string> m_pAdapter;

        public PITextWatcher(Action onTextChangendAction, AutoCompleteDropDownAdapter<string> pAdapter)
        {
            m_pAdapter = pAdapter;
            m_onTextChangedAction = onTextChangendAction;
        }

        public void BeforeTextChanged(ICharSequence s, int start, int count, int after)
        {
        }

        public void OnTextChanged(ICharSequence s, int start, int before, int count)
        {
            m_onTextChangedAction?.Invoke();
        }

        public void AfterTextChanged(IEditable s)
        {
            // Reading Filter builds a new filter and makes it the adapter's current one.
            // InvokeFilter then filters on a worker thread and publishes the rows later on the UI
            // thread.
            m_pAdapter.Filter.InvokeFilter(s.ToString());
        }
    }
}

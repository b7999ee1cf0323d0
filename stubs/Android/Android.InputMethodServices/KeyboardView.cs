// Stand-in for Android.InputMethodServices: an on-screen keyboard from Resources/xml (rows of keys with codes and
// labels); a pressed key goes to the keyboard action listener.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.InputMethodServices
{
    public partial class Keyboard : Java.Lang.Object
    {
        /// <summary>
        /// Only each Key element's codes and keyLabel are read. A key without codes gets an empty
        /// array, unlike Android's Keyboard, which then uses the first character of the label as
        /// its code.
        /// </summary>
        public Keyboard(Context context, int xmlLayoutResId)
        {
            foreach (XElement k in XDocument.Load(AppResources.File(xmlLayoutResId)).Root.Descendants().Where(e => e.Name.LocalName == "Key"))
            {
                var a = new XmlAttributeSet(k);
                Keys.Add(new Key { Codes = (a["codes"] ?? "").Split(',').Where(c => c.Trim() != "").Select(c => int.Parse(c.Trim())).ToArray(), Label = AppResources.Text(a["keyLabel"]) });
            }
        }
        public IList<Key> Keys { get; } = new List<Key>();
        public partial class Key : Java.Lang.Object { public int[] Codes; public string Label; public override string ToString() => Label; }
    }

    public partial class KeyboardView : View
    {
        public KeyboardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Keyboard Keyboard { get; set; }
        public IOnKeyboardActionListener OnKeyboardActionListener { get; set; }

        /// <summary>A tap on the key at index: press, key (its codes), release.</summary>
        public void PressKey(int index)
        {
            Keyboard.Key k = Keyboard.Keys[index];
            var code = (Keycode)(k.Codes.Length > 0 ? k.Codes[0] : 0);
            OnKeyboardActionListener?.OnPress(code);
            OnKeyboardActionListener?.OnKey(code, k.Codes.Select(c => (Keycode)c).ToArray());
            OnKeyboardActionListener?.OnRelease(code);
        }

        public partial interface IOnKeyboardActionListener : IJavaObject
        {
            void OnKey([GeneratedEnum] Keycode primaryCode, [GeneratedEnum] Keycode[] keyCodes);
            void OnPress([GeneratedEnum] Keycode primaryCode);
            void OnRelease([GeneratedEnum] Keycode primaryCode);
            void OnText(Java.Lang.ICharSequence text);
            void SwipeDown();
            void SwipeLeft();
            void SwipeRight();
            void SwipeUp();
        }
    }
}

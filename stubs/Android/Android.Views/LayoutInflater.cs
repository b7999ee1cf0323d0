// Stand-in for Android.Views.LayoutInflater: builds the view tree of the app's layout XML (Resources/layout/<name>.xml
// next to the app) for a resource id, creating widgets and the app's own views through their (Context, IAttributeSet) ctor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    /// <summary>Resource names and files for the views: ids by StandIn's resource maps, plus ids made for names that only a layout has.</summary>
    public static class AppResources
    {
        static readonly Dictionary<string, int> s_Extra = new Dictionary<string, int>();
        static readonly Dictionary<int, string> s_ExtraNames = new Dictionary<int, string>();
        static readonly Dictionary<string, Dictionary<string, string>> s_Strings = new Dictionary<string, Dictionary<string, string>>();
        static int s_NextId = 0x7f700000;

        public static string Dir => System.IO.Path.Combine(StandIn.AppDir, "Resources");

        /// <summary>"kind/name" of a resource id, null if unknown.</summary>
        public static string Name(int id)
        {
            var n = StandIn.ResourceName(id);
            if (n != null) return n.Item1 + "/" + n.Item2;
            lock (s_Extra) return s_ExtraNames.TryGetValue(id, out string e) ? e : null;
        }

        /// <summary>Id of kind/name; a name that no Resource class has (e.g. "@+id/x" only in a layout) gets a new id.</summary>
        public static int Id(string kind, string name)
        {
            int id = StandIn.ResourceId(kind, name);
            if (id != 0) return id;
            lock (s_Extra)
            {
                if (s_Extra.TryGetValue(kind + "/" + name, out id)) return id;
                id = s_NextId++; s_Extra[kind + "/" + name] = id; s_ExtraNames[id] = kind + "/" + name; return id;
            }
        }

        /// <summary>The file of a layout, menu, anim, xml, drawable or raw resource (Resources/&lt;folder&gt;[-qualifier]/&lt;name&gt;.*).</summary>
        public static string File(int id, string ext = ".xml")
        {
            // The folder qualifier is never checked against the device configuration: the first
            // file with the name in any matching folder is taken, case-insensitively if no exact
            // match exists, where Android picks the best-matching qualifier.
            string n = id == 0 ? null : Name(id) ?? throw new InflateException("Resource ID #0x" + id.ToString("x") + " not found");
            string kind = n?.Substring(0, n.IndexOf('/')), name = n?.Substring(n.IndexOf('/') + 1);
            string folder = kind == "animation" ? "anim" : kind;
            var files = n == null || !Directory.Exists(Dir) ? new List<string>() : Directory.GetDirectories(Dir)
                .Where(d => System.IO.Path.GetFileName(d) == folder || System.IO.Path.GetFileName(d).StartsWith(folder + "-")).SelectMany(Directory.GetFiles).ToList();
            return files.FirstOrDefault(f => System.IO.Path.GetFileNameWithoutExtension(f) == name)
                ?? files.FirstOrDefault(f => string.Equals(System.IO.Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                ?? throw new InflateException("Resource file " + (n ?? "#0") + ext + " not found");
        }

        /// <summary>Value of a string resource: values-&lt;language&gt;/strings.xml for the current locale, else values/strings.xml.</summary>
        public static string String(string name)
        {
            string lang = Android.Content.Res.Resources.System.Configuration?.Locale?.Language ?? "";
            foreach (string dir in new[] { "values-" + lang, "values" })
            {
                Dictionary<string, string> d;
                lock (s_Strings)
                    if (!s_Strings.TryGetValue(dir, out d))
                    {
                        s_Strings[dir] = d = new Dictionary<string, string>();
                        string f = System.IO.Path.Combine(Dir, dir, "strings.xml");
                        if (System.IO.File.Exists(f))
                            foreach (XElement e in XDocument.Load(f).Root.Elements("string")) d[(string)e.Attribute("name")] = e.Value.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
                    }
                if (d.TryGetValue(name, out string v)) return v;
            }
            return null;
        }

        /// <summary>Resolves "@string/x" to its value; other text stays.</summary>
        internal static string Text(string v) => v != null && v.StartsWith("@string/") ? String(v.Substring(8)) ?? v : v;

        /// <summary>Id of "@+id/x", "@id/x", "@android:id/x", "@drawable/x" etc.</summary>
        internal static int Ref(string v)
        {
            if (string.IsNullOrEmpty(v) || v[0] != '@') return 0;
            string s = v.TrimStart('@', '+'); bool fw = s.StartsWith("android:"); if (fw) s = s.Substring(8);
            int slash = s.IndexOf('/'); if (slash < 0) return 0;
            if (fw && s.StartsWith("id/")) { FieldInfo f = typeof(Android.Resource.Id).GetFields().FirstOrDefault(x => string.Equals(x.Name, s.Substring(3).Replace("_", ""), StringComparison.OrdinalIgnoreCase)); if (f != null) return (int)f.GetValue(null); }
            string kind = s.Substring(0, slash);
            return Id(kind == "anim" ? "animation" : kind == "dimen" ? "dimension" : kind == "attr" ? "attribute" : kind, s.Substring(slash + 1));
        }
    }

    /// <summary>The XML attributes of one layout element (name without namespace prefix -> value).</summary>
    public partial class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        public XmlAttributeSet(XElement e) { foreach (XAttribute a in e.Attributes()) Values[a.Name.LocalName] = a.Value; }
        public string this[string name] => Values.TryGetValue(name, out string v) ? v : null;
    }

    public partial class LayoutInflater : Java.Lang.Object
    {
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        public LayoutInflater(Context context) { Context = context; }
        public Context Context { get; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public static LayoutInflater FromContext(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View v;
            if (resource == Android.Resource.Layout.SimpleSpinnerItem || resource == Android.Resource.Layout.SimpleSpinnerDropDownItem)
                v = new TextView(Context) { Id = Android.Resource.Id.Text1, LayoutParameters = Params(root, null) };
            else
            {
                XElement x = XDocument.Load(AppResources.File(resource)).Root;
                // A merge root adds its children to root whatever attachToRoot says and has no
                // check for a missing root, unlike Android, which throws InflateException unless
                // root is given and attachToRoot is true.
                if (x.Name.LocalName == "merge")
                {
                    foreach (XElement c in x.Elements()) AddChild(root, c);
                    return root;
                }
                v = Create(x, root);
            }
            if (root != null && attachToRoot) { root.AddView(v, v.LayoutParameters); return root; }
            return v;
        }

        void AddChild(ViewGroup parent, XElement c)
        {
            // The requestFocus tag is dropped here, while Android gives focus to the enclosing
            // view.
            if (c.Name.LocalName == "requestFocus") return;
            if (c.Name.LocalName == "include")
            {
                var a = new XmlAttributeSet(c);
                // Of the include tag's own attributes only id is applied; Android also lets its
                // layout_width, layout_height and visibility override those of the included root.
                View inc = Inflate(AppResources.Ref(a["layout"]), parent, false);
                if (a["id"] != null) { inc.Id = AppResources.Ref(a["id"]); inc.m_IdName = a["id"]; }
                if (inc != parent) parent.AddView(inc, inc.LayoutParameters);
                return;
            }
            View v = Create(c, parent);
            parent.AddView(v, v.LayoutParameters);
        }

        View Create(XElement x, ViewGroup parent)
        {
            string name = x.Name.LocalName == "view" ? (string)x.Attribute("class") : x.Name.LocalName;
            var attrs = new XmlAttributeSet(x);
            Type t = ViewType(name) ?? throw new InflateException("Binary XML file: Error inflating class " + name);
            ConstructorInfo ci = t.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
            View v;
            // A class without a (Context, IAttributeSet) constructor still gets built through its
            // (Context) one, where Android fails the inflation with InflateException.
            try { v = ci != null ? (View)ci.Invoke(new object[] { Context, attrs }) : (View)Activator.CreateInstance(t, Context); }
            catch (TargetInvocationException e) { throw new InflateException("Binary XML file: Error inflating class " + name + ": " + e.InnerException.Message, e.InnerException); }
            Apply(v, attrs);
            v.LayoutParameters = Params(parent, attrs);
            if (v is ViewGroup g) foreach (XElement c in x.Elements()) AddChild(g, c);
            return v;
        }

        static ViewGroup.LayoutParams Params(ViewGroup parent, XmlAttributeSet a)
        {
            // A missing layout_width or layout_height becomes wrap_content here; Android throws
            // because a layout_width or layout_height attribute must be supplied.
            int w = Dim(a?["layout_width"]), h = Dim(a?["layout_height"]);
            ViewGroup.LayoutParams lp = parent != null ? parent.GenerateLayoutParams(w, h) : new ViewGroup.MarginLayoutParams(w, h);
            if (lp is ViewGroup.MarginLayoutParams m && a != null)
            {
                int all = a["layout_margin"] != null ? Dim(a["layout_margin"]) : 0;
                m.SetMargins(a["layout_marginLeft"] != null ? Dim(a["layout_marginLeft"]) : all, a["layout_marginTop"] != null ? Dim(a["layout_marginTop"]) : all,
                    a["layout_marginRight"] != null ? Dim(a["layout_marginRight"]) : all, a["layout_marginBottom"] != null ? Dim(a["layout_marginBottom"]) : all);
            }
            if (lp is LinearLayout.LayoutParams ll && float.TryParse(a?["layout_weight"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float wt)) ll.Weight = wt;
            return lp;
        }

        /// <summary>match_parent -1, wrap_content -2, "12px" as is, "12dp"/"12sp" times the screen density.</summary>
        static int Dim(string v)
        {
            float density = Android.Content.Res.Resources.System.DisplayMetrics.Density;
            if (v == null || v == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
            if (v == "match_parent" || v == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
            string n = new string(v.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            // The cast truncates, so 1.5dp at density 1.5 gives (int)2.25 = 2. Android rounds
            // dimension pixel sizes and scales sp by the font scale as well. A "@dimen/x"
            // reference has no leading digits and falls back to wrap_content here.
            return float.TryParse(n, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? (int)(v.EndsWith("px") ? f : f * density) : ViewGroup.LayoutParams.WrapContent;
        }

        static void Apply(View v, XmlAttributeSet a)
        {
            if (a["id"] != null) { v.Id = AppResources.Ref(a["id"]); v.m_IdName = a["id"].Substring(a["id"].IndexOf('/') + 1); }
            if (a["tag"] != null) v.Tag = AppResources.Text(a["tag"]);
            if (a["visibility"] != null) v.Visibility = a["visibility"] == "gone" ? ViewStates.Gone : a["visibility"] == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (a["enabled"] != null) v.Enabled = a["enabled"] != "false";
            if (a["background"] is string bg) { if (bg.StartsWith("#")) v.SetBackgroundColor(Color.ParseColor(bg)); else if (bg.StartsWith("@drawable/")) v.SetBackgroundResource(AppResources.Ref(bg)); }
            if (v is TextView tv)
            {
                if (a["text"] != null) tv.Text = AppResources.Text(a["text"]);
                if (a["hint"] != null) tv.Hint = AppResources.Text(a["hint"]);
            }
            if (v is CompoundButton cb && a["checked"] != null) cb.Checked = a["checked"] == "true";
            if (v is ImageView iv && a["src"] != null && a["src"].StartsWith("@")) iv.SetImageResource(AppResources.Ref(a["src"]));
            if (v is LinearLayout lin && a["orientation"] != null) lin.Orientation = a["orientation"] == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
        }

        /// <summary>Widget short name (Button, View, WebView) or the full/Java-style name of a view class of the app.</summary>
        static Type ViewType(string name)
        {
            lock (s_Types)
            {
                if (s_Types.TryGetValue(name, out Type t)) return t;
                Assembly own = typeof(View).Assembly;
                if (!name.Contains('.'))
                    t = new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(p => own.GetType(p + name)).FirstOrDefault(x => x != null);
                else
                {
                    var views = AppDomain.CurrentDomain.GetAssemblies().SelectMany(asm => { try { return asm.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                        .Where(x => typeof(View).IsAssignableFrom(x) && !x.IsAbstract).ToList();
                    string simple = name.Substring(name.LastIndexOf('.') + 1);
                    t = views.FirstOrDefault(x => string.Equals(x.FullName, name, StringComparison.OrdinalIgnoreCase))
                        ?? views.FirstOrDefault(x => x.Name == simple) ?? views.FirstOrDefault(x => string.Equals(x.Name, simple, StringComparison.OrdinalIgnoreCase));
                }
                return s_Types[name] = t;
            }
        }
    }

    public partial class InflateException : Exception
    {
        public InflateException(string message) : base(message) { }
        public InflateException(string message, Exception inner) : base(message, inner) { }
    }

}

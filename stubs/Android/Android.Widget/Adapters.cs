// Stand-in for Android.Widget adapters: IAdapter family, BaseAdapter(<T>), ArrayAdapter(<T>), BaseExpandableListAdapter, Filter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    public partial interface IAdapter : IJavaObject
    {
        int Count { get; }
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        int ViewTypeCount { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        int GetItemViewType(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }
    public partial interface IListAdapter : IAdapter { bool AreAllItemsEnabled(); bool IsEnabled(int position); }
    public partial interface ISpinnerAdapter : IAdapter { View GetDropDownView(int position, View convertView, ViewGroup parent); }
    public partial interface IFilterable : IJavaObject { Filter Filter { get; } }
    public partial interface IExpandableListAdapter : IJavaObject
    {
        int GroupCount { get; }
        bool HasStableIds { get; }
        Java.Lang.Object GetGroup(int groupPosition);
        Java.Lang.Object GetChild(int groupPosition, int childPosition);
        long GetGroupId(int groupPosition);
        long GetChildId(int groupPosition, int childPosition);
        int GetChildrenCount(int groupPosition);
        View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        bool IsChildSelectable(int groupPosition, int childPosition);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<DataSetObserver> m_Observers = new List<DataSetObserver>();
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual int ViewTypeCount => 1;
        public virtual int GetItemViewType(int position) => 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;
        /// <summary>
        /// Duplicates are added and unknown observers are ignored on removal. Android's
        /// DataSetObservable throws for a null or already registered observer, and also when
        /// unregistering one it does not hold.
        /// </summary>
        public virtual void RegisterDataSetObserver(DataSetObserver observer) { lock (m_Observers) m_Observers.Add(observer); }
        public virtual void UnregisterDataSetObserver(DataSetObserver observer) { lock (m_Observers) m_Observers.Remove(observer); }
        public virtual void NotifyDataSetChanged() { DataSetObserver[] o; lock (m_Observers) o = m_Observers.ToArray(); foreach (var x in o) x.OnChanged(); }
        public virtual void NotifyDataSetInvalidated() { DataSetObserver[] o; lock (m_Observers) o = m_Observers.ToArray(); foreach (var x in o) x.OnInvalidated(); }

        /// <summary>A .NET value as the Java object an adapter hands out.</summary>
        internal static Java.Lang.Object ToJava(object o) => o == null ? null : o as Java.Lang.Object ?? (o is string s ? new Java.Lang.String(s) : (Java.Lang.Object)new Wrapped(o));
    }

    public abstract partial class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => ToJava(this[position]);
    }

    /// <summary>Shows each item's ToString in the TextView of the given layout (the whole view or the field id).</summary>
    public partial class ArrayAdapter : BaseAdapter, IFilterable
    {
        internal IList m_Objects;
        IList m_Original;
        readonly int m_Resource, m_FieldId;
        int m_DropDownResource;
        Filter m_Filter;

        public ArrayAdapter(Context context, int resource) : this(context, resource, 0, new List<object>()) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId) : this(context, resource, textViewResourceId, new List<object>()) { }
        public ArrayAdapter(Context context, int resource, IList objects) : this(context, resource, 0, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList objects)
        {
            Context = context; m_Resource = m_DropDownResource = resource; m_FieldId = textViewResourceId; m_Objects = objects ?? new List<object>();
        }
        public ArrayAdapter(Context context, int resource, Java.Lang.Object[] objects) : this(context, resource, 0, objects.ToList()) { }

        public Context Context { get; }
        public override int Count => m_Objects.Count;
        public override Java.Lang.Object GetItem(int position) => ToJava(m_Objects[position]);
        public override long GetItemId(int position) => position;
        public int GetPosition(Java.Lang.Object item) => m_Objects.IndexOf(item);
        public void SetDropDownViewResource(int resource) => m_DropDownResource = resource;
        public void Add(Java.Lang.Object item) => Change(() => List.Add(item));
        public void Insert(Java.Lang.Object item, int index) => Change(() => List.Insert(index, item));
        public void Remove(Java.Lang.Object item) => Change(() => List.Remove(item));
        public void AddAll(ICollection collection) => Change(() => { foreach (object o in collection) List.Add(o); });
        public void Clear() => Change(() => List.Clear());

        /// <summary>The full list (the one items are added to, also while a filter shows a part).</summary>
        internal IList List => m_Original ?? m_Objects;
        /// <summary>
        /// Any change drops the current filter and shows the full list again. Android's
        /// ArrayAdapter adds to the unfiltered list and keeps showing the filtered one.
        /// </summary>
        internal void Change(Action a) { a(); if (m_Original != null) m_Objects = m_Original; m_Original = null; NotifyDataSetChanged(); }

        public override View GetView(int position, View convertView, ViewGroup parent) => Bind(position, convertView, parent, m_Resource);
        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => Bind(position, convertView, parent, m_DropDownResource);

        View Bind(int position, View convertView, ViewGroup parent, int resource)
        {
            View v = convertView ?? LayoutInflater.From(Context).Inflate(resource, parent, false);
            // A layout whose root is not a TextView throws InvalidCastException here. A missing
            // field id fails on the next line with a null reference. Android reports both as
            // IllegalStateException with a message.
            TextView text = m_FieldId == 0 ? (TextView)v : v.FindViewById<TextView>(m_FieldId);
            text.Text = m_Objects[position]?.ToString();
            return v;
        }

        /// <summary>Keeps the items whose text, or a word of it, starts with the typed text.</summary>
        public virtual Filter Filter => m_Filter ?? (m_Filter = new ArrayFilter(this));

        class ArrayFilter : Filter
        {
            readonly ArrayAdapter m_A;
            public ArrayFilter(ArrayAdapter a) { m_A = a; }
            protected override FilterResults PerformFiltering(ICharSequence constraint)
            {
                string c = constraint?.ToString().ToLowerInvariant() ?? "";
                var all = m_A.List.Cast<object>().ToList();
                var hits = c == "" ? all : all.Where(o => (o?.ToString().ToLowerInvariant() ?? "").Split(' ').Prepend((o?.ToString() ?? "").ToLowerInvariant()).Any(w => w.StartsWith(c))).ToList();
                return new FilterResults { Values = new Wrapped(hits), Count = hits.Count };
            }
            protected override void PublishResults(ICharSequence constraint, FilterResults results)
            {
                if (m_A.m_Original == null) m_A.m_Original = m_A.m_Objects;
                m_A.m_Objects = (IList)((Wrapped)results.Values).Value;
                m_A.NotifyDataSetChanged();
            }
        }

        public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId)
        {
            // Only the unqualified values folder is read, so arrays in configuration folders such
            // as values-fr are never picked. Android chooses the array for the current
            // configuration.
            string name = AppResources.Name(textArrayResId); name = name?.Substring(name.IndexOf('/') + 1);
            var items = new List<object>();
            foreach (string f in System.IO.Directory.GetFiles(System.IO.Path.Combine(AppResources.Dir, "values"), "*.xml"))
                foreach (XElement a in XDocument.Load(f).Root.Elements().Where(e => e.Name.LocalName.EndsWith("array") && (string)e.Attribute("name") == name))
                    items.AddRange(a.Elements("item").Select(i => (object)new Java.Lang.String(Android.Views.AppResources.Text(i.Value))));
            return new ArrayAdapter(context, textViewResId, items);
        }
    }

    public partial class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource) : base(context, resource, new List<T>()) { }
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, AsList(objects)) { }
        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, new List<T>(objects)) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, AsList(objects)) { }
        static IList AsList(IList<T> l) => l as IList ?? new List<T>(l);
        public new T GetItem(int position) => (T)m_Objects[position];
        public int GetPosition(T item) => m_Objects.IndexOf(item);
        public void Add(T item) => Change(() => List.Add(item));
        public void Insert(T item, int index) => Change(() => List.Insert(index, item));
        public void Remove(T item) => Change(() => List.Remove(item));
        public void AddAll(ICollection<T> collection) => Change(() => { foreach (T o in collection) List.Add(o); });
    }

    public abstract partial class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
    {
        readonly List<DataSetObserver> m_Observers = new List<DataSetObserver>();
        protected BaseExpandableListAdapter() { }
        public abstract int GroupCount { get; }
        public abstract bool HasStableIds { get; }
        public abstract Java.Lang.Object GetGroup(int groupPosition);
        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
        public abstract long GetGroupId(int groupPosition);
        public abstract long GetChildId(int groupPosition, int childPosition);
        public abstract int GetChildrenCount(int groupPosition);
        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        public abstract bool IsChildSelectable(int groupPosition, int childPosition);
        /// <summary>
        /// Unlike Android's observable, which throws for null, duplicate or unknown observers, this
        /// list takes duplicates and ignores unknown removals.
        /// </summary>
        public virtual void RegisterDataSetObserver(DataSetObserver observer) => m_Observers.Add(observer);
        public virtual void UnregisterDataSetObserver(DataSetObserver observer) => m_Observers.Remove(observer);
        public virtual void NotifyDataSetChanged() { foreach (var o in m_Observers.ToArray()) o.OnChanged(); }
    }

    /// <summary>Filters on a worker thread and publishes the results on the UI thread, as Android does.</summary>
    public abstract partial class Filter : Java.Lang.Object
    {
        protected Filter() { }
        protected abstract FilterResults PerformFiltering(ICharSequence constraint);
        protected abstract void PublishResults(ICharSequence constraint, FilterResults results);
        public void InvokeFilter(ICharSequence constraint)
        {
            // Each call filters on its own task, so with quick typing the results may be published
            // out of order. Android queues requests on one thread and drops those already
            // superseded.
            System.Threading.Tasks.Task.Run(() =>
            {
                FilterResults r;
                try { r = PerformFiltering(constraint); } catch (System.Exception) { r = null; }
                Android.Runtime.StandIn.Post(() => PublishResults(constraint, r ?? new FilterResults()));
            });
        }
        public void InvokeFilter(string constraint) => InvokeFilter(constraint == null ? null : (ICharSequence)new Java.Lang.String(constraint));

        public partial class FilterResults : Java.Lang.Object
        {
            public int Count { get; set; }
            public Java.Lang.Object Values { get; set; }
        }
    }
}

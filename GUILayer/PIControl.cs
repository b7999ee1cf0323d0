/*
 * Wraps an Android View in a PIControl and builds the matching wrapper subclass for any view
 * through FromView. The static constructor fills a table once, mapping native view types to the
 * wrapper types allowed for them. FromView climbs the view's base types to the nearest registered
 * one, checks the request against that entry and caches one wrapper per view in a static weak
 * table. Events are wired by reflection. HandleAddEvent stores each subscriber in a private
 * m_Event<name> event and, on the first subscription for that name, hooks the view's native event
 * to a forwarder that calls InvokeEvent.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.App;
using Android.Graphics;
using Android.Text;
using Color = Android.Graphics.Color;
using PointF = System.Drawing.PointF;
using Android.Views.InputMethods;
using Android.Content;
using GUILayer.Exceptions;

namespace GUILayer
{
    public class PIControl : Java.Lang.Object
    {
        #region Variables

        /// <summary>
        /// Names of native view events this wrapper has already hooked, so each native event gets
        /// exactly one forwarder however many subscribers join. GotFocus and LostFocus both
        /// register "FocusChange" but hook it only once.
        /// </summary>
        private HashSet<string> m_hEventSet = new HashSet<string>();
        private Vibrator myVib;

        #endregion Variables

        /// <summary>
        /// Hiding uses Gone, so the view also gives up its layout space. The getter is true only
        /// for Visible, so an Invisible view also reads false.
        /// </summary>
        public bool pbVisible
        {
            get
            {
                return pView.Visibility == ViewStates.Visible;
            }
            set
            {
                if (value == true)
                {
                    pView.Visibility = Android.Views.ViewStates.Visible;
                }
                else
                {
                    pView.Visibility = Android.Views.ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Drops the cached drawing, marks the view for redraw and re-evaluates its drawable state,
        /// so the next draw picks up changes. The view is not re-measured here.
        /// </summary>
        public void RefreshLayout()
        {
            pView.DestroyDrawingCache();
            pView.Invalidate();
            pView.RefreshDrawableState();
        }

        /// <summary>
        /// Setting false does nothing. Setting true only requests focus, which the view may refuse,
        /// so the getter can still read false afterwards.
        /// </summary>
        public bool pbFocused
        {
            get
            {
                return pView.IsFocused;
            }
            set
            {
                if (value == true)
                {
                    pView.RequestFocus();
                }
            }
        }

        /// <summary>
        /// Like pbEnabled, but always keeps full opacity, so a disabled view does not look dimmed.
        /// </summary>
        public bool pbEnabledWithoutAlpha
        {
            get
            {
                return pView.Enabled;
            }
            set
            {
                pView.Enabled = value;

                pView.Alpha = 1.0f;
            }
        }

        /// <summary>
        /// Disabling also fades the view to 20% opacity; enabling restores it to 100%.
        /// </summary>
        public bool pbEnabled
        {
            get
            {
                return pView.Enabled;
            }
            set
            {
                pView.Enabled = value;

                if (value)
                    pView.Alpha = 1.0f;
                else
                    pView.Alpha = 0.2f;
            }
        }






        /// <summary>
        /// Form this wrapper belongs to, set by the constructor. GetControl and pParent pass it on
        /// to every wrapper they create.
        /// </summary>
        PIForm m_ParentForm;

        public PIForm pForm
        {
            get
            {
                return m_ParentForm;
            }
        }




            #region Events

        /// <summary>
        /// Backing event for CheckedChange. Its name must be "m_Event" plus the native event name,
        /// because HandleAddEvent and InvokeEvent look it up by that string.
        /// </summary>
        private event EventHandler<Android.Widget.RadioGroup.CheckedChangeEventArgs> m_EventCheckedChange;

            /// <summary>
            /// [EVENT] CheckedChange
            /// </summary>
            public event EventHandler CheckedChange
        {
            add
            {
                // The subscriber is wrapped so it receives this wrapper as sender, together with
                // the RadioGroup's event args.
                HandleAddEvent<Android.Widget.RadioGroup.CheckedChangeEventArgs>("CheckedChange", (object sender, Android.Widget.RadioGroup.CheckedChangeEventArgs e) =>
                {
                    value(this, e);
                });
            }
            remove { }
        }
        private event EventHandler m_EventClick;

        /// <summary>
        /// [EVENT] Click
        /// </summary>
        public event EventHandler Click
        {
            add
            {
                // Uses the non-generic overload with vibrate set, so each forwarded click first
                // vibrates the device. Here the caller's own delegate is stored, not a wrapping
                // lambda, which is what lets the remove accessor below take it out again.
                HandleAddEvent("Click", value, true);
            }
            remove
            {
                m_EventClick -= value;
            }
        }

        /// <summary>
        /// [EVENT] GotFocus
        /// </summary>
        private event EventHandler<Android.Views.View.FocusChangeEventArgs> m_EventFocusChange;
        public event EventHandler GotFocus
        {
            add
            {
                // GotFocus and LostFocus share the "FocusChange" native event and its backing
                // field. Each subscriber filters on HasFocus, so a given focus change reaches only
                // the matching side.
                HandleAddEvent<Android.Views.View.FocusChangeEventArgs>("FocusChange", (object sender, Android.Views.View.FocusChangeEventArgs e) =>
                    {
                        if (e.HasFocus == true)
                        {
                            value(this, e);
                        }
                    });
            }
            remove { }
        }

        /// <summary>
        /// [EVENT] MouseDown
        /// </summary>
        private event EventHandler<Android.Views.View.TouchEventArgs> m_EventTouch;
        public event EventHandler MouseDown
        {
            add
            {
                // MouseDown and MouseUp share the "Touch" native event, and each subscriber checks
                // the action. A move event therefore reaches neither of them.
                HandleAddEvent<Android.Views.View.TouchEventArgs>("Touch", (object sender, Android.Views.View.TouchEventArgs e) =>
                {
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        value(this, e);
                    }
                    // Leaves the touch unhandled so the view keeps its own touch processing, such
                    // as click detection. Every Touch subscriber sets the same value, so the final
                    // result stays false.
                    e.Handled = false;
                });
            }
            remove { }
        }

        /// <summary>
        /// [EVENT] LostFocus
        /// </summary>
        public event EventHandler LostFocus
        {
            add
            {
                HandleAddEvent<Android.Views.View.FocusChangeEventArgs>("FocusChange", (object sender, Android.Views.View.FocusChangeEventArgs e) =>
                    {
                        if (e.HasFocus == false)
                        {
                            value(this, e);
                        }
                    });
            }
            remove { }
        }

        /// <summary>
        /// [EVENT] MouseUp
        /// </summary>
        public event EventHandler MouseUp
        {
            add
            {
                HandleAddEvent<Android.Views.View.TouchEventArgs>("Touch", (object sender, Android.Views.View.TouchEventArgs e) =>
                {
                    if (e.Event.Action == MotionEventActions.Up)
                    {
                        value(this, e);
                    }
                    e.Handled = false;
                });
            }
            remove { }
        }

        #endregion Events

        /// <summary>
        /// Adds ev to this wrapper's private "m_Event"+name event. Only on the first subscription
        /// of that name does it also add a forwarder to the view's native event of the same name.
        /// The forwarder reads the private event when it fires, so later subscribers are reached
        /// without another hookup. A name with no matching event makes FindEvent return null, and
        /// AddEvent then throws a NullReferenceException.
        /// </summary>
        protected void HandleAddEvent<T>(string sEventName, EventHandler<T> ev) where T : EventArgs
        {
            AddEvent(this, "m_Event" + sEventName, ev);

            if (m_hEventSet.Contains(sEventName) == false)
            {
                AddEvent(pView, sEventName, new EventHandler<T>((object sender, T e) =>
                {
                    InvokeEvent(this, "m_Event" + sEventName, this, e);
                }));
                m_hEventSet.Add(sEventName);
            }
        }

        /// <summary>
        /// Same flow for plain EventHandler events. The vibrate flag is captured by the forwarder
        /// created on the first subscription, so later calls for the same name cannot change it.
        /// </summary>
        protected void HandleAddEvent(string sEventName, EventHandler ev, bool vibrate = false)
        {
            AddEvent(this, "m_Event" + sEventName, ev);

            if (m_hEventSet.Contains(sEventName) == false)
            {
                AddEvent(pView, sEventName, new EventHandler((object sender, EventArgs e) =>
                {
                    if (vibrate)
                    {
                        // The vibrator is fetched from the form on every forwarded event. It
                        // vibrates for 150 milliseconds before the subscribers run.
                        myVib = (Vibrator)pForm.GetMForm().GetSystemService(Context.VibratorService);
                        myVib.Vibrate(150L);
                    }
                    InvokeEvent(this, "m_Event" + sEventName, this, e);
                }));
                m_hEventSet.Add(sEventName);
            }
        }

        /// <summary>
        /// Fires the private delegate field named by handler on obj, passing args. Field-like
        /// events compile to a private field of the same name, and GetField finds a private field
        /// only on its declaring type, hence the walk up the base types. If no field exists or it
        /// has no subscribers, nothing happens.
        /// </summary>
        internal static void InvokeEvent(object obj, string handler, params object[] args)
        {
            FieldInfo fiHandler = null;
            Type tObject = obj.GetType();

            while (fiHandler == null && tObject != null)
            {
                fiHandler = tObject.GetField(handler, BindingFlags.Instance | BindingFlags.NonPublic);
                if (fiHandler == null)
                {
                    tObject = tObject.BaseType;
                }
            }

            if (fiHandler != null)
            {
                object oDelegate = fiHandler.GetValue(obj);
                if (oDelegate != null)
                {
                    try
                    {
                        // Reflection calls the delegate's Invoke, which runs every subscriber in
                        // turn. args must match the delegate's parameters, here (sender, e).
                        oDelegate.GetType().GetMethod("Invoke").Invoke(oDelegate, args);
                    }
                    catch (Exception ex)
                    {
                        ShowException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Unwraps to the innermost exception, such as a handler's own error inside the
        /// TargetInvocationException from reflection. It prints that exception's type, message and
        /// stack trace to the console, then throws it again, so the failure still reaches whoever
        /// raised the native event.
        /// </summary>
        private static void ShowException(Exception ex)
        {
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            Console.Out.WriteLine(".....................................................");
            Console.Out.WriteLine("EXCEPTION TYPE : " + ex.GetType().ToString());
            Console.Out.WriteLine("EXCEPTION MESSAGE : " + ex.Message);
            Console.Out.WriteLine(ex.StackTrace);
            Console.Out.WriteLine(".....................................................");
            throw ex;
        }

        /// <summary>
        /// Subscribes evHandler to the named event on obj by invoking the event's add accessor.
        /// GetAddMethod(true) also returns non-public accessors, which the private m_Event events
        /// require.
        /// </summary>
        protected void AddEvent(object obj, string sEventName, Delegate evHandler)
        {
            FindEvent(obj, sEventName).GetAddMethod(true).Invoke(obj, new object[] { evHandler });
        }

        /// <summary>
        /// Looks for an instance event among non-public members first, then among public ones,
        /// climbing base types until one is found. Returns null when no type in the chain declares
        /// it.
        /// </summary>
        private static EventInfo FindEvent(object obj, string sEventName)
        {
            Type tObject = obj.GetType();
            EventInfo eiEvent = null;

            while (tObject != null && eiEvent == null)
            {
                eiEvent = tObject.GetEvent(sEventName, BindingFlags.Instance | BindingFlags.NonPublic);
                if (eiEvent == null)
                {
                    eiEvent = tObject.GetEvent(sEventName);
                }
                if (eiEvent == null)
                {
                    tObject = tObject.BaseType;
                }
            }

            return eiEvent;
        }

        /// <summary>
        /// Resolves a layout id from its string name, finds that view in this control's subtree and
        /// wraps it as T through FromView, so the usual type checks and the cache apply. An unknown
        /// name gives id 0 and throws CGUIException. A known id that is not in this subtree gives a
        /// null view, on which FromView fails.
        /// </summary>
        public T GetControl<T>(string sControlId) where T : PIControl
        {
            int nControlId = PIResources.GetIdResource(sControlId);
            if (nControlId == 0)
                throw new CGUIException("ControlId not found :" + sControlId);


            View gElement = pView.FindViewById(nControlId);

            return FromView<T>(this.pForm, gElement);
        }



        public void SetBackgroundColor(Color color)
        {
            pView.SetBackgroundColor(color);
        }

        /// <summary>
        /// Converts from a System.Drawing color using only red, green and blue. The source's alpha
        /// is not carried over.
        /// </summary>
        public void SetBackgroundColor(System.Drawing.Color color)
        {
            pView.SetBackgroundColor(new Color(color.R, color.G, color.B));
        }

        /// <summary>
        /// Height in dp, converted through PIDevice from the layout params' pixel height. It
        /// reflects the requested height, not the measured one.
        /// </summary>
        public float Height
        {
            get
            {
                return PIDevice.GetDP(pView.LayoutParameters.Height);
            }
            set
            {
                pView.LayoutParameters.Height = PIDevice.GetPixel(value);
            }
        }

        public PointF Location
        {
            get
            {
                return PointF.Empty;
            }
            set
            {
            }
        }
        /// <summary>
        /// Wraps the parent view as its default wrapper type, or returns its cached wrapper.
        /// Returns null when the parent is not a View, as for a root view. An unregistered parent
        /// type makes FromView throw.
        /// </summary>
        public PIControl pParent
        {
            get
            {
                View vgControl = pView.Parent as View;
                if (vgControl != null)
                {
                    return FromView<PIControl>(this.pForm, vgControl);
                }

                return null;
            }
        }


        /// <summary>
        /// [ATTRIBUTE] Control's TAG. You can use it to store some internal data
        /// </summary>
        public object pTag { get; set; }

        /// <summary>
        /// [ATTRIBUTE] Control's View
        /// </summary>
        public View pView { get; set; }

        /// <summary>
        /// FromView creates wrappers by finding a non-public constructor taking (PIForm, View), so
        /// every subclass needs one with exactly that signature.
        /// </summary>
        protected PIControl(PIForm parent, View view)
        {
            m_ParentForm = parent;
            pView = view;
        }

        //--------------------------------------------------------- F U N C T I O N ---------------------------------------------------------
        /// <summary>
        ///     [FUNC] From View Function
        /// </summary>
        /// <param name="form"></param>
        /// <param name="view"></param>
        /// <returns>Pi-GUI Control Type</returns>
        public static PIType FromView<PIType>(PIForm form, View view) where PIType : PIControl
        {
            // True when the caller asks for plain PIControl. In that case the view's registered
            // default wrapper is built, and no allowed-type check is made.
            bool bDerived = typeof(PIType) == typeof(PIControl);

            // Get the native type of the view
            Type tView = view.GetType();

            // Get the type of the PI view
            Type tPIView = typeof(PIType);

            if (tPIView.IsGenericType == true)
            {
                // Closes any generic request over object so it matches the table, which registers
                // generic wrappers as, for example, PIComboBox<Object>. A request for
                // PIComboBox<string> is checked as PIComboBox<object>, but PIComboBox<string> is
                // still the type that gets built.
                tPIView = tPIView.GetGenericTypeDefinition().MakeGenericType(new Type[] { typeof(object) });
            }

            // Find the most near view in hierachy
            while (m_dicCompatibleTypes.ContainsKey(tView) == false && tView != typeof(View))
            {
                // Climbs to the nearest registered ancestor. An AutoCompleteTextView, which is not
                // registered, reaches EditText and is handled as PITextBox; a LinearLayout reaches
                // ViewGroup. The loop stops at View, which is not registered, so unrelated types
                // end at the throw below.
                tView = tView.BaseType;
            }

            if (m_dicCompatibleTypes.ContainsKey(tView) == false)
            {
                throw new CGUIException("Don't know how to handle GUI type :" + view.GetType().ToString());
            }

            // For a typed request, the wanted wrapper must be listed for that ancestor. Asking for
            // PILabel on an EditText fails, because EditText lists only PITextBox.
            if (bDerived == false && m_dicCompatibleTypes[tView].pAllowedPITypes.Contains(tPIView) == false)
            {
                throw new CGUIException("Conversion from GUI type «" + view.GetType().ToString() + "» to PIType «" + tPIView.ToString() + "» is not allowed");
            }

            Type tTypeToBuild = bDerived == true ? m_dicCompatibleTypes[tView].pDefaultPIType : typeof(PIType);


            // Build derived object of the right instance if needed. Default is based of PIControl
            PIControl xControl;
            // A cached wrapper is reused only if it already has the requested type. Otherwise a
            // new one is built and replaces it in the cache, so a view holds only its latest
            // wrapper.
            if (m_dicControls.TryGetValue(view, out xControl) == true && xControl is PIType)
            {
                return xControl as PIType;
            }

            // Only non-public instance constructors taking exactly (PIForm, View) are considered;
            // a public constructor does not match.
            ConstructorInfo cConstructor = tTypeToBuild.GetConstructor(
                    BindingFlags.Instance | BindingFlags.NonPublic,
                    null,
                    new Type[] { typeof(PIForm), typeof(View) },
                    null);

            if (cConstructor == null)
            {
                throw new CGUIException("The GUI type «" + view.GetType().ToString() + "» is missing a constructor with parameters PIForm, View ");
            }

            PIControl tControl;

            try
            {
                tControl = cConstructor.Invoke(new object[] { form, view }) as PIControl;
            }
            catch (Exception ex)
            {
                // Reflection wraps constructor errors in TargetInvocationException. The innermost
                // message is logged, but the bare throw rethrows the caught wrapper exception
                // unchanged.
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                PIDevice.LogLine(ex.Message);
                throw;
            }

            // The map holds its views weakly: a wrapper lives as long as its view.
            m_dicControls.Remove(view);
            // Add throws when the key already exists, hence the Remove before it. That case arises
            // when the cached wrapper was of another type.
            m_dicControls.Add(view, tControl);

            return tControl as PIType;
        }

        /// <summary>
        /// Maps each native view type to its wrapper rules. The static constructor fills it once;
        /// afterwards it is only read.
        /// </summary>
        private static Dictionary<Type, CPITypeInformation> m_dicCompatibleTypes;
        /// <summary>
        /// Shared by all wrappers and forms and keyed by the native View instance, so asking twice
        /// for the same view with the same type returns the same wrapper.
        /// </summary>
        private static System.Runtime.CompilerServices.ConditionalWeakTable<View, PIControl> m_dicControls = new System.Runtime.CompilerServices.ConditionalWeakTable<View, PIControl>();

        /// <summary>
        /// Registers each native type with its wrappers; the first one listed is the default used
        /// for FromView&lt;PIControl&gt;. Lookup matches the exact type before any ancestor, so
        /// Button wins over its base TextView, and EditText maps to PITextBox while a plain
        /// TextView defaults to PILabel. A repeated key would make Dictionary.Add throw and fail
        /// type initialization.
        /// </summary>
        static PIControl()
        {
            Dictionary<Type, CPITypeInformation> dicTypes = new Dictionary<Type, CPITypeInformation>();

            dicTypes.Add(typeof(Android.Widget.CheckBox), new CPITypeInformation(typeof(PICheckBox), typeof(PICustomCheckBox)));
            dicTypes.Add(typeof(Android.Widget.ListView), new CPITypeInformation(typeof(PIListView)));
            // Any ViewGroup without a more specific entry gets PIContainer by default. This is the
            // wrapper pControls and pParent produce for plain layouts.
            dicTypes.Add(typeof(Android.Views.ViewGroup), new CPITypeInformation(typeof(PIContainer), typeof(PIListViewItem), typeof(PITabControl), typeof(PILayoutList), typeof(PILayoutListPos), typeof(PILayoutListForOrder), typeof(PILayoutListForTour), typeof(PILayoutListForPackageUnit), typeof(PILayoutListPosElement), typeof(PILinearLayout), typeof(PIGallery), typeof(PILayoutListLE), typeof(PILayoutListForMessage), typeof(PILayoutListForAddTourStop), typeof(PIButtonWithText), typeof(PINavigationImageView), typeof(PIFrameLayout), typeof(PIRecyclerView)));
            dicTypes.Add(typeof(Android.Widget.Button), new CPITypeInformation(typeof(PIButton)));
            dicTypes.Add(typeof(Android.Widget.ImageButton), new CPITypeInformation(typeof(PIButton)));
            dicTypes.Add(typeof(Android.Widget.EditText), new CPITypeInformation(typeof(PITextBox)));
            dicTypes.Add(typeof(Android.Widget.TextView), new CPITypeInformation(typeof(PILabel), typeof(PIWebViewTextBox), typeof(PITextBox)));
            dicTypes.Add(typeof(Android.Widget.Spinner), new CPITypeInformation(typeof(PIComboBox<Object>), typeof(PIComboBoxElement<Object>), typeof(PIImageComboBox), typeof(PILanguageComboBox<Object>), typeof(PISpinnerAdvanced<Object>), typeof(MultiSpinner), typeof(MultiSpinnerWithInput), typeof(PIAutoCompleteBox<Object>)));
            dicTypes.Add(typeof(Android.Widget.ImageView), new CPITypeInformation(typeof(PIImage), typeof(PISignature), typeof(PIAutoSignature)));
            dicTypes.Add(typeof(Android.Widget.RadioGroup), new CPITypeInformation(typeof(PIRadioButtonGroup)));
            dicTypes.Add(typeof(Android.Views.SurfaceView), new CPITypeInformation(typeof(PISurfaceView)));
            dicTypes.Add(typeof(Android.Widget.ToggleButton), new CPITypeInformation(typeof(PIToogleButton)));
            dicTypes.Add(typeof(Android.Widget.ViewSwitcher), new CPITypeInformation(typeof(PIViewSwitcher)));
            dicTypes.Add(typeof(Android.Widget.ViewFlipper), new CPITypeInformation(typeof(PIViewFlipper)));
            // ELViewPager has its own entry below, which is matched before any ancestor entry and
            // allows only PIViewPager.
            dicTypes.Add(typeof(AndroidX.ViewPager.Widget.ViewPager), new CPITypeInformation(typeof(PIPopupViewFlipper), typeof(PIViewPager)));
            dicTypes.Add(typeof(ELViewPager), new CPITypeInformation(typeof(PIViewPager)));
            dicTypes.Add(typeof(AndroidX.DrawerLayout.Widget.DrawerLayout), new CPITypeInformation(typeof(PIDrawerLayout)));
            dicTypes.Add(typeof(Android.Widget.RadioButton), new CPITypeInformation(typeof(PIRadioButton)));

            m_dicCompatibleTypes = dicTypes;
        }


        /// <summary>
        /// The allowed wrappers for one native type. The first argument is the default and is also
        /// in the allowed set. At least one type is required, or reading index 0 throws.
        /// </summary>
        private class CPITypeInformation
        {
            public HashSet<Type> pAllowedPITypes { get; set; }
            public Type pDefaultPIType { get; set; }

            public CPITypeInformation(params Type[] arrAllowedTypes)
            {
                this.pDefaultPIType = arrAllowedTypes[0];
                this.pAllowedPITypes = new HashSet<Type>(arrAllowedTypes);
            }
        }
    }
}

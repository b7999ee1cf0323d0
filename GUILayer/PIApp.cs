/*
 * Bootstraps the Android application and finds, by reflection over the loaded assemblies, the
 * app's PIApp subclass and its starting form. Android creates the Application through the JNI
 * constructor. That constructor loads one extra named assembly. It then registers with PIForm the
 * first assembly holding an ELActivity subclass marked LinkedPIForm, together with the first
 * PIForm subclass marked GUIEntryPointAttribute. OnCreate stores the context, instance and content
 * resolver in static properties, reads the package version data, and calls ApplicationStarted on
 * the lazily created pCurrent. The static properties stay null until OnCreate has run.
 */
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace GUILayer
{
    /// <summary>
    /// Marker that pCurrent looks for: the first PIApp subclass carrying it becomes the running
    /// application object.
    /// </summary>
    [System.AttributeUsageAttribute(System.AttributeTargets.Class,
        AllowMultiple = false, Inherited = false)]
    public class ApplicationType : Attribute 
    { 
        
    }

    /// <summary>
    /// Marker that GetStartingPIForm looks for on PIForm subclasses; the type it finds is handed to
    /// PIForm.RegisterMainAssembly as the starting form.
    /// </summary>
    [System.AttributeUsageAttribute(System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class GUIEntryPointAttribute : Attribute
    {

    }

    /// <summary>
    /// Subclasses need a public parameterless constructor, since pCurrent builds them with
    /// Activator.CreateInstance.
    /// </summary>
    public abstract class PIApp
    {
        [Android.App.Application]
        public class AndroidApplication : Android.App.Application
        {
            public static Context pAppContext { get; set; }
            public static PIApp.AndroidApplication pInstance { get; set; }
            
            public override void OnCreate()
            {
                // These three are set before base.OnCreate and before ApplicationStarted, so
                // start-up code can already reach the context, the instance and the resolver
                // through the statics.
                pAppContext = this.BaseContext;
                pInstance = this;
                PIApp.pContentResolver = this.ContentResolver;
                base.OnCreate();
                //
                // Make application start the current PIApp
                //
                PackageInfo pInfo = this.PackageManager.GetPackageInfo(this.PackageName, 0);
                // VersionName is the display string; the integer VersionCode is exposed as
                // pDatabaseVersion.
                pVersionNumber = pInfo.VersionName;
                pDatabaseVersion = pInfo.VersionCode;
                                
                // The first access to pCurrent creates the subclass instance; if no type is marked
                // ApplicationType, pCurrent is null and this call throws NullReferenceException.
                PIApp.pCurrent.ApplicationStarted();
            }

            public void RegisterBroadCast(BroadcastReceiver receiver, IntentFilter filter)
            {
                this.RegisterReceiver(receiver, filter);
            }

            public static void RegisterBroadCastReceiver(BroadcastReceiver receiver, IntentFilter filter)
            {
                // Static variant for callers without the instance; it depends on OnCreate having
                // set pInstance first.
                pInstance.RegisterReceiver(receiver, filter);                
            }

            public override void OnTerminate()
            {
                PIApp.pCurrent.ApplicationEnded();
                base.OnTerminate();
            }

            public static Context GetAppBaseContext()
            {
                return pAppContext;
            }

            /// <summary>
            /// it will conatin the jni refhandler i.e. C# runtime disposes the object after inlining into c# And now this object will be only accessible by java
            /// thats the reason it should be defined in the constructor. the reference of the object will always be into java e.g private view(javaonly) is in activity and control(only c#)
            /// you can only copy the object into c# not the pointer, as the object will be inlined automatically into c# so no need to define a constructor which takes a javaref.
            /// </summary>
            /// <param name="javaReference"></param>
            /// <param name="transfer"></param>
            protected AndroidApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
                // Loading the named assembly first puts it in GetAssemblies, so the search below
                // can find activity types in it. FirstOrDefault passes null when no assembly has
                // an ELActivity subclass with LinkedPIForm; that lookup includes inherited
                // attributes.
                Assembly.Load("MobileTrack");
                PIForm.RegisterMainAssembly(
                AppDomain.CurrentDomain
                .GetAssemblies().Where(
                    aAssembly => aAssembly.GetTypes().Any(
                        type => type.IsSubclassOf(typeof(ELActivity)) && type.GetCustomAttributes(typeof(LinkedPIForm), true).Length > 0
                                        )).FirstOrDefault(), GetStartingPIForm());
               
            }
        }

        internal static ContentResolver pContentResolver
        {
            get;
            private set;
        }

        public static string pVersionNumber
        {
            get;
            private set;
        }
        public static int pDatabaseVersion { get; private set; }

        public abstract void ApplicationStarted();

        /// <summary>
        /// Cached instance; the assembly search runs only while this is null, so a search that
        /// finds nothing is repeated on every access.
        /// </summary>
        private static PIApp m_Current;
        public static PIApp pCurrent 
        {
            get 
            {
                if (m_Current == null)
                {                    
                    // Assemblies are scanned in load order and the first match wins; a marked
                    // subclass in a later assembly is ignored.
                    foreach (var aAssembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type classToCreate = aAssembly.GetTypes().FirstOrDefault(t => t.IsSubclassOf(typeof(PIApp))
                                && t.GetCustomAttributes(typeof(ApplicationType), false).Length > 0);

                        if (classToCreate != null)
                        {
                            classToCreate.GetCustomAttributes(typeof(ApplicationType), false);
                            m_Current = Activator.CreateInstance(classToCreate) as PIApp;
                            break;
                        }
                    }
                }

                return m_Current;
            }
        }
        /// <summary>
        /// Cached like m_Current; it stays null, and the scan repeats, when no form carries
        /// GUIEntryPointAttribute.
        /// </summary>
        static Type m_StartingPIForm;
        private static Type GetStartingPIForm()
        {
            if(m_StartingPIForm == null)
            {
                foreach (var aAssembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    m_StartingPIForm = aAssembly.GetTypes().FirstOrDefault(t => t.IsSubclassOf(typeof(PIForm))
                            && t.GetCustomAttributes(typeof(GUIEntryPointAttribute), false).Length > 0);
                    if(m_StartingPIForm != null)
                        break;
                }
            }
            
            return m_StartingPIForm;
        }

        /// <summary>
        /// Overridable no-op hooks; the base class does nothing on form open or application end.
        /// </summary>
        public virtual void FormOpened(GUILayer.PIForm Form)
        {
            
        }

        public virtual void ApplicationEnded()
        {
            
        }
    }
}

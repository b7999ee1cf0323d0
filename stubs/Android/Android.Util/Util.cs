// Stand-in for Android.Util: log (recorded when StandIn.LogToOutput is set, else written to stderr),
// display metrics, attribute sets and dimension conversion.
using System;
using Android.Runtime;

namespace Android.Util
{
    public enum LogPriority { Verbose = 2, Debug = 3, Info = 4, Warn = 5, Error = 6, Assert = 7 }
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public static partial class Log
    {
        /// <summary>
        /// Always returns 0 in this stub; Android's Log methods return the number of bytes written.
        /// </summary>
        public static int WriteLine(LogPriority priority, string tag, string msg)
        {
            string line = priority.ToString()[0] + "/" + tag + ": " + msg;
            if (StandIn.LogToOutput) StandIn.Record("log", line); else Console.Error.WriteLine(line);
            return 0;
        }
        public static int Info(string tag, string msg) => WriteLine(LogPriority.Info, tag, msg);
        public static int Error(string tag, string msg) => WriteLine(LogPriority.Error, tag, msg);
        public static int Debug(string tag, string format, params object[] args) => WriteLine(LogPriority.Debug, tag, string.Format(format, args));
    }

    public partial interface IAttributeSet : IJavaObject { }

    public partial class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
        public int DensityDpi { get; set; }
        public float ScaledDensity { get; set; }
    }

    public partial class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt: return value * metrics.DensityDpi / 72f;
                case ComplexUnitType.In: return value * metrics.DensityDpi;
                case ComplexUnitType.Mm: return value * metrics.DensityDpi / 25.4f;
                default: return value;
            }
        }
    }
}

// Stand-in for the Java library behind the Garralia binding (module 005): the classes garralia/brc/android/BarcodeReader
// and sdt/brc/android/BarcodeReaderResult as the binding reaches them through JNI. Their members answer the
// binding's calls through JniPeerMembers' handler table; a camera frame is decoded by ZXing.Net.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Java.Interop;
using ZXing;
using ZXing.Common;
using ZXing.Multi;

namespace Garralia.Brc.Java
{
    // Loaded and registered by the Android stand-in's JNI layer when the app first touches a Java class.
    public static class JavaLibrary
    {
        const string Reader = "garralia/brc/android/BarcodeReader", Result = "sdt/brc/android/BarcodeReaderResult";

        // The reader's barcode type flags (static int fields SDTBARCODE_*) and the ZXing formats each one reads.
        static readonly Dictionary<string, Tuple<int, BarcodeFormat[]>> s_types = new Dictionary<string, Tuple<int, BarcodeFormat[]>>
        {
            { "CODE128", Tuple.Create(0x1, new[] { BarcodeFormat.CODE_128 }) },
            { "CODE39", Tuple.Create(0x2, new[] { BarcodeFormat.CODE_39 }) },
            { "CODE93", Tuple.Create(0x4, new[] { BarcodeFormat.CODE_93 }) },
            { "CODABAR", Tuple.Create(0x8, new[] { BarcodeFormat.CODABAR }) },
            { "EAN13", Tuple.Create(0x10, new[] { BarcodeFormat.EAN_13 }) },
            { "EAN8", Tuple.Create(0x20, new[] { BarcodeFormat.EAN_8 }) },
            { "UPCA", Tuple.Create(0x40, new[] { BarcodeFormat.UPC_A }) },
            { "I2OF5", Tuple.Create(0x80, new[] { BarcodeFormat.ITF }) },
            { "QRCODE", Tuple.Create(0x10000, new[] { BarcodeFormat.QR_CODE }) },
            { "DATAMATRIX", Tuple.Create(0x20000, new[] { BarcodeFormat.DATA_MATRIX }) },
            { "PDF417", Tuple.Create(0x40000, new[] { BarcodeFormat.PDF_417 }) },
        };

        sealed class ReaderState
        {
            public long Types;
            public readonly List<IntPtr> Results = new List<IntPtr>();
        }

        // A decoded code: the Java object behind a BarcodeReaderResult, found by its handle.
        sealed class FoundCode : global::Java.Lang.Object
        {
            public string Value, TypeName;
        }

        static readonly ConditionalWeakTable<IJavaPeerable, ReaderState> s_readers = new ConditionalWeakTable<IJavaPeerable, ReaderState>();
        static readonly Dictionary<IntPtr, FoundCode> s_codes = new Dictionary<IntPtr, FoundCode>();
        static bool s_registered;

        public static void Register()
        {
            lock (s_codes) { if (s_registered) return; s_registered = true; }
            lock (JniPeerMembers.StaticFieldValues) foreach (var t in s_types) JniPeerMembers.StaticFieldValues[Reader + "#SDTBARCODE_" + t.Key + ".I"] = t.Value.Item1;
            JniPeerMembers.Register(Reader, "<init>.(Landroid/content/Context;Ljava/lang/String;)V", (self, a) => null);
            JniPeerMembers.Register(Reader, "setReadInputTypes.(J)V", (self, a) => { State(self).Types = a[0].AsInt64; return null; });
            JniPeerMembers.Register(Reader, "readRGBBuffer.([BIII)I", (self, a) => Read(State(self), (byte[])a[0].AsObject, a[1].AsInt32, a[2].AsInt32, a[3].AsInt32));
            JniPeerMembers.Register(Reader, "getResultsCount.()I", (self, a) => State(self).Results.Count);
            JniPeerMembers.Register(Reader, "getResultAt.(I)Lsdt/brc/android/BarcodeReaderResult;", (self, a) => Code(State(self).Results[a[0].AsInt32]));
            JniPeerMembers.Register(Result, "getValue.()Ljava/lang/String;", (self, a) => Code(self.PeerHandle()).Value);
            JniPeerMembers.Register(Result, "getTypeName.()Ljava/lang/String;", (self, a) => Code(self.PeerHandle()).TypeName);
        }

        static IntPtr PeerHandle(this IJavaPeerable self) => ((global::Android.Runtime.IJavaObject)self).Handle;
        static ReaderState State(IJavaPeerable self) => s_readers.GetValue(self, _ => new ReaderState());
        static FoundCode Code(IntPtr handle) { lock (s_codes) return s_codes[handle]; }

        // Decodes one frame: bits 8 = grey (the luminance plane of a camera preview frame), 24 = RGB, 32 = RGBA.
        // The codes found replace those of the previous frame; answers their number.
        static int Read(ReaderState state, byte[] frame, int width, int height, int bits)
        {
            lock (s_codes) { foreach (var h in state.Results) s_codes.Remove(h); }
            state.Results.Clear();
            if (frame == null || width <= 0 || height <= 0) return 0;
            LuminanceSource source = bits == 8 ? new PlanarYUVLuminanceSource(frame, width, height, 0, 0, width, height, false)
                : (LuminanceSource)new RGBLuminanceSource(frame, width, height, bits == 24 ? RGBLuminanceSource.BitmapFormat.RGB24 : RGBLuminanceSource.BitmapFormat.RGBA32);
            var formats = s_types.Values.Where(t => (state.Types & t.Item1) != 0).SelectMany(t => t.Item2).ToList();
            if (formats.Count == 0) return 0;
            var hints = new Dictionary<DecodeHintType, object> { { DecodeHintType.POSSIBLE_FORMATS, formats }, { DecodeHintType.TRY_HARDER, true } };
            ZXing.Result[] found = new GenericMultipleBarcodeReader(new MultiFormatReader()).decodeMultiple(new BinaryBitmap(new HybridBinarizer(source)), hints);
            foreach (var r in found ?? new ZXing.Result[0])
            {
                var code = new FoundCode { Value = r.Text, TypeName = s_types.First(t => t.Value.Item2.Contains(r.BarcodeFormat)).Key };
                lock (s_codes) s_codes[code.Handle] = code;
                state.Results.Add(code.Handle);
            }
            return state.Results.Count;
        }
    }
}

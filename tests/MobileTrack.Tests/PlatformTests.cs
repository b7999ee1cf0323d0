using System.IO;
using Android.Content.Res;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using GUILayer;
using Java.Util;
using Xunit;

namespace MobileTrack.Tests
{
  // The platform parts under the forms: DatabaseLib's tables through CSQL on a real SQLite file,
  // and the resource helpers over the app's resources.
  public class PlatformTests
  {
    // Every test gets its own database: CSQL holds one static connection.
    public PlatformTests()
    {
      CSQL.CreateConnection( Path.Combine( Path.GetTempPath(), "mt-platform-" + System.Guid.NewGuid().ToString( "N" ) + ".db3" ) );
      CSQL.CreateTable<CScanToDo>();
      CSQL.CreateTable<CDefLanguage>();
      CSQL.CreateTable<CStatusCode>();
      PIResources.m_Resources = PIResourceStrings.m_Resources = Resources.System;
    }

    [Fact]
    public void ScanToDosAreSplitIntoActiveAndDoneByStatus()
    {
      foreach( int i4Status in new[] { CToDo.EToDoStatus.New, CToDo.EToDoStatus.Pending, CToDo.EToDoStatus.Done, 99 } )
      {
        CSQL.Insert( new CScanToDo { pi4Status = i4Status, pi4Type = 7 } );
        CSQL.Insert( new CScanToDo { pi4Status = i4Status, pi4Type = 8 } );
      }
      Assert.Equal( new[] { CToDo.EToDoStatus.New, CToDo.EToDoStatus.Pending }, CScanToDo.GetActiveToDos( 7 ).ConvertAll( t => t.pi4Status ).ToArray() );
      Assert.All( CScanToDo.GetDoneToDos( 7 ), t => Assert.Equal( 7, t.pi4Type ) );
      Assert.Single( CScanToDo.GetDoneToDos( 8 ) );
    }

    [Fact]
    public void LanguageCodeZeroMeansGermanAndUnknownIsEmpty()
    {
      CSQL.Insert( new CDefLanguage { piLanguageId = 1, psLanguage = "de" } );
      CSQL.Insert( new CDefLanguage { piLanguageId = 2, psLanguage = "en" } );
      Assert.Equal( "de", CDefLanguage.GetLanguageCode( 0 ) );
      Assert.Equal( "en", CDefLanguage.GetLanguageCode( 2 ) );
      Assert.Equal( "", CDefLanguage.GetLanguageCode( 42 ) );
    }

    [Fact]
    public void StatusCodeIsReadInTheAppLanguageWithEnglishAsFallback()
    {
      CSQL.Insert( new CStatusCode { ps4StatusCode = "S1", psLanguage = "de", peStatusType = CStatusCode.EStatusType.OrderStatus } );
      CSQL.Insert( new CStatusCode { ps4StatusCode = "S1", psLanguage = "en", peStatusType = CStatusCode.EStatusType.OrderStatus } );
      CSQL.Insert( new CStatusCode { ps4StatusCode = "S2", psLanguage = "en", peStatusType = CStatusCode.EStatusType.OrderStatus } );
      InLanguage( "de", () =>
      {
        Assert.Equal( "de", PIResourceStrings.GetActiveLanguage() );
        Assert.Equal( "de", CStatusCode.GetStatusForCode( "S1", CStatusCode.EStatusType.OrderStatus ).psLanguage );
        Assert.Equal( "en", CStatusCode.GetStatusForCode( "S2", CStatusCode.EStatusType.OrderStatus ).psLanguage );
        Assert.Null( CStatusCode.GetStatusForCode( "S1", CStatusCode.EStatusType.PositionStatus ) );
      } );
    }

    // Master data holds a handling instruction once per language: an order's instruction is read in the app language.
    [Fact]
    public void HandlingInstructionIsReadInTheAppLanguage()
    {
      CSQL.CreateTable<CHandlingInstruction>();
      CSQL.Insert( new CHandlingInstruction { psCode = "FRG", psCodeText = "Zerbrechlich", psLanguage = "de" } );
      CSQL.Insert( new CHandlingInstruction { psCode = "FRG", psCodeText = "Fragile", psLanguage = "en" } );
      InLanguage( "en", () => Assert.Equal( "Fragile", new CInstruction { psCode = "FRG" }.pHandlingInstractions.psCodeText ) );
    }

    [Fact]
    public void StringsAreLookedUpByNameInTheAskedLanguageWithoutChangingTheAppLanguage()
    {
      InLanguage( "de", () =>
      {
        string sYesEn = PIResourceStrings.GetStringResForLanguage( "Msg_Yes", "en" );
        Assert.NotEqual( sYesEn, PIResourceStrings.GetStringResForLanguage( "Msg_Yes", "de" ) );
        Assert.Equal( "de", PIResourceStrings.GetActiveLanguage() );
        Assert.Equal( PIResourceStrings.GetStringResForLanguage( "Msg_Yes", "de" ), new PIResourceStrings().GetStringResource( "Msg_Yes" ) );
        Assert.NotEqual( 0, PIResources.GetLayoutResource( "customdialog" ) );
        Assert.Equal( 0, PIResources.GetIdResource( "no_such_view_anywhere" ) );
      } );
    }

    // The signature that goes to the service is turned for the wire; the points it is made of stay as drawn.
    [Fact]
    public void SignatureSentTwiceIsTheSameAndKeepsItsPoints()
    {
      var xSignature = new PISignature.CSignaturePoints( "#10:3|40:50|#12:80|" );
      string sSent = xSignature.pTXSignature;
      Assert.Equal( sSent, xSignature.pTXSignature );
      Assert.Equal( "#10:3|40:50|#12:80|", xSignature.ToString() );
    }

    // The signature file is kept encrypted; encoding it for the service leaves no decrypted copy on the storage.
    [Fact]
    public void SignatureIsEncodedWithoutLeavingADecryptedCopy()
    {
      var xSignature = Android.Graphics.Bitmap.CreateBitmap( 60, 30, Android.Graphics.Bitmap.Config.Argb8888 );
      string sPath = PIDevice.SaveSignatureScreenshotToDevice( xSignature, Android.OS.Environment.ExternalStorageDirectory.AbsolutePath );
      string sPics = Path.GetDirectoryName( sPath );
      int i4Copies = Directory.GetFiles( sPics, "tmp_Image*" ).Length;
      byte[] xJpeg = System.Convert.FromBase64String( PIDevice.EncodeSignatureImageToBase64( sPath ) );
      Assert.NotNull( Android.Graphics.BitmapFactory.DecodeByteArray( xJpeg, 0, xJpeg.Length ) );
      Assert.Equal( i4Copies, Directory.GetFiles( sPics, "tmp_Image*" ).Length );
      File.Delete( sPath );
    }

    // Typing into a search drop-down narrows its list, also when the items carry no int.
    [Fact]
    public void SearchDropDownNarrowsItemsWithTextValues()
    {
      if( Android.App.Application.Context == null ) new Android.App.Application();
      var xlItems = new System.Collections.Generic.List<PISearchDropDownItem<string>> {
        new PISearchDropDownItem<string>( "Berlin", "B" ), new PISearchDropDownItem<string>( "Hamburg", "HH" ), new PISearchDropDownItem<string>( "Bremen", "HB" ) };
      var xAdapter = new SpecialNArrayAdapter<PISearchDropDownItem<string>>( Android.App.Application.Context, PIResources.GetLayoutResource( "layout_box" ), xlItems );
      xAdapter.Filter.InvokeFilter( "ham" );
      System.Threading.SpinWait.SpinUntil( () => xAdapter.Count == 1, 5000 );
      Assert.Equal( 1, xAdapter.Count );
      Assert.Equal( "Hamburg", xAdapter.GetItem( 0 ).ToString() );
    }

    // A number kept in the app's preferences is read back as that number.
    [Fact]
    public void IntPreferenceIsReadBackAsStored()
    {
      if( Android.App.Application.Context == null ) new Android.App.Application();
      string sName = "PREF_TEST_" + System.Guid.NewGuid().ToString( "N" );
      PIDevice.SetPreference( sName, 2 );
      Assert.Equal( 2, (int)PIDevice.GetPreference( sName, "int", "0" ) );
      Assert.Equal( 0, (int)PIDevice.GetPreference( sName + "_unset", "int", "0" ) );
    }

    // Runs the checks with the app language set, and puts the device's language back afterwards.
    static void InLanguage( string sLanguage, System.Action checks )
    {
      lock( Resources.System )
      {
        Configuration confDevice = Resources.System.Configuration;
        Resources.System.UpdateConfiguration( new Configuration { Locale = new Locale( sLanguage ) }, null );
        try { checks(); }
        finally { Resources.System.UpdateConfiguration( confDevice, null ); }
      }
    }
  }
}

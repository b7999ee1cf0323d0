/*
 * Sends Firebase data messages through FirebaseMessaging.Push and checks which registered
 * ELFirebase action the tag starts. The constructor replaces every action with one that records
 * its name in m_hits, plus the tour or state read from the body.
 */
using System;
using System.Collections.Generic;
using FirebaseLib;
using Firebase.Messaging;
using Xunit;

namespace MobileTrack.Tests
{
  // A Firebase push reaches the app's messaging service, whose tag picks the action the app registered.
  public class PushTests
  {
    /// <summary>
    /// Actions may run off the test thread, so Hit adds to this list under a lock.
    /// </summary>
    readonly List<string> m_hits = new List<string>();

    public PushTests()
    {
      if ( Android.App.Application.Context == null )
        new Android.App.Application();
      // The actions are static, so each test instance registers them anew.
      ELFirebase.GetOrderAction = () => Hit( "order" );
      ELFirebase.GetMessageAction = () => Hit( "message" );
      ELFirebase.GetBackupAction = () => Hit( "backup" );
      ELFirebase.GetUpdateOrderAction = () => Hit( "updateorder" );
      ELFirebase.GetTourStartAction = tour => Hit( "tourstart " + tour );
      ELFirebase.GetDeviceStateInfoAction = state => Hit( "devicestate " + state );
    }

    void Hit( string what ) { lock ( m_hits ) m_hits.Add( what ); }

    void Push( string tag, string body )
    {
      var data = new Dictionary<string, string> { { "tag", tag }, { "body", body }, { "title", "MOBILE TRACK" } };
      Assert.True( FirebaseMessaging.Push( data ).Wait( 10000 ), "the push was not handled" );
    }

    /// <summary>
    /// Tag 17 takes the tour number after "Tour:" from the body and tag 16 the value after
    /// "state="; for example, "DeviceState|state=3" gives "devicestate 3".
    /// </summary>
    [Theory]
    [InlineData( "1", "Neuer Auftrag", "order" )]
    [InlineData( "2", "Neue Nachricht", "message" )]
    [InlineData( "9", "Backup", "backup" )]
    [InlineData( "14", "Auftrag geändert", "updateorder" )]
    [InlineData( "17", "Tour gestartet!Tour:4711\"}", "tourstart 4711" )]
    [InlineData( "16", "DeviceState|state=3", "devicestate 3" )]
    public void TagRunsItsAction( string tag, string body, string expected )
    {
      Push( tag, body );
      // Exactly one action ran for the push.
      Assert.Equal( new[] { expected }, m_hits );
    }

    [Fact]
    public void UnknownOrMissingTagRunsNoAction()
    {
      // Tag 4 and a non-numeric tag are both handled without calling any registered action.
      Push( "4", "Abmelden" );
      Push( "x", "kein Tag" );
      Assert.Empty( m_hits );
    }
  }
}

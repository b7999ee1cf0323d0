/*
 * Setting pslPuStatus to JSON text stores it so that reading it back yields that JSON as Base64,
 * and lPuStatus parses it into one entry.
 */
using System;
using System.Text;
using TSPuStatus;
using Xunit;

namespace MobileTrack.Tests
{
  public class TSPuStatusTests
  {
    [Fact]
    public void PuStatusListTravelsAsBase64Json()
    {
      var status = new CTSPuStatus();
      status.pslPuStatus = "[{\"psBarcode\":\"4711\"}]";
      string json = Encoding.UTF8.GetString( Convert.FromBase64String( status.pslPuStatus ) );
      Assert.StartsWith( "[{", json );
      Assert.Single( status.lPuStatus );
    }
  }
}

using System;
using System.Collections.Generic;
using DatabaseLib;
using GUILayer;
using Fennenix.Mobil.BaseLib;

namespace CoreForms
{
  public class GeoTrackingToDoWorkerProcess : CGeoTrackingToDoWorkerThread
  {
    public GeoTrackingToDoWorkerProcess()
    {
      // Sleep values look like milliseconds: 900000 is 15 minutes, 10000 is 10 seconds; how the
      // base thread picks between them is set there.
      pi4Sleep = 900000;
      pi4SleepByActivity = 10000;
    }

    protected override bool SingleWorkLoop()
    {
      //noch kein onlinetyp bekannt
      if ((int)PIDevice.GetNetworkOnlineType() == -1 )
      {
          return false;
      }																
      List<CGPSToDo> theData = null;
      try
      {
        theData = CGPSToDo.GetActiveGPSToDos();
      }
      catch { }

      if (theData != null)
      {
        foreach (CGPSToDo theToDo in theData)
        {
          // Marked 2 before sending; every outcome below overwrites it with 6 (sent) or 1 (retry).
          theToDo.pi4Status = 2;
          using (CSQL.LockDb())
            CSQL.pDBLocked.Update(theToDo);
          try
          {
            bool bOK = false;
            if ((int) PIDevice.GetReturnCode(PIDevice.AddGeoTrackingCoordinatesWithType(theToDo.pi4GeoAccuracy, theToDo.pi4GeoType, theToDo.pi4type, theToDo.pdLatitude, theToDo.pdLongitude, theToDo.dtCreationDate)) == (int) PIDevice.EResultCodes.Ok)
              bOK = true;
            if (bOK)
            {
              theToDo.pi4Status = 6;
              using (CSQL.LockDb())
                CSQL.pDBLocked.Update(theToDo);
            }
            else
            {
              Logging.AddMessage(new LogMessage(Logging.LogLevel.ERROR, "Error Send Geo Coordinates try again"));
              theToDo.pi4Status = 1;
              using (CSQL.LockDb())
                CSQL.pDBLocked.Update(theToDo);
            }
          }
          catch (Exception e)
          {
            // try again next time
            theToDo.pi4Status = 1;
            using (CSQL.LockDb())
              CSQL.pDBLocked.Update(theToDo);
            Logging.AddMessage(new LogMessage(Logging.LogLevel.EXCEPTION, "Exception Send Geo Coordinates:" + e.StackTrace));
          }
        }
      }
      // Returns false on every path, sent or not.
      return false;
    }

  }
}

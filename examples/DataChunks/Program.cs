// Example: uploads two data chunks, asks the service for the chunk waiting for this device and confirms it, through
// CServerConnector at the address that the app's first start configures (reached through http_proxy).
using System;
using System.Json;
using Fennenix.Mobil.Connector;

static class DataChunks
{
    static void Main(string[] args)
    {
        CServerConnector.SetServerData("http://apps.tracking.example/ELWCFService/Operator.svc/", "MobileTrack", "", args.Length > 0 ? args[0] : "5a1e0d3c9b7f2e41");
        Console.WriteLine("upload: " + CServerConnector.UploadDataChunk(Guid.NewGuid().ToString(), "GPS 53.5511/9.9937").ToString());
        Console.WriteLine("upload: " + CServerConnector.UploadDataChunk(Guid.NewGuid().ToString(), "GPS 53.5520/9.9950").ToString());
        JsonValue chunk = CServerConnector.GetAvailableDataChunk();
        Console.WriteLine("available: " + chunk?.ToString());
        if (chunk != null)
            Console.WriteLine("confirmed: " + CServerConnector.ConfirmImportDataChunk((string)chunk["guid"], 0).ToString());
    }
}

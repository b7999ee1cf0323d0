// Stand-in for the company's LANTEBEX SOAP service (ComServiceCrX) and the JSON functions of Operator.svc that
// CServerConnector calls. The app keeps its URLs and reaches this server through http_proxy. Answers are computed
// from the files in the data folder and from what the app has sent; every call prints one line.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Json;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using GUILayer;
using GUILayer.LANTEBEXComServiceX;

static class LantebexServer
{
    class Device { public string Imei, Rel, Token, HashKey, Version; }
    class Msg { public int Id; public string Rel, Sender, Text, Image; public DateTime Created; public bool FromDriver, Delivered, Read; }
    class Chunk { public string Guid, DeviceId, Data; public bool Confirmed; }

    static readonly ELCryptograph C = new ELCryptograph();
    static readonly object Lock = new object();
    static string Data, Out;
    static XDocument Drivers, Ous, Tours, HI, SM;
    static readonly Dictionary<string, Device> Devices = new Dictionary<string, Device>();
    static readonly HashSet<string> Sent = new HashSet<string>();           // "release|order" delivered to the driver's device
    static readonly HashSet<int> Confirmed = new HashSet<int>(), Cancelled = new HashSet<int>();
    static readonly Dictionary<int, List<int>> StopOrder = new Dictionary<int, List<int>>();
    static readonly Dictionary<int, string> StopStatus = new Dictionary<int, string>();
    static readonly Dictionary<string, string> PuStatus = new Dictionary<string, string>();
    static readonly List<Msg> Msgs = new List<Msg>();
    static readonly List<Chunk> Chunks = new List<Chunk>();
    static readonly List<string> Kept = new List<string>();                 // statuses, trailer changes, GPS, device states, ...
    static readonly Dictionary<string, XmlSerializer> Ser = new Dictionary<string, XmlSerializer>();
    static int m_NextMsg = 9001, m_Clones;

    static int Main(string[] args)
    {
        int port = 8096;
        Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--data") Data = Path.GetFullPath(args[i + 1]);
            else if (args[i] == "--out") Out = Path.GetFullPath(args[i + 1]);
        }
        Out = Out ?? Path.Combine(Path.GetTempPath(), "lantebex-" + port);
        Directory.CreateDirectory(Out);
        Directory.CreateDirectory(Path.Combine(Data, "inbox"));
        Drivers = Load("drivers.xml"); Ous = Load("ous.xml"); Tours = Load("tours.xml"); HI = Load("handling.xml"); SM = Load("storagemeans.xml");
        if (File.Exists(Path.Combine(Data, "devices.txt")))
            foreach (string[] f in File.ReadAllLines(Path.Combine(Data, "devices.txt")).Select(l => l.Split('\t')))
                Devices[f[0]] = new Device { Imei = f[0], Rel = f[1], Token = f[2], HashKey = f[3], Version = f[4] };
        foreach (XElement m in Load("messages.xml").Root.Elements("Message"))
            Queue((string)m.Attribute("Driver"), (string)m.Element("TNSender"), (string)m.Element("MsgText"));
        foreach (XElement c in Load("chunks.xml").Root.Elements("DataChunk")) Offer((string)c.Attribute("Device"), c.Value);

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://*:" + port + "/");
        listener.Start();
        Console.WriteLine("LANTEBEX stand-in on port {0}, data {1}, received files {2}. Commands: help", port, Data, Out);
        new Thread(ReadCommands) { IsBackground = true }.Start();
        new Timer(_ => { lock (Lock) ReadInbox(); }, null, 1000, 2000);
        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
        }
    }

    static XDocument Load(string name) { return XDocument.Load(Path.Combine(Data, name)); }

    static void Log(string format, params object[] args) { Console.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + string.Format(format, args)); }

    static void Serve(HttpListenerContext ctx)
    {
        HttpListenerRequest rq = ctx.Request;
        int status = 200;
        string answer, type = "text/xml; charset=utf-8";
        byte[] package = null;
        try
        {
            string body = new StreamReader(rq.InputStream, Encoding.UTF8).ReadToEnd();
            lock (Lock)
            {
                if (rq.HttpMethod != "POST")
                {
                    // The service page answers the app's connection check; an update package (.zip/.apk) is the
                    // folder data/update zipped, while there is one.
                    bool update = Regex.IsMatch(rq.Url.AbsolutePath, @"\.(zip|apk)$", RegexOptions.IgnoreCase);
                    package = update ? Package() : null;
                    status = update && package == null ? 404 : 200;
                    type = package != null ? "application/zip" : "text/plain";
                    answer = update ? "no update available" : "LANTEBEX ComServiceCrX";
                    Log("GET {0} -> {1}", rq.RawUrl, package != null ? "package of " + package.Length + " bytes" : status.ToString());
                }
                else if (rq.Url.AbsolutePath.Contains("/Operator.svc/"))
                {
                    type = "application/json";
                    answer = Json(rq.Url.Segments.Last(), (JsonObject)JsonValue.Parse(body));
                }
                else
                    answer = Soap(body);
            }
        }
        catch (Exception ex)
        {
            status = 500;
            answer = "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><s:Fault><faultcode>s:Server</faultcode><faultstring>"
                + SecurityElement(ex.Message) + "</faultstring></s:Fault></s:Body></s:Envelope>";
            Log("{0} {1} -> fault: {2}", rq.HttpMethod, rq.RawUrl, ex.Message);
        }
        byte[] bytes = package ?? Encoding.UTF8.GetBytes(answer);
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = type;
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.Close();
    }

    static string SecurityElement(string s) { return System.Security.SecurityElement.Escape(s); }

    // The app package in data/update (AndroidManifest.xml with the offered versionName, META-INF signature files).
    static string Offered()
    {
        string f = Path.Combine(Data, "update", "AndroidManifest.xml");
        return File.Exists(f) ? (string)XDocument.Load(f).Root.Attribute(XNamespace.Get("http://schemas.android.com/apk/res/android") + "versionName") : null;
    }

    static byte[] Package()
    {
        string dir = Path.Combine(Data, "update");
        if (!Directory.Exists(dir)) return null;
        using (MemoryStream ms = new MemoryStream())
        {
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                    zip.CreateEntryFromFile(f, f.Substring(dir.Length + 1).Replace('\\', '/'));
            return ms.ToArray();
        }
    }

    // ---- SOAP -------------------------------------------------------------------------------------------------

    static string Soap(string body)
    {
        XElement op = XDocument.Parse(body).Root.Elements().First(e => e.Name.LocalName == "Body").Elements().First();
        string name = op.Name.LocalName;
        CMTCSLDriver sl = P<CMTCSLDriver>(op, "SLDriver") ?? new CMTCSLDriver();
        string imei = D(sl.psIMEI);
        Device dev;
        Devices.TryGetValue(imei, out dev);
        XElement drv = dev == null ? null : Driver(dev.Rel);
        string note;
        string result = Operation(name, op, sl, dev, drv, out note);
        Log("{0} [{1}] -> {2}", name, drv != null ? dev.Rel : imei != "" ? imei : D(sl.psReleaseNumber) + D(sl.psPhoneNumber), note ?? Brief(result));
        // UpdateOrdersForDriver is the one operation whose caller sends and reads plain text.
        string wire = name == "UpdateOrdersForDriver" ? result : C.EncryptString(result);
        XNamespace s = "http://schemas.xmlsoap.org/soap/envelope/", t = "http://tempuri.org/";
        return new XElement(s + "Envelope", new XAttribute(XNamespace.Xmlns + "s", s), new XElement(s + "Body",
            new XElement(t + (name + "Response"), new XElement(t + (name + "Result"), wire)))).ToString(SaveOptions.DisableFormatting);
    }

    static string Brief(string result) { return result.StartsWith("<result") ? result : result.Length + " chars"; }

    static string Operation(string name, XElement op, CMTCSLDriver sl, Device dev, XElement drv, out string note)
    {
        note = null;
        switch (name)
        {
            case "IsUpdateAvailable":
                {
                    // 0: the package in data/update is newer than the device's app; 28: no newer version.
                    string offered = Offered();
                    note = "app " + D(sl.psVersion) + ", offered " + (offered ?? "none");
                    return R(offered != null && new Version(offered) > new Version(D(sl.psVersion)) ? 0 : 28);
                }
            case "IsDriverRelNoValid": return Check(Driver(D(sl.psReleaseNumber)));
            case "IsDriverValidForPhoneNumberLogin":
                {
                    XElement d = DriverByPhone(D(sl.psPhoneNumber));
                    if (d != null && OU(d).Element("GeneralSettings").Element("RegisterWithPhoneNumberAllowed").Value != "true") return R(40);
                    return Check(d);
                }
            case "RegisterDeviceStd":
            case "RegisterDeviceStdX":
            case "RegisterDeviceByPhoneNumberX":
                {
                    XElement d = name == "RegisterDeviceByPhoneNumberX" ? DriverByPhone(D(sl.psPhoneNumber)) : Driver(D(sl.psReleaseNumber));
                    if (Check(d) != R(0)) return Check(d);
                    string rel = d.Element("ReleaseNumber").Value, imei = D(sl.psIMEI);
                    dev = Devices[imei] = new Device { Imei = imei, Rel = rel, Token = D(sl.psPushDeviceNumber), Version = D(sl.psVersion),
                        HashKey = Guid.NewGuid().ToString("N") };
                    SaveDevices();
                    // A newly registered device gets the driver's open orders again.
                    Sent.RemoveWhere(k => k.StartsWith(rel + "|"));
                    note = "device " + imei + " registered for " + rel + ", app " + dev.Version + ", token " + dev.Token;
                    return Master(d, dev, true, true).ToString();
                }
            case "LANTEBEXLogAppPermissions":
                {
                    // Sent on the first start too, before the device is registered: kept by the device id.
                    XDocument perms = XDocument.Parse(Base64Text(D(sl.psDeviceInfoDoc)));
                    note = Keep("device {0} app {1} {2}: not granted {3}", D(sl.psIMEI), D(sl.psPackageName), D(sl.psVersion), string.Join(",", perms.Root.Elements("Permission").Select(p => (string)p.Attribute("Type"))));
                    return R(0);
                }
        }
        if (drv == null) return R(10);
        string rel0 = dev.Rel;
        switch (name)
        {
            case "UpdateDeviceNumber":
                if (!string.IsNullOrEmpty(sl.psLoginHashKey) && D(sl.psLoginHashKey) != dev.HashKey) return R(38);
                dev.Token = D(sl.psPushDeviceNumber);
                SaveDevices();
                note = "push token " + dev.Token;
                return R(0);
            case "IsDriverAuhorized": return Check(drv);
            case "GetDriverWithOU": return Master(drv, dev, true, false).ToString();
            case "GetDriverOUSetting": return Master(drv, dev, true, true).ToString();
            case "GetMobileTrackSettings": return Master(drv, dev, false, true).ToString();
            case "GetHandlingInstructions": return HI.Root.ToString();
            case "GetStoragemeans": return SM.Root.ToString();
            case "GetHandlingInstructionImages":
                {
                    List<int> ids = Ints(P<CMTCSLHandlingInstruction>(op, "SLHandlingInstruction")?.psHITokens);
                    var pics = HI.Root.Elements("HandlingInstruction").Where(h => h.Element("HasPicture").Value == "true")
                        .GroupBy(h => (int)h.Element("HIOId")).Where(g => ids.Count == 0 || ids.Contains(g.Key)).Select(g => g.First());
                    return new XElement("HIImages", pics.Select(h => new XElement("HIImage",
                        new XElement("HandlingInstructionsOId", Tx(h, "HIOId")), new XElement("IconName", Tx(h, "IconName")),
                        new XElement("MimeType", "image/png"),
                        new XElement("Icon", Convert.ToBase64String(File.ReadAllBytes(Path.Combine(Data, "hi", Tx(h, "IconName") + ".png"))))))).ToString();
                }
            case "GetLANTEBEXAppBinarySettingGeneral":
                return new XElement("AppBinarySettingGeneral", Directory.GetFiles(Path.Combine(Data, "config")).OrderBy(f => f).Select(f =>
                    new XElement("File", new XAttribute("Name", Path.GetFileName(f)), Convert.ToBase64String(File.ReadAllBytes(f))))).ToString();
            case "GetDemoDataOU":
                {
                    string ou = (string)drv.Attribute("OU");
                    return Doc(Tours.Root.Elements("TransportOrder").Where(t => Driver((string)t.Attribute("Driver")) is XElement d && (string)d.Attribute("OU") == ou));
                }
            case "GetOrdersForDriverWithTourStop":
                {
                    List<XElement> tos = Tours.Root.Elements("TransportOrder").Where(t => (string)t.Attribute("Driver") == rel0 && !Sent.Contains(rel0 + "|" + Id(t))).ToList();
                    foreach (XElement t in tos) Sent.Add(rel0 + "|" + Id(t));
                    note = tos.Count + " new order(s) " + string.Join(",", tos.Select(t => (string)t.Element("Reference")));
                    return Doc(tos);
                }
            case "GetUpdateOrdersForDriverWithTourStop":
                {
                    List<XElement> tos = Tours.Root.Elements("TransportOrder").Where(t => (string)t.Attribute("Driver") == rel0 && Sent.Contains(rel0 + "|" + Id(t))).ToList();
                    note = tos.Count + " order(s) updated, " + Cancelled.Count + " stop(s) cancelled";
                    return Doc(tos);
                }
            case "GetTransportOrderWithNumber":
                {
                    string number = D(P<CMTCSLTransportOrder>(op, "SLTransportOrder")?.psOrderTokens);
                    XElement to = Tours.Root.Elements("TransportOrder").FirstOrDefault(t => (string)t.Element("Reference") == number || Id(t).ToString() == number);
                    if (to == null) return R(36);
                    string owner = (string)to.Attribute("Driver");
                    if (!string.IsNullOrEmpty(owner) && owner != rel0) return R(35);
                    note = "order " + number;
                    return Doc(new[] { to });
                }
            case "UpdateOrdersForDriver":
                {
                    // The caller sends the imported server ids (transport orders or shipments, "id" or "id|state") in plain text.
                    List<int> ids = (P<CMTCSLTransportOrder>(op, "SLTransportOrder")?.psOrderTokens ?? "").Split(',').Select(i => Ints(i).FirstOrDefault()).ToList();
                    List<XElement> tos = Tours.Root.Elements("TransportOrder").Where(t => ids.Contains(Id(t)) || t.Elements("Shipment").Any(s => ids.Contains(Id(s)))).ToList();
                    if (tos.Count == 0) return R(19);
                    foreach (XElement t in tos)
                    {
                        if (!string.IsNullOrEmpty((string)t.Attribute("Driver")) && (string)t.Attribute("Driver") != rel0) return R(35);
                        t.SetAttributeValue("Driver", rel0);
                        Sent.Add(rel0 + "|" + Id(t));
                        Confirmed.Add(Id(t));
                    }
                    note = "assigned " + string.Join(",", tos.Select(t => (string)t.Element("Reference")));
                    return R(0);
                }
            case "StornoTourStop":
                {
                    int stop = Ints(D(sl.psDeviceInfoDoc)).FirstOrDefault();
                    XElement to = OrderOfStop(stop);
                    if (to == null) return R(42);
                    if ((string)to.Attribute("Driver") != rel0) return R(35);
                    Cancelled.Add(stop);
                    note = "stop " + stop + " of " + (string)to.Element("Reference") + " cancelled";
                    return R(0);
                }
            case "ChangeTourStopOrder":
                {
                    CMTCSLTransportOrder o = P<CMTCSLTransportOrder>(op, "SLTransportOrder") ?? new CMTCSLTransportOrder();
                    int toId = Ints(D(o.psOrderTokens)).FirstOrDefault();
                    XElement to = Tours.Root.Elements("TransportOrder").FirstOrDefault(t => Id(t) == toId) ?? OrderOfStop(toId);
                    if (to == null) return R(42);
                    // The new order of the stops: the stop ids in the order they appear in the reason.
                    StopOrder[Id(to)] = Ints(D(o.psReason)).Where(i => to.Elements("TourStop").Any(s => Id(s) == i)).Distinct().ToList();
                    note = (string)to.Element("Reference") + " stop order " + string.Join(",", StopOrder[Id(to)]);
                    return R(0);
                }
            case "InsertStatusFromDevice":
                {
                    CMTCSLTransportStatus st = P<CMTCSLTransportStatus>(op, "SLTransStatus") ?? new CMTCSLTransportStatus();
                    // A stop of another driver's order is refused; an id the service does not know is kept as sent.
                    XElement to = st.pi4TourStopOIdSpecified ? OrderOfStop(st.pi4TourStopOId) : null;
                    if (to != null && (string)to.Attribute("Driver") != rel0) return R(35);
                    if (to != null) StopStatus[st.pi4TourStopOId] = D(st.psStatusCode);
                    int pus = PuStatuses(Base64Text(st.pslPuStatus));
                    note = Keep("status {0} stop {1} ids {2} at {3}/{4} signer '{5}' reason '{6}' msg '{7}', {8} package status(es)", D(st.psStatusCode), st.pi4TourStopOId,
                        D(st.psLANTEBEXIds), D(st.pslatitude), D(st.pslongitude), D(st.psSigner), D(st.psReason), D(st.psmessage), pus);
                    return R(0);
                }
            case "InsertPuStatusFromDevice":
                {
                    string scan = Base64Text(D(sl.psScanXML));
                    File.AppendAllText(Path.Combine(Out, "scans_" + rel0 + ".txt"), scan + "\n");
                    var units = new List<string>();
                    note = Keep("package scan, {0} package status(es) {1}", PuStatuses(scan, units), string.Join(" ", units));
                    return R(0);
                }
            case "TrailerChange":
                {
                    CMTCSLTrailer tr = P<CMTCSLTrailer>(op, "SLTrailer") ?? new CMTCSLTrailer();
                    string trailer = D(tr.psTrailerID);
                    int stop = Ints(D(tr.pbPick ? tr.psTStopOIdPick : tr.psTStopOIdDrop)).FirstOrDefault();
                    // The order that goes with the change: the order of the stop, or for a free pick the driver's next
                    // order to be fetched with this trailer.
                    XElement to = stop > 0 ? OrderOfStop(stop) : Tours.Root.Elements("TransportOrder").FirstOrDefault(t =>
                        (string)t.Attribute("Driver") == rel0 && !Sent.Contains(rel0 + "|" + Id(t)) && (string)t.Element("TrailerID") == trailer);
                    note = Keep("trailer {0} {1} stop {2} at {3}/{4} remark '{5}'", trailer, tr.pbPick ? "picked" : "dropped", stop, D(tr.psLatitude), D(tr.psLongitude), D(tr.psRemarkDriver));
                    return "<result TransportOrderOId=\"" + (to == null ? 0 : Id(to)) + "\">0</result>";
                }
            case "SetMessageToLANTEBEX":
                {
                    // The text is a Rollcard or Messages document; its MsgText elements are the messages.
                    string text = Base64Text(D(P<CMTCSLMessage>(op, "SLMessage")?.psMessage));
                    List<XElement> sent = text.TrimStart().StartsWith("<") ? XDocument.Parse(text).Root.Elements("Message").ToList() : new List<XElement> { new XElement("Message", new XElement("MsgText", text)) };
                    foreach (XElement m in sent)
                    {
                        Msgs.Add(new Msg { Id = m_NextMsg++, Rel = rel0, Sender = drv.Element("Name").Value, Text = (string)m.Element("MsgText"), Created = DateTime.Now, FromDriver = true });
                        // A photo message carries its picture; it is kept as a file.
                        if (!string.IsNullOrEmpty((string)m.Element("ImageBlob")))
                            Msgs.Last().Image = Save("images", rel0 + "_message_" + Msgs.Last().Id + ".jpg", Convert.FromBase64String((string)m.Element("ImageBlob")));
                    }
                    note = "message from driver: " + string.Join(" | ", Msgs.Skip(Msgs.Count - sent.Count).Select(m => m.Text + (m.Image != null ? " (photo " + m.Image + ")" : "")));
                    return R(0);
                }
            case "GetMessageFromLANTEBEX":
                {
                    List<Msg> news = Msgs.Where(m => m.Rel == rel0 && !m.FromDriver && !m.Delivered).ToList();
                    news.ForEach(m => m.Delivered = true);
                    note = news.Count + " message(s) delivered";
                    return Rollcard(news);
                }
            case "GetDriverMessages":
                {
                    List<int> blobs = Ints(D(P<CMTCSLMessage>(op, "SLMessage")?.psMessageOIdsToSendWithImageBlobs));
                    if (blobs.Count > 0) note = "message(s) " + string.Join(",", blobs) + " with picture";
                    return Convert.ToBase64String(Encoding.UTF8.GetBytes(Rollcard(Msgs.Where(m => m.Rel == rel0 && !m.FromDriver), blobs)));
                }
            case "UpdateMessagesForDriver":
                {
                    List<int> ids = Ints(D(sl.psDeviceInfoDoc));
                    Msgs.Where(m => m.Rel == rel0 && ids.Contains(m.Id)).ToList().ForEach(m => m.Read = true);
                    note = "message(s) " + string.Join(",", ids) + " read";
                    return R(0);
                }
            case "InsertShipmentImageToLANTEBEX":
                {
                    CMTCSLImage img = P<CMTCSLImage>(op, "SLImage") ?? new CMTCSLImage();
                    string file = Save("images", string.Format("{0}_{1}_type{2}.jpg", rel0, D(img.psOrderTokens).Replace(',', '-'), D(img.psImageType)), Convert.FromBase64String(D(img.psImageBase64)));
                    note = Keep("image for {0} '{1}' saved as {2}", D(img.psOrderTokens), D(img.psDescription), file);
                    return R(0);
                }
            case "InsertBackupToLANTEBEX":
                note = Keep("backup saved as {0}", Save("backups", rel0 + DateTime.Now.ToString("_yyyyMMdd_HHmmss") + ".db", Convert.FromBase64String(D(sl.psBackupZip))));
                return R(0);
            case "SendLogfileToLANTEBEX":
                {
                    string log = D(sl.psDeviceInfoDoc), file = Path.Combine(Out, "logs", rel0 + ".log");
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.AppendAllText(file, log);
                    note = Keep("log file, {0} chars appended to {1}", log.Length, file);
                    return R(0);
                }
            case "SendDeviceStateInfoToLANTEBEX":
                {
                    CMTCSLDeviceStateInfo s = P<CMTCSLDeviceStateInfo>(op, "SLDeviceStateInfo") ?? new CMTCSLDeviceStateInfo();
                    note = Keep("device state: operator {0} ({1}), signal {2}, roaming {3}, measured {4}", D(s.psNetworkOperatorName), D(s.psNetworkOperatorMCCMNC), s.pi4SignalLevel, s.pbIsRoamingActive, D(s.psMeasureTime));
                    return R(0);
                }
            case "AddGeoTrackingCoordinates":
                {
                    CMTCSLGeoTrack g = P<CMTCSLGeoTrack>(op, "SLGeoTrack") ?? new CMTCSLGeoTrack();
                    note = Keep("GPS {0}/{1} accuracy {2} type {3} at {4:s}", D(g.psLatitude), D(g.psLongitude), g.pi4GeoAccuracy, g.pi4GeoType, g.pdtCreation);
                    return R(0);
                }
            case "SetPrivacyStatementToLANTEBEX":
                {
                    CMTCSLPrivacy p = P<CMTCSLPrivacy>(op, "SLPrivacy") ?? new CMTCSLPrivacy();
                    note = Keep("privacy statement ({0}) {1} at {2:s}", D(p.psLanguage), p.pbAccepted ? "accepted" : "declined", p.ptAcceptDate);
                    return R(0);
                }
        }
        throw new InvalidOperationException("operation " + name + " is not offered by this service");
    }

    static string D(string s) { return C.DecryptString(s); }
    static string R(int code) { return "<result>" + code + "</result>"; }
    static string Tx(XElement e, string name) { return (string)e.Element(name); }
    static int Id(XElement e) { return (int)e.Attribute("ObjectId"); }
    static List<int> Ints(string s) { return Regex.Matches(s ?? "", @"\d+").Cast<Match>().Select(m => int.Parse(m.Value)).ToList(); }
    static string Base64Text(string s) { return Encoding.UTF8.GetString(Convert.FromBase64String(s ?? "")); }

    static T P<T>(XElement op, string name) where T : class
    {
        XElement x = op.Elements().FirstOrDefault(e => e.Name.LocalName == name);
        if (x == null || (string)x.Attribute(XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance") + "nil") == "true") return null;
        XmlSerializer s;
        if (!Ser.TryGetValue(typeof(T).Name + name, out s))
            Ser[typeof(T).Name + name] = s = new XmlSerializer(typeof(T), new XmlRootAttribute(name) { Namespace = x.Name.NamespaceName });
        using (XmlReader r = x.CreateReader()) return (T)s.Deserialize(r);
    }

    static string Keep(string format, params object[] args)
    {
        string line = string.Format(format, args);
        Kept.Add(DateTime.Now.ToString("HH:mm:ss ") + line);
        return line;
    }

    // The registered devices are kept in the data folder (one a line: device id, driver, token, login key, app version).
    static void SaveDevices()
    {
        File.WriteAllLines(Path.Combine(Data, "devices.txt"), Devices.Values.Select(d => string.Join("\t", d.Imei, d.Rel, d.Token, d.HashKey, d.Version)));
    }

    static string Save(string folder, string name, byte[] data)
    {
        string file = Path.Combine(Out, folder, name);
        // A name already taken gets a number, so that each received file is kept.
        for (int n = 2; File.Exists(file); n++) file = Path.Combine(Out, folder, Path.GetFileNameWithoutExtension(name) + "_" + n + Path.GetExtension(name));
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, data);
        return file;
    }

    // Package statuses travel as JSON lists of {psBarcode, psCode, ...} (TSPuStatus) or as a <scanxml> with a
    // <pu code=".." status=".."/> per unit; the last code per barcode is kept, and "code=status" added to units.
    static int PuStatuses(string text, List<string> units = null)
    {
        MatchCollection ms = Regex.Matches(text, "\"psBarcode\"\\s*:\\s*\"([^\"]*)\"\\s*,\\s*\"psCode\"\\s*:\\s*\"([^\"]*)\"");
        var pus = ms.Cast<Match>().Select(m => new[] { m.Groups[1].Value, m.Groups[2].Value }).ToList();
        if (text.TrimStart().StartsWith("<")) pus.AddRange(XDocument.Parse(text).Descendants("pu").Select(p => new[] { (string)p.Attribute("code"), (string)p.Attribute("status") }));
        foreach (string[] pu in pus) { PuStatus[pu[0]] = pu[1]; units?.Add(pu[0] + "=" + pu[1]); }
        return pus.Count;
    }

    static XElement Driver(string rel) { return Drivers.Root.Elements("Driver").FirstOrDefault(d => !string.IsNullOrEmpty(rel) && (string)d.Element("ReleaseNumber") == rel); }
    static XElement DriverByPhone(string phone) { return Drivers.Root.Elements("Driver").FirstOrDefault(d => !string.IsNullOrEmpty(phone) && (string)d.Element("MobilePhoneNumber") == phone); }
    static XElement OU(XElement d) { return Ous.Root.Elements("Unit").First(o => (string)o.Attribute("ObjectId") == (string)d.Attribute("OU")); }
    static string Check(XElement d) { return R(d == null ? 10 : (string)d.Element("IsActive") != "true" ? 12 : 0); }
    static XElement OrderOfStop(int stop) { return Tours.Root.Elements("TransportOrder").FirstOrDefault(t => t.Elements("TourStop").Any(s => Id(s) == stop)); }

    // Master data in MasterData's format: the driver (with the privacy statement per language), its OU with the
    // dashboard, and the OU's colours, settings and signers.
    static XElement Master(XElement d, Device dev, bool driver, bool settings)
    {
        XElement ou = OU(d), res = new XElement("DriverOUSetting");
        if (driver)
        {
            XElement cd = new XElement(d);
            cd.RemoveAttributes();
            cd.SetElementValue("IMEI", dev.Imei);
            cd.SetElementValue("LoginHashKey", dev.HashKey);
            cd.SetElementValue("DriverTranspoDispoTray", new XElement("DataProtections", Directory.GetFiles(Path.Combine(Data, "privacy"), "DataProtection_*.html").OrderBy(f => f).Select(f =>
                new XElement("Language", new XAttribute("langISO", Path.GetFileNameWithoutExtension(f).Substring(15)), Convert.ToBase64String(File.ReadAllBytes(f))))).ToString());
            XElement cou = new XElement(ou.Element("OU"));
            cou.SetElementValue("MainDataXml", File.ReadAllText(Path.Combine(Data, (string)ou.Attribute("Dashboard"))));
            res.Add(cd, cou, ou.Element("AppColor"));
        }
        if (settings)
            res.Add(ou.Element("GeneralSettings"), ou.Element("Settings"), ou.Elements("Signer"));
        return res;
    }

    // Tours as the app reads them: cancelled stops left out, stops in the order the driver set.
    static string Doc(IEnumerable<XElement> tos)
    {
        return new XElement("TransportOrdersTourStop-XML", tos.Select(to =>
        {
            XElement t = new XElement(to);
            t.SetAttributeValue("Driver", null);
            t.Elements("TourStop").Where(s => Cancelled.Contains(Id(s))).Remove();
            List<int> order;
            if (StopOrder.TryGetValue(Id(t), out order))
            {
                List<XElement> stops = t.Elements("TourStop").OrderBy(s => order.Contains(Id(s)) ? order.IndexOf(Id(s)) : int.MaxValue).ThenBy(s => (int)s.Element("Sequence")).ToList();
                stops.ForEach(s => s.Remove());
                int n = 1;
                foreach (XElement s in stops) { s.SetElementValue("Sequence", n++); t.Add(s); }
            }
            return t;
        })).ToString();
    }

    static string Rollcard(IEnumerable<Msg> msgs, List<int> blobs = null)
    {
        return new XElement("Rollcard", msgs.Select(m => new XElement("Message", new XAttribute("ObjectId", m.Id), new XElement("MsgType", 1),
            new XElement("TNSender", m.FromDriver ? m.Rel : m.Sender), new XElement("TNRecipient", m.FromDriver ? m.Sender : m.Rel), new XElement("SenderName", m.Sender),
            new XElement("CreationDate", "{ts '" + m.Created.ToString("yyyy-MM-dd HH:mm:ss") + "'}"), new XElement("MsgText", m.Text),
            new XElement("Read", m.Read ? 1 : 0), m.Image == null ? null : new XElement("ImageGuid", "msg" + m.Id),
            m.Image != null && blobs != null && blobs.Contains(m.Id) ? new XElement("ImageBlob", Convert.ToBase64String(File.ReadAllBytes(m.Image))) : null))).ToString();
    }

    // ---- JSON functions of Operator.svc (CServerConnector) ---------------------------------------------------

    static string Json(string function, JsonObject p)
    {
        string device = p.ContainsKey("deviceId") ? (string)p["deviceId"] : "", guid = p.ContainsKey("guid") ? (string)p["guid"] : null;
        JsonValue result;
        switch (function)
        {
            case "GetAvailableDataChunk":
                {
                    Chunk c = Chunks.FirstOrDefault(x => x.DeviceId == device && !x.Confirmed);
                    result = c == null ? null : new JsonObject { { "guid", c.Guid }, { "data", c.Data } };
                    break;
                }
            case "ConfirmClientImportsDataChunk":
                {
                    Chunk c = Chunks.FirstOrDefault(x => x.Guid == guid && x.DeviceId == device);
                    if (c != null) c.Confirmed = true;
                    result = c != null;
                    break;
                }
            case "UploadDataChunk":
                Save("chunks", device + "_" + guid + ".txt", Encoding.UTF8.GetBytes((string)p["data"]));
                result = true;
                break;
            default:
                throw new InvalidOperationException("function " + function + " is not offered by this service");
        }
        Log("{0} [{1}] -> {2}", function, device, result == null ? "null" : result.ToString());
        return new JsonObject { { function + "Result", result } }.ToString();
    }

    // ---- what a person adds while it runs ---------------------------------------------------------------------

    static void Queue(string rel, string sender, string text, string image = null)
    {
        Msgs.Add(new Msg { Id = m_NextMsg++, Rel = rel, Sender = sender ?? "Dispo", Text = text, Created = DateTime.Now });
        if (!string.IsNullOrEmpty(image)) Msgs.Last().Image = Save("images", "message_" + Msgs.Last().Id + ".jpg", Convert.FromBase64String(image));
    }

    // A data chunk for a device, offered until the device confirms it.
    static void Offer(string deviceId, string data)
    {
        Chunks.Add(new Chunk { Guid = Guid.NewGuid().ToString(), DeviceId = deviceId, Data = data });
        Log("data chunk queued for device {0}", deviceId);
    }

    static string Token(string rel) { return Devices.Values.Where(d => d.Rel == rel).Select(d => d.Token).LastOrDefault() ?? "(no device)"; }

    static void ReadCommands()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            lock (Lock)
            {
                try
                {
                    if (w[0] == "message" && w.Length == 3 && Driver(w[1]) != null)
                    {
                        Queue(w[1], "Dispo", w[2]);
                        Log("message queued for {0}; push to device token {1}", w[1], Token(w[1]));
                    }
                    else if (w[0] == "order" && w.Length >= 2 && Driver(w[1]) != null)
                        AddOrder(w[1], Tours.Root.Elements("TransportOrder").First(t => w.Length == 3 ? (string)t.Element("Reference") == w[2] || Id(t).ToString() == w[2] : (string)t.Attribute("Driver") == w[1] || t.Attribute("Driver") == null));
                    else if (w[0] == "chunk" && w.Length == 3)
                        Offer(w[1], w[2]);
                    else if (w[0] == "state")
                    {
                        foreach (Device d in Devices.Values) Console.WriteLine("device {0}: driver {1}, token {2}", d.Imei, d.Rel, d.Token);
                        foreach (XElement t in Tours.Root.Elements("TransportOrder"))
                            Console.WriteLine("order {0} ({1}) driver {2}{3}{4}", (string)t.Element("Reference"), Id(t), (string)t.Attribute("Driver") ?? "-", Sent.Any(k => k.EndsWith("|" + Id(t))) ? ", fetched" : "", Confirmed.Contains(Id(t)) ? ", confirmed" : "");
                        Console.WriteLine("cancelled stops {0}; stop statuses {1}; package statuses {2}", string.Join(",", Cancelled), string.Join(",", StopStatus.Select(k => k.Key + "=" + k.Value)), string.Join(",", PuStatus.Select(k => k.Key + "=" + k.Value)));
                        Msgs.ForEach(m => Console.WriteLine("message {0} {1} {2}: {3}{4}{5}", m.Id, m.FromDriver ? "from" : "to", m.Rel, m.Text, m.Delivered ? " (delivered)" : "", m.Read ? " (read)" : ""));
                        Kept.ForEach(Console.WriteLine);
                    }
                    else
                        Console.WriteLine("commands: order <release no> [<reference or id of an order to copy>] | message <release no> <text> | chunk <device id> <data> | state\n"
                            + "or drop a TransportOrdersTourStop-XML (TransportOrder with Driver=\"<release no>\") or a Rollcard (Message with Driver, MsgText, TNSender, a picture as ImageBlob) or DataChunk elements (with Device) into " + Path.Combine(Data, "inbox"));
                }
                catch (Exception ex) { Console.WriteLine("error: " + ex.Message); }
            }
        }
    }

    // A new order for a driver: a copy of the given order with new ids, references and barcodes.
    static void AddOrder(string rel, XElement template)
    {
        int offset = 100000 * ++m_Clones;
        XElement to = new XElement(template);
        foreach (XElement e in to.DescendantsAndSelf())
        {
            if (e.Attribute("ObjectId") != null) e.SetAttributeValue("ObjectId", Id(e) + offset);
            if (e.Name == "ServerOId" || e.Name == "ExternalOId") e.Value = ((int)e + offset).ToString();
            if (e.Name == "Reference" || e.Name == "ShipmentNo") e.Value += "-" + m_Clones;
            if (e.Name == "Barcode") e.Value += m_Clones.ToString("00");
        }
        Add(rel, to);
    }

    static void Add(string rel, XElement to)
    {
        to.SetAttributeValue("Driver", rel);
        Tours.Root.Add(to);
        Log("order {0} ({1}) queued for {2}; push NewOrder to device token {3}", (string)to.Element("Reference"), Id(to), rel, Token(rel));
    }

    static void ReadInbox()
    {
        foreach (string file in Directory.GetFiles(Path.Combine(Data, "inbox"), "*.xml"))
        {
            try
            {
                XDocument doc = XDocument.Load(file);
                foreach (XElement to in doc.Root.Elements("TransportOrder").ToList())
                {
                    if (Tours.Root.Elements("TransportOrder").Any(t => Id(t) == Id(to))) AddOrder((string)to.Attribute("Driver"), to);
                    else Add((string)to.Attribute("Driver"), new XElement(to));
                }
                foreach (XElement c in doc.Root.Elements("DataChunk")) Offer((string)c.Attribute("Device"), c.Value);
                foreach (XElement m in doc.Root.Elements("Message"))
                {
                    Queue((string)m.Attribute("Driver"), (string)m.Element("TNSender"), (string)m.Element("MsgText"), (string)m.Element("ImageBlob"));
                    Log("message queued for {0}; push to device token {1}", (string)m.Attribute("Driver"), Token((string)m.Attribute("Driver")));
                }
                Directory.CreateDirectory(Path.Combine(Out, "inbox-done"));
                File.Move(file, Path.Combine(Out, "inbox-done", DateTime.Now.ToString("HHmmss_") + Path.GetFileName(file)));
            }
            catch (Exception ex) { Log("inbox file {0} not read: {1}", file, ex.Message); }
        }
    }
}

/*
 * Drives the app's message and trailer-change handling end to end against an in-process HTTP
 * listener that plays the SOAP service. The constructor picks a free port, starts the listener
 * with a background Serve loop and points the default web proxy at it. It then opens a fresh
 * SQLite file holding one current driver and its settings. Serve records every incoming operation
 * in m_Calls and replies with the encrypted text from m_Answers, so tests preset answers before
 * running a worker and afterwards inspect the recorded calls through Calls and Field. Dispose puts
 * the previous proxy back and closes the listener, which also ends the Serve loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using CoreForms;
using DatabaseLib;
using Fennenix.Mobil.BaseLib;
using FirebaseLib;
using GUILayer;
using Xunit;

namespace MobileTrack.Tests
{
    // Messages and trailer changes through the app's workers, Firebase service and SOAP client. The service is a
    // recorder on a free port that the app reaches through its web proxy, as on the device; it answers each
    // operation with the result set for it (default <result>0</result>).
    public class MessageTests : IDisposable
    {
        /// <summary>
        /// Exposes one pass of the worker's loop, so each Run call is exactly one round of sending
        /// and a test can call it again to see what a later round does.
        /// </summary>
        class Worker : MessageWorkerProcess { public void Run() => SingleWorkLoop(); }

        /// <summary>
        /// Serve encrypts answers and Field decrypts request values with this instance; WireTests
        /// shows that separate instances produce the same ciphertext, so it matches what the app
        /// uses.
        /// </summary>
        readonly ELCryptograph m_Crypt = new ELCryptograph();
        readonly HttpListener m_Listener = new HttpListener();
        /// <summary>
        /// Read during field initialization, before the constructor replaces the default proxy, so
        /// it holds the proxy in force beforehand and Dispose can restore it.
        /// </summary>
        readonly IWebProxy m_Proxy = WebRequest.DefaultWebProxy;
        /// <summary>
        /// Every operation the service received, in arrival order; it is shared between the Serve
        /// thread and the test thread, so all access goes through lock(m_Calls).
        /// </summary>
        readonly List<XElement> m_Calls = new List<XElement>();
        /// <summary>
        /// Answer text per operation local name; operations not listed here get
        /// &lt;result&gt;0&lt;/result&gt;.
        /// </summary>
        readonly Dictionary<string, string> m_Answers = new Dictionary<string, string>();
        readonly CDriver m_Driver;

        public MessageTests()
        {
            // An application object is constructed only when no context exists yet, so later test
            // instances keep the one already there.
            if (Android.App.Application.Context == null)
                new Android.App.Application();
            // Binding to port 0 lets the operating system pick a free port; the probe is stopped
            // at once so the HTTP listener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The wildcard host accepts requests on this port whatever host name they carry.
            m_Listener.Prefixes.Add("http://*:" + port + "/");
            m_Listener.Start();
            // From here on the app's web requests go through the proxy at this port, so they reach
            // this listener instead of the real service.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
            // Serve blocks on GetContext, so it runs on a pool thread for the life of the test.
            Task.Run(() => Serve());

            Logging.TryToCreate();
            // A unique file per test instance, and xUnit creates one instance per test, so tests
            // never share rows.
            CSQL.CreateConnection(Path.Combine(Path.GetTempPath(), "mt-message-" + Guid.NewGuid().ToString("N") + ".db"));
            var db = CSQL.pDBLocked;
            db.CreateTable<CDriver>(); db.CreateTable<CMTGeneralSettings>(); db.CreateTable<CToDo>(); db.CreateTable<CMessage>(); db.CreateTable<CReference>();
            // Empties each table before the fixed rows go in, so the Single() checks in the tests
            // see only what that test adds.
            foreach (string table in new[] { "CDriver", "CMTGeneralSettings", "CToDo", "CMessage", "CReference" })
                db.Execute("DELETE FROM " + table);
            m_Driver = new CDriver { psName = "Test", pbIsCurrent = true, pbIsActive = true };
            db.Insert(m_Driver);
            // The settings row is tied to the driver through the pi4OId the driver row carries
            // after its insert.
            db.Insert(new CMTGeneralSettings { piDriverId = m_Driver.pi4OId });
        }

        /// <summary>
        /// Restoring the proxy first keeps later tests from sending through a port that is about to
        /// close.
        /// </summary>
        public void Dispose()
        {
            WebRequest.DefaultWebProxy = m_Proxy;
            // Closing the listener makes the pending GetContext in Serve throw, which returns from
            // the loop.
            m_Listener.Close();
        }

        void Serve()
        {
            // s is the SOAP 1.1 envelope namespace and t the service namespace used by both
            // request and response elements.
            XNamespace s = "http://schemas.xmlsoap.org/soap/envelope/", t = "http://tempuri.org/";
            while (true)
            {
                HttpListenerContext ctx;
                // Any exception here, including the one raised when Dispose closes the listener,
                // ends the loop.
                try { ctx = m_Listener.GetContext(); } catch (Exception) { return; }
                // The first child of the SOAP Body is the operation element; matching Body by
                // local name ignores its namespace prefix.
                XElement op = XDocument.Load(ctx.Request.InputStream).Descendants().First(e => e.Name.LocalName == "Body").Elements().First();
                string name = op.Name.LocalName, answer;
                // The call is recorded under the lock before the reply is written, so once the
                // client has its answer the test sees the call.
                lock (m_Calls) { m_Calls.Add(op); if (!m_Answers.TryGetValue(name, out answer)) answer = "<result>0</result>"; }
                // The reply follows the request name: an operation such as TrailerChange is
                // answered with TrailerChangeResponse holding TrailerChangeResult, whose text is
                // the answer encrypted.
                byte[] bytes = Encoding.UTF8.GetBytes(new XElement(s + "Envelope", new XElement(s + "Body", new XElement(t + (name + "Response"),
                    new XElement(t + (name + "Result"), m_Crypt.EncryptString(answer))))).ToString());
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// Returns a snapshot array taken under the lock, so calls arriving later on the Serve
        /// thread do not change what a test is asserting on.
        /// </summary>
        XElement[] Calls(string name) { lock (m_Calls) return m_Calls.Where(c => c.Name.LocalName == name).ToArray(); }

        // The decrypted text of a member of an operation's parameter, e.g. SLTrailer/psTrailerID.
        string Field(XElement call, string param, string member) =>
            m_Crypt.DecryptString((string)call.Elements().First(e => e.Name.LocalName == param).Elements().First(e => e.Name.LocalName == member));

        // An outgoing text message as the messages screen queues it: the message row and its to-do with the Rollcard.
        CMessage QueueMessage(string text)
        {
            // The message row as stored for sending: outgoing, ready to send, for the current
            // driver.
            var message = new CMessage { pi4DriverOId = m_Driver.pi4OId, pxtCreationDate = DateTime.Now, peMessageState = EMessageState.ReadyToSend, psMsgText = text, peMessageType = EMessageType.Outgoing };
            CSQL.pDBLocked.Insert(message);
            // The to-do carries the payload actually sent, the text wrapped in Rollcard XML;
            // status 1 is what the offline and refused tests expect it to keep after a failed
            // send.
            var todo = new CToDo { pi4Type = 791, eMessageType = CToDo.EMessageType.UserMessage, pi4Status = 1,
                psAdditionalInfo = "<Rollcard><Message><MsgType>1</MsgType><MsgText>" + text + "</MsgText></Message></Rollcard>" };
            CSQL.pDBLocked.Insert(todo);
            // The to-do's pi4OId exists only after its insert, so the message is linked back with
            // a separate update.
            message.pi4ToDoId = todo.pi4OId;
            CSQL.pDBLocked.Update(message);
            return message;
        }

        [Fact]
        public void SentMessageReachesTheServiceAndIsMarkedSent()
        {
            CMessage message = QueueMessage("Bin an Rampe 3");
            var worker = new Worker();
            int changed = 0;
            // Counts pOnMessageChanged raises; a successful send is expected to raise it exactly
            // once.
            worker.pOnMessageChanged += (o, e) => changed++;

            worker.Run();

            // Single() fails if the worker sent nothing or sent twice in one round.
            XElement call = Calls("SetMessageToLANTEBEX").Single();
            // Field decrypts psMessage to Base64 text, which decodes to the UTF-8 Rollcard XML
            // built in QueueMessage.
            string rollcard = Encoding.UTF8.GetString(Convert.FromBase64String(Field(call, "SLMessage", "psMessage")));
            Assert.Equal("Bin an Rampe 3", (string)XElement.Parse(rollcard).Element("Message").Element("MsgText"));
            // Both the to-do and the message row change state after a successful send.
            Assert.Equal(CToDo.EToDoStatus.Done, CSQL.pDBLocked.Table<CToDo>().Single().pi4Status);
            Assert.Equal(EMessageState.Send, CSQL.pDBLocked.Get<CMessage>(message.pi4OId).peMessageState);
            Assert.Equal(1, changed);

            // A sent message is not sent again.
            worker.Run();
            // The second round finds the to-do already Done and sends nothing, so the count stays
            // at one.
            Assert.Single(Calls("SetMessageToLANTEBEX"));
        }

        // Without network the send fails on the device: the message stays queued and goes out once the network is back.
        [Fact]
        public void OfflineMessageStaysQueuedUntilTheNetworkIsBack()
        {
            CMessage message = QueueMessage("Funkloch");
            // With the network switched off, the worker's send does not reach the listener.
            Android.Runtime.StandIn.SetNetwork(false);
            // The finally turns the network back on even if Run throws, since the setting outlives
            // this test.
            try { new Worker().Run(); }
            finally { Android.Runtime.StandIn.SetNetwork(true); }
            Assert.Empty(Calls("SetMessageToLANTEBEX"));
            // The to-do keeps status 1 from QueueMessage, so the next round picks it up again.
            Assert.Equal(1, CSQL.pDBLocked.Table<CToDo>().Single().pi4Status);

            // A fresh worker on the same database sends the queued message.
            new Worker().Run();
            Assert.Single(Calls("SetMessageToLANTEBEX"));
            Assert.Equal(EMessageState.Send, CSQL.pDBLocked.Get<CMessage>(message.pi4OId).peMessageState);
        }

        [Fact]
        public void RefusedMessageStaysQueuedAndGoesOutOnTheNextRound()
        {
            CMessage message = QueueMessage("Stau A7");
            // A non-zero result counts as a refusal: the to-do and the message both keep their
            // queued state.
            m_Answers["SetMessageToLANTEBEX"] = "<result>10</result>";
            var worker = new Worker();

            worker.Run();
            Assert.Equal(1, CSQL.pDBLocked.Table<CToDo>().Single().pi4Status);
            Assert.Equal(EMessageState.ReadyToSend, CSQL.pDBLocked.Get<CMessage>(message.pi4OId).peMessageState);

            // m_Answers is read per request, so changing it between rounds changes the next
            // answer.
            m_Answers["SetMessageToLANTEBEX"] = "<result>0</result>";
            worker.Run();
            // Two calls in total: the refused one and the accepted resend.
            Assert.Equal(2, Calls("SetMessageToLANTEBEX").Length);
            Assert.Equal(EMessageState.Send, CSQL.pDBLocked.Get<CMessage>(message.pi4OId).peMessageState);
        }

        [Fact]
        public void NewMessagePushFetchesTheQueuedMessageAsUnreadAndConfirmsIt()
        {
            // The fetch answer is plain Rollcard XML with one incoming message whose ObjectId is
            // 9005 and whose CreationDate is a ts literal.
            m_Answers["GetMessageFromLANTEBEX"] = "<Rollcard><Message ObjectId=\"9005\"><TNSender>Dispo</TNSender><SenderName>Dispo Nord</SenderName>" +
                "<CreationDate>{ts '2026-12-14 08:15:00'}</CreationDate><MsgText>Bitte Tor 5</MsgText></Message></Rollcard>";
            // GetDriverMessages offers the same Rollcard as Base64, so a message offered by both
            // operations must still end up as a single row.
            m_Answers["GetDriverMessages"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(m_Answers["GetMessageFromLANTEBEX"]));   // the same message again
            var fetcher = new PushMessageWorkerProcess();
            var imported = new ManualResetEventSlim();
            // The fetcher raises pOnDataImported, which sets this event and lets the test wait for
            // the import across threads.
            fetcher.pOnDataImported += (o, e) => imported.Set();
            // Registers the fetcher as the app's push message thread; allThreads gets a list only
            // if none exists yet.
            Application.pPushMessageWorkerThread = fetcher;
            Application.allThreads = Application.allThreads ?? new List<Thread>(); // as the started app has it
            // GetMessageAction is static, so the previous action is saved here and restored in
            // finally for other tests.
            Action before = ELFirebase.GetMessageAction;
            ELFirebase.GetMessageAction = CAppDB.FillMessagesFromService;
            try
            {
                var push = new Dictionary<string, string> { { "tag", "2" }, { "title", "MOBILE TRACK" }, { "body", "Neue Nachricht" } };
                // Both waits are capped at ten seconds, so a missed push or import fails the test
                // instead of hanging it.
                Assert.True(Firebase.Messaging.FirebaseMessaging.Push(push).Wait(10000), "the push was not handled");
                Assert.True(imported.Wait(10000), "no message was fetched");
            }
            finally
            {
                ELFirebase.GetMessageAction = before;
                Application.pPushMessageWorkerThread = null;
                // The fetcher's thread is ended in finally whether or not the waits succeeded.
                fetcher.EndThread();
            }

            // Single() also shows that the message offered by both operations was stored only
            // once.
            CMessage message = CSQL.pDBLocked.Table<CMessage>().Single();
            Assert.Equal("Bitte Tor 5", message.psMsgText);
            Assert.Equal(EMessageType.Incomming, message.peMessageType);
            Assert.Equal(EMessageBadgeState.New, message.peMessageBadgeState);
            // The ts literal from CreationDate is parsed into a local DateTime.
            Assert.Equal(new DateTime(2026, 12, 14, 8, 15, 0), message.pxtCreationDate);
            // The service is told which messages arrived: UpdateMessagesForDriver carries the
            // fetched ObjectId in psDeviceInfoDoc.
            Assert.Equal("9005", Field(Calls("UpdateMessagesForDriver").Single(), "SLDriver", "psDeviceInfoDoc"));
        }

        [Theory]
        [InlineData("DROP", "pbDrop", "psTStopOIdDrop")]
        [InlineData("PICK", "pbPick", "psTStopOIdPick")]
        public void TrailerChangeAtAStopReachesTrailerChange(string type, string flag, string stopField)
        {
            // The to-do as the trailer-change screen queues it at a stop.
            long date = new DateTime(2026, 12, 14, 9, 30, 0).ToBinary();
            // The date travels as DateTime.ToBinary, and the type DROP or PICK decides which flag
            // and stop field the service call fills.
            CSQL.pDBLocked.Insert(new CToDo { pi4Type = 791, eMessageType = CToDo.EMessageType.TrailerChange, pi4Status = CToDo.EToDoStatus.New,
                psAdditionalInfo = "<trailerchange><trailer><type>" + type + "</type><date>" + date + "</date><torderoid>500</torderoid><stopoid>77</stopoid>" +
                "<longitude>9.98</longitude><latitude>53.54</latitude><remark>Hof 2</remark><licenseplate>HH-TR401</licenseplate><isManuell>False</isManuell></trailer></trailerchange>" });

            new Worker().Run();

            XElement call = Calls("TrailerChange").Single();
            XElement trailer = call.Elements().First(e => e.Name.LocalName == "SLTrailer");
            // The flag element is compared as plain text, while the string members checked below
            // are decrypted through Field first.
            Assert.Equal("true", (string)trailer.Elements().Single(e => e.Name.LocalName == flag));
            // The stopoid 77 lands in the drop or pick stop field according to the type; for
            // example, DROP fills psTStopOIdDrop.
            Assert.Equal("77", Field(call, "SLTrailer", stopField));
            // torderoid, licenseplate and remark map to psTOrderOIds, psTrailerID and
            // psRemarkDriver.
            Assert.Equal("500", Field(call, "SLTrailer", "psTOrderOIds"));
            Assert.Equal("HH-TR401", Field(call, "SLTrailer", "psTrailerID"));
            Assert.Equal("Hof 2", Field(call, "SLTrailer", "psRemarkDriver"));
            Assert.Equal(CToDo.EToDoStatus.Done, CSQL.pDBLocked.Table<CToDo>().Single().pi4Status);
        }

        [Fact]
        public void TrailerChangeOfAnOrderTheServiceDoesNotKnowIsNotSentAgain()
        {
            CSQL.pDBLocked.Insert(new CToDo { pi4Type = 791, eMessageType = CToDo.EMessageType.TrailerChange, pi4Status = CToDo.EToDoStatus.New,
                psAdditionalInfo = "<trailerchange><trailer><type>PICK</type><date>0</date><torderoid>1</torderoid><stopoid>2</stopoid><longitude>0</longitude>" +
                "<latitude>0</latitude><remark></remark><licenseplate>X</licenseplate><isManuell>True</isManuell></trailer></trailerchange>" });
            // With this result the worker stops sending the to-do instead of retrying it.
            m_Answers["TrailerChange"] = "<result>42</result>";
            var worker = new Worker();

            worker.Run();
            // The second round sends nothing more, unlike the refused message above.
            worker.Run();

            Assert.Single(Calls("TrailerChange"));
            // The to-do ends with status 66, neither Done nor the queued New, and the second round
            // does not pick it up again.
            Assert.Equal(66, CSQL.pDBLocked.Table<CToDo>().Single().pi4Status);
        }

        // A pickup and its twin: the message of the second half goes out, and both halves are marked sent.
        [Fact]
        public void SentPickupMarksItsWaitingTwinSentToo()
        {
            // The order tables are created here because the constructor does not set them up.
            CSQL.pDBLocked.CreateTable<COrder>(); CSQL.pDBLocked.CreateTable<CTransportOrder>();
            var order = new COrder { pbReadyToSent = true, peRecordState = COrder.ERecordState.Work };
            CSQL.pDBLocked.Insert(order);
            // The twin is marked as a clone and points at the first order through
            // pi4MasterOrderId; both wait to be sent in Work state.
            var twin = new COrder { pbIsClone = true, pi4MasterOrderId = order.pi4OId, pbReadyToSent = true, peRecordState = COrder.ERecordState.Work };
            CSQL.pDBLocked.Insert(twin);
            CMessage message = QueueMessage("Abgeholt");
            // The reference links the message's to-do to the first order only, so the twin is
            // reached through its master.
            CSQL.pDBLocked.Insert(new CReference { pi4ToDoId = message.pi4ToDoId, pi4OrderOId = order.pi4OId });

            new Worker().Run();

            // After one successful send, both the referenced order and its clone are marked Sent.
            Assert.Equal(COrder.ERecordState.Sent, CSQL.pDBLocked.Get<COrder>(order.pi4OId).peRecordState);
            Assert.Equal(COrder.ERecordState.Sent, CSQL.pDBLocked.Get<COrder>(twin.pi4OId).peRecordState);
        }

        [Theory]
        [InlineData("H", "H", null)]     // a plate in the making is taken as typed
        [InlineData("HH", "1", "")]      // a digit in the letters part: the edit is undone
        public void PlateFieldTakesOnlyWhatCanStillBecomeAPlate(string before, string typed, string kept)
        {
            // The pattern accepts only capital letters, so any resulting text containing a digit
            // does not match.
            var filter = new RegexInputFilter("[A-Z]*");
            // The typed text is the source and the current field the destination, with the
            // insertion at its end; for example, "HH" plus "1" would give "HH1".
            Java.Lang.ICharSequence result = filter.FilterFormatted(new Java.Lang.String(typed), 0, typed.Length,
                new Android.Text.SpannableString(before), before.Length, before.Length);
            // null keeps the edit as typed and an empty string drops it; "H" plus "H" gives "HH",
            // which still matches [A-Z]*.
            Assert.Equal(kept, result?.ToString());
        }
    }
}

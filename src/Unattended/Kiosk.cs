/*
 * Runs a remote service that walks self-service station clients through a sample-taken
 * confirmation. Clients log in under a station name and get a main menu; they choose whether a
 * sample was taken and confirm the newest activity record, and the choice is then written to its
 * ticket before the gate is toggled. KioskManager keeps a static, locked list of Kiosk records,
 * one per client session, and several sessions may share one station name. The service pushes
 * menus, dialogs and prompts through event sinks addressed by client-id lists built from that
 * list. Its step state lives in a static Scale shared by all instances, and Login must come first
 * in a session.
 */
using Zendadex;
using Zendadex.Garbefen;
using RemObjects.SDK.Server;
using RemObjects.SDK.Server.ClassFactories;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Unattended
{
    /// <summary>
    /// One connected client session: ClientId is the session id it logged in with and Name is the
    /// station it chose, so two sessions on the same station give two Kiosk objects with equal
    /// Name.
    /// </summary>
    internal class Kiosk
    {
        public Guid ClientId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Only traces the reset; what the clients see is sent by KioskService.DoStationReset.
        /// </summary>
        public void Reset()
        {
            System.Diagnostics.Trace.WriteLine(string.Format("Resetting {0} ({1})", Name, ClientId));
        }

        public void CompleteStep(string Entry)
        {
        }

        public void Confirmed()
        {
        }

        /// <summary>
        /// Saves the signature as a PNG file named by the station and the time, in the Signatures
        /// folder beside the settings file.
        /// </summary>
        public void SaveSignature(System.Drawing.Image Signature)
        {
            // Failures to create the folder or write the file are traced and swallowed, so the
            // caller is not told whether the save happened.
            try
            {
                string Folder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(LocalSettings.FileName), "Signatures");
                System.IO.Directory.CreateDirectory(Folder);
                // The time uses hyphens instead of colons, which Windows file names do not allow,
                // and includes milliseconds, so two signatures from station Lane1 in the same
                // second still get distinct names that start with "Lane1 " and end in a
                // three-digit millisecond part.
                string FileName = System.IO.Path.Combine(Folder, string.Format("{0} {1:yyyy-MM-dd HH-mm-ss-fff}.png", Name, DateTime.Now));
                Signature.Save(FileName, System.Drawing.Imaging.ImageFormat.Png);
                System.Diagnostics.Trace.WriteLine(string.Format("Signature of {0} saved to {1}", Name, FileName));
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }
    }

    /// <summary>
    /// Static registry of every logged-in session; all members share the Kiosks list and lock on
    /// the list object itself when they add, remove or enumerate.
    /// </summary>
    internal static class KioskManager
    {
        public static List<Kiosk> Kiosks { get; } = new List<Kiosk>();

        /// <summary>
        /// Keyed by ClientId: a second call with the same session id returns the existing record
        /// and keeps its original Name, even when a different station name is passed.
        /// </summary>
        public static Kiosk CreateKiosk(Guid ClientId, string Name)
        {
            System.Diagnostics.Trace.WriteLine(string.Format(
                "CreateKiosk({0}, {1}) @ {2:HH:mm:ss tt}", ClientId, Name, DateTime.Now));
            EventLogger.LogInfo(string.Format("CreateKiosk({0}, {1})", ClientId, Name));
            Kiosk kiosk = GetKiosk(ClientId);
            if (kiosk == null)
            {
                System.Diagnostics.Trace.WriteLine("Creating kiosk");
                kiosk = new Kiosk();
                kiosk.ClientId = ClientId;
                kiosk.Name = Name;
                lock (Kiosks) Kiosks.Add(kiosk);
            }
            else
                System.Diagnostics.Trace.WriteLine("Kiosk already exists");
            System.Diagnostics.Trace.WriteLine(string.Format("{0} kiosks", Kiosks.Count));
            return kiosk;
        }

        /// <summary>
        /// Unknown ids are only traced, so dropping the same id twice just logs "Kiosk not found"
        /// on the second call.
        /// </summary>
        public static void DropKiosk(Guid ClientId)
        {
            System.Diagnostics.Trace.WriteLine(string.Format("DropKiosk({0})", ClientId));
            Kiosk kiosk = GetKiosk(ClientId);
            if (kiosk != null)
            {
                System.Diagnostics.Trace.WriteLine("Removing kiosk");
                EventLogger.LogInfo(string.Format("Removing {0} ({1})", kiosk.Name, ClientId));
                lock (Kiosks) Kiosks.Remove(kiosk);
            }
            else
                System.Diagnostics.Trace.WriteLine("Kiosk not found");
            System.Diagnostics.Trace.WriteLine(string.Format("{0} kiosks", Kiosks.Count));
        }

        /// <summary>
        /// Linear search under the list lock; returns the first kiosk with the id, or null when
        /// none matches.
        /// </summary>
        public static Kiosk GetKiosk(Guid ClientId)
        {
            lock (Kiosks)
            foreach (Kiosk kiosk in Kiosks)
            {
                if (kiosk.ClientId == ClientId)
                    return kiosk;
            }
            return null;
        }

        /// <summary>
        /// Matches by station name, so every session logged in under Name is reset, not only the
        /// caller.
        /// </summary>
        public static void Reset(string Name)
        {
            lock (Kiosks)
            foreach (Kiosk kiosk in Kiosks)
            {
                if (kiosk.Name == Name)
                    kiosk.Reset();
            }
        }

        public static void CompleteStep(string Name, string Entry)
        {
            lock (Kiosks)
            foreach (Kiosk kiosk in Kiosks)
            {
                if (kiosk.Name == Name)
                    kiosk.CompleteStep(Entry);
            }
        }

        public static void Confirmed(string Name)
        {
            lock (Kiosks)
            foreach (Kiosk kiosk in Kiosks)
            {
                if (kiosk.Name == Name)
                    kiosk.Confirmed();
            }
        }

        /// <summary>
        /// Unlike the other name-matched methods it stops at the first matching kiosk, so one image
        /// yields one file even when several sessions share the station.
        /// </summary>
        public static void SaveSignature(string Name, System.Drawing.Image Signature)
        {
            lock (Kiosks)
            foreach (Kiosk kiosk in Kiosks)
            {
                if (kiosk.Name == Name)
                {
                    kiosk.SaveSignature(Signature);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Service the station clients call. Per-session data (Station, Truck, LastPing) lives in the
    /// RemObjects session; workflow state lives in static fields, so it is the same whichever
    /// instance handles a call.
    /// </summary>
    [StandardClassFactory]
    [Service(Name = "KioskService", InvokerClass = typeof(KioskService_Invoker), ActivatorClass = typeof(KioskService_Activator))]
    public class KioskService : Service, IKioskService
    {
        /// <summary>
        /// Static, so every session and station shares one step state: Sequence, FieldName and
        /// Entries set for one station are seen by all. Its constructor opens no connection, and
        /// this class uses it only as that state holder.
        /// </summary>
        private static Scale scale = new Scale();
        /// <summary>
        /// Cached gate state used to pick the third main-menu caption; Login re-reads it from
        /// GateController and ToggleGate flips it.
        /// </summary>
        private static bool GateEnabled = true;
        /// <summary>
        /// Built once by CreateItems; index 2 is the gate item whose caption Login and ToggleGate
        /// rewrite, so the order of the items matters.
        /// </summary>
        private static List<MenuItem> mainMenu = null;
        /// <summary>
        /// Guards CreateItems so two logins at once cannot both see a null list and build it twice.
        /// </summary>
        private static readonly object itemsLock = new object();

        public static List<MenuItem> msgButtons = null;
        public static List<MenuItem> confirmButtons = null;

        /// <summary>
        /// Lazily builds the three shared button lists, each only while it is still null, so
        /// running it on every login rebuilds nothing. The Value strings are what clients send back
        /// to CompleteStep: "1", "2" and "3" on the main menu map to the branches in
        /// MainMenuItemClicked.
        /// </summary>
        private void CreateItems()
        {
            try
            {
                if (mainMenu == null)
                {
                    System.Diagnostics.Trace.WriteLine("Create menu");
                    mainMenu = new List<MenuItem>();
                    MenuItem item = new MenuItem();
                    item.Caption = "Sample Taken";
                    item.Value = "1";
                    mainMenu.Add(item);
                    item = new MenuItem();
                    item.Caption = "No Sample Taken";
                    item.Value = "2";
                    mainMenu.Add(item);
                    item = new MenuItem();
                    item.Caption = "Disable Gate";
                    item.Value = "3";
                    mainMenu.Add(item);
                }

                if (msgButtons == null)
                {
                    System.Diagnostics.Trace.WriteLine("Create buttons");
                    msgButtons = new List<MenuItem>();
                    MenuItem item = new MenuItem();
                    item.Caption = "OK";
                    item.Value = "1";
                    msgButtons.Add(item);
                }

                if (confirmButtons == null)
                {
                    System.Diagnostics.Trace.WriteLine("Create confirmation buttons");
                    confirmButtons = new List<MenuItem>();
                    MenuItem item = new MenuItem();
                    item.Caption = "OK";
                    item.Value = "1";
                    confirmButtons.Add(item);
                    item = new MenuItem();
                    item.Caption = "CANCEL";
                    item.Value = "2";
                    confirmButtons.Add(item);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        public KioskService() : this(null, null)
        {
        }

        private System.ComponentModel.Container components = null;

        public KioskService(ISessionManager sessionManager, IEventSinkManager eventManager) : base(sessionManager, eventManager)
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Event sink obtained without a recipient list, used by DoStationReset; station-addressed
        /// sends go through GetEventSink(string) and GetKioskEventSink instead.
        /// </summary>
        private IKioskEventSink KioskEvents
        {
            get
            {
                return (IKioskEventSink)GetEventSink(typeof(IKioskEventSink));
            }
        }

        /// <summary>
        /// Clears the collected entries, tells clients to reset, then StartSequence(0) sets
        /// Sequence back to 0 and re-sends the main menu to each station, so the next CompleteStep
        /// is read as a main-menu choice.
        /// </summary>
        public void DoStationReset()
        {
            try
            {
                scale.ClearEntries();
                KioskEvents.OnStationReset();
                StartSequence(0);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Reads the caller's station from the session; if Login never stored one, ToString throws
        /// on null, the exception is traced and no reset is sent.
        /// </summary>
        public virtual void Reset()
        {
            try
            {
                string Station = Session["Station"].ToString();
                KioskManager.Reset(Station);
                DoStationReset();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Builds the shared menus that StartStep and ToggleGate index into, and stores the station
        /// that later calls read from Session. An empty station destroys the session and returns
        /// false; an exception after that point also returns false.
        /// </summary>
        public bool Login(string Station)
        {
            try
            {
                // Building menus
                lock (itemsLock) CreateItems();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }

            try
            {
                if (!string.IsNullOrEmpty(Station))
                {
                    Session["Station"] = Station;

                    // Creating new kiosk
                    KioskManager.CreateKiosk(Session.SessionID, Station);
                    // Subscribes this session to IKioskEventSink so the recipient lists built from
                    // Kiosks can reach it.
                    SubscribeClientEventSink(typeof(IKioskEventSink));

                    // Syncs the cached flag and the gate item's caption with GateController before
                    // the menu goes out, so the caption offered matches the gate's current state.
                    if (GateController.IsGateDisabled())
                    {
                        GateEnabled = false;
                        mainMenu[2].Caption = "Enable Gate";
                    }
                    else
                    {
                        GateEnabled = true;
                        mainMenu[2].Caption = "Disable Gate";
                    }

                    // Starting sequence
                    StartSequence(0);
                    return true;
                }
                else
                {
                    DestroySession();
                    return false;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// The finally block unsubscribes and destroys the session even when DropKiosk throws; that
        /// exception still reaches the caller because there is no catch.
        /// </summary>
        public void LogOut()
        {
            try
            {
                // Removing
                KioskManager.DropKiosk(Session.SessionID);
            }
            finally
            {
                UnsubscribeClientEventSink(typeof(IKioskEventSink));
                DestroySession();
            }
        }

        /// <summary>
        /// Handles every answer a client sends. Empty entries are ignored. With Sequence 0 the
        /// entry is a main-menu value; with any other Sequence, such as the 1 or 2 set by a
        /// main-menu choice, any entry resets the stations back to the main menu. Errors are traced
        /// and written to the event log.
        /// </summary>
        public void CompleteStep(string Entry)
        {
            try
            {
                if (string.IsNullOrEmpty(Entry))
                    return;
                string Station = Session["Station"].ToString();
                KioskManager.CompleteStep(Station, Entry);

                if (scale.Sequence == 0)
                    MainMenuItemClicked(Entry);
                else
                    Reset();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                EventLogger.LogError(ex);
            }
        }

        /// <summary>
        /// Sequence records which answer was chosen and has to be set before ConfirmTruck, because
        /// TicketConfirmed later reads it to choose SampleTaken 1 or 0. Values other than "1", "2"
        /// and "3" do nothing.
        /// </summary>
        private void MainMenuItemClicked(string Entry)
        {
            if (Entry == "1")
            {
                // Sample taken
                scale.Sequence = 1;
                ConfirmTruck();
            }

            if (Entry == "2")
            {
                // No sample taken
                scale.Sequence = 2;
                ConfirmTruck();
            }

            if (Entry == "3")
            {
                // Toggle gate
                ToggleGate();
            }
        }

        /// <summary>
        /// Writes the answer to the ticket whose Oid ConfirmTruck stored in the session: Sequence 1
        /// gives SampleTaken=1, any other value gives 0. The update reads Sequence before Reset
        /// sets it to 0, so this order has to stay. With no stored Oid only the reset and the gate
        /// toggle run; on an error, clients get a dialog and the gate is not toggled.
        /// </summary>
        private void TicketConfirmed()
        {
            try
            {
                object Oid = Session["Truck"];
                if (Oid != null)
                {
                    string sConnect = GetConnectionString();
                    using (SqlConnection Connection = new SqlConnection(sConnect))
                    {
                        Connection.Open();
                        using (SqlCommand Update = new SqlCommand())
                        {
                            Update.Connection = Connection;
                            if (scale.Sequence == 1)
                                Update.CommandText = "UPDATE [Ticket] SET [SampleTaken]=1 WHERE [Oid]=@Oid";
                            else
                                Update.CommandText = "UPDATE [Ticket] SET [SampleTaken]=0 WHERE [Oid]=@Oid";
                            // The Oid goes in as a parameter, carrying whatever value was read
                            // from the Activity row's Oid column.
                            Update.Parameters.Add(new SqlParameter("Oid", Oid));
                            Update.ExecuteNonQuery();
                        }
                    }
                }
                Reset();
                GateController.ToggleGate(); // Open gate for me
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                EventLogger.LogError(ex);
                ShowMessage("Error", ex.Message, msgButtons.ToArray());
            }
        }

        private void TicketCanceled()
        {
            Reset();
        }

        /// <summary>
        /// Builds the SQL Server connection string from the Database section of the local settings.
        /// Example: Server ".\SQLEXPRESS", Port 1433, Name "Plant", User "sa" gives "Data
        /// Source=.\SQLEXPRESS,1433;Initial Catalog=Plant;User ID=sa;Password=" followed by the
        /// stored password. With Port 0 the ",port" part is left off. When the user read back is
        /// empty, Windows authentication (SSPI) is used instead and pooling is turned off.
        /// </summary>
        private string GetConnectionString()
        {
            string Database = LocalSettings.ReadString("Database", "Name", string.Empty);
            string Password = LocalSettings.ReadString("Database", "Password", string.Empty);
            string Server = LocalSettings.ReadString("Database", "Server", @".\SQLEXPRESS");
            int Port = LocalSettings.ReadInt("Database", "Port", 0);
            string User = LocalSettings.ReadString("Database", "User", "sa");
            if (Port > 0)
                Server = string.Format("{0},{1}", Server, Port);
            string sConnect = string.Format("Data Source={0};Initial Catalog={1}", Server, Database);
            if (string.IsNullOrEmpty(User))
                sConnect = string.Format("Integrated Security=SSPI;Pooling=False;{0}", sConnect);
            else
                sConnect = string.Format("{0};User ID={1};Password={2}", sConnect, User, Password);
            return sConnect;
        }

        /// <summary>
        /// Takes the newest Activity row by Created and sends it, column by column, to each station
        /// as a confirmation list. The Oid column is left out of the list and kept in
        /// Session["Truck"] for TicketConfirmed. Null cells show "N/A"; DateTime cells use
        /// two-digit month/day/year with a 12-hour clock and AM/PM. An empty result resets the
        /// stations and shows "No trucks found".
        /// </summary>
        private void ConfirmTruck()
        {
            try
            {
                // Cleared first so a failed or empty lookup cannot leave an earlier truck's Oid
                // for TicketConfirmed to update.
                Session["Truck"] = null;
                System.Data.DataTable dt = GetData("SELECT TOP 1 * FROM [Activity] ORDER BY [Created] DESC");
                if (dt == null || dt.Rows.Count < 1)
                {
                    Reset();
                    ShowMessage("Error", "No trucks found", msgButtons.ToArray());
                    return;
                }

                // Find all kiosks
                for (int i = KioskManager.Kiosks.Count - 1; i >= 0; i--)
                {
                    Kiosk kiosk = KioskManager.Kiosks[i];
                    // Walks backwards and handles a station only at its last position in the list,
                    // so each station gets one send. Example: Kiosks A(st1), B(st2), C(st1): i=2
                    // handles st1, i=1 handles st2, and i=0 is skipped because FindLastIndex for
                    // st1 returns 2. The st1 send still reaches both A and C, since
                    // GetEventSink(string) addresses every session with that name.
                    if (KioskManager.Kiosks.FindLastIndex(k => k.Name == kiosk.Name) != i)
                        continue; // its station had it with a later kiosk
                    IKioskEventSink events = GetEventSink(kiosk.Name);

                    // Build confirmation list
                    List<ListItem> items = new List<ListItem>();
                    System.Data.DataRow dr = dt.Rows[0];
                    // Written on each pass with the same row; with no kiosks registered the loop
                    // never runs, the session keeps null, and TicketConfirmed skips the update.
                    Session["Truck"] = dr["Oid"]; // Save OID for later

                    foreach (System.Data.DataColumn dc in dt.Columns)
                    {
                        if (dc.ColumnName == "Oid")
                            continue;
                        ListItem li = new ListItem();
                        li.Caption = dc.ColumnName;
                        if (dr.IsNull(dc))
                            li.Value = "N/A";
                        else
                        {
                            if (dc.DataType == typeof(DateTime))
                                li.Value = string.Format("{0:MM/dd/yy hh:mm tt}", dr[dc]);
                            else
                                li.Value = dr[dc].ToString();
                        }
                        items.Add(li);
                    }

                    // Send confirmation
                    if (events != null)
                        events.OnConfirm("Please Confirm", items.ToArray());
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                EventLogger.LogError(ex);
                Reset();
                ShowMessage("Error", ex.Message, msgButtons.ToArray());
            }
        }

        /// <summary>
        /// Runs a query into a new table and rethrows after logging, so ConfirmTruck's catch resets
        /// the stations and shows the error. FillSchema after Fill adds the source's schema, such
        /// as keys and column types, to the already filled table.
        /// </summary>
        private System.Data.DataTable GetData(string SQL)
        {
            System.Data.DataTable result = new System.Data.DataTable();
            try
            {
                string sConnect = GetConnectionString();
                using (SqlConnection Connection = new SqlConnection(sConnect))
                {
                    Connection.Open();

                    using (SqlCommand Select = new SqlCommand(SQL, Connection))
                    {
                        using (SqlDataAdapter Adapter = new SqlDataAdapter(Select))
                        {
                            Adapter.Fill(result);
                            Adapter.FillSchema(result, System.Data.SchemaType.Source);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                EventLogger.LogError(ex);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Sends one dialog per station using the same backwards walk as ConfirmTruck; the button
        /// values come back through CompleteStep like any other entry.
        /// </summary>
        private void ShowMessage(string Caption, string Text, MenuItem[] Buttons)
        {
            try
            {
                // Find all kiosks
                for (int i = KioskManager.Kiosks.Count - 1; i >= 0; i--)
                {
                    Kiosk kiosk = KioskManager.Kiosks[i];
                    if (KioskManager.Kiosks.FindLastIndex(k => k.Name == kiosk.Name) != i)
                        continue; // its station had it with a later kiosk
                    IKioskEventSink events = GetEventSink(kiosk.Name);
                    if (events != null)
                        events.OnMessageDialog(Caption, Text, Buttons);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                EventLogger.LogError(ex);
            }
        }

        /// <summary>
        /// Flips the cached state, renames the gate item to the action now available and drives
        /// GateController; the closing Reset re-sends the main menu so clients see the new caption.
        /// </summary>
        private void ToggleGate()
        {
            if (GateEnabled)
            {
                System.Diagnostics.Trace.WriteLine("Disable gate");
                GateEnabled = false;
                mainMenu[2].Caption = "Enable Gate";
                GateController.DisableGate();
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("Enable gate");
                GateEnabled = true;
                mainMenu[2].Caption = "Disable Gate";
                GateController.EnableGate();
            }
            Reset();
        }

        /// <summary>
        /// Decodes the uploaded bytes into an image, saves it under the caller's station and
        /// disposes the image afterwards; data that is not an image throws inside FromStream and is
        /// only traced.
        /// </summary>
        public void SaveSignature(RemObjects.SDK.Types.Binary Signature)
        {
            try
            {
                string Station = Session["Station"].ToString();
                using (System.Drawing.Image SignatureImage = System.Drawing.Image.FromStream(Signature))
                    KioskManager.SaveSignature(Station, SignatureImage);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        public void ProcessCreditCard(string Track1, string Track2, string Track3)
        {
            try
            {
                string Station = Session["Station"].ToString();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Stamps LastPing and touches the session to keep it alive; returns true even when that
        /// work throws, so the result only shows that the call arrived.
        /// </summary>
        public bool Ping()
        {
            try
            {
                Session["LastPing"] = DateTime.Now;
                Session.Touch();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            return true;
        }

        /// <summary>
        /// Called when a client accepts the confirmation list. Reading Station first makes a
        /// session that never logged in throw before anything is written. TicketConfirmed already
        /// resets once; DoStationReset then clears the entries and sends the main menu again.
        /// </summary>
        public void Confirmed()
        {
            try
            {
                string Station = Session["Station"].ToString();
                TicketConfirmed();
                DoStationReset();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Returns each station name once, in the order of its first session in the list.
        /// </summary>
        public string[] GetStationList()
        {
            List<string> list = new List<string>();
            try
            {
                lock (KioskManager.Kiosks)
                foreach (Kiosk kiosk in KioskManager.Kiosks)
                {
                    if (list.IndexOf(kiosk.Name) < 0)
                        list.Add(kiosk.Name);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }

            return list.ToArray();
        }

        /// <summary>
        /// Forwards keys to the other sessions on the caller's station, never back to the caller.
        /// Example: sessions A and C are both on st1; when A calls SendKeys, only C receives
        /// OnKeys.
        /// </summary>
        public void SendKeys(string Keys)
        {
            try
            {
                string Station = Session["Station"].ToString();
                IKioskEventSink KioskEvents = GetKioskEventSink(Station);
                if (KioskEvents != null)
                    KioskEvents.OnKeys(Keys);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Client ids on the station, minus the current session's own id.
        /// </summary>
        private Guid[] GetRecipients(string Station)
        {
            List<Guid> list = new List<Guid>();
            lock (KioskManager.Kiosks)
            foreach (Kiosk kiosk in KioskManager.Kiosks)
            {
                if (kiosk.Name == Station && kiosk.ClientId != Session.SessionID)
                    list.Add(kiosk.ClientId);
            }
            return list.ToArray();
        }

        private IKioskEventSink GetKioskEventSink(string Station)
        {
            return (IKioskEventSink)GetEventSink(typeof(IKioskEventSink),
                new RemObjects.SDK.Server.EventSinks.RecipientListEventTargets(GetRecipients(Station)));
        }

        /// <summary>
        /// Unlike GetRecipients this keeps the caller, so a send reaches every session logged in
        /// under Station, including the one making the call; a station with no sessions gives an
        /// empty recipient list.
        /// </summary>
        private IKioskEventSink GetEventSink(string Station)
        {
            List<Guid> list = new List<Guid>();
            lock (KioskManager.Kiosks)
            foreach (Kiosk kiosk in KioskManager.Kiosks)
            {
                if (kiosk.Name == Station)
                    list.Add(kiosk.ClientId);
            }
            return (IKioskEventSink)GetEventSink(typeof(IKioskEventSink),
                new RemObjects.SDK.Server.EventSinks.RecipientListEventTargets(list.ToArray()));
        }

        private void StartSequence(int Sequence)
        {
            try
            {
                scale.Sequence = Sequence;
                StartStep(0);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                EventLogger.LogError(ex);
            }
        }

        /// <summary>
        /// Step 1 does nothing; any other step, including the 0 passed by StartSequence, sends the
        /// main menu once to each station using the backwards walk.
        /// </summary>
        private void StartStep(int step)
        {
            switch (step)
            {
                case 1:
                    break;
                default:
                    // Find all kiosks
                    for (int i = KioskManager.Kiosks.Count - 1; i >= 0; i--)
                    {
                        Kiosk kiosk = KioskManager.Kiosks[i];
                        if (KioskManager.Kiosks.FindLastIndex(k => k.Name == kiosk.Name) != i)
                            continue; // its station had it with a later kiosk
                        StartMenu(kiosk.Name, mainMenu.ToArray());
                    }
                    break;
            }
        }

        /// <summary>
        /// Public so any menu can be pushed to a station; the chosen value comes back through
        /// CompleteStep.
        /// </summary>
        public void StartMenu(string Station, MenuItem[] Items)
        {
            try
            {
                IKioskEventSink KioskEvents = GetEventSink(Station);
                if (KioskEvents != null)
                    KioskEvents.OnMenu(Items);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// FieldName lives on the static scale and is shared by every station, so whichever of
        /// StartGallery, StartList, Sign, AlphaKeyboard or NumericKeyboard ran last decides its
        /// value.
        /// </summary>
        public void StartGallery(string Station, string Caption, GalleryItem[] Items)
        {
            try
            {
                scale.FieldName = Caption;
                IKioskEventSink KioskEvents = GetEventSink(Station);
                if (KioskEvents != null)
                    KioskEvents.OnGallery(Caption, Items);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        public void StartList(string Station, string Caption, ListItem[] Items)
        {
            try
            {
                scale.FieldName = Caption;
                IKioskEventSink KioskEvents = GetEventSink(Station);
                if (KioskEvents != null)
                    KioskEvents.OnList(Caption, Items);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Unlike the prompt methods around it, this leaves FieldName unchanged.
        /// </summary>
        public void ConfirmEntries(string Station, string Caption, ListItem[] Items)
        {
            try
            {
                IKioskEventSink KioskEvents = GetEventSink(Station);
                if (KioskEvents != null)
                    KioskEvents.OnConfirm(Caption, Items);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        public void Sign(string Station, string Caption)
        {
            try
            {
                scale.FieldName = Caption;
                IKioskEventSink KioskEvents = GetEventSink(Station);
                if (KioskEvents != null)
                    KioskEvents.OnSignature(Caption);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        public void AlphaKeyboard(string Station, string Caption, string DefaultValue)
        {
            try
            {
                scale.FieldName = Caption;
                IKioskEventSink KioskEvents = GetEventSink(Station);
                if (KioskEvents != null)
                    KioskEvents.OnStringPrompt(Caption, DefaultValue);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        public void NumericKeyboard(string Station, string Caption, string DefaultValue)
        {
            try
            {
                scale.FieldName = Caption;
                IKioskEventSink KioskEvents = GetEventSink(Station);
                if (KioskEvents != null)
                    KioskEvents.OnNumberPrompt(Caption, DefaultValue);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Passes the weight text unchanged to every session on the station; it neither reads nor
        /// updates a Scale.
        /// </summary>
        public void WeightChanged(string Station, string Weight)
        {
            try
            {
                IKioskEventSink KioskEvents = GetEventSink(Station);
                if (KioskEvents != null)
                    KioskEvents.OnWeightChange(Weight);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }
    }
}

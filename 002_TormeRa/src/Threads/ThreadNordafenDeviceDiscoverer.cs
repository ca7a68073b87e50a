/*
 * Finds devices on the local IPv4 networks by broadcasting a fixed discovery datagram and
 * collecting their UDP replies, and keeps track of which devices are present. A background worker
 * opens one UDP client per selected interface address, sends rounds of broadcasts and ages the
 * table rows so that silent devices are dropped. Asynchronous receive callbacks parse the replies
 * into the same live table. That table, a published copy of the last finished round and a map of
 * one-shot query threads are shared through one lock object. Callers start discovery with
 * EnableThread or RunThread, may request a round with SearchDevices or query one device with
 * UpdateDeviceMACAddress, and listen to the three events, which fire on the worker, callback or
 * query threads.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Data;
using System.Collections;
using System.Threading;
using System.Collections.Generic;

namespace TormeRa.Threads
{
    public class ThreadNordafenDeviceDiscoverer
    {
        /// <summary>
        /// The number of broadcasts per round is TRY_COUNT_MAX + 1, and a row whose Try count
        /// reaches this value is removed as no longer visible. With 3, a device that stops
        /// answering is dropped on the third send pass after its last reply.
        /// </summary>
        private const int TRY_COUNT_MAX = 3;
        /// <summary>
        /// Broadcasts go to this port, and listening clients bind to it where the bind succeeds.
        /// </summary>
        private const ushort NORDAFEN_DISCOVERY_PORT = 30303;
        private const int INTERVAL_SEC_CHECK_NIC_LIST = 30; // interval kontroly IP adres NIC
        /// <summary>
        /// A round restarts on time alone only when now is more than this many seconds past the
        /// stored next-send time, and that time was itself set this far ahead at publish. So
        /// without a request, about 20 seconds pass between a publish and the next round.
        /// </summary>
        private const int INTERVAL_SEC_DEVICE_DISCOVERY = 10; // interval opakování hledání zařízení
        /// <summary>
        /// This is the minimum spacing between broadcasts of one round. Because of the loop's 200
        /// ms sleep, each send lands on the first pass after 0.5 s, so roughly 0.6 s apart.
        /// </summary>
        private const double INTERVAL_SEC_DEVICE_DISCOVERY_TRY_GAP = 0.5;  // mezera mezi dotazy hledání zařízení
        private readonly byte[] DISCOVERY_MESSAGE = System.Text.Encoding.ASCII.GetBytes("Discover: NORDAFEN devices...");

        // ------------------------------------------------------------------------------------------------
        // Private atributes
        private System.Threading.Thread mThread = null;
        /// <summary>
        /// Remembers whether discovery is wanted, so the NICList setter knows whether to restart
        /// the worker after rebuilding the list.
        /// </summary>
        private bool mBoolThreadEnabled = false;
        /// <summary>
        /// Names of the interfaces to use, matched against the Name column of the interface table;
        /// it is ignored while NICUseAll is true.
        /// </summary>
        private ArrayList mArrayListNICList = null;
        private bool mBoolNICUseAll = false;
        /// <summary>
        /// Holds one UdpClient per selected IPv4 address, each with a receive pending through
        /// ReceiveCallback. Only the worker loop changes this list.
        /// </summary>
        private ArrayList mArrayListUdpClients = null;
        /// <summary>
        /// Set when the worker ends and cleared by RunThread. Once it is true, receive callbacks
        /// stop re-arming and query threads skip replies.
        /// </summary>
        private bool mBoolClosing = false;
        private byte[] mByteTabBuffer = null;
        /// <summary>
        /// Live table for the round in progress: one row per MAC, plus a Try count column that
        /// counts send passes since that device last replied. The worker and the receive callbacks
        /// write it under mObjectLocker.
        /// </summary>
        private DataTable mDataTableDiscoveredDevices = null;
        /// <summary>
        /// Published copy of the live table taken at the end of the last finished round, without
        /// Try count; it stays empty until the first round completes.
        /// </summary>
        private DataTable mDataTableDiscoveredDevicesPrevious = null;
        /// <summary>
        /// Sends left in the current round, where 0 means idle between rounds. A round start sets
        /// it to TRY_COUNT_MAX + 1, and each broadcast pass lowers it by one.
        /// </summary>
        private int mIntTryCount = 0;
        /// <summary>
        /// Maps each running single-device query thread to an object array holding the device ID
        /// and the IP string; each thread reads its own entry and removes it when it ends.
        /// </summary>
        private Hashtable mHashtableUpdateDeviceMACAddressThreads = null;
        /// <summary>
        /// Guards the live table, the published table and the query-thread map, which the worker,
        /// socket callbacks, query threads and callers all touch.
        /// </summary>
        private Object mObjectLocker;
        /// <summary>
        /// Request for a round, set by SearchDevices and after every interface check. It is cleared
        /// when a round starts and after each send.
        /// </summary>
        private bool mBoolNeedDiscoverDevices = true;
        // ------------------------------------------------------------------------------------------------

        public delegate void EventHandlerSenderEventArgsDeviceDiscoveredMACUpdated(object sender, EventArgsDeviceDiscoveredMACUpdated e);
        public delegate void EventHandlerSenderEventArgsDeviceDiscoveredVisibilityChanged(object sender, EventArgsDeviceDiscoveredVisibilityChanged e);
        public delegate void EventHandlerSenderEventArgsDeviceDiscoveryCompleted(object sender, EventArgsDeviceDiscoveryCompleted e);
        /// <summary>
        /// These events are raised from the worker thread, socket callback threads or query
        /// threads. Visibility events fire while mObjectLocker is held.
        /// </summary>
        public event EventHandlerSenderEventArgsDeviceDiscoveredMACUpdated DeviceMACUpdated;
        public event EventHandlerSenderEventArgsDeviceDiscoveredVisibilityChanged DeviceVisibilityChanged;
        public event EventHandlerSenderEventArgsDeviceDiscoveryCompleted DeviceDiscoveryCompleted;

        /// <summary>
        /// Common read-only payload of the device events: MAC, IP, host name, type text and type
        /// enum. The parameterless constructor gives placeholders: an all-F MAC, the limited
        /// broadcast IP, empty strings and the UNKNOWN type.
        /// </summary>
        public class EventArgsDeviceDiscovered : EventArgs
        {
            // ---------------------------------------------
            // Priatni atributy
            private IPAddress mIPAddress;
            private string mStrMACAddress = "FF:FF:FF:FF:FF:FF";
            private string mStrHostName = "";
            private string mStrDeviceType = "";
            private Devices.Device.DevicesTypes mDeviceType = Devices.Device.DevicesTypes.UNKNOWN;
            // ---------------------------------------------

            // ---------------------------------------------
            // Konstruktory
            public EventArgsDeviceDiscovered()
            {
                // Stanica nebyla prohledána
                this.mIPAddress = IPAddress.Parse("255.255.255.255");
            }
            public EventArgsDeviceDiscovered(string tStrMACAddress, IPAddress tIPAddress, string tStrHostName, string tStrDeviceType, Devices.Device.DevicesTypes tDeviceType)
            {
                this.mIPAddress = tIPAddress;
                this.mStrDeviceType = tStrDeviceType;
                this.mDeviceType = tDeviceType;
                this.mStrHostName = tStrHostName;
                this.mStrMACAddress = tStrMACAddress;
            }
            // ---------------------------------------------

            // ---------------------------------------------
            // Public vlastnosti
            public string MACAddress
            {
                get
                {
                    return this.mStrMACAddress;
                }
            }
            public IPAddress IP
            {
                get
                {
                    return this.mIPAddress;
                }
            }
            public string HostName
            {
                get
                {
                    return this.mStrHostName;
                }
            }
            public string DeviceType
            {
                get
                {
                    return this.mStrDeviceType;
                }
            }
            public Devices.Device.DevicesTypes DeviceTypeID
            {
                get
                {
                    return this.mDeviceType;
                }
            }
            // ---------------------------------------------
        }
        /// <summary>
        /// Payload of DeviceMACUpdated: the parsed reply of one queried device plus the device ID
        /// passed to UpdateDeviceMACAddress, so a listener can match the reply to its request.
        /// </summary>
        public class EventArgsDeviceDiscoveredMACUpdated : EventArgsDeviceDiscovered
        {
            /// <summary>
            /// Stays -1 only when the parameterless constructor is used; the query path passes the
            /// caller's ID.
            /// </summary>
            private int mIntDeviceID = -1;

            public EventArgsDeviceDiscoveredMACUpdated() : base() { }
            public EventArgsDeviceDiscoveredMACUpdated(string tStrMACAddress, IPAddress tIPAddress, string tStrHostName, string tStrDeviceType, Devices.Device.DevicesTypes tDeviceType, int tIntDeviceID)
                : base(tStrMACAddress, tIPAddress, tStrHostName, tStrDeviceType, tDeviceType)
            {
                this.mIntDeviceID = tIntDeviceID;
            }

            public int DeviceID
            {
                get
                {
                    return this.mIntDeviceID;
                }
            }
        }
        /// <summary>
        /// Payload of DeviceVisibilityChanged. Visible is true when a device appears, changes or
        /// has missed a send, and false when its row has just been removed.
        /// </summary>
        public class EventArgsDeviceDiscoveredVisibilityChanged : EventArgsDeviceDiscovered
        {
            // ---------------------------------------------
            // Privatni atributy
            private bool mBoolVisible;
            // ---------------------------------------------
            // ---------------------------------------------
            // Konstruktory
            public EventArgsDeviceDiscoveredVisibilityChanged()
                : base() { }
            public EventArgsDeviceDiscoveredVisibilityChanged(string tStrMACAddress, IPAddress tIPAddress, string tStrHostName, string tStrDeviceType, Devices.Device.DevicesTypes tDeviceType, bool tBoolVisible)
                : base(tStrMACAddress, tIPAddress, tStrHostName, tStrDeviceType, tDeviceType)
            {
                this.mBoolVisible = tBoolVisible;
            }
            // ---------------------------------------------

            public bool Visible
            {
                get
                {
                    return this.mBoolVisible;
                }
                // Writable so OnDeviceVisibilityChanged can build the args as visible and then
                // flip them to false when it drops the row.
                set
                {
                    this.mBoolVisible = value;
                }
            }
        }
        /// <summary>
        /// Payload of DeviceDiscoveryCompleted, holding its own copy of the published table.
        /// </summary>
        public class EventArgsDeviceDiscoveryCompleted : EventArgs
        {
            private DataTable mDataTableDevicesDiscovered = null;

            public EventArgsDeviceDiscoveryCompleted()
            {
                this.mDataTableDevicesDiscovered = new DataTable();
            }
            /// <summary>
            /// Clone copies only the columns and ImportRow copies each row, so a later round that
            /// clears the source table does not change what a listener holds. A null table throws
            /// on Clone.
            /// </summary>
            public EventArgsDeviceDiscoveryCompleted(DataTable tDataTableDevicesDiscovered)
            {
                // Uloží jen kopii stavu stanic prohledanych v prubehu daného cyklu
                this.mDataTableDevicesDiscovered = tDataTableDevicesDiscovered.Clone();
                foreach (DataRow drActual in tDataTableDevicesDiscovered.Rows)
                {
                    this.mDataTableDevicesDiscovered.ImportRow(drActual);
                }
            }

            public DataTable DiscoveredDevicesTable
            {
                get
                {
                    return mDataTableDevicesDiscovered;
                }
            }
        }
        /// <summary>
        /// Builds the empty schema shared by the published table and the event copies: MAC, IP,
        /// Host and Type as strings, and Type ID as int. Each call returns a new table.
        /// </summary>
        public static DataTable DataTableDiscoveredDevicesStructureGet()
        {
            DataTable dataTableDiscoveredDevices = new DataTable();
            dataTableDiscoveredDevices.Columns.Add("MAC", typeof(string));
            dataTableDiscoveredDevices.Columns.Add("IP", typeof(string));
            dataTableDiscoveredDevices.Columns.Add("Host", typeof(string));
            dataTableDiscoveredDevices.Columns.Add("Type", typeof(string));
            dataTableDiscoveredDevices.Columns.Add("Type ID", typeof(int));
            dataTableDiscoveredDevices.TableName = "Device discovered";

            return dataTableDiscoveredDevices;
        }
        /// <summary>
        /// Only prepares empty state; no socket or thread exists until EnableThread or RunThread is
        /// called.
        /// </summary>
        public ThreadNordafenDeviceDiscoverer()
        {
            // Vytvoření prázdných tabulek zařízení nalezených v průběhu a v předešlém cyklu
            this.mDataTableDiscoveredDevicesPrevious = ThreadNordafenDeviceDiscoverer.DataTableDiscoveredDevicesStructureGet();

            this.mDataTableDiscoveredDevices = this.mDataTableDiscoveredDevicesPrevious.Clone();
            // Try count exists only in the live table. ImportRow matches columns by name, so the
            // published copies leave this column out.
            this.mDataTableDiscoveredDevices.Columns.Add("Try count", typeof(int));

            // Create buffer
            this.mByteTabBuffer = new byte[1024];


            this.mArrayListNICList = new ArrayList();
            this.mArrayListUdpClients = new ArrayList();

            // Tabulka vlaken UpdateDeviceMACAddress
            this.mHashtableUpdateDeviceMACAddressThreads = new Hashtable();

            // Locker pro pristup k mDataTableDevicesDiscovered
            this.mObjectLocker = new Object();

        }

        /// <summary>
        /// The getter returns the live list, which the worker reads at each interface check.
        /// </summary>
        public ArrayList NICList
        {
            get
            {
                return this.mArrayListNICList;
            }
            // Stops the worker and the query threads, then copies the items into the existing
            // list; null leaves the list empty. It restarts only after EnableThread with no
            // DisableThread since, so a worker started by RunThread alone stays stopped.
            set
            {
                StopThread();
                this.mArrayListNICList.Clear();
                if (value != null)
                {
                    foreach (object oNICItem in value)
                    {
                        this.mArrayListNICList.Add(oNICItem);
                    }
                }
                if (this.mBoolThreadEnabled)
                {
                    RunThread();
                }
            }
        }
        /// <summary>
        /// When true, every interface row is used and NICList is ignored. The setter does not
        /// restart the worker, so a change applies at the next interface check, up to 30 s later.
        /// </summary>
        public bool NICUseAll
        {
            get
            {
                return this.mBoolNICUseAll;
            }
            set
            {
                this.mBoolNICUseAll = value;
            }
        }
        /// <summary>
        /// Copy of the last finished round, so callers never see a half-updated round. It is read
        /// under the lock, and only the worker thread writes this table.
        /// </summary>
        public DataTable DiscoverdDevicesTable
        {
            get
            {
                DataTable dataTableDevices;
                lock (this.mObjectLocker)
                {
                    dataTableDevices = this.mDataTableDiscoveredDevicesPrevious.Clone();
                    foreach (DataRow drDevice in this.mDataTableDiscoveredDevicesPrevious.Rows)
                    {
                        dataTableDevices.ImportRow(drDevice);
                    }
                }

                return dataTableDevices;
            }
        }
        /// <summary>
        /// Copies the live rows of the round in progress, so the result can hold devices already
        /// heard this round and rows not yet aged out. The schema comes from the published table,
        /// so Try count is left out.
        /// </summary>
        public DataTable DiscoverdDevicesTableActual
        {
            get
            {
                DataTable dataTableDevices = this.mDataTableDiscoveredDevicesPrevious.Clone();
                lock (this.mObjectLocker)
                {
                    foreach (DataRow drDevice in this.mDataTableDiscoveredDevices.Rows)
                    {
                        dataTableDevices.ImportRow(drDevice);
                    }
                }
                return dataTableDevices;
            }
        }
        /// <summary>
        /// True while a round still has broadcasts to send. The publish step runs after the count
        /// is already 0, so this reads false shortly before DeviceDiscoveryCompleted fires.
        /// </summary>
        public bool IsSearching
        {
            get
            {
                if (this.mIntTryCount > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Records that discovery is wanted and starts a fresh worker. Calling it again restarts
        /// the worker, which closes and reopens all sockets.
        /// </summary>
        public void EnableThread()
        {
            this.mBoolThreadEnabled = true;
            RunThread();
        }
        /// <summary>
        /// Clears the wanted flag before stopping, so a later NICList change does not restart the
        /// worker.
        /// </summary>
        public void DisableThread()
        {
            this.mBoolThreadEnabled = false;
            StopThread();
        }
        /// <summary>
        /// StopThread runs first so that only one worker exists at a time. mBoolClosing is reset
        /// before the start, so callbacks on the new sockets keep re-arming.
        /// </summary>
        public void RunThread()
        {
            StopThread();
            System.Console.WriteLine("Run thread: ThreadNordafenDeviceDiscoverer");
            this.mBoolClosing = false;
            ThreadStart threadstart = new ThreadStart(Work);
            this.mThread = new Thread(threadstart);
            this.mThread.Start();
        }
        /// <summary>
        /// Stops the worker, then each single-device query thread, waiting up to 100 ms for each.
        /// An abort in the worker lands in its outer try, whose finally closes the sockets and sets
        /// mBoolClosing.
        /// </summary>
        public void StopThread()
        {
            // Zastaví všechna vlákna třídy
            if (this.mThread != null && this.mThread.IsAlive)
            {
                System.Console.WriteLine("Stop thread: ThreadNordafenDeviceDiscoverer");
                this.mThread.Abort();
                // The interrupt is added for a thread seen waiting or with an abort pending,
                // before the bounded join.
                if (this.mThread.ThreadState == ThreadState.WaitSleepJoin || this.mThread.ThreadState == ThreadState.AbortRequested)
                {
                    this.mThread.Interrupt();
                }
                this.mThread.Join(100);
            }

            // Keys are copied under the lock but the threads are joined outside it. Each query
            // thread's finally takes the same lock to remove its entry, so joining while holding
            // the lock would keep that removal waiting until the join times out.
            Thread[] threadsUpdater;
            lock (this.mObjectLocker)
            {
                threadsUpdater = new Thread[this.mHashtableUpdateDeviceMACAddressThreads.Count];
                this.mHashtableUpdateDeviceMACAddressThreads.Keys.CopyTo(threadsUpdater, 0);
            }
            foreach (Thread th in threadsUpdater)
            {
                if (th != null && th.IsAlive)
                {
                    th.Abort();
                    if(th.ThreadState == ThreadState.WaitSleepJoin || th.ThreadState == ThreadState.AbortRequested)
                    {
                        th.Interrupt();
                    }
                    th.Join(100);
                }
            }
        }

        /// <summary>
        /// Takes effect only between rounds; during a round the request is ignored. The worker
        /// starts the new round on its next pass, but the first broadcast still waits for the
        /// stored next-send time, up to 10 s after the last publish.
        /// </summary>
        public void SearchDevices()
        {
            if (this.mIntTryCount == 0)
            {
                this.mBoolNeedDiscoverDevices = true;
            }
        }
        /// <summary>
        /// Starts a one-shot thread that sends the discovery datagram straight to one IP and
        /// reports the reply through DeviceMACUpdated with the given device ID. Several queries can
        /// run at once, each with its own socket.
        /// </summary>
        public void UpdateDeviceMACAddress(int tIntDeviceID, string tStrDeviceIP)
        {
            System.Console.WriteLine("Run thread: ThreadNordafenDeviceDiscoverer serial number updater device with IP: " + tStrDeviceIP);
            ThreadStart threadstart = new ThreadStart(WorkUpdateDeviceMACAddress);
            Thread threadUpdater = new Thread(threadstart);
            // The entry must be stored before Start, because the new thread's first step is to
            // look itself up in the map.
            lock (this.mObjectLocker)
            {
                object[] data = new object[2];
                data[0] = tIntDeviceID;
                data[1] = tStrDeviceIP;
                this.mHashtableUpdateDeviceMACAddressThreads.Add(threadUpdater, data);
            }
            threadUpdater.Start();
        }

        /// <summary>
        /// Worker loop, about one pass per 200 ms. Every 30 s it rebuilds the UDP client set from
        /// the current interface addresses and requests a round, then drives the round through
        /// mIntTryCount. Errors inside a pass are printed and the loop continues. Leaving the loop
        /// closes every client and marks the object as closing.
        /// </summary>
        private void Work()
        {
            // Privátní proměnné
            // Příznaky stavu
            bool boolThreadWork = true;
            // Endpoint pro discovery
            IPEndPoint ipEndpointDiscovery = new IPEndPoint(IPAddress.Broadcast, NORDAFEN_DISCOVERY_PORT);
            // MinValue makes the first pass run the interface check at once, and that check
            // requests the first round.
            DateTime dateTimeDiscoveryIntervalNetworkCardsCheck = DateTime.MinValue;
            // Holds the earliest time for the next send. After a publish, it is also the point
            // from which the 10 s restart delay is counted.
            DateTime dateTimeDiscoveryIntervalDeviceDiscoveryGap = DateTime.MinValue;
            this.mArrayListUdpClients.Clear();

            try
            {
                // The state is read between passes, so a stop by abort ends the loop.
                while (this.mThread.ThreadState == ThreadState.Running)
                {
                    // Interface check: the addresses the clients are bound to are compared with
                    // the addresses the selected interfaces now report. Example: clients exist on
                    // A and B, and the interfaces now report B and C, so A is closed, B is kept
                    // and C is opened.
                    try
                    {
                        // --- Začátek části kontroly změny IP adres síťových karet
                        if (DateTime.Now > dateTimeDiscoveryIntervalNetworkCardsCheck)
                        {
                            // Uloží aktuální seznam IP z minulého kola
                            ArrayList arrayListIPPrevious = new ArrayList();
                            foreach (UdpClient udpClientActual in this.mArrayListUdpClients)
                            {
                                arrayListIPPrevious.Add(((IPEndPoint)udpClientActual.Client.LocalEndPoint).Address.ToString());
                            }

                            // Vytvoří aktuální seznam IP
                            ArrayList arrayListIPActual = new ArrayList();
                            // Each row needs Name and IP columns. A row that fails a cast or
                            // lookup is skipped by the catch below, and the rest of the check
                            // continues.
                            foreach (DataRow drActual in ObrivioUtilities.Utilities.GetNICTable().Rows)
                            {
                                try
                                {

                                    if (this.mBoolNICUseAll || this.mArrayListNICList.Contains((string)drActual["Name"]))
                                    {
                                        // Jedna síťová karta může mít více IP adres
                                        string[] stringTabSplitPart = ((string)drActual["IP"]).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                        foreach (string strIP in stringTabSplitPart)
                                        {
                                            // Kontrola formátu IP adresy
                                            IPAddress ipAddress;
                                            // The IP column may hold several addresses joined by
                                            // ';'. Only entries that parse as IPv4 are kept, so an
                                            // entry with one IPv4 and one IPv6 address yields only
                                            // the IPv4 one.
                                            if (IPAddress.TryParse(strIP, out ipAddress) && ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                            {
                                                arrayListIPActual.Add(ipAddress.ToString());
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                    // Neplatný prvek IP
                                }
                            }

                            // Vytvoří list IP adres přebývajících k ukončení UDP listeneru
                            ArrayList arrayListIPUdpEndUnnecessary = new ArrayList();
                            // Addresses that had a client but are no longer reported are marked
                            // for closing.
                            foreach (string tStrIPActual in arrayListIPPrevious)
                            {
                                if (!arrayListIPActual.Contains(tStrIPActual))
                                {
                                    arrayListIPUdpEndUnnecessary.Add(tStrIPActual);
                                }
                            }

                            // Nenaslouchající UDP Klienti jsou taky ukončenými adresami
                            foreach (UdpClient udpClient2 in this.mArrayListUdpClients)
                            {
                                // Clients whose socket is no longer bound are marked as well, so
                                // they get replaced.
                                if (!udpClient2.Client.IsBound)
                                {
                                    if (!arrayListIPUdpEndUnnecessary.Contains(((IPEndPoint)udpClient2.Client.LocalEndPoint).Address.ToString()))
                                    {
                                        arrayListIPUdpEndUnnecessary.Add(((IPEndPoint)udpClient2.Client.LocalEndPoint).Address.ToString());
                                    }
                                }
                            }

                            // Ukončení/smázání přebývajících UDP klientů
                            for (int intIndex = this.mArrayListUdpClients.Count - 1; intIndex >= 0; intIndex--)
                            {
                                // Walked from the end so that Remove does not shift the entries
                                // still to be visited. An error on one client is swallowed, and
                                // that client stays in place.
                                UdpClient udpClientPrev = (UdpClient)this.mArrayListUdpClients[intIndex];
                                try
                                {
                                    string tStrIPPrev = ((IPEndPoint)udpClientPrev.Client.LocalEndPoint).Address.ToString();
                                    if (arrayListIPUdpEndUnnecessary.Contains(tStrIPPrev))
                                    {
                                        udpClientPrev.Close();
                                        this.mArrayListUdpClients.Remove(udpClientPrev);
                                        // Dropping the address from the previous list makes the
                                        // add loop treat it as new. So a closed client whose
                                        // address is still reported is replaced by a fresh one.
                                        if (arrayListIPPrevious.Contains(tStrIPPrev))
                                        {
                                            arrayListIPPrevious.Remove(tStrIPPrev);
                                        }
                                    }
                                }
                                catch
                                { }
                            }

                            // Přidání UDP klientů pro nové IP adresy
                            foreach (string tStrIPActual in arrayListIPActual)
                            {
                                // For a new address, the first attempt binds the discovery port
                                // itself. If that bind throws, the catch binds an ephemeral port,
                                // which still receives replies sent back to the client's own port.
                                if (!arrayListIPPrevious.Contains(tStrIPActual))
                                {
                                    // Pro novou IP adresu
                                    UdpClient udpClientActual;
                                    try
                                    {
                                        // Pokusí se vytvořit nasloucháční UDP listener pro daný endpoint
                                        udpClientActual = new UdpClient(new IPEndPoint(IPAddress.Parse(tStrIPActual), NORDAFEN_DISCOVERY_PORT));
                                    }
                                    catch
                                    {
                                        // Pokud se nepovede vznikne nenaslouchající UDP Klient
                                        udpClientActual = new UdpClient(new IPEndPoint(IPAddress.Parse(tStrIPActual), 0));
                                    }
                                    // Broadcast must be enabled for sends to the broadcast
                                    // endpoint. BeginReceive starts the chain that ReceiveCallback
                                    // keeps re-arming.
                                    udpClientActual.EnableBroadcast = true;
                                    udpClientActual.MulticastLoopback = false;
                                    udpClientActual.BeginReceive(new AsyncCallback(ReceiveCallback), udpClientActual);
                                    this.mArrayListUdpClients.Add(udpClientActual);
                                }
                                else
                                {
                                    // Pro existující IP adresu
                                    // Kontrola zda UDP klient pro tuto IP adresu naslouchá
                                    // Pokud ne pokusím se vytvořit nový a předchozí zrušit
                                    for (int intIndex = this.mArrayListUdpClients.Count - 1; intIndex >= 0; intIndex--)
                                    {
                                        UdpClient udpClient2 = (UdpClient)this.mArrayListUdpClients[intIndex];
                                        // For a known address, each client not on the discovery
                                        // port gets a new attempt to bind a client on the
                                        // discovery port. On success the old client is closed and
                                        // the new one takes its slot; on failure the old one
                                        // stays.
                                        if (((IPEndPoint)udpClient2.Client.LocalEndPoint).Port != NORDAFEN_DISCOVERY_PORT)
                                        {
                                            try
                                            {
                                                UdpClient udpClientActual = new UdpClient(new IPEndPoint(IPAddress.Parse(tStrIPActual), NORDAFEN_DISCOVERY_PORT));
                                                udpClient2.Close();
                                                udpClientActual.EnableBroadcast = true;
                                                udpClientActual.MulticastLoopback = false;
                                                udpClientActual.BeginReceive(new AsyncCallback(ReceiveCallback), udpClientActual);
                                                // Zanese nově vytvořeného klienta na předchozí místo
                                                this.mArrayListUdpClients[intIndex] = udpClientActual;
                                            }
                                            catch
                                            {
                                                // Pokud se nepovede vytvořit nasloucháčí socket není to žádná chyba rovnou ho nechám nenaslouchající
                                            }
                                        }
                                    }
                                }
                            }
                            // ---
                            // Zapne pokus o prohledání sítě po provedené kontrole IP adres, protože při zapnutí
                            // Vlákna však mohlo vzniknout nové zařízení a proto prohledám hned po spuštění kontroly IP
                            // adres
                            this.mBoolNeedDiscoverDevices = true;

                            // Nastavení nového limitu pro další kontrolu IP adres
                            dateTimeDiscoveryIntervalNetworkCardsCheck = DateTime.Now.Add(TimeSpan.FromSeconds(INTERVAL_SEC_CHECK_NIC_LIST));
                        }
                        // --- Konec části kontroly změny IP adres síťových karet

                        // --- Začátek části discovery
                        // Pokud nebyl a není spuštěn nový pokus o kolo discovery
                        if (this.mIntTryCount == 0)
                        {
                            // Pokud nastal čas pro spuštění discovery kola
                            if (this.mBoolNeedDiscoverDevices || DateTime.Now.Subtract(dateTimeDiscoveryIntervalDeviceDiscoveryGap) > TimeSpan.FromSeconds(INTERVAL_SEC_DEVICE_DISCOVERY))
                            {
                                // Povolím discovery kolo a nastavím mu maximální počet pokusů
                                boolThreadWork = true;
                                // Reset příznaku mBoolNeedDiscoverDevices
                                this.mBoolNeedDiscoverDevices = false;
                                // A round is TRY_COUNT_MAX + 1 sends, so with 3 it is 4
                                // broadcasts, after which the count is 0 and a later pass
                                // publishes. A requested round starts here at once. A timed round
                                // starts only when now is more than 10 s past the stored time,
                                // about 20 s after the previous publish.
                                this.mIntTryCount = ThreadNordafenDeviceDiscoverer.TRY_COUNT_MAX + 1;
                            }
                        }

                        // Pokud je povoleno discovery kolo a je li nastaven čas odesílání
                        if (boolThreadWork && DateTime.Now > dateTimeDiscoveryIntervalDeviceDiscoveryGap)
                        {
                            // Vyřadím staré stanice které po poslední odeslání neodpověděly
                            // Tato smyčka může předcházet odesílání a smazání po dalším stylu
                            if (this.mIntTryCount > 0)
                            {
                                // Aging runs before each send: every row's Try count rises by one,
                                // and a reply resets it to 0 in DeviceDiscoverMessageReceived. A
                                // silent device reads 1 after the first pass, 2 on the second with
                                // a visible event, and 3 on the third, where its row is removed.
                                lock (this.mObjectLocker)
                                {
                                    // Iterated backwards because OnDeviceVisibilityChanged may
                                    // remove the current row, and earlier rows must keep their
                                    // indexes.
                                    for (int intIndexRow = this.mDataTableDiscoveredDevices.Rows.Count - 1; intIndexRow >= 0; intIndexRow--)
                                    {
                                        int tIntTryCountActual = (int)this.mDataTableDiscoveredDevices.Rows[intIndexRow]["Try count"];
                                        this.mDataTableDiscoveredDevices.Rows[intIndexRow]["Try count"] = ++tIntTryCountActual;
                                        if (tIntTryCountActual >= 2)
                                        {
                                            // Pouze to oznabí vymazaním v eventu
                                            OnDeviceVisibilityChanged(intIndexRow);
                                        }
                                    }
                                }
                                // Pošle broadcast
                                foreach (UdpClient udpClient2 in this.mArrayListUdpClients)
                                {
                                    try
                                    {
                                        // Each client sends from its own local address, so the
                                        // broadcast leaves on every selected interface. A failed
                                        // send on one client does not stop the others.
                                        udpClient2.Send(DISCOVERY_MESSAGE, DISCOVERY_MESSAGE.Length, ipEndpointDiscovery);
                                    }
                                    catch
                                    {
                                        // Při výjimkce je to jedno, je to broadcast
                                    }
                                }

                                // Sníží se příznak kola a nastaví se další mezera.
                                this.mIntTryCount--;
                                // Clearing the flag here drops any request an interface check
                                // raised during the round. The next send is due 0.5 s later.
                                this.mBoolNeedDiscoverDevices = false;
                                dateTimeDiscoveryIntervalDeviceDiscoveryGap = DateTime.Now.Add(TimeSpan.FromSeconds(INTERVAL_SEC_DEVICE_DISCOVERY_TRY_GAP));
                            }
                            else if (this.mIntTryCount == 0)
                            {
                                // The snapshot is cleared and refilled under the lock. This is the
                                // only writer and it runs on this thread, and a reader of
                                // DiscoverdDevicesTable sees either the old or the new round.
                                lock (this.mObjectLocker)
                                {
                                    // Rows.Clear keeps the schema, and ImportRow copies each live
                                    // row by column name, leaving out Try count. This branch runs
                                    // only when the count is 0 and no new round started in the
                                    // same pass. If a request arrives right after the last send, a
                                    // new round begins instead, and the old round is not
                                    // published.
                                    this.mDataTableDiscoveredDevicesPrevious.Rows.Clear();
                                    foreach (DataRow drDiscoveredTemp in this.mDataTableDiscoveredDevices.Rows)
                                    {
                                        this.mDataTableDiscoveredDevicesPrevious.ImportRow(drDiscoveredTemp);
                                    }
                                }

                                // Výpis nově prohledaného seznamu
                                OnDeviceDiscoveryCompleted();

                                // Nastaví se čas dalšího discovery kola a terminuje se odeslání discovery v tomto kole
                                dateTimeDiscoveryIntervalDeviceDiscoveryGap = DateTime.Now.Add(TimeSpan.FromSeconds(INTERVAL_SEC_DEVICE_DISCOVERY));
                                // Turns the send and publish branch off until the start condition
                                // above begins the next round.
                                boolThreadWork = false;
                            }
                        }
                        // --- Konec části discovery

                        Thread.Sleep(200);

                    }
                    catch(Exception ex)
                    {
                        // Only the message is printed, and the loop goes on to the next pass.
                        System.Console.WriteLine(ex.Message);
                    }
                }
            }
            catch
            {
                // Zachycený Thread abort nebo interrupting event jsou očekávané a nemelo by dojít k jiným chybám
                // které by měly povést k pádu programu
            }
            finally
            {
                // Při ukončovaní vlákna
                // `Příznaky a Deklarované proměnné
                this.mIntTryCount = 0;
                // Setting this before the clients are closed keeps callbacks that are completing
                // now from starting new receives.
                this.mBoolClosing = true;

                foreach (UdpClient udpClientClosable in this.mArrayListUdpClients)
                {
                    try
                    {
                        udpClientClosable.Close();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Completion of a pending receive on one client. It runs on a thread-pool thread, possibly
        /// at the same time as callbacks for other clients. EndReceive returns the datagram and
        /// fills in the sender's endpoint; on a closed client it throws, and the catch ends that
        /// client's chain.
        /// </summary>
        private void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                UdpClient udpClient = (UdpClient)ar.AsyncState;
                IPEndPoint ipEndPointSender = new IPEndPoint(IPAddress.Any, 0);

                // Read any bytes and save to buffer and find clients port and IP adress
                byte[] bytes = udpClient.EndReceive(ar, ref ipEndPointSender);

                // Recall asynchronous receiver
                if (!mBoolClosing)
                {
                    // Re-armed before parsing, so the client is listening again while this
                    // datagram is handled.
                    udpClient.BeginReceive(new AsyncCallback(ReceiveCallback), udpClient);

                    // Create string from all received bytes
                    string message = System.Text.Encoding.ASCII.GetString(bytes);

                    // Do with received message
                    DeviceDiscoverMessageReceived(ipEndPointSender, message);
                }
            }
            catch
            {
                // Pri ukončení socketu nebo jeho nenaslouchání je mi to jedno
            }
        }
        /// <summary>
        /// Parses one reply and merges it into the live table. The text must split into at least
        /// two non-empty CRLF lines. The second line, upper-cased, becomes the MAC, and the first
        /// line's first two space-separated words become host and type. Example: "alpha
        /// beta-1\r\n0a-1b-2c-3d-4e-5f" gives host ALPHA, type BETA-1, MAC 0A-1B-2C-3D-4E-5F and
        /// type UNKNOWN.
        /// </summary>
        private void DeviceDiscoverMessageReceived(IPEndPoint tIPEndPoint, string message)
        {
            // Test: "NORDAFEN 00-09-17-3A-32-C7\r\nCOTER-EM 1.4.0"
            message = message.Trim();
            string[] stringSplit = message.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            // A single-line datagram, such as the discovery message itself, is ignored.
            if (stringSplit != null && stringSplit.Length >= 2)
            {
                // Odstranění počátečních a koncových bílých znaků pro každý text v tabulce
                for (int intIndexTab = 0; intIndexTab < stringSplit.Length; intIndexTab++)
                {
                    stringSplit[intIndexTab] = stringSplit[intIndexTab].Trim();
                }

                // Očekávaný Message type = NORDAFEN
                // Očekávaná MAC adresa 6 oddělených dvojic hexa hodnot 00-09-17-3A-32-C7
                // Očekávaný typ zařízení (typ zařízení výrobce):
                // - COTER-EM       XPORT-EM also
                // - XLOB-EM        XLOB-EM-1E XLOB-EM-2E XLOB-X-EM-1E XLOB-X-EM-2E XLOB-XE-EM-1E XLOB-XE-EM-2E XLOB-XE-4ES-EM-1E XLOB-XE-4ES-EM-2E
                // - COTER-EC       XPORT-EC also
                // - XLOB-EC        XLOB-EC-1E XLOB-EC-2E XLOB-X-EC-1E XLOB-X-EC-2E XLOB-XE-EC-1E XLOB-XE-EC-2E
                // - XLOB-EU        XLOB-EU-1E XLOB-EU-2E XLOB-X-EU-1E XLOB-X-EU-2E XLOB-XE-EU-1E XLOB-XE-EU-2E
                // - XLOB-EU4       XLOB-EU4-1E XLOB-EU4-2E XLOB-X-EU4-1E XLOB-X-EU4-2E XLOB-XE-EU4-1E XLOB-XE-EU4-2E
                // - XLOB-IO        XLOB-IO-1E XLOB-IO-2E XLOB-X-IO-1E XLOB-X-IO-2E XLOB-XE-IO-1E XLOB-XE-IO-2E
                // - XLOB           XLOB-E XLOB-1E XLOB-2E XLOB-X-1E XLOB-X-2E XLOB-XE-1E XLOB-XE-2E,
                // - XLOB-SL(3)     XLOB-SL3 XLOB-SL3-1E XLOB-SL3-2E XLOB-XE-SL3-1E XLOB-XE-SL3-2E
                // - XLOB-IO-SL3    XLOB-IO-SL3-1E XLOB-IO-SL3-2E XLOB-XE-IO-SL3-1E XLOB-XE-IO-SL3-2E
                // - XLOB-GNSS      XLOB-GNSS-1E XLOB-GNSS-2E XLOB-XE-GNSS-1E XLOB-XE-GNSS-2E
                // - XLOB-EU4-GNSS  XLOB-EU4-GNSS-1E XLOB-EU4-GNSS-2E XLOB-XE-EU4-GNSS-1E XLOB-XE-EU4-GNSS-2E
                // - XLOB-IO-GNSS   XLOB-IO-GNSS-1E XLOB-IO-GNSS-2E XLOB-XE-IO-GNSS-1E XLOB-XE-IO-GNSS-2E
                // - COTER-X-EM     XPORT-X-EM also
                // - COTER-X-EC     XPORT-X-EC also
                // - COTER          XPORT also
                // - COTER-X        XPORT-X also  
                // - UCR-16-EU      UCR-8-EU UCR-16-IO UCR-8-IO UCR-16-EU-1E UCR-8-EU-2E UCR-8-EU-1E UCR-16-EU-2E  UCR-16-IO-1E UCR-8-IO-2E UCR-8-IO-1E UCR-16-IO-2E 

                bool boolNew = true;
                string strDeviceMacAddress = "";
                string strDeviceTypeName = "";
                string strDeviceHostName = "";
                Devices.Device.DevicesTypes eDeviceType = Devices.Device.DevicesTypes.UNKNOWN;

                strDeviceMacAddress = stringSplit[1].ToUpper();
                stringSplit[0] = stringSplit[0].ToUpper();
                // Without a space, the whole first line is the host name, and the empty type maps
                // to UNKNOWN.
                if (stringSplit[0].Contains(" "))
                {
                    string[] stringCommaSplit = stringSplit[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    strDeviceHostName = stringCommaSplit[0];
                    if (stringCommaSplit.Length > 1)
                    {
                        strDeviceTypeName = stringCommaSplit[1];
                    }
                }
                else
                {
                    strDeviceHostName = stringSplit[0];
                }

                // Only the prefixes tested here map to enum values. Any other type text keeps
                // UNKNOWN, while the raw text is still stored.
                if (strDeviceTypeName.StartsWith("COTER-EC"))
                {
                    eDeviceType = Devices.Device.DevicesTypes.COTER_EC;
                }
                else if (strDeviceTypeName.StartsWith("COTER-EM") || strDeviceTypeName.StartsWith("COTER-XLOB-EM"))
                {
                    eDeviceType = Devices.Device.DevicesTypes.COTER_EM;
                }

                // Held because several callbacks and the worker's aging loop may touch the table
                // at the same time.
                lock (this.mObjectLocker)
                {
                    for (int intIndexRow = 0; intIndexRow < this.mDataTableDiscoveredDevices.Rows.Count; intIndexRow++)
                    {
                        // MAC is the row key. A match marks the device as heard by resetting Try
                        // count, even when nothing else changed.
                        if ((string)this.mDataTableDiscoveredDevices.Rows[intIndexRow]["MAC"] == strDeviceMacAddress)
                        {
                            // Oznámí se že zařízení v této verzi odeslání odpovědělo
                            this.mDataTableDiscoveredDevices.Rows[intIndexRow]["Try count"] = 0;
                            boolNew = false;

                            // Pokud se od posledního zjištění nezměnila IP/host/typ/typeID ovladače pod danou MAC adresou nemá smysl informovat a nastavovat udaje znovu
                            if ((string)this.mDataTableDiscoveredDevices.Rows[intIndexRow]["IP"] == tIPEndPoint.Address.ToString()
                                && (string)this.mDataTableDiscoveredDevices.Rows[intIndexRow]["Host"] == strDeviceHostName
                                && (string)this.mDataTableDiscoveredDevices.Rows[intIndexRow]["Type"] == strDeviceTypeName
                                && (int)this.mDataTableDiscoveredDevices.Rows[intIndexRow]["Type ID"] == (int)eDeviceType)
                            {
                                // Nothing changed, so no event is raised; the Try count reset
                                // above still counts as a reply.
                                break;
                            }

                            // Data se od posledního získání aktualizovala
                            this.mDataTableDiscoveredDevices.Rows[intIndexRow]["IP"] = tIPEndPoint.Address.ToString();
                            this.mDataTableDiscoveredDevices.Rows[intIndexRow]["Host"] = strDeviceHostName;
                            this.mDataTableDiscoveredDevices.Rows[intIndexRow]["Type"] = strDeviceTypeName;
                            this.mDataTableDiscoveredDevices.Rows[intIndexRow]["Type ID"] = eDeviceType;

                            // Raised as visible, since the count was just reset to 0 and is below
                            // TRY_COUNT_MAX.
                            OnDeviceVisibilityChanged(intIndexRow);
                            break;
                        }
                    }
                    // A new MAC gets a row with Try count 0 as its sixth value, in the live
                    // table's column order.
                    if (boolNew)
                    {
                        // Nové zařízení vložím do tabulky
                        this.mDataTableDiscoveredDevices.Rows.Add(
                                        strDeviceMacAddress,
                                        tIPEndPoint.Address,
                                        strDeviceHostName,
                                        strDeviceTypeName,
                                        (int)eDeviceType,
                                        0);

                        // The new row is last, so its index is Count - 1.
                        OnDeviceVisibilityChanged(this.mDataTableDiscoveredDevices.Rows.Count - 1);
                    }
                }
            }        
        }
        /// <summary>
        /// Query thread: sends the discovery message by unicast to the target, then polls every 100
        /// ms for up to 3 s. It accepts the first reply of two or more lines from that exact
        /// address and raises DeviceMACUpdated once. Errors inside the try, including a bad IP
        /// string, end the query silently. The finally closes the socket and removes the map entry.
        /// </summary>
        private void WorkUpdateDeviceMACAddress()
        {
            Thread currentThread = Thread.CurrentThread;
            UdpClient udpClientCommunication = new UdpClient();
            udpClientCommunication.EnableBroadcast = false;
            udpClientCommunication.MulticastLoopback = false;
            try
            {
                IPAddress ipAddressTarget = null;
                int intUpdatingDeviceID;
                lock (this.mObjectLocker)
                {
                    // The thread finds its arguments by looking itself up, which depends on
                    // UpdateDeviceMACAddress storing them before Start.
                    object[] data = (object[])this.mHashtableUpdateDeviceMACAddressThreads[currentThread];
                    intUpdatingDeviceID = (int)data[0];
                    ipAddressTarget = IPAddress.Parse((string)data[1]);
                }
                IPEndPoint ipEndPointDiscovery = new IPEndPoint(ipAddressTarget, NORDAFEN_DISCOVERY_PORT);
                DateTime dateTimeReceiveDieTime = DateTime.Now.Add(TimeSpan.FromSeconds(3));
                // Sent from an unbound client, which gets a local port on this send; the reply is
                // expected back at that port.
                udpClientCommunication.Send(DISCOVERY_MESSAGE, DISCOVERY_MESSAGE.Length, ipEndPointDiscovery);
                // The wait ends at the deadline, when the thread leaves the running state, or at
                // the break after the first accepted reply.
                while (currentThread.ThreadState == ThreadState.Running && DateTime.Now < dateTimeReceiveDieTime)
                {
                    // Available is polled instead of blocking in Receive, so the deadline is
                    // checked at least every 100 ms.
                    if (udpClientCommunication.Available != 0)
                    {
                        IPEndPoint ipEndPointSender = new IPEndPoint(IPAddress.Any, 0);
                        byte[] bytes = udpClientCommunication.Receive(ref ipEndPointSender);

                        // Ignoruji připojení ze třetích adresat. Je zde malá šance že by se to mohlo stát.
                        if (this.mBoolClosing || !ObrivioUtilities.Utilities.CompareByteArrays(ipEndPointSender.Address.GetAddressBytes(), ipAddressTarget.GetAddressBytes()))
                        {
                            // Replies from other addresses, and any reply after closing began, are
                            // skipped, and the wait continues.
                            continue;
                        }
                        string message = System.Text.Encoding.ASCII.GetString(bytes);

                        // Test: "NORDAFEN 00-09-17-3A-32-C7\r\nCOTER-EM 1.3.3"
                        message = message.Trim();
                        string[] stringSplit = message.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                        if (stringSplit != null && stringSplit.Length >= 2)
                        {
                            // Odstranění počátečních a koncových bílých znaků pro každý text v tabulce
                            for (int intIndexTab = 0; intIndexTab < stringSplit.Length; intIndexTab++)
                            {
                                stringSplit[intIndexTab] = stringSplit[intIndexTab].Trim();
                            }

                            // Očekávaný Message type = NORDAFEN
                            // Očekávaná MAC adresa 6 oddělených dvojic hexa hodnot 00-09-17-3A-32-C7
                            // Očekávaný typ zařízení:
                            //  - COTER-EC
                            //  - COTER-EC-X
                            //  - COTER-EM
                            //  - COTER-EM-X

                            string strDeviceMacAddress = "";
                            string strDeviceTypeName = "";
                            string strDeviceHostName = "";
                            Devices.Device.DevicesTypes eDeviceType = Devices.Device.DevicesTypes.UNKNOWN;

                            // MAC Adresa je v hexa formátu které mají od sebe znaky oddělené znakem -, proto je nahrazuji za :
                            strDeviceMacAddress = stringSplit[1].Replace("-", ":").ToUpper();
                            // The MAC built above has its dashes turned into colons, so
                            // 0A-1B-2C-3D-4E-5F becomes 0A:1B:2C:3D:4E:5F. The broadcast parser
                            // keeps the dashes, so the two paths give different strings for the
                            // same device.
                            stringSplit[0] = stringSplit[0].ToUpper();
                            if (stringSplit[0].Contains(" "))
                            {
                                string[] stringCommaSplit = stringSplit[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                strDeviceHostName = stringCommaSplit[0];
                                if (stringCommaSplit.Length > 1)
                                {
                                    strDeviceTypeName = stringCommaSplit[1].Trim();
                                }
                            }
                            else
                            {
                                strDeviceHostName = stringSplit[0];
                            }

                            // Only the two plain prefixes are matched here; other type text leaves
                            // UNKNOWN.
                            if (strDeviceTypeName.StartsWith("COTER-EC"))
                            {
                                eDeviceType = Devices.Device.DevicesTypes.COTER_EC;
                            }
                            else if (strDeviceTypeName.StartsWith("COTER-EM"))
                            {
                                eDeviceType = Devices.Device.DevicesTypes.COTER_EM;
                            }
                            // The reported IP is the requested target, which equals the sender,
                            // since replies from other senders were skipped.
                            OnDeviceMACUpdated(strDeviceMacAddress, ipAddressTarget, strDeviceHostName, strDeviceTypeName, eDeviceType, intUpdatingDeviceID);
                            break;
                        }
                        else
                        {
                            // A reply with fewer than two lines is skipped, and the thread waits
                            // for another one within the deadline.
                            continue;
                        }
                    }
                    Thread.Sleep(100);
                }
            }
            catch
            {
                // Jakékoliv chyby při této akci nejsou podstatne a nemají vliv na běhu programu
            }
            finally
            {
                try
                {
                    udpClientCommunication.Close();
                }
                catch
                {
                }
                // The entry is removed even after an error, so the map keeps only queries that are
                // still running or just ending.
                lock (this.mObjectLocker)
                {
                    this.mHashtableUpdateDeviceMACAddressThreads.Remove(currentThread);
                }
            }
        }

        /// <summary>
        /// Raises DeviceVisibilityChanged with the placeholder data of the parameterless args,
        /// whose Visible defaults to false.
        /// </summary>
        private void OnDeviceVisibilityChanged()
        {
            EventArgsDeviceDiscoveredVisibilityChanged args = new EventArgsDeviceDiscoveredVisibilityChanged();
            if (DeviceVisibilityChanged != null)
            {
                DeviceVisibilityChanged(this, args);
            }
        }
        /// <summary>
        /// Must run with mObjectLocker held, as both callers do, because it reads the row and may
        /// delete it. It builds visible args from the row. When Try count has reached
        /// TRY_COUNT_MAX, it marks them not visible and removes the row. Example: a count of 2
        /// raises a visible event; a count of 3 removes the row and raises a not-visible one.
        /// </summary>
        private void OnDeviceVisibilityChanged(int rowIndex)
        {
            EventArgsDeviceDiscoveredVisibilityChanged args = new EventArgsDeviceDiscoveredVisibilityChanged(
                            (string)this.mDataTableDiscoveredDevices.Rows[rowIndex]["MAC"],
                            IPAddress.Parse((string)this.mDataTableDiscoveredDevices.Rows[rowIndex]["IP"]),
                            (string)this.mDataTableDiscoveredDevices.Rows[rowIndex]["Host"],
                            (string)this.mDataTableDiscoveredDevices.Rows[rowIndex]["Type"],
                            (Devices.Device.DevicesTypes)(int)this.mDataTableDiscoveredDevices.Rows[rowIndex]["Type ID"],
                            true);

            // Pokud od posledního úspěšného hledání zařízení uplynulo timoeout sekund na odpověď mělo by to být dostatečné
            if ((int)this.mDataTableDiscoveredDevices.Rows[rowIndex]["Try count"] >= TRY_COUNT_MAX)
            {
                args.Visible = false;
                this.mDataTableDiscoveredDevices.Rows.RemoveAt(rowIndex);
            }

            // Handlers run while the lock is held, so they must not wait on a thread that needs
            // mObjectLocker.
            if (DeviceVisibilityChanged != null)
            {
                DeviceVisibilityChanged(this, args);
            }
        }

        /// <summary>
        /// Raises DeviceMACUpdated on the query thread; nothing is raised when no handler is
        /// attached.
        /// </summary>
        private void OnDeviceMACUpdated(string tStrMACAddress, IPAddress tIPAddress, string tStrHostName, string tStrDeviceType, Devices.Device.DevicesTypes tDeviceType, int tIntDeviceID)
        {
            if (this.DeviceMACUpdated != null)
            {
                this.DeviceMACUpdated(this, new EventArgsDeviceDiscoveredMACUpdated(
                    tStrMACAddress,
                    tIPAddress,
                    tStrHostName,
                    tStrDeviceType,
                    tDeviceType,
                    tIntDeviceID
                    ));
            }
        }

        /// <summary>
        /// Called by the worker right after it refreshes the published table. The args take their
        /// own copy, so a handler can keep this round's result without taking the lock.
        /// </summary>
        private void OnDeviceDiscoveryCompleted()
        {
            if (this.DeviceDiscoveryCompleted != null)
            {
                this.DeviceDiscoveryCompleted(this, new EventArgsDeviceDiscoveryCompleted(this.mDataTableDiscoveredDevicesPrevious));
            }
        }
    }
}

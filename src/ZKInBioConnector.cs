/*
 * Connects to a door controller through the native plcommpro.dll library and maps it onto the
 * DeviceConnection base class. ConnectEthernet opens the handle h, every later native call passes
 * that handle, and Disconnect closes it. While connected, a System.Timers.Timer calls GetRTLog
 * every 10 seconds and turns the comma-separated real-time lines into base.UserVerify calls and
 * InbioEventTriggerReceived events; most device operations stop that timer first and restart it
 * afterwards, so polling does not share the handle with them. Reads go through GetDeviceData with
 * tab-separated field lists, and the reply is split on carriage returns and commas into
 * AccessUtils tables. User, authorization, timezone, holiday and template writes are only queued
 * in ArrayList fields until SendInbioInformation deletes the queued pins and sends each table in
 * one batch, so callers must invoke it after queuing.
 */
namespace ZKInBioConnector
{
    using System;
    using System.Data;
    using System.Windows.Forms;
    using System.Threading;
    using System.Text;
    using System.Collections;
    using DeviceConnections;
    using PushServer;
    using AccessUtils;

    /// <summary>
    /// Each instance owns one handle, one polling timer and its own pending batches, so separate
    /// controllers need separate objects and a batch queued on one instance is never sent by
    /// another.
    /// </summary>
    public class ZKInBioConnector : DeviceConnections.DeviceConnection
    {
        /// <summary>
        /// Connect names the library by an absolute path, while the other imports give only the
        /// file name and are found through the normal Windows DLL search. On success Connect
        /// returns an opaque handle; on failure it returns IntPtr.Zero, which ConnectEthernet
        /// checks.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("C:\\WINDOWS\\system32\\plcommpro.dll")]
        public static extern IntPtr Connect(string Parameters);
        [System.Runtime.InteropServices.DllImport("plcommpro.dll")]
        public static extern int PullLastError();
        [System.Runtime.InteropServices.DllImport("plcommpro.dll")]
        public static extern int GetRTLog(IntPtr h, ref byte buffer, int buffersize);
        [System.Runtime.InteropServices.DllImport("plcommpro.dll")]
        public static extern void Disconnect(IntPtr h);
        [System.Runtime.InteropServices.DllImport("plcommpro.dll")]
        public static extern int ControlDevice(IntPtr h, int operationid, int param1, int param2, int param3, int param4, String options);
        [System.Runtime.InteropServices.DllImport("plcommpro.dll")]
        public static extern int DeleteDeviceData(IntPtr h, String tablename, String data, String options);
        [System.Runtime.InteropServices.DllImport("plcommpro.dll")]
        public static extern int SetDeviceParam(IntPtr h, String itemvalues);
        [System.Runtime.InteropServices.DllImport("plcommpro.dll")]
        public static extern int GetDeviceData(IntPtr h, ref byte buffer, int buffersize, String tablename, String filename, String filter, String options);
        [System.Runtime.InteropServices.DllImport("plcommpro.dll")]
        public static extern int SetDeviceData(IntPtr h, String tablename, String data, String options);

        /// <summary>
        /// Native connection handle shared by every method. IntPtr.Zero means no open connection:
        /// ConnectEthernet only calls Connect while it is zero, and Disconnect resets it.
        /// </summary>
        private IntPtr h = IntPtr.Zero;
        /// <summary>
        /// Drives the real-time log poll. It is created disabled and is switched only through
        /// StartRealTimeReads and StopRealTimeReads, which do nothing when RealTimeMovs is false,
        /// and through RealTime_Elapsed itself.
        /// </summary>
        private System.Timers.Timer realTime = new System.Timers.Timer();
        /// <summary>
        /// Pending "user" table records. PerformSetUserInfo, SetUserGroup and InbioData add to it,
        /// and SendInbioInformation sends and clears it.
        /// </summary>
        private ArrayList listUser = new ArrayList();
        /// <summary>
        /// Pending "userauthorize" records from SetUserAuthorize and InbioData.
        /// SendInbioInformation sends them after the user records.
        /// </summary>
        private ArrayList listUserAuthorize = new ArrayList();
        /// <summary>
        /// Pending "holiday" records. Only InbioData with type 1 and table "holiday" fills this
        /// list.
        /// </summary>
        private ArrayList listHoliday = new ArrayList();
        /// <summary>
        /// Pending "timezone" records from SetTimeZone, SetTZInfo and InbioData.
        /// </summary>
        private ArrayList listTimezone = new ArrayList();
        /// <summary>
        /// Pending "templatev10" records. On C3 devices SendInbioInformation clears them without
        /// sending.
        /// </summary>
        private ArrayList listTemplatev10 = new ArrayList();
        /// <summary>
        /// Distinct "Pin=N" filters, checked with Contains before each add. SendInbioInformation
        /// deletes the matching rows from the user, userauthorize and (non-C3) templatev10 tables
        /// before any queued record is written, so re-sent users replace their old rows.
        /// </summary>
        private ArrayList listDelete = new ArrayList();

        public ZKInBioConnector(string idDevice, string name, string location, int password, string ip, int port, bool enable, int machineNumber, string communicationPassword, bool isC3, bool timeDevice, bool accessDevice, bool isAdms, PushServer pushServer,
           bool deleteMovimentsAfterImport, int inbioEventTrigger, bool isIntegrated, bool needCardConversion, bool needSentTwoCards, int numberToAddTwoCards, bool useGroups, int addHoursInDaylightSavings,
        int deviceTimeZone, int valueAddInSummerTime, bool timeAndAccessMovementDefinedInDevice, bool exclusiveTaskDevice, int secondsToIgnoreMovementsFromIntegrationDevice, bool realTimeMovs)
            : base(idDevice, name, location, password, ip, port, enable, machineNumber, communicationPassword, timeDevice, accessDevice, isAdms, pushServer,
           deleteMovimentsAfterImport, inbioEventTrigger, isIntegrated, needCardConversion, needSentTwoCards, numberToAddTwoCards, useGroups, addHoursInDaylightSavings, deviceTimeZone, valueAddInSummerTime, timeAndAccessMovementDefinedInDevice, exclusiveTaskDevice, secondsToIgnoreMovementsFromIntegrationDevice, realTimeMovs)
        {
            // Poll period of 10 000 ms. The timer stays disabled until a successful
            // ConnectEthernet calls StartRealTimeReads.
            realTime.Interval = 10000;
            realTime.Elapsed += new System.Timers.ElapsedEventHandler(RealTime_Elapsed);
            realTime.Enabled = false;

            // _isC3 also controls which tables are touched later: templatev10 and multimcard are
            // skipped in ClearAllData, DeleteEnrollData, the user reads and SendInbioInformation
            // when it is true.
            this._isC3 = isC3;

            // The constructor stores the two device-type values here and does not change them
            // later.
            if (isC3)
            {
                this._deviceType = DeviceConnection.DevicesType.InBioPROC3;
                this._timeTrackDeviceType = DeviceConnection.TimeTrackDevicesType.InBioPROC3SA;
            }
            else
            {
                this._deviceType = DeviceConnection.DevicesType.InBioProArpc;
                this._timeTrackDeviceType = DeviceConnection.TimeTrackDevicesType.InBioProArpc;
            }           
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread. Disabling it during
        /// proccessRtLog and enabling it again afterwards restarts the 10-second interval from the
        /// end of each poll, so a slow poll does not have the next interval running at the same
        /// time.
        /// </summary>
        private void RealTime_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            realTime.Enabled = false;
            proccessRtLog();
            realTime.Enabled = true;
        }

        /// <summary>
        /// These public handlers take no action, and nothing in this class subscribes them to an
        /// event.
        /// </summary>
        public void CtrlBioComm_OnAlarm(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnAttTransaction(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnConnected(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnDeleteTemplate(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnDisConnected(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnDoor(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnEMData(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnEmptyCard(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnEnrollFinger(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnFinger(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnFingerFeature(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnHIDNum(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnKeyPress(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnNewUser(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnVerify(object sender, EventArgs e)
        {
        }

        public void CtrlBioComm_OnWriteCard(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens or reuses the TCP handle and returns whether one is now held. It also sets
        /// _connected and starts or stops real-time polling to match. Exceptions (for example a
        /// DllNotFoundException when plcommpro.dll cannot be loaded) are turned into
        /// LastError.ConnectOpen, an ErrorConnectingDevice event and a false result.
        /// </summary>
        public override bool ConnectEthernet()
        {
            bool isConnected = false;

            try
            {
                String password = this.CommunicationPassword;               

                // The connection string is a comma-separated list of Key=Value pairs: the TCP
                // protocol, the configured Ip and Port, a fixed timeout of 5000 and the
                // communication password. The password is inserted as is, so an empty password
                // gives "passwd=".
                String str = "protocol=TCP,"+"ipaddress=" + this.Ip + ",port=" + this.Port + ",timeout=5000,passwd=" + password;

                // A call while h is already set keeps the existing handle and opens no second
                // connection. Because of this, BuildAllUserInfoTable and GetGeneralLogData call
                // Disconnect before ConnectEthernet when they need a fresh connection.
                if (IntPtr.Zero == h)
                {
                    h = Connect(str);
                }

                Thread.Sleep(100);

                // h is still zero only when Connect failed. In that case polling is stopped and
                // the connected flag cleared.
                if (h == IntPtr.Zero)
                {
                    this._connected = false;

                    isConnected = false;

                    this.StopRealTimeReads();

                }
                else
                {
                    // Starting the poll here means callers that want the device to themselves,
                    // such as the retry paths in BuildAllUserInfoTable and GetGeneralLogData, must
                    // call StopRealTimeReads again after reconnecting.
                    this.StartRealTimeReads();

                    this._connected = true;
                    isConnected = true;
                }
                return isConnected;
            }
            catch (Exception)
            {
                // ConnectOpen is the error code recorded for exceptions raised while connecting;
                // GetStringFromLastError turns it into the text carried by the event.
                this._lastError = DeviceConnection.LastError.ConnectOpen;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }         
        }

        /// <summary>
        /// Returns an empty string for every call; no door name is read from the device.
        /// </summary>
        public override string getDoorName()
        {
            return "";
        }

        /// <summary>
        /// Reads at most 256 bytes of pending real-time events and dispatches each line. Lines
        /// split on '\r' and then on ','. Index 0 is parsed as a DateTime, 1 as the PIN, 3 as the
        /// door number, 4 as the event type, 5 as the in/out state and 6 as the verify style. A
        /// line with fields &lt;time&gt;,42,x,1,0,1,15 gives PIN 42, door "1", event type 0, in/out
        /// 1 and verify style 15.
        /// </summary>
        private void proccessRtLog()
        {
            try
            {
                int ret = 0;
                // A single poll returns at most 256 bytes, so events beyond that stay on the
                // device for later polls.
                int BUFFERSIZE = 256;
                int iPIN = 0;
                int iinout = 0;
                int iverifystyle = 0;
                String line = "";
                String[] pairs = null;
                String[] rtLogInfo = null;

                byte[] buffer = new byte[BUFFERSIZE];
                DateTime dateTime = new DateTime();
                // Nothing is read while there is no connection, so a timer still running after a
                // failed connect does no harm to the handle.
                if (IntPtr.Zero != h)
                {
                    // Any exception while parsing, such as a line with fewer than seven fields or
                    // a time the current culture cannot parse, lands in the empty catch below. The
                    // rest of that buffer is then skipped without a log entry, and the timer keeps
                    // running.
                    try
                    {
                        try
                        {
                            ret = GetRTLog(h, ref buffer[0], BUFFERSIZE);
                        }
                        catch (Exception e)
                        {
                            ret = -1;
                            LogMessage("GetRTLog - exception  ", e);
                            LogMessage("GetRTLog - message  " + e.Message);
                            LogMessage("GetRTLog - source  " + e.Source);
                            LogMessage("GetRTLog - StackTrace  " + e.StackTrace);
                        }

                        if (ret >= 0)
                        {
                            // The whole 256-byte array is decoded, trailing zero bytes included,
                            // using Encoding.Default. The last segment after the final '\r' is
                            // therefore usually padding with no commas, and the length check below
                            // skips it.
                            line = Encoding.Default.GetString(buffer);
                            // Records end with "\r\n", so every segment after the first begins
                            // with '\n'. Convert.ToInt32 accepts that leading whitespace in the
                            // numeric fields.
                            pairs = line.Split('\r');

                            foreach (String str in pairs)
                            {
                                rtLogInfo = str.Split(',');
                                // Segments with two fields or fewer are ignored, as are those
                                // whose second field is exactly "0". Padding and lines without a
                                // PIN therefore never reach the conversions below.
                                if(rtLogInfo.Length > 2 && rtLogInfo[1] != "0")
                                {
                                    // Convert.ToDateTime uses the current culture, so the time
                                    // text from the device must match the local date format, or
                                    // the catch ends this poll.
                                    dateTime = Convert.ToDateTime(rtLogInfo[0]);
                                    iPIN = Convert.ToInt32(rtLogInfo[1]);
                                    String doorNumber = rtLogInfo[3];
                                    int event_type = Convert.ToInt32(rtLogInfo[4]);
                                    iinout = Convert.ToInt32(rtLogInfo[5]);
                                    iverifystyle = Convert.ToInt32(rtLogInfo[6]);

                                    // A negative _inbioEventTrigger turns this off. Otherwise any
                                    // line whose event type equals it raises
                                    // InbioEventTriggerReceived with the flag set to true, and the
                                    // line may still go on to the verify branch below.
                                    if (this._inbioEventTrigger >= 0 && event_type == this._inbioEventTrigger)
                                    {
                                        LogMessage("Trigger event in all inbios in zone");

                                        this.InbioEventTriggerReceived(this, new DeviceConnections.InbioEventTriggerEventArgs(this._idDevice, this._name, event_type, true, dateTime, Convert.ToInt32(doorNumber), iinout, iverifystyle));
                                    }

                                    // Lines with a nonzero PIN and an event type other than 255 go
                                    // to base.UserVerify with the device id, name, IP, PIN, verify
                                    // style, time, in/out state, door and event type. The fixed
                                    // "-1" and -1 arguments fill the remaining slots.
                                    if (iPIN != 0 && event_type != 255)
                                    {

                                        base.UserVerify(this, new DeviceConnections.DeviceConnVerifyEventArgs(this._idDevice, this._name, this._ip, iPIN, iverifystyle, dateTime, iinout, "-1", doorNumber, -1, event_type));
                                    }
                                    else if (event_type == 220 || event_type == 221)
                                    {
                                        // Event types 220 and 221 reach this branch only when the
                                        // branch above did not take the line. The code logs them
                                        // as an auxiliary input event and raises the same trigger
                                        // event arguments as the configured trigger.
                                        LogMessage("Auxiliary Input Event");
                                        this.InbioEventTriggerReceived(this, new DeviceConnections.InbioEventTriggerEventArgs(this._idDevice, this._name, event_type, true, dateTime, Convert.ToInt32(doorNumber), iinout, iverifystyle));
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions outside the inner try, which in practice come only from allocating
                // the locals, are logged with an empty message.
                LogMessage("",e);
            }
            
        }

        /// <summary>
        /// Uses a real-time log read as a liveness probe: a result of zero or more means connected.
        /// Any event lines returned by this read are not parsed, so they do not reach
        /// proccessRtLog. Exceptions, including an IntPtr.Zero handle failing inside the library,
        /// give false.
        /// </summary>
        public override bool CheckConnection()
        {
            bool isConnected = false;
            int ret = 0;
            int BUFFERSIZE = 256;
            byte[] buffer = new byte[BUFFERSIZE];

            try
            {
                ret = GetRTLog(h, ref buffer[0], BUFFERSIZE);
                if (ret >= 0)
                {

                    isConnected = true;
                }
                // The 100 ms pause follows every probe, whatever the result, matching the pause
                // used after the other native calls in this class.
                Thread.Sleep(100);
            }            
            catch (Exception)
            {
                
            }
            return isConnected;
        }

        /// <summary>
        /// Same probe as CheckConnection but without a try block, so an exception from GetRTLog
        /// goes to the caller instead of becoming false. This public method is not part of the
        /// base-class overrides.
        /// </summary>
        public bool CheckConnect()
        {
            bool isConnected = false;
            int ret = 0;
            int BUFFERSIZE = 256;
            byte[] buffer = new byte[BUFFERSIZE];
           
                ret = GetRTLog(h, ref buffer[0], BUFFERSIZE);
                if (ret >= 0)
                {

                    isConnected = true;
                }
                Thread.Sleep(100);
            return isConnected;
            
        }

        /// <summary>
        /// Serial connections are never opened here. Every call records LastError.ConnectCOM,
        /// raises ErrorConnectingDevice and returns false, so only ConnectEthernet yields a handle.
        /// </summary>
        public override bool ConnectCOM()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }            
        }

        /// <summary>
        /// Closes the handle and returns true only when one was open. Without a handle it returns
        /// false and raises no event.
        /// </summary>
        public override bool Disconnect()
        {
            try
            {
                if (IntPtr.Zero != h)
                {
                    // Polling stops before the handle is closed, so the timer does not call
                    // GetRTLog with a handle that is being released.
                    this.StopRealTimeReads();
                    Thread.Sleep(100);
                    // This call binds to the extern Disconnect(IntPtr) import, not to this
                    // parameterless override.
                    Disconnect(h);
                    // Clearing h lets the next ConnectEthernet call Connect again instead of
                    // reusing a closed handle.
                    h = IntPtr.Zero;
                    this._connected = false;
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                this._lastError = DeviceConnection.LastError.Disconnect;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }         
        }

        /// <summary>
        /// Returns false for either value of enable; the device is not contacted.
        /// </summary>
        public override bool EnableDevice(bool enable)
        {
            try
            {
                
                return false;
            }
            catch 
            {
                this._lastError = DeviceConnection.LastError.RestoreFactorySettings;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }        
        }

        /// <summary>
        /// Sends ControlDevice operation 3 with all other parameters 0. It returns true when the
        /// library reports a result of zero or more and pauses 100 ms on both outcomes. Polling is
        /// not stopped around this call.
        /// </summary>
        public override bool Restart()
        {
            try
            {
                if (ControlDevice(h, 3, 0, 0, 0, 0, "") >= 0)
                {
                    Thread.Sleep(100);
                    return true;
                }
                Thread.Sleep(100);
                return false;
            }
            catch 
            {
                this._lastError = DeviceConnection.LastError.Restart;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Reports success without contacting the device.
        /// </summary>
        public override bool ClearAdministrators()
        {
            try
            {
               
                return true;
            }
            catch 
            {
                this._lastError = DeviceConnection.LastError.ClearAdmin;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Opens a door with polling paused, then resumes polling on every exit path, including the
        /// catch. delay is capped before use: 300 becomes 254, 255 is kept as is, and values up to
        /// 254 pass unchanged.
        /// </summary>
        public override bool UnlockDoor(int delay, int doorNumber)
        {
            try
            {
                this.StopRealTimeReads();
                if (delay > 254 && delay != 255)
                {
                    delay = 254;
                }
                // The log line records the capped delay, not the value the caller passed.
                this.LogMessage(String.Format("Will try to open door {0}, delay {1}, device {2}", doorNumber, delay, this._name));
                // ControlDevice operation 1 gets the door number as param1, 1 as param2 and the
                // delay as param3. Any result of zero or more counts as success.
                if (ControlDevice(h, 1, doorNumber, 1, delay, 0, "") >= 0)
                {
                    Thread.Sleep(100);
                    this.StartRealTimeReads();
                    this.LogMessage(String.Format("Door {0} open with success", doorNumber));
                    return true;
                }
                this.StartRealTimeReads();
                // A negative result only produces a log entry and false. No LastError is set and
                // no error event is raised on this path.
                this.LogMessage("Door open failed first time, "+this._name);
                return false;
            }
            catch
            {
                this.StartRealTimeReads();
                this._lastError = DeviceConnection.LastError.DoorOpen;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Deletes the device's transaction table and returns whether DeleteDeviceData reported
        /// zero or more. Polling is paused for the call and resumed on both the normal and the
        /// exception path.
        /// </summary>
        public override bool ClearLog(bool byPeriod, DateTime startDate, DateTime endDate)
        {
            bool result = true;
            this.StopRealTimeReads();
            try
            {
                // The "*" filter selects every row, so the whole stored log is removed.
                if (DeleteDeviceData(h, "transaction", "*", "") >= 0)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                Thread.Sleep(100);
            }
            catch 
            {
                this.StartRealTimeReads();
                this._lastError = DeviceConnection.LastError.ClearLogData;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
            this.StartRealTimeReads();
            return result;
        }

        /// <summary>
        /// Wipes the listed tables one after another with an empty filter and 100 ms pauses between
        /// calls. The return codes are added into ret, and the method reports success when the
        /// total is not negative. For example, seven results of 0 give 0 and true, and a single -2
        /// among zeros gives -2 and false.
        /// </summary>
        public override bool ClearAllData()
        {
            try
            {
                this.StopRealTimeReads();
                int ret = 0;
                ret += DeleteDeviceData(h, "user", "", "");
                Thread.Sleep(100);
                ret += DeleteDeviceData(h, "userauthorize", "", "");
                Thread.Sleep(100);
                ret += DeleteDeviceData(h, "holiday", "", "");
                Thread.Sleep(100);
                ret += DeleteDeviceData(h, "timezone", "", "");
                Thread.Sleep(100);
                ret += DeleteDeviceData(h, "firstcard", "", "");
                Thread.Sleep(100);
                ret += DeleteDeviceData(h, "inoutfun", "", "");
                Thread.Sleep(100);
                ret += DeleteDeviceData(h, "transaction", "", "");
                Thread.Sleep(100);
                // C3 devices skip templatev10 and multimcard, matching the other places where
                // _isC3 excludes those tables.
                if (!_isC3)
                {
                    ret += DeleteDeviceData(h, "templatev10", "", "");
                    Thread.Sleep(100);
                    ret += DeleteDeviceData(h, "multimcard", "", "");
                }
                this.StartRealTimeReads();
                if (ret >= 0) return true;
                return false;
            }
            catch 
            {
                this.StartRealTimeReads();
                this._lastError = DeviceConnection.LastError.ClearAllData;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }            
        }

        /// <summary>
        /// Removes one PIN from the templatev10 (non-C3), userauthorize and user tables in that
        /// order, using the filter "Pin=N". The first negative result resumes polling and returns
        /// false, so later tables keep their rows. The extra two-card cleanup runs afterwards.
        /// </summary>
        public override bool DeleteEnrollData(int dwEnrollnumber, int dwBackupNumber)
        {
            try
            {
                this.StopRealTimeReads();
                String datatable = "templatev10";
                String filter = "Pin=" + dwEnrollnumber;
                String options = "";
                LogMessage("delete from device " + _name + " dwEnrollnumber: " + dwEnrollnumber);
                int ret = 0;
                if (!_isC3)
                {
                    LogMessage("delete from " + datatable + " devdatfilter " + filter);
                    ret = DeleteDeviceData(h, datatable, filter, options);
                    LogMessage("result: " + ret);
                    // Each early return restarts polling itself, because the call below that would
                    // normally do so is skipped.
                    if (ret < 0)
                    {
                        this.StartRealTimeReads();
                        return false;
                    }
                    Thread.Sleep(100);
                }
                datatable = "userauthorize";
                LogMessage("delete from " + datatable + " devdatfilter " + filter);
                ret = DeleteDeviceData(h, datatable, filter, options);
                LogMessage("result: " + ret);
                if (ret < 0)
                {
                    this.StartRealTimeReads();
                    return false;
                }
                Thread.Sleep(100);
                datatable = "user";
                LogMessage("delete from " + datatable + " devdatfilter " + filter);
                ret = DeleteDeviceData(h, datatable, filter, options);
                LogMessage("result: " + ret);
                if (ret < 0)
                {
                    this.StartRealTimeReads();
                    return false;
                }
                Thread.Sleep(100);
                try
                {
                    // With the two-card option on, a user below NumberToAddTwoCards also has a
                    // second PIN equal to PIN plus that number. For example, with
                    // NumberToAddTwoCards 100000, deleting 42 also deletes 100042 from
                    // userauthorize and user.
                    if (this.NeedSentTwoCards && this.NumberToAddTwoCards > 0)
                    {
                        if (dwEnrollnumber < this.NumberToAddTwoCards)
                        {
                            dwEnrollnumber += this.NumberToAddTwoCards;
                            filter = "Pin=" + dwEnrollnumber;
                            datatable = "userauthorize";
                            LogMessage("delete from " + datatable + " devdatfilter " + filter);
                            // The results of these two deletes are only logged, and the
                            // surrounding empty catch keeps any exception here from changing the
                            // true result.
                            ret = DeleteDeviceData(h, datatable, filter, options);
                            LogMessage("result: " + ret);
                            Thread.Sleep(100);
                            datatable = "user";
                            LogMessage("delete from " + datatable + " devdatfilter " + filter);
                            ret = DeleteDeviceData(h, datatable, filter, options);
                            LogMessage("result: " + ret);
                            Thread.Sleep(100);
                        }
                    }
                }
                catch (Exception) { }
                this.StartRealTimeReads();
                return true;
            }
            catch 
            {
                this.StartRealTimeReads();
                this._lastError = DeviceConnection.LastError.DeleteEnrollData;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
          
        }

        /// <summary>
        /// Converts the local clock into the device's packed second count and writes it with
        /// SetDeviceParam through setInbioParameters. timeZoneGMT shifts the clock only when it
        /// lies in the range -12 to 12; other values leave the local time unchanged.
        /// </summary>
        public override bool SetDeviceTime(Int32 timeZoneGMT)
        {
            try
            {
                DateTime gmtDateTime = DateTime.Now;
                if (timeZoneGMT <= 12 && timeZoneGMT >= -12)
                {
                    gmtDateTime = gmtDateTime.AddHours(timeZoneGMT);
                }
                // When ValueAddInSummerTime is nonzero and the local time zone is currently in
                // daylight saving time, that many hours are added on top of the offset.
                if (this.ValueAddInSummerTime != 0 && TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now))
                {
                    gmtDateTime = gmtDateTime.AddHours(this.ValueAddInSummerTime);
                }
                // Packs the time as if every month had 31 days and every year 12 such months,
                // counted from year 2000. Year offset 1, month 2, day 3 at 04:05:06 gives (1*372 +
                // 1*31 + 2) * 86400 + 4*3600 + 5*60 + 6 = 35,006,706. GetGeneralLogData unpacks
                // the same layout. Int32 holds the result for year offsets up to 66.
                int t = (((gmtDateTime.Year - 2000) * 12 *31 + (gmtDateTime.Month-1) *31 + (gmtDateTime.Day-1))*86400 + gmtDateTime.Hour*60*60+ gmtDateTime.Minute*60 + gmtDateTime.Second);
                String str = "DateTime="+t;

                // setInbioParameters pauses polling, strips zero characters and reports whether
                // SetDeviceParam returned zero or more.
                return setInbioParameters(str);                
            }
            catch 
            {
                this._lastError = DeviceConnection.LastError.SetDeviceTime;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }       
        }

        /// <summary>
        /// Returns false without contacting the device.
        /// </summary>
        public override bool CancelOperation()
        {
            try
            {
                
                return false;
            }
            catch 
            {
                this._lastError = DeviceConnection.LastError.CancelOperation;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns false without contacting the device.
        /// </summary>
        public override bool StartIdentifyMode()
        {
            try
            {
                
                return false;
            }
            catch 
            {
                this._lastError = DeviceConnection.LastError.StartIdentifyMode;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns false without starting an enrollment on the device.
        /// </summary>
        public override bool StartEnroll(int userId, int fingerID)
        {
            try
            {
                
                return false;
            }
            catch 
            {
                this._lastError = DeviceConnection.LastError.StartEnroll;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Queues the template through PerformSetEnrollData with an empty byte array, so nothing
        /// reaches the device until SendInbioInformation runs.
        /// </summary>
        public override bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege,
            string dwEnrollData, int dwPassword)
        {
            return this.PerformSetEnrollData(dwEnrollNumber, dwBackupNumber, dwMachinePrivilege, dwEnrollData, dwPassword, new byte[0]);
        }

        /// <summary>
        /// Same queuing path as the overload above, passing the caller's bytes on to
        /// PerformSetEnrollData.
        /// </summary>
        public override bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege,
            string dwEnrollData, int dwPassword, Byte[] templateBytes)
        {
            return this.PerformSetEnrollData(dwEnrollNumber, dwBackupNumber, dwMachinePrivilege, dwEnrollData, dwPassword, templateBytes);
        }

        /// <summary>
        /// Returns false without sending a face template.
        /// </summary>
        public override bool SetFace(int machineNumber, int dwEnrollNumber, int faceIndex, string strFaceData, int length)
        {
            try
            {
                
                return false;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Queues the user with hasAccess set to true and an empty group string, so the record sent
        /// later contains "Group=" with no value.
        /// </summary>
        public override bool SetUserInfo(int dwEnrollNumber, string name, string password, Int32 privilege, bool enabled, String RFIDCardnumber, String startTime, String endTime)
        {
            return this.PerformSetUserInfo(dwEnrollNumber, name, password, privilege, enabled, RFIDCardnumber, true, "", startTime, endTime);
        }

        /// <summary>
        /// Queues the user record; the device is only written when SendInbioInformation runs.
        /// </summary>
        public override bool SetUserInfo(int dwEnrollNumber, string name, string password, Int32 privilege, bool enabled, String RFIDCardnumber, bool hasAccess, String group, String startTime, String endTime)
        {
            return this.PerformSetUserInfo(dwEnrollNumber, name, password, privilege, enabled, RFIDCardnumber, hasAccess, group, startTime, endTime);
        }

        /// <summary>
        /// Reads one user by PIN, with fingerprint templates on non-C3 devices, into a user
        /// information table holding a single row. The row is added after the loop, so it carries
        /// the values of the last matching line. If the read succeeds but no line matches, the row
        /// holds the requested PIN, an empty card number, privilege -1 and enabled false. If the
        /// read fails, the table is returned empty; an exception returns null.
        /// </summary>
        public override DataTable GetUserInfo(int dwEnrollNumber)
        {
            try
            {
                this.StopRealTimeReads();
                DataTable dtUsers = AccessUtils.GenerateUserInformationTable();

                String cardnumber = String.Empty;
                String name = String.Empty;
                Int32 privilege = -1;
                bool enabled = false;
                String group = String.Empty;

                // Each GetDeviceData call here gets a 10 MB buffer, and the loop below allocates
                // another one for every user's templates.
                int BUFFERSIZE = 1024 * 1024 * 10;
                byte[] buffer = new byte[BUFFERSIZE];
                String datatable = "user";
                // The reply's fields follow this order. The code uses index 0 as the card number,
                // 1 as the PIN, 3 as the group and 6 (SuperAuthorize) as the privilege; Password,
                // StartTime and EndTime are read but not used.
                String filedNames = "CardNo\tPin\tPassword\tGroup\tStartTime\tEndTime\tSuperAuthorize";
                String filter = "Pin=" + dwEnrollNumber;
                String options = "";
                if (GetDeviceData(h, ref buffer[0], BUFFERSIZE, datatable, filedNames, filter, options) >= 0)
                {
                    Thread.Sleep(100);

                    DataTable dtFingers = AccessUtils.GenerateFingerTable();

                    String line = Encoding.Default.GetString(buffer);
                    String[] pairs = line.Split('\r');
                    foreach (String str in pairs)
                    {

                        // Skips the header line, which names the fields, and any segment
                        // containing a zero character, which covers the padding after the last
                        // record.
                        if (str.Contains("CardNo") || str.Contains("\0"))
                            continue;

                        String[] values = str.Split(',');
                        if (values.Length < 7)
                            continue;

                        // The PIN from the reply replaces the parameter, so the row below uses the
                        // device's value.
                        dwEnrollNumber = Convert.ToInt32(values[1]);
                        privilege = Convert.ToInt32(values[6]);
                        // Trim removes the '\n' that each record keeps after splitting "\r\n" on
                        // '\r'.
                        cardnumber = values[0].Trim();
                        name = String.Empty;
                        enabled = true;
                        group = values[3];

                        if (!_isC3)
                        {
                            // The templates for this user go into a new buffer, so the user reply
                            // in buffer is not overwritten while the outer loop still walks its
                            // split lines.
                            byte[] bufferFinger = new byte[BUFFERSIZE];
                            datatable = "templatev10";
                            filedNames = "Size\tUID\tPin\tFingerID\tValid\tTemplate\tResverd\tEndTag";
                            filter = "Pin=" + dwEnrollNumber;
                            options = "";
                            if (GetDeviceData(h, ref bufferFinger[0], BUFFERSIZE, datatable, filedNames, filter, options) >= 0)
                            {
                                Thread.Sleep(100);

                                String lineFingers = Encoding.Default.GetString(bufferFinger);
                                String[] pairsFingers = lineFingers.Split('\r');
                                foreach (String strFingers in pairsFingers)
                                {
                                    String[] valuesFingers = strFingers.Split(',');
                                    // Template lines need more than seven fields, and the header
                                    // line is recognised by "Size" in its first field.
                                    if (valuesFingers.Length <= 7 || valuesFingers[0].Contains("Size"))
                                        continue;

                                    // Each template adds the FingerID field as an integer, the
                                    // Template text, the Size field text and an empty byte array.
                                    dtFingers.Rows.Add(
                                        Convert.ToInt32(valuesFingers[3]),
                                        valuesFingers[5],
                                        valuesFingers[0],
                                        new byte[0]);
                                }
                            }
                        }
                    }

                    // Besides the parsed values, every row gets an empty name, enabled true, the
                    // finger table, true, 0 and two new empty DataTables.
                    dtUsers.Rows.Add(
                          dwEnrollNumber.ToString(),
                          cardnumber,
                          name,
                          privilege,
                          enabled,
                          group,
                          dtFingers,
                          true,
                          0,
                          new DataTable(),
                          new DataTable());
                }
                this.StartRealTimeReads();
                return dtUsers;
            }
            catch 
            {
                this.StartRealTimeReads();
                this._lastError = DeviceConnection.LastError.GetData;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return null;
            }        
         }

        /// <summary>
        /// Reads every user with fingerprint templates included.
        /// </summary>
        public override DataTable GetAllUserInfo()
        {
            return this.BuildAllUserInfoTable(true);
        }

        /// <summary>
        /// Delegates to BuildAllUserInfoTable, passing only getFingerPrints.
        /// </summary>
        public override DataTable GetAllUserInfo(bool getFingerPrints, bool getFaces, bool getPalm)
        {
            return this.BuildAllUserInfoTable(getFingerPrints);
        }

        /// <summary>
        /// Lists the users authorized for one door. A doorsInBio of 0 falls back to the full user
        /// list. Otherwise the userauthorize rows for that door give the PINs, each PIN is looked
        /// up in the user table, and each PIN is added once. A failed authorization read returns an
        /// empty table; an exception returns null.
        /// </summary>
        public override DataTable GetAllUserInfoInbioDoors(bool getFingerPrints, int doorsInBio)
        {
            try
            {

                if (doorsInBio == 0)
                {
                    return this.BuildAllUserInfoTable(getFingerPrints);
                }

                this.StopRealTimeReads();
                DataTable dtUsers = AccessUtils.GenerateUserInformationTable();

                int BUFFERSIZE = 1024 * 1024 * 10;
                byte[] buffer = new byte[BUFFERSIZE];
                byte[] buffer2 = new byte[BUFFERSIZE];
                String datatable = "userauthorize";
                String filedNames = "Pin\tAuthorizeTimezoneId\tAuthorizeDoorId";
                // Only authorization rows whose AuthorizeDoorId equals doorsInBio are returned.
                String filter = "AuthorizeDoorId=" + doorsInBio;
                String options = "";

                LogMessage("devdatfilter: " + filter);
                if (GetDeviceData(h, ref buffer[0], BUFFERSIZE, datatable, filedNames, filter, options) >= 0)
                {
                    Thread.Sleep(100);
                    Int32 privilege = -1;
                    String cardnumber = String.Empty;
                    String group = String.Empty;
                    String name;
                    Int32 dwEnrollNumber;
                    Boolean enabled = false;

                    String line2 = Encoding.Default.GetString(buffer);
                    String[] pairs2 = line2.Split('\r');
                    foreach (String str in pairs2)
                    {
                        String[] values = str.Split(',');
                        // Skips the header, which contains "Pin", and padding segments with fewer
                        // than three fields.
                        if (values.Length < 3 || values[0].Contains("Pin"))
                            continue;

                        datatable = "user";
                        filedNames = "CardNo\tPin\tPassword\tGroup\tStartTime\tEndTime\tSuperAuthorize";
                        // Each record segment starts with '\n' after the split on '\r', so element
                        // 1 of the split on '\n' is the PIN text; for example, "\n42" gives "42".
                        filter = "Pin=" + values[0].Split('\n')[1];
                        // buffer2 is reused for every user lookup without being cleared between
                        // calls.
                        if (GetDeviceData(h, ref buffer2[0], BUFFERSIZE, datatable, filedNames, filter, options) >= 0)
                        {
                            Thread.Sleep(100);

                            String line = Encoding.Default.GetString(buffer2);
                            String[] pairs = line.Split('\r');
                            foreach (String strUser in pairs)
                            {

                                if (strUser.Contains("CardNo") || strUser.Contains("\0"))
                                    continue;

                                String[] values2 = strUser.Split(',');
                                if (values2.Length < 7)
                                    continue;

                                dwEnrollNumber = Convert.ToInt32(values2[1]);
                                privilege = Convert.ToInt32(values2[6]);
                                cardnumber = values2[0].Trim();
                                name = String.Empty;
                                enabled = true;
                                group = values2[3];

                                // With the two-card option on, PINs above NumberToAddTwoCards are
                                // the second cards of other users and are left out. With a value
                                // of 100000, PIN 100042 is skipped and PIN 42 is listed.
                                if (this.NeedSentTwoCards && this.NumberToAddTwoCards > 0)
                                {
                                    if (dwEnrollNumber > this.NumberToAddTwoCards)
                                    {
                                        continue;
                                    }
                                }

                                DataTable dtFingers = AccessUtils.GenerateFingerTable();
                                if (!_isC3)
                                {
                                    byte[] bufferFinger = new byte[BUFFERSIZE];
                                    datatable = "templatev10";
                                    filedNames = "Size\tUID\tPin\tFingerID\tValid\tTemplate\tResverd\tEndTag";
                                    filter = "Pin=" + dwEnrollNumber;
                                    options = "";
                                    if (getFingerPrints)
                                    {
                                        if (GetDeviceData(h, ref bufferFinger[0], BUFFERSIZE, datatable, filedNames, filter, options) >= 0)
                                        {
                                            Thread.Sleep(100);

                                            String lineFingers = Encoding.Default.GetString(bufferFinger);
                                            String[] pairsFingers = lineFingers.Split('\r');
                                            foreach (String strFingers in pairsFingers)
                                            {
                                                String[] valuesFingers = strFingers.Split(',');
                                                if (valuesFingers.Length <= 7 || valuesFingers[0].Contains("Size"))
                                                    continue;

                                                dtFingers.Rows.Add(
                                                    Convert.ToInt32(valuesFingers[3]),
                                                    valuesFingers[5],
                                                    valuesFingers[0],
                                                    new byte[0]);
                                            }
                                        }
                                    }
                                }

                                // A PIN authorized several times for this door, for example under
                                // different timezones, appears in several authorization lines. The
                                // linear scan over column 0 keeps only its first row.
                                Boolean isToInsert = true;
                                for (int k = 0; k < dtUsers.Rows.Count; k++)
                                {
                                    if (dtUsers.Rows[k][0].Equals(dwEnrollNumber.ToString()))
                                    {
                                        isToInsert = false;
                                        break;
                                    }
                                }

                                if (isToInsert)
                                {
                                    dtUsers.Rows.Add(
                                        dwEnrollNumber.ToString(),
                                        cardnumber,
                                        name,
                                        privilege,
                                        enabled,
                                        group,
                                        dtFingers,
                                        true,
                                        0,
                                        new DataTable(),
                                        new DataTable());
                                }

                            }
                        }

                        
                    }
                }
                this.StartRealTimeReads();
                return dtUsers;
            }
            catch
            {
                this.StartRealTimeReads();
                this._lastError = DeviceConnection.LastError.GetAllData;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return null;
            }
        }

        /// <summary>
        /// Shared by the GetAllUserInfo overloads and the door fallback. It reads the whole user
        /// table, optionally adds each user's templates on non-C3 devices, and returns one row per
        /// user record. Polling is paused for the duration and resumed on every exit.
        /// </summary>
        private DataTable BuildAllUserInfoTable(bool getFingerPrints)
        {
            try
            {
                this.StopRealTimeReads();
                DataTable dtUsers = AccessUtils.GenerateUserInformationTable();

                int BUFFERSIZE = 1024 * 1024 * 10;
                byte[] buffer = new byte[BUFFERSIZE];
                String datatable = "user";
                String filedNames = "CardNo\tPin\tPassword\tGroup\tStartTime\tEndTime\tSuperAuthorize";
                String filter = "";
                String options = "";
                // An empty filter returns every user row.
                int ret = GetDeviceData(h, ref buffer[0], BUFFERSIZE, datatable, filedNames, filter, options);
                Thread.Sleep(100);
                // One recovery attempt: on a negative result the handle is closed, the code waits
                // 2 s, reconnects, pauses polling again and repeats the same read once. If the
                // second read also fails, the method returns the still empty table.
                if(ret < 0)
                {
                    this.Disconnect();
                    Thread.Sleep(2000);
                    this.ConnectEthernet();
                    // ConnectEthernet restarts polling on success, so it has to be stopped again
                    // before the retry reads from the device.
                    this.StopRealTimeReads();
                    Thread.Sleep(2000);
                    ret = GetDeviceData(h, ref buffer[0], BUFFERSIZE, datatable, filedNames, filter, options);
                    Thread.Sleep(100);
                }
                if (ret >= 0)
                {
                    Int32 privilege = -1;
                    String cardnumber = String.Empty;
                    String group = String.Empty;
                    String name;
                    Int32 dwEnrollNumber;
                    Boolean enabled = false;

                    String line2 = Encoding.Default.GetString(buffer);
                    String[] pairs2 = line2.Split('\r');
                    foreach (String str in pairs2)
                    {

                        // Skips the header, which names CardNo, and the zero-padded tail of the 10
                        // MB buffer.
                        if (str.Contains("CardNo") || str.Contains("\0"))
                            continue;

                        String[] values = str.Split(',');
                        if (values.Length < 7)
                            continue;

                        dwEnrollNumber = Convert.ToInt32(values[1]);
                        privilege = Convert.ToInt32(values[6]);
                        cardnumber = values[0].Trim();
                        name = String.Empty;
                        enabled = true;
                        group = values[3];

                        // Second-card PINs above NumberToAddTwoCards are hidden from the list, so
                        // each two-card user appears once under the lower PIN.
                        if (this.NeedSentTwoCards && this.NumberToAddTwoCards > 0)
                        {
                            if (dwEnrollNumber > this.NumberToAddTwoCards)
                            {
                                continue;
                            }
                        }

                        DataTable dtFingers = AccessUtils.GenerateFingerTable();
                        if (!_isC3)
                        {
                            byte[] bufferFinger = new byte[BUFFERSIZE];
                            datatable = "templatev10";
                            filedNames = "Size\tUID\tPin\tFingerID\tValid\tTemplate\tResverd\tEndTag";
                            filter = "Pin=" + dwEnrollNumber;
                            options = "";
                            // When getFingerPrints is false, the finger table for each user stays
                            // empty and no template request is sent.
                            if (getFingerPrints)
                            {
                                if (GetDeviceData(h, ref bufferFinger[0], BUFFERSIZE, datatable, filedNames, filter, options) >= 0)
                                {
                                    Thread.Sleep(100);

                                    String lineFingers = Encoding.Default.GetString(bufferFinger);
                                    String[] pairsFingers = lineFingers.Split('\r');
                                    foreach (String strFingers in pairsFingers)
                                    {
                                        String[] valuesFingers = strFingers.Split(',');
                                        if (valuesFingers.Length <= 7 || valuesFingers[0].Contains("Size"))
                                            continue;

                                        dtFingers.Rows.Add(
                                            Convert.ToInt32(valuesFingers[3]),
                                            valuesFingers[5],
                                            valuesFingers[0],
                                            new byte[0]);
                                    }
                                }
                            }
                        }

                        // The rows use the same column layout as in GetUserInfo. Here a row is
                        // added for every user record that passes the filters.
                        dtUsers.Rows.Add(
                            dwEnrollNumber.ToString(),
                            cardnumber,
                            name,
                            privilege,
                            enabled,
                            group,
                            dtFingers,
                            true,
                            0,
                            new DataTable(),
                            new DataTable());
                      
                    }
                }
                this.StartRealTimeReads();
                return dtUsers;
            }
            catch
            {
                this.StartRealTimeReads();
                this._lastError = DeviceConnection.LastError.GetAllData;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return null;
            }
        }

        /// <summary>
        /// Returns -1 for every dwInfo; nothing is read from the device.
        /// </summary>
        public override int GetDeviceInfo(int dwInfo)
        {
            try
            {
                
                int dwValue = -1;

                return dwValue;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.DeviceInfo;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return -1;
            }          
        }

        /// <summary>
        /// Returns an empty string without querying the device.
        /// </summary>
        public override String FirmwareVersion()
        {
            try
            {
                
                String FirmwareVersion = String.Empty;
                
                return FirmwareVersion;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.Firmware;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return String.Empty;
            }     
        }

        /// <summary>
        /// Returns an empty string without querying the device.
        /// </summary>
        public override string ProductCode()
        {
            try
            {
                
                String productCode = String.Empty;
                
                return productCode;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.GetProductCode;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return String.Empty;
            }   
        }

        /// <summary>
        /// Returns false; no sound is sent to the device.
        /// </summary>
        public override bool Beep(int delayMS)
        {
            try
            {
                
                return false;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.SetSound;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns false for any index without contacting the device.
        /// </summary>
        public override bool PlaySound(int index)
        {
            try
            {
                
                return false;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.PlaySound;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns false without contacting the device.
        /// </summary>
        public override bool ClearLCD()
        {
            try
            {
                
                return false;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ClearLCD;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns false; the text is not sent.
        /// </summary>
        public override bool WriteToLCD(int row, int col, string text)
        {
            try
            {
                
                return false;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.SetLCD;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Returns -1 for every dwInfo; nothing is read from the device.
        /// </summary>
        public override int GetDeviceStatus(int dwInfo)
        {
            int dwValue = -1;
            try
            {
                
                
                return dwValue;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.EmployeeOnDevice;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return dwValue;
            }
        }

        /// <summary>
        /// Reads the device's whole transaction table and converts each line into a general log
        /// row. It uses the same single reconnect-and-retry as BuildAllUserInfoTable. Lines with a
        /// non-numeric or zero PIN are dropped, and two-card PINs are mapped back to the main PIN.
        /// A failed read returns an empty table; an exception returns null.
        /// </summary>
        public override DataTable GetGeneralLogData(bool byPeriod, DateTime startDate, DateTime endDate)
        {
            try
            {
                this.StopRealTimeReads();
                DataTable dtLogs = AccessUtils.GenerateGeneralLogTable();

                int BUFFERSIZE = 1024 * 1024 * 10;
                byte[] buffer = new byte[BUFFERSIZE];
                String datatable = "transaction";
                // Requested field order: Cardno, Pin, Verified, DoorID, EventType, InOutState,
                // Time_second. The parsing below reads by position in this order.
                String filedNames = "Cardno\tPin\tVerified\tDoorID\tEventType\tInOutState\tTime_second";
                String filter = "";
                String options = "";
                int ret = GetDeviceData(h, ref buffer[0], BUFFERSIZE, datatable, filedNames, filter, options);
                Thread.Sleep(100);

                if (ret < 0)
                {
                    this.Disconnect();
                    Thread.Sleep(2000);
                    this.ConnectEthernet();
                    this.StopRealTimeReads();
                    Thread.Sleep(2000);
                    ret = GetDeviceData(h, ref buffer[0], BUFFERSIZE, datatable, filedNames, filter, options);
                    Thread.Sleep(100);
                }
                if (ret >= 0)
                {
                    String line2 = Encoding.Default.GetString(buffer);
                    String[] pairs2 = line2.Split('\r');

                    foreach (String str in pairs2)
                    {
                        String[] values = str.Split(',');
                        // Needs at least seven fields; the header line is recognised by "Cardno"
                        // in its first field.
                        if (values.Length <= 6 || values[0].Contains("Cardno"))
                            continue;

                        Int32 enrollNumberr = 0;
                        // A second field that is not an integer, for example in a padding segment,
                        // skips the line instead of throwing inside Convert.
                        if (!Int32.TryParse(values[1], out enrollNumberr))
                            continue;

                        if (Convert.ToInt32(values[1]) == 0)
                            continue;

                        Int32 enrollNumber = Convert.ToInt32(values[1]);
                        // By the requested field order, index 2 is Verified, 3 is DoorID, 4 is
                        // EventType and 5 is InOutState. Here they are stored as verifyMode,
                        // cardno, inOut1 and workCode.
                        Int32 verifyMode = Convert.ToInt32(values[2]);
                        String cardno = values[3];
                        Int32 inOut1 = Convert.ToInt32(values[4]);
                        Int32 workCode = Convert.ToInt32(values[5]);

                        Int32 year = -1;
                        Int32 month = -1;
                        Int32 day = -1;
                        Int32 hour = -1;
                        Int32 minute = -1;
                        Int32 second = -1;
                        // Unpacks the packed count that SetDeviceTime builds. 35,006,706 gives
                        // second 6, minute 5, hour 4, then 405 days, which is day 405 % 31 + 1 =
                        // 3, month 13 % 12 + 1 = 2 and year 2000 + 1.
                        Int32 time_secondt = Convert.ToInt32(values[6]);
                        second = time_secondt % 60;
                        time_secondt /= 60;
                        minute = time_secondt % 60;
                        time_secondt /= 60;
                        hour = time_secondt % 24;
                        time_secondt /= 24;
                        day = time_secondt % 31 + 1;
                        time_secondt /= 31;
                        month = time_secondt % 12 + 1;
                        time_secondt /= 12;
                        year = time_secondt + 2000;

                        Int32 inOut = -1;
                        DateTime workDate = DateTime.MinValue;
                        try
                        {
                            // The layout allows day 31 in every month, so a value such as day 31
                            // of month 4 makes the constructor throw. workDate then stays
                            // DateTime.MinValue and the row is still added.
                            workDate = new DateTime(year, month, day, hour, minute, second);
                        }
                        catch (Exception) { }

                        // When AddHoursInDaylightSavings is nonzero, it is added to records that
                        // fall in local daylight saving time, reversing the shift SetDeviceTime
                        // may have applied.
                        if (this.AddHoursInDaylightSavings != 0 && TimeZoneInfo.Local.IsDaylightSavingTime(workDate))
                        {
                            workDate = workDate.AddHours(this.AddHoursInDaylightSavings);
                        }

                        if (enrollNumber != 0)
                        {
                            if (this.NeedSentTwoCards && this.NumberToAddTwoCards > 0)
                            {
                                // Second-card PINs are folded back onto the user: with
                                // NumberToAddTwoCards 100000, PIN 100042 is logged as 42. A PIN
                                // equal to the threshold is kept unchanged.
                                if (enrollNumber > this.NumberToAddTwoCards)
                                {
                                    enrollNumber = enrollNumber - this.NumberToAddTwoCards;
                                }
                            }
                            // Row order: PIN text, verifyMode, workCode, the fixed inOut of -1,
                            // the time, cardno, -1, then inOut1.
                            dtLogs.Rows.Add(enrollNumber.ToString(), verifyMode, workCode, inOut, workDate, cardno, -1, inOut1);
                        }
                    }
                }
                this.StartRealTimeReads();
                return dtLogs;
            }
            catch
            {
                this.StartRealTimeReads();
                this._lastError = DeviceConnection.LastError.GetRecords;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return null;
            }        
        }

        /// <summary>
        /// Returns the templates stored for one PIN and finger index. C3 devices return the empty
        /// table straight away, because no template table is used for them.
        /// </summary>
        public override DataTable GetEnrollDataStr(int dwEnrollNumber, int dwEMachineNumber, int dwBackupNumber)
        {
            DataTable fingerTable = AccessUtils.GenerateFingerStrTable();

            if (_isC3)
            {
                return fingerTable;
            }

            try
            {
                this.StopRealTimeReads();
                int BUFFERSIZE = 1024 * 1024 * 10;
                byte[] buffer = new byte[BUFFERSIZE];
                String datatable = "templatev10";
                // A tab joins the two conditions, so only rows matching both the PIN and the
                // FingerID are requested.
                String filter = "Pin=" + dwEnrollNumber+"\tFingerID="+dwBackupNumber;
                String options = "";
                // An empty field list is passed here, unlike the other template reads, which name
                // the fields. The parser below still reads the template from index 5.
                String filedNames = "";
                // The result code is not checked. When the read fails, the buffer stays
                // zero-filled, no segment has more than seven fields, and the table comes back
                // empty.
                GetDeviceData(h, ref buffer[0], BUFFERSIZE, datatable, filedNames, filter, options);           
                Thread.Sleep(100);

                String line = Encoding.Default.GetString(buffer);
                String[] pairs = line.Split('\r');
                foreach (String str in pairs)
                {
                    String[] values2 = str.Split(',');
                    if (values2.Length <= 7 || values2[0].Contains("Size"))
                        continue;

                    String cardnumber = "";
                    String template = values2[5];
                    String uid = "";
                    // Only the template text is kept; the card number and uid columns are filled
                    // with empty strings.
                    fingerTable.Rows.Add(cardnumber, template, uid);
                }
                this.StartRealTimeReads();
                return fingerTable;
            }
            catch
            {
                this.StartRealTimeReads();
                this._lastError = DeviceConnection.LastError.GetFingerData;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return null;
            }
        }

        /// <summary>
        /// Makes no change on the device for any index or card number.
        /// </summary>
        public override void SetCardNumber(int index, uint cardNumber)
        {
            try
            {
                
            }
            catch 
            {
                this._lastError = DeviceConnection.LastError.SetCustomCard;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
            }      
        }

        /// <summary>
        /// Returns false without contacting the device.
        /// </summary>
        public override bool RefreshData()
        {
            try
            {
                return false;
            }
            catch(Exception)
            {
                return false;
            }
            
        }

        /// <summary>
        /// Returns false without contacting the device.
        /// </summary>
        public override bool ReleaseMovimentsOnBuffer()
        {
            try
            {
                
                return false;
            }
            catch (Exception)
            {
                this._lastError = DeviceConnection.LastError.ReleaseBuffer;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }    
        }

        /// <summary>
        /// Enables the poll timer only when RealTimeMovs is on, and returns true in every case.
        /// Every method that pauses polling calls this afterwards, so with RealTimeMovs off the
        /// timer is never started.
        /// </summary>
        public override bool StartRealTimeReads()
        {
            if (!this.RealTimeMovs)
                return true;
            try
            {
                realTime.Enabled = true;
            }
            catch (Exception e)
            {
                LogMessage("",e);
            }
            return true;
        }

        /// <summary>
        /// Disables the timer when RealTimeMovs is on and returns true in every case. A poll
        /// already running on a timer thread is not waited for.
        /// </summary>
        public override bool StopRealTimeReads()
        {
            if (!this.RealTimeMovs)
                return true;
            try
            {
                realTime.Enabled = false;
            }
            catch (Exception e)
            {
                LogMessage("", e);
            }
            return true;
        }

        /// <summary>
        /// Returns false without changing anything.
        /// </summary>
        public override bool RemoveIDFromHashTable(String key)
        {
            try
            {
                return false;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        #region Operações TimeTracking do InBio

        /// <summary>
        /// Returns true without sending anything; timezones reach users through SetUserAuthorize
        /// instead.
        /// </summary>
        public override bool SetUserTZ(int enrollNumber, ArrayList timeZoneIds)
        {
            return true;
        }

        /// <summary>
        /// Returns false for either value of enable; nothing is sent.
        /// </summary>
        public override bool EnableUser(int enrollNumber, Boolean enable)
        {
            try
            {
                return false;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.EnableUser;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }           
        }

        /// <summary>
        /// Queues a user record that carries only the PIN and the group. Unlike PerformSetUserInfo,
        /// it adds no delete filter, so the record is sent without first removing the PIN's
        /// existing rows, unless another call queued that filter.
        /// </summary>
        public override bool SetUserGroup(int enrollNumber, String idGroup, int userGroup)
        {
            try
            {                
                String datauser = "Pin=" + enrollNumber + "\tGroup=" + idGroup;
                listUser.Add(datauser);
                return true;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.EnableUser;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                StartRealTimeReads();

                return false;
            }
        }

        public override bool SetGroupTZ(int groupId, ArrayList timeZoneIds)
        {
            try
            {
                
                return false;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.EnableUser;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }        
        }

        /// <summary>
        /// Builds a timezone record from "TimezoneId=N" and the text that
        /// DayScheduleBlock.GetTZStringZKInBio returns for weekTimeZone, and queues it for
        /// SendInbioInformation.
        /// </summary>
        public override bool SetTZInfo(int timeZoneNumber, Hashtable weekTimeZone)
        {
            DayScheduleBlock dayScheduleBlock = new DayScheduleBlock();
            String weekTZ = dayScheduleBlock.GetTZStringZKInBio(weekTimeZone);

            StringBuilder sb = new StringBuilder();
            sb.Append("TimezoneId="+timeZoneNumber+"\t");
            sb.Append(weekTZ);
            listTimezone.Add(sb.ToString());
            return true;
        }

        /// <summary>
        /// Translates the door settings into one SetDeviceParam call. Lock duration, punch time and
        /// sensor type are sent for each of the four doors; failures record LastError.SetDeviceTime
        /// and return false.
        /// </summary>
        public override bool SetInBioConfigurations(string door1Name, string door2Name, string door3Name, string door4Name, int door1LockDuration, int door2LockDuration, int door3LockDuration, int door4LockDuration,int door1PunchTime, int door2PunchTime, int door3PunchTime, int door4PunchTime, string door1Sensor, string door2Sensor, string door3Sensor, string door4Sensor, int door1StatusDelay, int door2StatusDelay, int door3StatusDelay, int door4StatusDelay, bool door1Lock, bool door2Lock, bool door3Lock, bool door4Lock)
        {
            try
            {
                int door1SensorType;
                // The sensor label strings are compared exactly: "Nenhum" gives 0, "Abertura
                // normal" 1, "Fecho normal" 2, and any other text 0. A null label throws and leads
                // to the catch.
                if (door1Sensor.Equals("Nenhum"))
                {
                    door1SensorType = 0;
                }
                else if (door1Sensor.Equals("Abertura normal"))
                {
                    door1SensorType = 1;
                }
                else if (door1Sensor.Equals("Fecho normal"))
                {
                    door1SensorType = 2;
                }
                else { door1SensorType = 0; }

                int door2SensorType;
                if (door2Sensor.Equals("Nenhum"))
                {
                    door2SensorType = 0;
                }
                else if (door2Sensor.Equals("Abertura normal"))
                {
                    door2SensorType = 1;
                }
                else if (door2Sensor.Equals("Fecho normal"))
                {
                    door2SensorType = 2;
                }
                else { door2SensorType = 0; }

                int door3SensorType;
                if (door3Sensor.Equals("Nenhum"))
                {
                    door3SensorType = 0;
                }
                else if (door3Sensor.Equals("Abertura normal"))
                {
                    door3SensorType = 1;
                }
                else if (door3Sensor.Equals("Fecho normal"))
                {
                    door3SensorType = 2;
                }
                else { door3SensorType = 0; }

                int door4SensorType;
                if (door4Sensor.Equals("Nenhum"))
                {
                    door4SensorType = 0;
                }
                else if (door4Sensor.Equals("Abertura normal"))
                {
                    door4SensorType = 1;
                }
                else if (door4Sensor.Equals("Fecho normal"))
                {
                    door4SensorType = 2;
                }
                else { door4SensorType = 0; }

                // Unlike the table records, which use tabs, device parameters are joined with
                // commas, as in "Door1Drivertime=5,Door2Drivertime=5,...".
                String setConfig = "Door1Drivertime=" + door1LockDuration + ",Door2Drivertime=" + door2LockDuration + ",Door3Drivertime=" + door3LockDuration + ",Door4Drivertime=" + door4LockDuration;
                setConfig += ",Door1Intertime=" + door1PunchTime + ",Door2Intertime=" + door2PunchTime + ",Door3Intertime=" + door3PunchTime + ",Door4Intertime=" + door4PunchTime;
                setConfig += ",Door1SensorType=" + door1SensorType + ",Door2SensorType=" + door2SensorType + ",Door3SensorType=" + door3SensorType + ",Door4SensorType=" + door4SensorType;

               return setInbioParameters(setConfig);
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.SetDeviceTime;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }    
        }

        /// <summary>
        /// Builds one timezone record with the id and three time fields for each weekday and each
        /// of three holiday types, and queues it. Each field, including the last, is followed by a
        /// tab. Nothing is sent until SendInbioInformation runs.
        /// </summary>
        public override bool SetTimeZone(String idTimeZone, int Sun1, int Sun2, int Sun3, int Mon1, int Mon2, int Mon3, int Tue1, int Tue2, int Tue3, int Wed1, int Wed2, int Wed3, int Thu1, int Thu2, int Thu3, int Fri1, int Fri2, int Fri3, int Sat1, int Sat2, int Sat3, int Hol1Time1, int Hol1Time2, int Hol1Time3, int Hol2Time1, int Hol2Time2, int Hol2Time3, int Hol3Time1, int Hol3Time2, int Hol3Time3)
        {
            // The pause and restart around this method only affect polling; the method itself
            // makes no native call.
            this.StopRealTimeReads();
            StringBuilder sb = new StringBuilder();
            sb.Append("TimezoneId=" + idTimeZone + "\t");
            sb.Append("SunTime1=" + Sun1 + "\t");
            sb.Append("SunTime2=" + Sun2 + "\t");
            sb.Append("SunTime3=" + Sun3 + "\t");
            sb.Append("MonTime1=" + Mon1 + "\t");
            sb.Append("MonTime2=" + Mon2 + "\t");
            sb.Append("MonTime3=" + Mon3 + "\t");
            sb.Append("TueTime1=" + Tue1 + "\t");
            sb.Append("TueTime2=" + Tue2 + "\t");
            sb.Append("TueTime3=" + Tue3 + "\t");
            sb.Append("WedTime1=" + Wed1 + "\t");
            sb.Append("WedTime2=" + Wed2 + "\t");
            sb.Append("WedTime3=" + Wed3 + "\t");
            sb.Append("ThuTime1=" + Thu1 + "\t");
            sb.Append("ThuTime2=" + Thu2 + "\t");
            sb.Append("ThuTime3=" + Thu3 + "\t");
            sb.Append("FriTime1=" + Fri1 + "\t");
            sb.Append("FriTime2=" + Fri2 + "\t");
            sb.Append("FriTime3=" + Fri3 + "\t");
            sb.Append("SatTime1=" + Sat1 + "\t");
            sb.Append("SatTime2=" + Sat2 + "\t");
            sb.Append("SatTime3=" + Sat3 + "\t");            
            sb.Append("Hol1Time1=" + Hol1Time1 + "\t");
            sb.Append("Hol1Time2=" + Hol1Time2 + "\t");
            sb.Append("Hol1Time3=" + Hol1Time3 + "\t");
            sb.Append("Hol2Time1=" + Hol2Time1 + "\t");
            sb.Append("Hol2Time2=" + Hol2Time2 + "\t");
            sb.Append("Hol2Time3=" + Hol2Time3 + "\t");
            sb.Append("Hol3Time1=" + Hol3Time1 + "\t");
            sb.Append("Hol3Time2=" + Hol3Time2 + "\t");
            sb.Append("Hol3Time3=" + Hol3Time3 + "\t");
            listTimezone.Add(sb.ToString());
            this.StartRealTimeReads();
            return true;
        }

        /// <summary>
        /// Queues an authorization linking a PIN to a timezone and a door, and queues the PIN's
        /// delete filter. SendInbioInformation then removes the PIN's old rows before writing the
        /// new authorizations.
        /// </summary>
        public override bool SetUserAuthorize(String idEmployee, String idTimeZone, int AuthorizeDoorId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Pin=");
            sb.Append(idEmployee);
            sb.Append("\tAuthorizeTimezoneId=");
            sb.Append(idTimeZone);
            sb.Append("\tAuthorizeDoorId=");
            sb.Append(AuthorizeDoorId);

            String filter = "Pin=" + idEmployee;
            if (!listDelete.Contains(filter))
                listDelete.Add(filter);

            listUserAuthorize.Add(sb.ToString());
            return true;
        }

        #endregion

        /// <summary>
        /// Builds a templatev10 record and queues it with the PIN's delete filter. On C3 devices it
        /// returns true without queuing anything. A null dwEnrollData throws inside the try and
        /// leads to LastError.SetData and false.
        /// </summary>
        private bool PerformSetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, 
            String dwEnrollData, int dwPassword, Byte[] templateBytes)
        {
            if (_isC3)
            {
                return true;
            }

            try
            {
                // PIN 42 with finger 3 gives "Pin=42\tFingerID=3\tValid=1\tTemplate=" followed by
                // the template text.
                String dataTemplate =
                  "Pin=" + dwEnrollNumber +
                "\tFingerID=" + dwBackupNumber +
                "\tValid=1" +
                "\tTemplate=" + dwEnrollData.ToString();

                String filter = "Pin=" + dwEnrollNumber;
                if (!listDelete.Contains(filter))
                    listDelete.Add(filter);

                listTemplatev10.Add(dataTemplate);

                return true;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.SetData;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                this.StartRealTimeReads();
                return false;
            }
        }

        /// <summary>
        /// Builds a user record from card number, PIN, password, group and validity times, logs it,
        /// and queues it with the PIN's delete filter. A null password or other failure records
        /// LastError.SetUser and returns false.
        /// </summary>
        private bool PerformSetUserInfo(int dwEnrollNumber, String name, String password, Int32 privilege, bool enabled, String RFIDCardnumber, bool hasAccess, String group, String startTime, string endTime)
        {
            try
            {
                
                // Passwords shorter than two characters are sent empty: "7" becomes "" while "12"
                // is kept.
                if (password.Length < 2)
                {
                    password = "";
                }

                // The group, start and end values are inserted as given, so an empty string
                // produces, for example, "Group=" with no value.
                String datauser =
                      "CardNo=" + RFIDCardnumber +
                    "\tPin=" + dwEnrollNumber +
                    "\tPassword=" + password +
                    "\tGroup=" + group +
                    "\tStartTime=" + startTime +
                    "\tEndTime=" + endTime;

                LogMessage("data to send: " + datauser);

                String filter = "Pin=" + dwEnrollNumber;
                if (!listDelete.Contains(filter))
                    listDelete.Add(filter);

                listUser.Add(datauser);
                
                return true;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.SetUser;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }        
        }

        #region Controles de Access Control

        /// <summary>
        /// Returns true without switching anything on the device.
        /// </summary>
        public override bool SwitchRelay(String idDevices, int doorNumber, bool activate)
        {
            try
            {
                return true;            
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }            
        }

        #endregion
        #region Access Control
        /// <summary>
        /// Every call records LastError.ConnectCOM, raises ErrorConnectingDevice and returns false.
        /// </summary>
        public override bool InitSDK()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
            
        }

        /// <summary>
        /// Always records LastError.SetDateTimeConrol and raises ErrorConnectingDevice, yet returns
        /// true to the caller.
        /// </summary>
        public override bool SetAccessPeriodOfTime(DateTime startTime1, DateTime stopTime1, DateTime startTime2, DateTime stopTime2, DateTime startTime3, DateTime stopTime3)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.SetDateTimeConrol;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return true;
            }
            
        }

        /// <summary>
        /// Returns true without sending any of the data; users reach the device through SetUserInfo
        /// and SendInbioInformation instead.
        /// </summary>
        public override bool SetCompleteUserInfo(int enrollNumber, string name, int password, bool enabled, int privilege, uint RFIDCardnumber, int numberOfFingers, byte[] templates, int rfidCustomID, byte[] faceTemplates)
        {
            try
            {
                return true;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return true;
            }           
        }

        /// <summary>
        /// Returns true without sending any of the data.
        /// </summary>
        public override bool SetCompleteUserInfo(int enrollNumber, string name, int password, bool enabled, int privilege, uint RFIDCardnumber, int numberOfFingers, byte[] templates, int rfidCustomID, int scheduleGroup, byte[] faceTemplates)
        {
            try
            {
                return true;
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return true;
            }
        }

        /// <summary>
        /// Returns true without contacting the device.
        /// </summary>
        public override bool SetCompleteUserInfo(int enrollNumber, string name, int password, bool enabled, int privilege, string RFIDCardnumber, int numberOfFingers, byte[] templates, int cardCustomID, int scheduleGroup, DataTable dtFaces)
        {
            return true;
        }

        /// <summary>
        /// Each call first records LastError.ConnectCOM and raises ErrorConnectingDevice, then
        /// returns the full transaction table read by GetGeneralLogData, not only the records added
        /// since the last call.
        /// </summary>
        public override DataTable GetNewRecords()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return this.GetGeneralLogData(false, DateTime.Now, DateTime.Now);
            }
            
        }

        /// <summary>
        /// Records LastError.ConnectCOM and raises ErrorConnectingDevice on every call, then
        /// returns true; the device is not restarted.
        /// </summary>
        public override bool Restart(String idDevice)
        {
            try
            {
                throw new Exception();
            }
            catch (Exception)
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return true;
            }
        }

        /// <summary>
        /// Sends the same operation 1 command as UnlockDoor(int, int), but without capping the
        /// delay or pausing polling. An exception is reported through ErrorConnectingDevice and the
        /// method still returns true.
        /// </summary>
        public override bool UnlockDoor(String idDevice, int delay, int doorNumber, bool manualClosing)
        {
            try
            {
                if (ControlDevice(h, 1, doorNumber, 1, delay, 0, "") >= 0)
                    return true;
                else return false;
            }
            catch (Exception)
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return true;
            }
            
        }

        /// <summary>
        /// Records LastError.ConnectCOM, raises ErrorConnectingDevice and returns false on every
        /// call.
        /// </summary>
        public override bool ReadCard()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Records LastError.ConnectOpen, raises ErrorConnectingDevice and returns an empty string
        /// on every call.
        /// </summary>
        public override String ReadFingerPrint()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectOpen;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return String.Empty;
            }
           
        }

        /// <summary>
        /// Records LastError.ConnectOpen and returns a new empty DataTable on every call.
        /// </summary>
        public override DataTable ReadFingerPrintZKUSBv10()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectOpen;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return new DataTable();
            }

        }

        /// <summary>
        /// This overload does not queue the template; it records LastError.ConnectOpen and returns
        /// false. The two overloads above go through PerformSetEnrollData.
        /// </summary>
        public override bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword, byte[] templateBytes, int versionFingerPrint)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectOpen;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Common writer for SetDeviceParam, used by SetDeviceTime and SetInBioConfigurations.
        /// Polling is paused only around the native call and resumed before the result is examined.
        /// </summary>
        public override bool setInbioParameters(String value)
        {
            try
            {
                this.StopRealTimeReads();
                // Zero characters are removed before the string goes to the native call, so a
                // value padded with '\0' is sent without them.
                value = value.Replace("\0", "");
                LogMessage("value:" + value);
                int ret = SetDeviceParam(h, value);
                Thread.Sleep(100);
                this.StartRealTimeReads();
                if (ret >= 0)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                this.StartRealTimeReads();
                this._lastError = DeviceConnection.LastError.SetDeviceTime;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Writes records straight to the "inoutfun" table without queuing, using the same pause,
        /// strip and result rules as setInbioParameters.
        /// </summary>
        public override bool setInbioEvents(String value)
        {
            try
            {
                this.StopRealTimeReads();
                value = value.Replace("\0", "");
                int ret = SetDeviceData(h, "inoutfun", value, "");
                Thread.Sleep(100);
                this.StartRealTimeReads();
                if (ret >= 0)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                this.StartRealTimeReads();
                this._lastError = DeviceConnection.LastError.SetDeviceTime;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
            
        }

        /// <summary>
        /// value is used as the delete filter on "inoutfun"; an empty value is passed through as
        /// is.
        /// </summary>
        public override bool deleteInbioEvents(String value)
        {
            try
            {
                this.StopRealTimeReads();
                value = value.Replace("\0", "");
                int ret = DeleteDeviceData(h, "inoutfun", value, "");
                Thread.Sleep(100);
                this.StartRealTimeReads();
                if (ret >= 0)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                this.StartRealTimeReads();
                this._lastError = DeviceConnection.LastError.SetDeviceTime;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Records LastError.ConnectCOM and returns an empty string on every call.
        /// </summary>
        public override String ReadTag()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return "";
            }
        }

        /// <summary>
        /// Records LastError.ConnectCOM and returns false; no tag is written.
        /// </summary>
        public override bool WriteTag(String tagNumber)
        {   
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Records LastError.ConnectCOM and returns null on every call.
        /// </summary>
        public override Byte[] StartEnrollWithReturn(int userId, int fingerID)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return null;
            }          
        }

        /// <summary>
        /// Records LastError.ConnectCOM and returns an empty string on every call.
        /// </summary>
        public override String ReadCardWithReturn()
        {
            
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return "";
            }        
        }

        /// <summary>
        /// Records LastError.ConnectCOM and returns an empty string on every call.
        /// </summary>
        public override String ReadSystemInfo()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return "";
            }

        }

        /// <summary>
        /// Records LastError.ConnectCOM and returns an empty string on every call.
        /// </summary>
        public override String ReadConfig()
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return "";
            }
        }

        /// <summary>
        /// The network settings are not applied; the call records LastError.ConnectCOM and returns
        /// true.
        /// </summary>
        public override bool SetConfigurations(bool dhcp, bool useServer, bool syncTime, string ipAddress, string gateway, string subnetMask, string serverIP, string port)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return true;

            }
        }

        /// <summary>
        /// Writes one multimcard record directly, not through the batch. Returns true only when
        /// SetDeviceData reports zero or more; every other path ends at the false below.
        /// </summary>
        public override bool setInbioMultiCard(String index, String doorId, String group1, String group2, String group3, String group4, String group5)
        {
            
            try
            {
                this.StopRealTimeReads();
                // Empty group slots are sent as 0; null values are kept and appear as empty text
                // in the record.
                if (group1 == "")
                    group1 = "0";
                if (group2 == "")
                    group2 = "0";
                if (group3 == "")
                    group3 = "0";
                if (group4 == "")
                    group4 = "0";
                if (group5 == "")
                    group5 = "0";

                // Index 1, door 2 and a single group 5 give
                // "Index=1\tDoorId=2\tGroup1=5\tGroup2=0\tGroup3=0\tGroup4=0\tGroup5=0\t".
                String datamulticard = "Index=" + index + "\tDoorId=" + doorId + "\tGroup1=" + group1 + "\tGroup2=" + group2 + "\tGroup3=" + group3 + "\tGroup4=" + group4 + "\tGroup5=" + group5 + "\t";
                if (h == IntPtr.Zero)
                    return false;

                int ret = SetDeviceData(h, "multimcard", datamulticard, "");
                Thread.Sleep(100);
                this.StartRealTimeReads();
                if (ret >= 0)
                {
                    return true;
                }
            }
            catch
            {
                this.StartRealTimeReads();
                this._lastError = DeviceConnection.LastError.SetDeviceTime;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
            }
            return false;
            
        }

        /// <summary>
        /// Deletes multimcard rows directly. Returns true only when DeleteDeviceData reports zero
        /// or more.
        /// </summary>
        public override bool deleteInbioMultiCard(String index, String group)
        {

            try
            {
                this.StopRealTimeReads();
                String datamulticard = "Index=" + index;
                // A non-empty group replaces the index filter completely, so every row whose
                // Group1 matches is deleted whatever index was given.
                if (group != "")
                {
                    datamulticard = "Group1=" + group;
                }
                if (h == IntPtr.Zero)
                    return false;

                int ret = DeleteDeviceData(h, "multimcard", datamulticard, "");
                Thread.Sleep(100);
                this.StartRealTimeReads();
                if (ret >= 0)
                {
                    return true;
                }
            }
            catch
            {
                this.StartRealTimeReads();
                this._lastError = DeviceConnection.LastError.SetDeviceTime;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
            }
            return false;

        }

        /// <summary>
        /// Records LastError.ConnectCOM and returns false; no palm template is sent.
        /// </summary>
        public override bool SetPalm(int machineNumber, int dwEnrollNumber, int index, String template)
        {
            try
            {
                throw new Exception();
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                return false;
            }
        }

        /// <summary>
        /// Generic table access: type 0 reads, 1 writes and 2 deletes. Any other type returns
        /// false. Polling is resumed at the end on every path that reaches it.
        /// </summary>
        public override bool InbioData(int type, string tableName, string data, string filter, string options, out string strResult)
        {
            Boolean result = false;
            strResult = "";
            try
            {
                // data is passed as the field list. strResult is the whole 10 MB buffer decoded
                // with Encoding.Default, trailing zero characters included, and result becomes
                // true whatever GetDeviceData returned.
                if (type == 0)//get
                {
                    this.StopRealTimeReads();
                    int BUFFERSIZE = 1024 * 1024 * 10;
                    byte[] buffer = new byte[BUFFERSIZE];
                    GetDeviceData(h, ref buffer[0], BUFFERSIZE, tableName, data, filter, options);
                    strResult = Encoding.Default.GetString(buffer);
                    result = true;
                }
                else if (type == 1)//set
                {
                    // Writes to the five batched tables are only queued and return true at once,
                    // before polling is touched. They reach the device only when
                    // SendInbioInformation runs.
                    if (tableName == "user")
                    {
                        listUser.Add(data);
                        return true;
                    }
                    if (tableName == "userauthorize")
                    {
                        listUserAuthorize.Add(data);
                        return true;
                    }
                    if (tableName == "holiday")
                    {
                        listHoliday.Add(data);
                        return true;
                    }
                    if (tableName == "timezone")
                    {
                        listTimezone.Add(data);
                        return true;
                    }
                    if (tableName == "templatev10")
                    {
                        listTemplatev10.Add(data);
                        return true;
                    }
                    // Tables outside the batch, such as inoutfun or multimcard, are written
                    // straight away.
                    this.StopRealTimeReads();
                    if (SetDeviceData(h, tableName, data, options) >= 0)
                    {
                        result = true;
                    }

                }
                else if (type == 2)//delete
                {
                    // For deletes, data is the filter, in the same "Key=Value" form used elsewhere
                    // in this class.
                    this.StopRealTimeReads();
                    if (DeleteDeviceData(h, tableName, data, options) >= 0)
                    {
                        result = true;
                    }
                }
            }
            catch
            {
                this._lastError = DeviceConnection.LastError.ConnectCOM;
                this._lastErrorString = base.GetStringFromLastError();
                base.ErrorConnectingDevice(this, new DeviceConnections.DeviceConnErrorEventArgs(this._idDevice, this._name, this._ip, DateTime.Now, _lastErrorString));
                
            }
            this.StartRealTimeReads();
            return result;
        }

        /// <summary>
        /// Flushes the queued work in a fixed order. First it deletes every queued PIN from user,
        /// userauthorize and (non-C3) templatev10. Then it writes the user, userauthorize, holiday,
        /// timezone and templatev10 batches. Each list is cleared only after its step succeeds, and
        /// the first negative result returns false, keeping that list and the later ones for the
        /// next call.
        /// </summary>
        public override bool SendInbioInformation()
        {

            String options = "";
            String data = "";
            int ret = 0;
            // The queued filters are joined with "\r\n", so "Pin=1" and "Pin=2" become one
            // DeleteDeviceData call covering both PINs in each table.
            if (listDelete.Count > 0)
            {
                foreach (String strDel in listDelete)
                {
                    if (data != "")
                    {
                        data = data + "\r\n";
                    }
                    data = data + strDel;
                }
                ret = DeleteDeviceData(h, "user", data, options);                
                LogMessage("result of delete user: " + ret);
                if (ret < 0)
                {
                    // A result of -2 on the first delete discards the queued filters before
                    // returning. Any other negative result keeps them for a retry.
                    if (ret == -2) listDelete.Clear();
                    return false;
                }

                ret = DeleteDeviceData(h, "userauthorize", data, options);
                LogMessage("result of delete userauthorize: " + ret);
                if (ret < 0)
                {
                    return false;
                }

                // On C3 devices only the user and userauthorize rows are deleted for the queued
                // PINs.
                if (!_isC3)
                {
                    ret = DeleteDeviceData(h, "templatev10", data, options);
                    LogMessage("result of delete templatev10: " + ret);
                    if (ret < 0)
                    {
                        return false;
                    }
                }
            }
            // The filters are cleared once all deletes succeed, or right away when nothing was
            // queued.
            listDelete.Clear();

            data = "";
            if (listUser.Count > 0)
            {
                foreach (String strUser in listUser)
                {
                    if (data != "")
                    {
                        data = data + "\r\n";
                    }
                    data = data + strUser;
                }

                // All queued user records go in one call, joined with "\r\n". They are written
                // before the authorizations and templates, which refer to the same PINs.
                ret = SetDeviceData(h, "user", data, options);
                LogMessage("result of send user: " + ret);
                if (ret < 0)
                {
                    return false;
                }
            }

            // If a later step fails, the users are already sent and cleared, so a retry sends only
            // the remaining lists, without the earlier delete step.
            listUser.Clear();

            data = "";
            if (listUserAuthorize.Count > 0)
            {
                foreach (String strUserAutorize in listUserAuthorize)
                {
                    if (data != "")
                    {
                        data = data + "\r\n";
                    }
                    data = data + strUserAutorize;
                }

                // Authorizations from SetUserAuthorize and InbioData go in one call after the
                // users.
                ret = SetDeviceData(h, "userauthorize", data, options);
                LogMessage("result of send userauthorize: "+ret);
                if (ret < 0)
                {
                    return false;
                }
            }

            listUserAuthorize.Clear();

            data = "";
            if (listHoliday.Count > 0)
            {
                foreach (String strHoliday in listHoliday)
                {
                    if (data != "")
                    {
                        data = data + "\r\n";
                    }
                    data = data + strHoliday;
                }

                // Holiday records, which only InbioData queues, are sent before the timezones.
                ret = SetDeviceData(h, "holiday", data, options);
                LogMessage("result of send holiday: " + ret);
                if (ret < 0)
                {
                    return false;
                }
            }

            listHoliday.Clear();

            data = "";
            if (listTimezone.Count > 0)
            {
                foreach (String strTimezone in listTimezone)
                {
                    if (data != "")
                    {
                        data = data + "\r\n";
                    }
                    data = data + strTimezone;
                }

                // Timezone records from SetTimeZone, SetTZInfo and InbioData are sent in one call.
                ret = SetDeviceData(h, "timezone", data, options);
                LogMessage("result of send timezone: " + ret);
                if (ret < 0)
                {
                    return false;
                }
            }

            listTimezone.Clear();

            data = "";
            // On C3 devices queued templates are never sent; the list is still cleared below.
            if (!_isC3)
            {
                if (listTemplatev10.Count > 0)
                {
                    foreach (String strTemplatev10 in listTemplatev10)
                    {
                        if (data != "")
                        {
                            data = data + "\r\n";
                        }
                        data = data + strTemplatev10;
                    }

                    ret = SetDeviceData(h, "templatev10", data, options);
                    LogMessage("result of send templatev10: " + ret);
                    if (ret < 0)
                    {
                        return false;
                    }
                }
            }

            // Reaching this point means every step succeeded or had nothing to send, so all batch
            // lists are now empty.
            listTemplatev10.Clear();
            return true;
        }
        #endregion

        /// <summary>
        /// Returns an empty string; no screenshot is taken or written to path.
        /// </summary>
        public override String ScreenShot(string path)
        {
            
            return "";
        }

        /// <summary>
        /// Returns true without sending the text.
        /// </summary>
        public override bool SendTextLedPanel(int window, string text, string color, int font)
        {
            return true;
        }

        /// <summary>
        /// Returns true without sending the text.
        /// </summary>
        public override bool SendStaticTextLedPanel(int window, string text, string color, int font, int width, int height)
        {
            return true;
        }

        /// <summary>
        /// Returns true without sending the picture.
        /// </summary>
        public override bool SendPictureLedPanel(int window, int width, int height, string picture)
        {
            return true;
        }

        /// <summary>
        /// Returns true without changing any door configuration.
        /// </summary>
        public override bool SupremaRemoveDoor()
        {
            return true;
        }

        /// <summary>
        /// Returns true; none of the door values are sent.
        /// </summary>
        public override bool SupremaAddDoor(string doorName, int timeout, int relay, int doorPort, int doorSwitchType)
        {
            return true;
        }

        /// <summary>
        /// Returns true; the settings are not applied.
        /// </summary>
        public override bool SupremaAuthConfig(string authMode, bool useServerMatching, bool useFullAccess, int authTimeout)
        {
            return true;
        }

        /// <summary>
        /// Returns true; the settings are not applied.
        /// </summary>
        public override bool SupremSystemConfig(int timezone, bool syncTime, bool useInterphone, bool keyEncrypted, bool useJobCode, bool useAlphanumericID, int cameraFrequency, bool secureTamper)
        {
            return true;
        }

        /// <summary>
        /// Returns true without contacting the device.
        /// </summary>
        public override bool ClearCountPeople()
        {
            return true;
        }
    }
}

/*
 * Defines what every device connector must do and the state they share: the identity and address
 * kept from the constructor, the last error, and three events. A derived class does the device
 * work in the abstract methods. It tells callers about failures, verifications and trigger events
 * through the protected raise helpers, which forward to whatever handlers are attached. Callers
 * such as the example attach handlers, call ConnectEthernet, run operations and then Disconnect.
 * The base itself opens no connection and does no device I/O.
 */
namespace DeviceConnections
{
    using System;
    using System.Data;
    using System.Collections;

    /// <summary>
    /// Base of every device connector of the access-control program
    /// </summary>
    public abstract class DeviceConnection
    {
        /// <summary>
        /// A new connector's _deviceType is InBioProArpc, the first member, until a derived class
        /// assigns another.
        /// </summary>
        public enum DevicesType
        {
            InBioProArpc,
            InBioPROC3
        }

        public enum TimeTrackDevicesType
        {
            InBioProArpc,
            InBioPROC3SA
        }

        /// <summary>
        /// GetStringFromLastError prints the member name, so renaming a member changes the text
        /// callers see. While unset, _lastError reads CancelOperation, the first member.
        /// </summary>
        public enum LastError
        {
            CancelOperation,
            ClearAdmin,
            ClearAllData,
            ClearLCD,
            ClearLogData,
            ConnectCOM,
            ConnectOpen,
            DeleteEnrollData,
            DeviceInfo,
            Disconnect,
            DoorOpen,
            EmployeeOnDevice,
            EnableUser,
            Firmware,
            GetAllData,
            GetData,
            GetFingerData,
            GetProductCode,
            GetRecords,
            PlaySound,
            ReleaseBuffer,
            Restart,
            RestoreFactorySettings,
            SetCustomCard,
            SetData,
            SetDateTimeConrol,
            SetDeviceTime,
            SetLCD,
            SetSound,
            SetUser,
            StartEnroll,
            StartIdentifyMode
        }

        /// <summary>
        /// _idDevice, _name and _ip are set only by the constructor here, and _ip also backs the
        /// read-only Ip property.
        /// </summary>
        protected String _idDevice;
        protected String _name;
        protected String _ip;
        protected int _inbioEventTrigger;
        /// <summary>
        /// _connected, _isC3, _deviceType and _timeTrackDeviceType are not set by the constructor.
        /// They start at false or at the first enum member until a derived class changes them.
        /// </summary>
        protected bool _connected;
        protected bool _isC3;
        protected DevicesType _deviceType;
        protected TimeTrackDevicesType _timeTrackDeviceType;
        /// <summary>
        /// _lastError is what GetStringFromLastError reports; _lastErrorString is separate and does
        /// not appear in that text.
        /// </summary>
        protected LastError _lastError;
        protected String _lastErrorString;

        /// <summary>
        /// Raised when an operation on the device fails
        /// </summary>
        public event EventHandler<DeviceConnErrorEventArgs> OnErrorConnectingDevice;
        /// <summary>
        /// Raised when a person is verified on the device
        /// </summary>
        public event EventHandler<DeviceConnVerifyEventArgs> OnUserVerify;
        /// <summary>
        /// Raised when the InBio's trigger event or an auxiliary input arrives
        /// </summary>
        public event EventHandler<InbioEventTriggerEventArgs> OnInbioEventTrigger;

        /// <summary>
        /// Copies the identity, address and connection settings into fields and get-only
        /// properties. Nothing is validated and no connection is opened here.
        /// </summary>
        public DeviceConnection(string idDevice, string name, string location, int password, string ip, int port, bool enable, int machineNumber, string communicationPassword, bool timeDevice, bool accessDevice, bool isAdms, PushServer.PushServer pushServer,
           bool deleteMovimentsAfterImport, int inbioEventTrigger, bool isIntegrated, bool needCardConversion, bool needSentTwoCards, int numberToAddTwoCards, bool useGroups, int addHoursInDaylightSavings,
        int deviceTimeZone, int valueAddInSummerTime, bool timeAndAccessMovementDefinedInDevice, bool exclusiveTaskDevice, int secondsToIgnoreMovementsFromIntegrationDevice, bool realTimeMovs)
        {
            this._idDevice = idDevice;
            this._name = name;
            this._ip = ip;
            this.Port = port;
            this.CommunicationPassword = communicationPassword;
            this._inbioEventTrigger = inbioEventTrigger;
            this.NeedSentTwoCards = needSentTwoCards;
            this.NumberToAddTwoCards = numberToAddTwoCards;
            this.AddHoursInDaylightSavings = addHoursInDaylightSavings;
            this.ValueAddInSummerTime = valueAddInSummerTime;
            this.RealTimeMovs = realTimeMovs;
        }

        /// <summary>
        /// A read-only view of the address given at construction; with no setter, a different
        /// address needs a new connector.
        /// </summary>
        public String Ip
        {
            get
            {
                return this._ip;
            }
        }

        /// <summary>
        /// These have private setters, so they are fixed at construction and derived classes can
        /// read but not change them.
        /// </summary>
        public int Port { get; private set; }
        public String CommunicationPassword { get; private set; }
        public bool NeedSentTwoCards { get; private set; }
        public int NumberToAddTwoCards { get; private set; }
        public int AddHoursInDaylightSavings { get; private set; }
        public int ValueAddInSummerTime { get; private set; }
        public bool RealTimeMovs { get; private set; }

        /// <summary>
        /// Text of the last error of the device
        /// </summary>
        public String GetStringFromLastError()
        {
            // Uses the enum name of _lastError, not _lastErrorString; with name "InBio" and no
            // error recorded it yields "Device InBio error: CancelOperation".
            return "Device " + this._name + " error: " + this._lastError;
        }

        public void LogMessage(String message)
        {
            Console.WriteLine(message);
        }

        public void LogMessage(String message, Exception e)
        {
            // Appends only the exception's message after a space, not its stack trace or inner
            // exceptions; e must not be null, or reading Message throws.
            Console.WriteLine(message + " " + e.Message);
        }

        protected void ErrorConnectingDevice(object sender, DeviceConnErrorEventArgs args)
        {
            // The delegate is copied before the null check, so a handler removed on another thread
            // between the check and the call cannot cause a null invocation. With no subscribers
            // the error is dropped. Handlers run synchronously, and an exception thrown by one
            // reaches the caller.
            EventHandler<DeviceConnErrorEventArgs> handler = this.OnErrorConnectingDevice;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        protected void UserVerify(object sender, DeviceConnVerifyEventArgs args)
        {
            // Same local-copy pattern as ErrorConnectingDevice; sender is passed through
            // unchanged, so the derived class chooses what handlers see as the source.
            EventHandler<DeviceConnVerifyEventArgs> handler = this.OnUserVerify;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        protected void InbioEventTriggerReceived(object sender, InbioEventTriggerEventArgs args)
        {
            // Same pattern; with nothing subscribed to OnInbioEventTrigger the event is lost,
            // because nothing here buffers it.
            EventHandler<InbioEventTriggerEventArgs> handler = this.OnInbioEventTrigger;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Each connector must implement every member below; the example treats a false return from
        /// ConnectEthernet as a failed connection and stops.
        /// </summary>
        public abstract bool ConnectEthernet();
        public abstract string getDoorName();
        public abstract bool CheckConnection();
        public abstract bool ConnectCOM();
        public abstract bool Disconnect();
        public abstract bool EnableDevice(bool enable);
        public abstract bool Restart();
        public abstract bool ClearAdministrators();
        /// <summary>
        /// Delay comes first, then the door, as in the example's UnlockDoor(5, 1) for door 1; a
        /// second overload adds a device id and a manual-closing flag.
        /// </summary>
        public abstract bool UnlockDoor(int delay, int doorNumber);
        public abstract bool ClearLog(bool byPeriod, DateTime startDate, DateTime endDate);
        public abstract bool ClearAllData();
        public abstract bool DeleteEnrollData(int dwEnrollnumber, int dwBackupNumber);
        public abstract bool SetDeviceTime(Int32 timeZoneGMT);
        public abstract bool CancelOperation();
        public abstract bool StartIdentifyMode();
        public abstract bool StartEnroll(int userId, int fingerID);
        /// <summary>
        /// SetEnrollData has three overloads: text template only, text plus raw bytes, and text and
        /// bytes plus a fingerprint version number.
        /// </summary>
        public abstract bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword);
        public abstract bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword, Byte[] templateBytes);
        public abstract bool SetFace(int machineNumber, int dwEnrollNumber, int faceIndex, string strFaceData, int length);
        /// <summary>
        /// The shorter overload omits hasAccess and group; the example uses it with an empty
        /// password and empty start and end times.
        /// </summary>
        public abstract bool SetUserInfo(int dwEnrollNumber, string name, string password, Int32 privilege, bool enabled, String RFIDCardnumber, String startTime, String endTime);
        public abstract bool SetUserInfo(int dwEnrollNumber, string name, string password, Int32 privilege, bool enabled, String RFIDCardnumber, bool hasAccess, String group, String startTime, String endTime);
        public abstract DataTable GetUserInfo(int dwEnrollNumber);
        public abstract DataTable GetAllUserInfo();
        public abstract DataTable GetAllUserInfo(bool getFingerPrints, bool getFaces, bool getPalm);
        /// <summary>
        /// The example passes 1 here and prints each returned row as having rights on door 1.
        /// </summary>
        public abstract DataTable GetAllUserInfoInbioDoors(bool getFingerPrints, int doorsInBio);
        public abstract int GetDeviceInfo(int dwInfo);
        public abstract String FirmwareVersion();
        public abstract string ProductCode();
        public abstract bool Beep(int delayMS);
        public abstract bool PlaySound(int index);
        public abstract bool ClearLCD();
        public abstract bool WriteToLCD(int row, int col, string text);
        public abstract int GetDeviceStatus(int dwInfo);
        public abstract DataTable GetGeneralLogData(bool byPeriod, DateTime startDate, DateTime endDate);
        public abstract DataTable GetEnrollDataStr(int dwEnrollNumber, int dwEMachineNumber, int dwBackupNumber);
        public abstract void SetCardNumber(int index, uint cardNumber);
        public abstract bool RefreshData();
        public abstract bool ReleaseMovimentsOnBuffer();
        public abstract bool StartRealTimeReads();
        public abstract bool StopRealTimeReads();
        public abstract bool RemoveIDFromHashTable(String key);
        /// <summary>
        /// SetUserTZ and SetGroupTZ take ArrayLists of time zone ids, while SetUserGroup takes the
        /// group both as text and as an int.
        /// </summary>
        public abstract bool SetUserTZ(int enrollNumber, ArrayList timeZoneIds);
        public abstract bool EnableUser(int enrollNumber, Boolean enable);
        public abstract bool SetUserGroup(int enrollNumber, String idGroup, int userGroup);
        public abstract bool SetGroupTZ(int groupId, ArrayList timeZoneIds);
        /// <summary>
        /// DayScheduleBlock.GetTZStringZKInBio reads a Hashtable of this type keyed by DayOfWeek
        /// with up to three blocks per day, and encodes a missing day as zeros.
        /// </summary>
        public abstract bool SetTZInfo(int timeZoneNumber, Hashtable weekTimeZone);
        public abstract bool SetInBioConfigurations(string door1Name, string door2Name, string door3Name, string door4Name, int door1LockDuration, int door2LockDuration, int door3LockDuration, int door4LockDuration,int door1PunchTime, int door2PunchTime, int door3PunchTime, int door4PunchTime, string door1Sensor, string door2Sensor, string door3Sensor, string door4Sensor, int door1StatusDelay, int door2StatusDelay, int door3StatusDelay, int door4StatusDelay, bool door1Lock, bool door2Lock, bool door3Lock, bool door4Lock);
        /// <summary>
        /// The day parameters follow the SunTime1 to SatTime3 order of
        /// DayScheduleBlock.GetTZStringZKInBio. There 08:00 to 12:30 becomes (800 &lt;&lt; 16) +
        /// 1230 = 52430030, and 0 means no block; nine Hol values follow.
        /// </summary>
        public abstract bool SetTimeZone(String idTimeZone, int Sun1, int Sun2, int Sun3, int Mon1, int Mon2, int Mon3, int Tue1, int Tue2, int Tue3, int Wed1, int Wed2, int Wed3, int Thu1, int Thu2, int Thu3, int Fri1, int Fri2, int Fri3, int Sat1, int Sat2, int Sat3, int Hol1Time1, int Hol1Time2, int Hol1Time3, int Hol2Time1, int Hol2Time2, int Hol2Time3, int Hol3Time1, int Hol3Time2, int Hol3Time3);
        /// <summary>
        /// Time zone and person are text ids: the example grants person "1001" time zone "1" on
        /// door 1.
        /// </summary>
        public abstract bool SetUserAuthorize(String idEmployee, String idTimeZone, int AuthorizeDoorId);
        public abstract bool SwitchRelay(String idDevices, int doorNumber, bool activate);
        public abstract bool InitSDK();
        public abstract bool SetAccessPeriodOfTime(DateTime startTime1, DateTime stopTime1, DateTime startTime2, DateTime stopTime2, DateTime startTime3, DateTime stopTime3);
        /// <summary>
        /// The three SetCompleteUserInfo overloads differ in card number type (uint or string), in
        /// whether a schedule group is passed, and in faces as bytes or as a DataTable.
        /// </summary>
        public abstract bool SetCompleteUserInfo(int enrollNumber, string name, int password, bool enabled, int privilege, uint RFIDCardnumber, int numberOfFingers, byte[] templates, int rfidCustomID, byte[] faceTemplates);
        public abstract bool SetCompleteUserInfo(int enrollNumber, string name, int password, bool enabled, int privilege, uint RFIDCardnumber, int numberOfFingers, byte[] templates, int rfidCustomID, int scheduleGroup, byte[] faceTemplates);
        public abstract bool SetCompleteUserInfo(int enrollNumber, string name, int password, bool enabled, int privilege, string RFIDCardnumber, int numberOfFingers, byte[] templates, int cardCustomID, int scheduleGroup, DataTable dtFaces);
        public abstract DataTable GetNewRecords();
        public abstract bool Restart(String idDevice);
        public abstract bool UnlockDoor(String idDevice, int delay, int doorNumber, bool manualClosing);
        public abstract bool ReadCard();
        public abstract String ReadFingerPrint();
        public abstract DataTable ReadFingerPrintZKUSBv10();
        public abstract bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword, byte[] templateBytes, int versionFingerPrint);
        public abstract bool setInbioParameters(String value);
        public abstract bool setInbioEvents(String value);
        public abstract bool deleteInbioEvents(String value);
        public abstract String ReadTag();
        public abstract bool WriteTag(String tagNumber);
        public abstract Byte[] StartEnrollWithReturn(int userId, int fingerID);
        public abstract String ReadCardWithReturn();
        public abstract String ReadSystemInfo();
        public abstract String ReadConfig();
        public abstract bool SetConfigurations(bool dhcp, bool useServer, bool syncTime, string ipAddress, string gateway, string subnetMask, string serverIP, string port);
        public abstract bool setInbioMultiCard(String index, String doorId, String group1, String group2, String group3, String group4, String group5);
        public abstract bool deleteInbioMultiCard(String index, String group);
        public abstract bool SetPalm(int machineNumber, int dwEnrollNumber, int index, String template);
        /// <summary>
        /// strResult is an out parameter, so every implementation must assign it before returning
        /// normally, even when reporting failure.
        /// </summary>
        public abstract bool InbioData(int type, string tableName, string data, string filter, string options, out string strResult);
        /// <summary>
        /// The example calls this after setting the people and the door right, and before reading
        /// anything back.
        /// </summary>
        public abstract bool SendInbioInformation();
        public abstract String ScreenShot(string path);
        public abstract bool SendTextLedPanel(int window, string text, string color, int font);
        public abstract bool SendStaticTextLedPanel(int window, string text, string color, int font, int width, int height);
        public abstract bool SendPictureLedPanel(int window, int width, int height, string picture);
        public abstract bool SupremaRemoveDoor();
        public abstract bool SupremaAddDoor(string doorName, int timeout, int relay, int doorPort, int doorSwitchType);
        public abstract bool SupremaAuthConfig(string authMode, bool useServerMatching, bool useFullAccess, int authTimeout);
        public abstract bool SupremSystemConfig(int timezone, bool syncTime, bool useInterphone, bool keyEncrypted, bool useJobCode, bool useAlphanumericID, int cameraFrequency, bool secureTamper);
        public abstract bool ClearCountPeople();
    }
}

using ZKInBioConnector;

namespace ZKInBioConnector
{
    /// <summary>
    /// Form for ZkInBio Device
    /// </summary>
    public class ZKInBioConnectorForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Reference to ZkInBioConnector
        /// </summary>
        private ZKInBioConnector _ZKInBioConnector;
        /// <summary>
        /// Reference to ZkInBio Device
        /// </summary>
        private Axzkemkeeper.AxCZKEM _zkInBioDevice;
        /// <summary>
        /// Timer of the device form
        /// </summary>
        private System.Windows.Forms.Timer timerZkDevice;
        
        /// <summary>
        /// Created once in InitializeComponent and never replaced, so this is the same device
        /// control for the life of the form.
        /// </summary>
        public Axzkemkeeper.AxCZKEM ZkInBioDevice
        {
            get
            {
                return _zkInBioDevice;
            }
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The connector is stored before InitializeComponent so the forwarding handlers have a
        /// target once the device control starts raising events.
        /// </summary>
        public ZKInBioConnectorForm(ZKInBioConnector zkDevConnector)
        {
            _ZKInBioConnector = zkDevConnector;
            this.InitializeComponent();
        }

        /// <summary>
        /// Interval is in milliseconds; the Windows Forms timer throws ArgumentOutOfRangeException
        /// for values below 1.
        /// </summary>
        public void SetTimerInterval(int interval)
        {
            timerZkDevice.Interval = interval;
        }

        public void EnableTimer()
        {
            // Ticks are raised on the form's UI thread, so they run only while that thread pumps
            // messages.
            timerZkDevice.Enabled = true;
        }

        public void DisableTimer()
        {
            timerZkDevice.Enabled = false;
        }
        /// <summary>
        /// Event handler for timer tick
        /// </summary>
        private void timerZkDevice_Tick(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Event handler for alarm
        /// </summary>
        private void _zkBioDevice_OnAlarm(object sender, Axzkemkeeper._IZKEMEvents_OnAlarmEvent e)
        {
        }

        /// <summary>
        /// Event handler for device connection
        /// </summary>
        private void _zkBioDevice_OnConnected(object sender, System.EventArgs e)
        {
            // Connected, DisConnected and Finger are the only device events subscribed in
            // InitializeComponent; each is passed straight to the connector.
            _ZKInBioConnector.CtrlBioComm_OnConnected(sender, e);
        }

        /// <summary>
        /// Event handler for template deletion
        /// </summary>
        private void _zkBioDevice_OnDeleteTemplate(object sender, Axzkemkeeper._IZKEMEvents_OnDeleteTemplateEvent e)
        {
        }

        /// <summary>
        /// Event handler for device disconnection
        /// </summary>
        private void _zkBioDevice_OnDisConnected(object sender, System.EventArgs e)
        {
            _ZKInBioConnector.CtrlBioComm_OnDisConnected(sender, e);
        }

        /// <summary>
        /// Event handler for door events
        /// </summary>
        private void _zkBioDevice_OnDoor(object sender, Axzkemkeeper._IZKEMEvents_OnDoorEvent e)
        {
        }

        /// <summary>
        /// Event handler for electromagnetic data
        /// </summary>
        private void _zkBioDevice_OnEMData(object sender, Axzkemkeeper._IZKEMEvents_OnEMDataEvent e)
        {
        }

        /// <summary>
        /// Event handler for empty card
        /// </summary>
        private void _zkBioDevice_OnEmptyCard(object sender, Axzkemkeeper._IZKEMEvents_OnEmptyCardEvent e)
        {
        }

        /// <summary>
        /// Event handler for finger enrollment
        /// </summary>
        private void _zkBioDevice_OnEnrollFinger(object sender, Axzkemkeeper._IZKEMEvents_OnEnrollFingerEvent e)
        {
        }

        /// <summary>
        /// Event handler for finger press
        /// </summary>
        private void _zkBioDevice_OnFinger(object sender, System.EventArgs e)
        {
            _ZKInBioConnector.CtrlBioComm_OnFinger(sender, e);
        }

        /// <summary>
        /// Event handler for finger feature
        /// </summary>
        private void _zkBioDevice_OnFingerFeature(object sender, Axzkemkeeper._IZKEMEvents_OnFingerFeatureEvent e)
        {
        }

        /// <summary>
        /// Event handler for HID number
        /// </summary>
        private void _zkBioDevice_OnHIDNum(object sender, Axzkemkeeper._IZKEMEvents_OnHIDNumEvent e)
        {
        }

        /// <summary>
        /// Event handler for key press
        /// </summary>
        private void _zkBioDevice_OnKeyPress(object sender, Axzkemkeeper._IZKEMEvents_OnKeyPressEvent e)
        {
        }

        /// <summary>
        /// Event handler for new user
        /// </summary>
        private void _zkBioDevice_OnNewUser(object sender, Axzkemkeeper._IZKEMEvents_OnNewUserEvent e)
        {
        }

        /// <summary>
        /// Event handler for verification
        /// </summary>
        private void _zkBioDevice_OnVerify(object sender, Axzkemkeeper._IZKEMEvents_OnVerifyEvent e)
        {
        }

        /// <summary>
        /// Event handler for write card
        /// </summary>
        private void _zkBioDevice_OnWriteCard(object sender, Axzkemkeeper._IZKEMEvents_OnWriteCardEvent e)
        {
        }

        /// <summary>
        /// Event handler for attendance transaction events
        /// </summary>
        private void _zkBioDevice_OnAttTransactionEx(object sender, Axzkemkeeper._IZKEMEvents_OnAttTransactionExEvent e)
        {
        }
        
        /// <summary>
        /// The timer is registered with components, so disposing components releases it; the device
        /// control is in Controls and is disposed by base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The timer is built with the components container so that Dispose releases it; the device
        /// control is added to Controls so that it is hosted and disposed with the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerZkDevice = new System.Windows.Forms.Timer(this.components);
            this._zkInBioDevice = new Axzkemkeeper.AxCZKEM();
            this.SuspendLayout();
            // 
            // timerZkDevice
            // 
            this.timerZkDevice.Tick += new System.EventHandler(this.timerZkDevice_Tick);
            // 
            // _zkInBioDevice
            // 
            this._zkInBioDevice.Name = "_zkInBioDevice";
            this._zkInBioDevice.OnConnected += new System.EventHandler(this._zkBioDevice_OnConnected);
            this._zkInBioDevice.OnDisConnected += new System.EventHandler(this._zkBioDevice_OnDisConnected);
            this._zkInBioDevice.OnFinger += new System.EventHandler(this._zkBioDevice_OnFinger);
            // 
            // ZKInBioConnectorForm
            // 
            this.Controls.Add(this._zkInBioDevice);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "XtraForm1";
            this.ResumeLayout(false);
        }
    }
}

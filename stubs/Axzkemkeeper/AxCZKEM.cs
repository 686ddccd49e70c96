// Stand-in for ZKTeco's zkemkeeper ActiveX interop (AxInterop.zkemkeeper), which can't be had here:
// a plain control that raises nothing by itself, with only the members that ZKInBioConnectorForm uses.
namespace Axzkemkeeper
{
    using System;

    /// <summary>
    /// Stand-in for the zkemkeeper device control
    /// </summary>
    public class AxCZKEM : System.Windows.Forms.Control
    {
        public event EventHandler OnConnected;
        public event EventHandler OnDisConnected;
        public event EventHandler OnFinger;
    }

    public class _IZKEMEvents_OnAlarmEvent { }
    public class _IZKEMEvents_OnDeleteTemplateEvent { }
    public class _IZKEMEvents_OnDoorEvent { }
    public class _IZKEMEvents_OnEMDataEvent { }
    public class _IZKEMEvents_OnEmptyCardEvent { }
    public class _IZKEMEvents_OnEnrollFingerEvent { }
    public class _IZKEMEvents_OnFingerFeatureEvent { }
    public class _IZKEMEvents_OnHIDNumEvent { }
    public class _IZKEMEvents_OnKeyPressEvent { }
    public class _IZKEMEvents_OnNewUserEvent { }
    public class _IZKEMEvents_OnVerifyEvent { }
    public class _IZKEMEvents_OnWriteCardEvent { }
    public class _IZKEMEvents_OnAttTransactionExEvent { }
}

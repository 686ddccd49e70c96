/*
 * Carries which device failed (id, name, address), when it failed and the error text to handlers
 * of DeviceConnection.OnErrorConnectingDevice. All values are fixed in the constructor and have
 * private setters, so handlers can only read them.
 */
namespace DeviceConnections
{
    using System;

    /// <summary>
    /// An operation on a device that failed
    /// </summary>
    public class DeviceConnErrorEventArgs : EventArgs
    {
        public DeviceConnErrorEventArgs(String idDevice, String name, String ip, DateTime date, String lastErrorString)
        {
            this.IdDevice = idDevice;
            this.Name = name;
            this.Ip = ip;
            this.Date = date;
            this.LastErrorString = lastErrorString;
        }

        public String IdDevice { get; private set; }
        public String Name { get; private set; }
        public String Ip { get; private set; }
        public DateTime Date { get; private set; }
        public String LastErrorString { get; private set; }
    }
}

/*
 * Carries one verification from a device to OnUserVerify handlers: the device's identity, the
 * person's pin, and how and when they verified. It also holds the direction, door, reader and
 * event type, all fixed at construction.
 */
namespace DeviceConnections
{
    using System;

    /// <summary>
    /// A person verified on a device
    /// </summary>
    public class DeviceConnVerifyEventArgs : EventArgs
    {
        public DeviceConnVerifyEventArgs(String idDevice, String name, String ip, int pin, int verifyStyle, DateTime date, int inOut, String workCode, String doorNumber, int reader, int eventType)
        {
            this.IdDevice = idDevice;
            this.Name = name;
            this.Ip = ip;
            this.Pin = pin;
            this.VerifyStyle = verifyStyle;
            this.Date = date;
            this.InOut = inOut;
            this.WorkCode = workCode;
            this.DoorNumber = doorNumber;
            this.Reader = reader;
            this.EventType = eventType;
        }

        public String IdDevice { get; private set; }
        public String Name { get; private set; }
        public String Ip { get; private set; }
        /// <summary>
        /// The pin is an int, while the users table keeps enrollNumber as text, so matching the two
        /// needs a conversion.
        /// </summary>
        public int Pin { get; private set; }
        public int VerifyStyle { get; private set; }
        public DateTime Date { get; private set; }
        public int InOut { get; private set; }
        /// <summary>
        /// WorkCode and DoorNumber are text here, while the log table's workCode and
        /// InbioEventTriggerEventArgs.DoorNumber are ints.
        /// </summary>
        public String WorkCode { get; private set; }
        public String DoorNumber { get; private set; }
        public int Reader { get; private set; }
        public int EventType { get; private set; }
    }
}

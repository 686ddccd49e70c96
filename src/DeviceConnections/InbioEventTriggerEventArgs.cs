/*
 * Carries a trigger event or auxiliary input from a panel to OnInbioEventTrigger handlers. It
 * holds the device, event type, time, door, direction and verification style, all set once in the
 * constructor with private setters.
 */
namespace DeviceConnections
{
    using System;

    /// <summary>
    /// The InBio's trigger event or an auxiliary input, to be passed on to the panels of its zone
    /// </summary>
    public class InbioEventTriggerEventArgs : EventArgs
    {
        public InbioEventTriggerEventArgs(String idDevice, String name, int eventType, bool triggerAllInZone, DateTime date, int doorNumber, int inOut, int verifyStyle)
        {
            this.IdDevice = idDevice;
            this.Name = name;
            this.EventType = eventType;
            this.TriggerAllInZone = triggerAllInZone;
            this.Date = date;
            // DoorNumber is an int here, unlike the text DoorNumber of DeviceConnVerifyEventArgs,
            // so code relaying one into the other must convert.
            this.DoorNumber = doorNumber;
            this.InOut = inOut;
            this.VerifyStyle = verifyStyle;
        }

        public String IdDevice { get; private set; }
        public String Name { get; private set; }
        public int EventType { get; private set; }
        public bool TriggerAllInZone { get; private set; }
        public DateTime Date { get; private set; }
        public int DoorNumber { get; private set; }
        public int InOut { get; private set; }
        public int VerifyStyle { get; private set; }
    }
}

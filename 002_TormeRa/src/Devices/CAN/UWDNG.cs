/*
 * Defines only the numbering of device events, as an enum nested in UWDNG, which has no other
 * members. Every member has an explicit value, so reordering members does not change the numbers.
 * The codes run from 0x00 to 0x13 in steps of one and then jump to 0x7F for E_PowerUp.
 */
using ObrivioUtilities;


namespace TormeRa.Devices.CAN
{
    #region UWDNG class implementation

    /// <summary>
    /// UWDNG class implementation
    /// </summary>
    public class UWDNG
    {
        #region Constants declaration

        public enum EventType
        {
            E_Unknown = 0x00,
            E_CardRead = 0x01,
            E_DoorOpened = 0x02,
            E_DoorClosed = 0x03,
            E_PassThru = 0x04,
            E_ServiceRequest = 0x05,
            E_DeviceDetached = 0x06,
            E_OpenDoorButton = 0x07,
            E_InformAccessGranted = 0x08,
            E_InformAccessDenied = 0x09,
            E_InformDoorForced = 0x0A,
            E_InformDoorNotClosed = 0x0B,
            E_InformDeactivated = 0x0C,
            E_AlarmInputActivated = 0x0D,
            E_AlaramOutputActivated = 0x0E,
            E_AccessControlInputActivated = 0x0F,
            E_AccessControlInputDeactivated = 0x10,
            E_AccessControlDisabled = 0x11,
            E_AccessControlEnabled = 0x12,
            EVENT_EMERGENCY_EXIT_ACTIVATED = 0x13,
            E_PowerUp = 0x7F
        };

        #endregion //Constants declaration

    }
    #endregion //UWDNG class implementation
}

namespace TormeRa.Devices.CAN
{
    public class NKP2
    {
        /// <summary>
        /// Bit value 128; the value suggests it marks an event as coming from the second reader and
        /// is combined with EventType, whose other values stay below it except E_PowerUp.
        /// </summary>
        public const int EVENT_READER2_FLAG = 128;

        public enum EventType
        {
            E_Unknown = 0,
            // Card reader:
            E_CardRead = 1,             // prijat spravny kod
            // Door signalizing:
            E_DoorOpened = 2,           // prijato otevreni dveri z IN_READER
            E_DoorClosed = 3,           // prijato zavreni dveri z IN_READER_OPEN
            // Pass thru:
            E_PassThru = 4,                 // pass thru
            // Service:
            E_ServiceRequest = 5,           // prijat signal pozadavku na sluzbu
            // Device:
            E_DeviceDetached = 6,           // zarizeni bylo odpojeno od site
            // V rezimu pripravenosti:
            E_OpenDoorButton = 7,           // tlacitko pro otevreni dveri/stisknuto
            E_InformAccessGranted = 8,      // signalizace povoleni praav
            E_InformAccessDenied = 9,       // signalizace odepreni praav
            E_InformDoorForced = 10,        // signalizace uneseni dveri
            E_InformDoorNotClosed = 11,     // signalizace neuzavreni dveri
            E_InformDeactivated = 12,       // signalizace deaktivaci
            E_AlarmInputActivated = 13,     // vstup pro poplachy activovan
            E_AlaramOutputActivated = 14,   // vystup pro poplachy aktivovan
            E_AccessControlInputActivated = 15, // vstup pro deaktivaci jednotky activovan
            E_AccessControlInputDeactivated = 16, // vstup pro deaktivaci jednotky deactivovan
            E_AccessControlDisabled = 17,   // kontrola pristupu deaktivovana (napr. pouze dokud nezavru dvere) 
            E_AccessControlEnabled = 18,    // kontrola pristupu aktivovana

            EVENT_EMERGENCY_EXIT_ACTIVATED = 19,// nouzove uvolneni aktivovano

            /// <summary>
            /// 127 is the highest value that still fits below EVENT_READER2_FLAG.
            /// </summary>
            E_PowerUp = 127,                // power-up
        }
    }
}

using System;
using System.Collections.Generic;
using System.Threading;
using System.Collections;
using System.IO;
using TormeRa.Interfaces;
using TormeRa.Interfaces.MZ2;

#region Class TormeRa.Devices.BatchfikDevice
namespace TormeRa.Devices.MZ2
{
    #region Class TormeRa.Devices.BATCHFIK
    /// <summary>
    /// Device class for Batchfik MZ2 device.
    /// </summary>
    public class Batchfik : DeviceMZ2
    {
        #region Enums
        /// <summary>
        /// List of codes of MZ-2 commands specific dedicated for the device.
        /// </summary>
        public enum CommandCode
        {   Select              = 0x12,     // 18 (Used by WUCM2, WUC40, WUC40, Batchfik)
            /// <summary>
            /// These command codes are sent as the frame command byte and must match the device
            /// firmware.
            /// </summary>
            RTCSet              = 0x13,     // 19 (-, WUC40, -, Batchfik)
            AddressFieldSet     = 0x14,     // 20 (-, WUC40, -, Batchfik)  
            AddressFieldGet     = 0x15,     // 21 (-, WUC40, -, Batchfik)  
            InterfaceConfigSet  = 0x16,     // 22 (-, WUC40, -, Batchfik)
            InterfaceConfigGet  = 0x17,     // 23 (-, WUC40, -, Batchfik)
            UserSet             = 0x18,     // 24 (-, WUC40, -, Batchfik)
            UserGet             = 0x19,     // 25 (-, WUC40, -, Batchfik)
            DeviceSNSet         = 0x1A,     // 26 (-, WUC40, -, Batchfik)
            DeviceSNGet         = 0x1B,     // 27 (-, WUC40, -, Batchfik)
            TimesSet            = 0x1C,     // 28 (-, WUC40, -, Batchfik)
            TimesGet            = 0x1D,     // 29 (-, WUC40, -, Batchfik)
            ServiceModeSet      = 0x1E,     // 30 (-, WUC40, -, Batchfik)
            ServiceModeReset    = 0x1F,     // 31 (-, WUC40, -, Batchfik)
            ServiceModeIOSet    = 0x20,     // 32 (-, WUC40, -, Batchfik)
            ServiceModeIOGetAll = 0x21,     // 33 (-, WUC40, -, Batchfik)
            ServiceModePrinterTest = 0x22,  // 34 (-, WUC40, -, Batchfik)
            EventsReadParams    = 0x23,	    // 35 (-, WUC40, -, Batchfik)
            EventsRead          = 0x24,     // 36 (-, WUC40, -, Batchfik)
            EventsClear         = 0x25,     // 37 (-, WUC40, -, Batchfik)
            DropCounterSet      = 0x26,     // 38 (-, WUC40, -, Batchfik)
            DropCounterGet      = 0x27,     // 39 (-, WUC40, -, Batchfik)
        }
        /// <summary>
        /// Constants of available events types read from the device.
        /// </summary>
        public enum EventsTypes
        {
            /// <summary>
            /// These event codes are the type values carried in device event records.
            /// </summary>
            PowerUP                 = 0x00,   // Power up event
            CardReadKnown           = 0x01,   // Card read known event
            CardReadUnknown         = 0x02,   // Card read unknown event
            DoorFrontOpened         = 0x03,   // Front door opened event
            DoorFrontClosed         = 0x04,   // Front door closed event
            BarrelMoved             = 0x05,   // Barrel moved event
            BarrelClosed            = 0x06,   // Barrel closed event
            UserLoginAbort          = 0x07,   // User login aborted event
            UserLoginError          = 0x08,   // User login error event
            UserLoginTimeout        = 0x09,   // User login timeout event
            UserLoginOK             = 0x0A,   // User login OK event
            UserLogoutOK            = 0x0B,   // User logout OK event
            DropOK                  = 0x0C,   // Drop envelope OK event
            GuardTicket             = 0x0D,   // User doesn't have any envelope event
            DropFailed              = 0x0E,   // User drop envelope failed event
            DoorServiceOpened       = 0x0F,   // Service door opened event (inside - working mode)
            DoorServiceClosed       = 0x10,   // Service door closed event (inside - working mode)
            PrinterGuardError       = 0x11,   // Printer error for guard ticket
            PrinterUserError        = 0x12,   // Printer error for user ticket
            DropResignation         = 0x13,   // User response for print drop ticket decision
            UserLogoutCauseOfTimeout= 0x14,   // User logout because of too long idle - timeout

            EventsFormat            = 0xFE,   // Event description format event
            EventsUnknown           = 0xFF,   // Unknown event
        }
        /// <summary>
        /// Constants for operations types.
        /// </summary>
        public enum OperationsTypes
        {
            /// <summary>
            /// These operation types are used as the state value in progress reports.
            /// </summary>
            NOP             = 0x00, // No valid operation type
            CONN_CHECK      = 0x01, // Type for communication check operation
            CARD_READ       = 0x02, // Type for card read operation
            RTC_SET         = 0x03, // Type for RTC set operation
            DEVICE_SN_READ  = 0x04, // Type for device serial number read operation
            DEVICE_SN_WRITE = 0x05, // Type for device serial number write operation
            EVENT_READ      = 0x06, // Type for device event(s) read operation
        }
        #endregion
        #region Class variables
        /// <summary>
        /// This holds the configuration that the write operations send and the read operations
        /// fill.
        /// </summary>
        protected BatchfikConfigAll mBATCHFIKConfigAll;
        /// <summary>
        /// This is the serial number buffer. DeviceSNGet fills it and DeviceSNSet sends it.
        /// </summary>
        protected uint mUIntDeviceSN;
	    /// <summary>
	    /// This holds the UID of the last card found by DeviceWaitForCard. It is empty when no card
	    /// has been found.
	    /// </summary>
	    protected byte[] mByteTabUID;
        #endregion
        #region Constructor + overrides
        /// <summary>
        /// Constructor of device class for BATCHFIK MZ2 device.
        /// </summary>
        /// <param name="tCommunicationInterfaceConfig">Communication interface config</param>
        public Batchfik(CommunicationInterfaceConfig tCommunicationInterfaceConfig)
            : base(tCommunicationInterfaceConfig)
        {   mBATCHFIKConfigAll = new BatchfikConfigAll();
            // Starting with an empty array rather than null lets UIDBytes copy it without a null
            // check.
            mByteTabUID = new byte[0];
        }

        /// <summary>
        /// Device name.
        /// </summary>
        public override string Name
        {   get { return ("BATCHFIK" + " - " + mCommunicationInterface.Name); }
        }
        /// <summary>
        /// Device type.
        /// </summary>
        public override DevicesTypes DeviceType
        {   get { return (DevicesTypes.BATCHFIK); }
        }
        /// <summary>
        /// Device configuration.
        /// </summary>
        public override object DeviceConfig
        {   get { return (mBATCHFIKConfigAll); }
            // Values of any other type are silently ignored, and the previous configuration is
            // kept.
            set { if (value is BatchfikConfigAll) mBATCHFIKConfigAll = (BatchfikConfigAll)value; }
        }
        #region Properties Device SN and UID
        /// <summary>
        /// Batchfik device serial number.
        /// </summary>
        public uint DeviceSN
        {   get { return (mUIntDeviceSN); }
            set { mUIntDeviceSN = value; }
        }
        /// <summary>
        /// Batchfik card UID bytes.
        /// </summary>
        public byte[] UIDBytes
        {   get
            {   byte[] bytes = new byte[mByteTabUID.Length];
                // The getter returns a copy, so callers cannot change the stored UID.
                for (int i = 0; i < mByteTabUID.Length; i++) bytes[i] = mByteTabUID[i];
                return (bytes);
            }
        }
        #endregion
        #endregion

        #region Class MZ-2 command methods

        /// <summary>
        /// Select https://kb.example/index.php/Command_0x12
        /// </summary>
        /// <returns>null - when operation failed, otherwise select result</returns>
        public byte[] Select()
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.Select;
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0) && (fFrameReceive.DataLength > 0))
            {   return (fFrameReceive.Data);
            }
            return (null);
        }
       
        /// <summary>
        /// RTC Set https://kb.example/index.php/Command_0x13
        /// </summary>
        /// <param name="tDateTime">DateTime RTC should be written with</param>
        /// <returns>true - if operation succeed, otherwise false</returns>
        public bool RTCSet(DateTime tDateTime)
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.RTCSet;
            // Data        
            byte[] bytes = new byte[6];
            // The device clock holds only a two-digit year. 2023 is sent as 23. The remaining
            // fields are sent as-is, one byte each.
            bytes[0] = (byte)(tDateTime.Year % 100);
            bytes[1] = (byte)(tDateTime.Month);
            bytes[2] = (byte)(tDateTime.Day);
            bytes[3] = (byte)(tDateTime.Hour);
            bytes[4] = (byte)(tDateTime.Minute);
            bytes[5] = (byte)(tDateTime.Second);
            mZFrameSend.Data = bytes; 
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0))
            {   return (true);
            }
            return (false);
        }

        /// <summary>
        /// Service Mode Set https://kb.example/index.php/Command_0x1E
        /// </summary>
        /// <param name="tTimeSpan">Service mode period</param>
        /// <returns>true - if operation succeed, otherwise false</returns>
        public bool ServiceModeSet(TimeSpan tTimeSpan)
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.ServiceModeSet;
            // Data - service mode period
            UInt16 uInt16ServicePeriodSec = (UInt16)tTimeSpan.TotalSeconds;
            // A zero period sends the command with no data bytes. ServiceModeSet() with no
            // argument relies on this to send the bare command.
            if (uInt16ServicePeriodSec > 0)
            {   byte[] bytes = new byte[2];
                // The period is sent big-endian. For example, 300 s becomes 0x01 0x2C.
                bytes[0] = (byte)((uInt16ServicePeriodSec >> 8) & 0xFF);
                bytes[1] = (byte)((uInt16ServicePeriodSec >> 0) & 0xFF);
                mZFrameSend.Data = bytes;
            }
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0))
            {   return (true);
            }
            return (false);
        }
        /// <summary>
        /// Service Mode Set https://kb.example/index.php/Command_0x1E
        /// </summary>
        /// <returns>true - if operation succeed, otherwise false</returns>
        public bool ServiceModeSet()
        {   return (ServiceModeSet(TimeSpan.FromSeconds(0)));
        }
        /// <summary>
        /// Service Mode Reset https://kb.example/index.php/Command_0x1F
        /// </summary>
        /// <returns>true - if operation succeed, otherwise false</returns>
        public bool ServiceModeReset()
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.ServiceModeReset;
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0))
            {   return (true);
            }
            return (false);
        }

        /// <summary>
        /// Service Mode Port IO Set https://kb.example/index.php/Command_0x20
        /// </summary>
        /// <param name="tIntPortNum">Port number - 0 = Door lock strike, 1 = Door lock monitoring</param>
        /// <param name="tTimeSpan">Service mode switch on period</param>
        /// <returns>true - if operation succeed, otherwise false</returns>
        public bool PortIOSet(int tIntPortNum, TimeSpan tTimeSpan)
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.ServiceModeIOSet;
            // Data - port number + service mode switch on period
            UInt16 uInt16PortSwitchOnTime = (UInt16)tTimeSpan.TotalMilliseconds;
            byte[] bytes = new byte[3];
            // Only the low byte of the port number is sent.
            bytes[0] = (byte)tIntPortNum;
            bytes[1] = (byte)((uInt16PortSwitchOnTime >> 8) & 0xFF);
            bytes[2] = (byte)((uInt16PortSwitchOnTime >> 0) & 0xFF);
            mZFrameSend.Data = bytes;
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0))
            {   return (true);
            }
            return (false);

        }
        /// <summary>
        /// Service Mode Printer Test https://kb.example/index.php/Command_0x22
        /// </summary>
        /// <param name="tIntPrinterNum">Printer number - u8 value 0 = User, 1 = Guard</param>
        /// <returns>true - if operation succeed, otherwise false</returns>
        public bool PrinterTest(int tIntPrinterNum)
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.ServiceModePrinterTest;
            // Data
            byte[] bytes = new byte[1];
            bytes[0] = (byte)tIntPrinterNum;
            mZFrameSend.Data = bytes;
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0))
            {   return (true);
            }
            return (false);
        }

        /// <summary>
        /// Address Field Set https://kb.example/index.php/Command_0x14
        /// </summary>
        /// <param name="tAddressFields">Address Field - type of config data</param>
        /// <param name="tBATCHFIKConfigAddressField">Config StreamDB parser received form config read operation</param>
        /// <returns>true - if operation succeed, otherwise false</returns>
        public bool AddressFieldSet(BatchfikConfigAll.AddressFields tAddressFields, BatchfikConfigAddressField tBATCHFIKConfigAddressField)
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.AddressFieldSet;
            // Data
            MemoryStream mStreamData = new MemoryStream();
            mStreamData.WriteByte((byte)tAddressFields);
            mStreamData.Write(tBATCHFIKConfigAddressField.Bytes, 0, tBATCHFIKConfigAddressField.Length);
            mZFrameSend.Data = mStreamData.ToArray();

            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0))
            {   return (true);
            }
            return (false);
        }
        /// <summary>
        /// Address Field Get https://kb.example/index.php/Command_0x15
        /// </summary>
        /// <param name="tAddressFields">Address Field - type of config data</param>
        /// <returns>null - when operation failed, otherwise BatchfikConfigAddressField object</returns>
        public BatchfikConfigAddressField AddressFieldGet(BatchfikConfigAll.AddressFields tAddressFields)
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.AddressFieldGet;
            // Data
            mZFrameSend.Data = new byte[] { (byte)tAddressFields };
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0))
            {   return (new BatchfikConfigAddressField(fFrameReceive.Data));
            }
            return (null);
        }

        /// <summary>
        /// Interface Config Set https://kb.example/index.php/Command_0x16
        /// </summary>
        /// <param name="tBATCHFIKConfigInterface">Config StreamDB parser of device interface configuration received from Interface config read operation</param>
        /// <returns>true - if operation succeed, otherwise false</returns>
        public bool InterfaceConfigSet(BatchfikConfigInterface tBATCHFIKConfigInterface)
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.InterfaceConfigSet;
            // Data
            mZFrameSend.Data = tBATCHFIKConfigInterface.Bytes;
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0))
            {   return (true);
            }
            return (false);
        }
        /// <summary>
        /// Interface Config Get https://kb.example/index.php/Command_0x17
        /// </summary>
        /// <returns>null - when operation failed, otherwise BatchfikConfigInterface object</returns>
        public BatchfikConfigInterface InterfaceConfigGet()
        {   return (InterfaceConfigGet(false));
        }
        /// <summary>
        /// Interface Config Get https://kb.example/index.php/Command_0x17
        /// </summary>
        /// <param name="tBoolFromNVMEM">Data should be read from EEPROM - true, from RAM - false</param>
        /// <returns>null - when operation failed, otherwise BatchfikConfigInterface object</returns>
        public BatchfikConfigInterface InterfaceConfigGet(Boolean tBoolFromNVMEM)
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.InterfaceConfigGet;
            // Data
            mZFrameSend.Data = new byte[] { (byte)(tBoolFromNVMEM ? 0x01 : 0x00) };
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0) && (fFrameReceive.DataLength == 45))
            {   return (new BatchfikConfigInterface(fFrameReceive.Data));
            }
            return (null);
        }

        /// <summary>
        /// User Set https://kb.example/index.php/Command_0x18
        /// </summary>
        /// <param name="tIntIndex">Index of user in the device users array</param>
        /// <param name="tBATCHFIKConfigUser">Config StreamDB parser of user configuration received from user config read operation</param>
        /// <returns>true - if operation succeed, otherwise false</returns>
        public bool UserSet(int tIntIndex, BatchfikConfigUser tBATCHFIKConfigUser)
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.UserSet;
            // Data
            MemoryStream mStreamData = new MemoryStream();
            // The user index is sent as a big-endian 16-bit value. Index 300 becomes 0x01 0x2C,
            // and only the low 16 bits of the int are kept.
            mStreamData.WriteByte((byte)((tIntIndex >> 8) & 0xFF));
            mStreamData.WriteByte((byte)((tIntIndex >> 0) & 0xFF));
            mStreamData.Write(tBATCHFIKConfigUser.Bytes, 0, tBATCHFIKConfigUser.Length);
            mZFrameSend.Data = mStreamData.ToArray();

            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0))
            {   return (true);
            }
            return (false);
        }
        /// <summary>
        /// User Get https://kb.example/index.php/Command_0x19
        /// </summary>
        /// <param name="tIntIndex">Index of user in the device users array</param>
        /// <returns>null - when operation failed, otherwise BatchfikConfigUser object</returns>
        public BatchfikConfigUser UserGet(int tIntIndex)
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.UserGet;
            // Data
            mZFrameSend.Data = new byte[] { (byte)((tIntIndex >> 8) & 0xFF), (byte)((tIntIndex >> 0) & 0xFF) };
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0))
            {   return (new BatchfikConfigUser(fFrameReceive.Data));
            }
            return (null);
        }
        /// <summary>
        /// User Set (By default intended as User Clear) https://kb.example/index.php/Command_0x18
        /// </summary>
        /// <returns>true - if operation succeed, otherwise false</returns>
        public bool UsersClear()
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.UserSet;
            // Data
            MemoryStream mStreamData = new MemoryStream();
            // Index 0xFFFF with no user data is the clear-all form of the UserSet command. Real
            // user indexes must stay below it.
            mStreamData.WriteByte((byte)0xFF);
            mStreamData.WriteByte((byte)0xFF);
            mZFrameSend.Data = mStreamData.ToArray();

            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive, 10000);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0))
            {   return (true);
            }
            return (false);
        }

        /// <summary>
        /// Device SN Set https://kb.example/index.php/Command_0x1A
        /// (Intended for factory initialization of device number)
        /// </summary>
        /// <returns>true - if operation succeed, otherwise false</returns>
        public bool DeviceSNSet()
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.DeviceSNSet;
            // Data
            byte[] bytes = new byte[4];
            // The serial number is sent big-endian from the DeviceSN field, so set DeviceSN before
            // calling this.
            bytes[0] = (byte)((mUIntDeviceSN >> 24) & 0xFF);
            bytes[1] = (byte)((mUIntDeviceSN >> 16) & 0xFF);
            bytes[2] = (byte)((mUIntDeviceSN >> 8) & 0xFF);
            bytes[3] = (byte)((mUIntDeviceSN >> 0) & 0xFF);
            mZFrameSend.Data = bytes;
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0))
            {   return (true);
            }
            return (false);
        }
        /// <summary>
        /// Device SN Get https://kb.example/index.php/Command_0x1B
        /// </summary>
        /// <returns>true - if operation succeed, otherwise false</returns>
        public bool DeviceSNGet()
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.DeviceSNGet;
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0) && (fFrameReceive.DataLength >= 4))
            {   byte[] bytes = fFrameReceive.Data;
                // The first four bytes are assembled big-endian. For example, 00 01 E2 40 gives
                // 123456.
                mUIntDeviceSN = bytes[0]; mUIntDeviceSN <<= 8;
                mUIntDeviceSN |= bytes[1]; mUIntDeviceSN <<= 8;
                mUIntDeviceSN |= bytes[2]; mUIntDeviceSN <<= 8;
                mUIntDeviceSN |= bytes[3];
                return (true);
            }
            return (false);
        }
        /// <summary>
        /// Drop Counter Set https://kb.example/index.php/Command_0x26
        /// (Intended for initialization of device envelope counter)
        /// </summary>
        /// <param name="tUIntDropCounter">New drop counter value</param>
        /// <returns>true - if operation succeed, otherwise false</returns>
        public bool DropCounterSet(UInt32 tUIntDropCounter)
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.DropCounterSet;
            // Data
            byte[] bytes = new byte[4];
            bytes[0] = (byte)((tUIntDropCounter >> 24) & 0xFF);
            bytes[1] = (byte)((tUIntDropCounter >> 16) & 0xFF);
            bytes[2] = (byte)((tUIntDropCounter >> 8) & 0xFF);
            bytes[3] = (byte)((tUIntDropCounter >> 0) & 0xFF);
            mZFrameSend.Data = bytes;
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0))
            {   return (true);
            }
            return (false);
        }
        /// <summary>
        /// Drop Counter Get https://kb.example/index.php/Command_0x27
        /// </summary>
        /// <param name="tUIntDropCounter">out variable for drop counter value</param>
        /// <returns>true - if operation succeed, otherwise false</returns>
        public bool DropCounterGet(out UInt32 tUIntDropCounter)
        {   tUIntDropCounter = UInt32.MaxValue;
            Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.DropCounterGet;
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0) && (fFrameReceive.DataLength >= 4))
            {   byte[] bytes = fFrameReceive.Data;
                // Same big-endian assembly as the serial number. For example, 00 00 01 00 gives
                // 256.
                tUIntDropCounter = bytes[0]; tUIntDropCounter <<= 8;
                tUIntDropCounter |= bytes[1]; tUIntDropCounter <<= 8;
                tUIntDropCounter |= bytes[2]; tUIntDropCounter <<= 8;
                tUIntDropCounter |= bytes[3];
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// Times Config Set https://kb.example/index.php/Command_0x1C
        /// </summary>
        /// <param name="tBATCHFIKConfigTimes">Config StreamDB parser of device times configuration received from device times config read operation</param>
        /// <returns>true - if operation succeed, otherwise false</returns>
        public bool TimesConfigSet(BatchfikConfigTimes tBATCHFIKConfigTimes)
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.TimesSet;
            // Data
            mZFrameSend.Data = tBATCHFIKConfigTimes.Bytes;
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0))
            {   return (true);
            }
            return (false);
        }
        /// <summary>
        /// Times Config Get https://kb.example/index.php/Command_0x1D
        /// </summary>
        /// <returns>null - when operation failed, otherwise BatchfikConfigTimes object</returns>
        public BatchfikConfigTimes TimesConfigGet()
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.TimesGet;
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0) && (fFrameReceive.DataLength == 4))
            {   return (new BatchfikConfigTimes(fFrameReceive.Data));
            }
            return (null);
        }

        /// <summary>
        /// Events read params https://kb.example/index.php/Command_0x23
        /// </summary>
        /// <returns>null - when operation failed, otherwise read events params array</returns>
        public byte[] EventsReadParams()
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.EventsReadParams;
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0) && (fFrameReceive.DataLength > 0))
            {   return (fFrameReceive.Data);
            }
            return (null);
        }
        /// <summary>
        /// Read events - read single event https://kb.example/index.php/Command_0x24
        /// </summary>
        /// <param name="tUIntRecord">Event record number</param>
        /// <returns>null - when operation failed, otherwise read events data array (64 bytes result)</returns>
        public byte[] EventsRead(UInt32 tUIntRecord)
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.EventsRead;
            // Data
            byte[] bytes = new byte[4];
            bytes[0] = (byte)((tUIntRecord >> 24) & 0xFF);
            bytes[1] = (byte)((tUIntRecord >> 16) & 0xFF);
            bytes[2] = (byte)((tUIntRecord >> 8) & 0xFF);
            bytes[3] = (byte)((tUIntRecord >> 0) & 0xFF);
            mZFrameSend.Data = bytes;
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0) && (fFrameReceive.DataLength > 0))
            {   return (fFrameReceive.Data);
            }
            return (null);
        }
        /// <summary>
        /// Clear events https://kb.example/index.php/Command_0x25
        /// </summary>
        /// <param name="tByteTabPasswd">Events clear password - for Batchfik command version 01.03.02.00 should by empty array</param>
        /// <returns>true - if operation succeed, otherwise false</returns>
        public bool EventsClear(byte[] tByteTabPasswd)
        {   Frame fFrameReceive;
            // Prepare send frame
            FrameMZ2 mZFrameSend = new FrameMZ2();
            mZFrameSend.Command = (byte)CommandCode.EventsClear;
            // Data
            Byte[] bytes = tByteTabPasswd;
            mZFrameSend.Data = bytes;
            // Send prepared frame and get response frame
            FrameSend(mZFrameSend, out fFrameReceive, 4000);
            // Check result                                            
            if ((fFrameReceive != null) && (((FrameMZ2)fFrameReceive).Status == 0))
            {   return (true);
            }
            return (false);
        }
        #endregion
        #region Class MZ-2 utilities command methods for polling for a card
        /// <summary>
        /// Check connection with the device and poll the device for a card
        /// </summary>
        /// <param name="tIntTryCount">Count of select tries. Use value 0 or less for tries till the card presence or operation cancel</param>
        public void DeviceWaitForCard(int tIntTryCount)
        {   int intState = 0;
            int intOperationProgressCounter = 0;
            int intOperationProgressSteps = 2;  // State 0: check communication
                                                // State 1: select
            mBoolOperationSucceed = false;
	        // The previous UID is dropped before polling, so UIDBytes is empty unless this run
	        // found a card.
	        mByteTabUID = new byte[0];
            bool boolConnectedBaseBeforeStart = false;
            // Each limited select try adds one progress step. With 3 tries there are 2 + 3 = 5
            // steps. With an unlimited count the steps stay at 2 and the percentage holds at 50
            // while polling.
            if (tIntTryCount > 0) intOperationProgressSteps += tIntTryCount;
            try
            {   boolConnectedBaseBeforeStart = IsConnected;
                // An existing connection is reused and left open afterwards. Only a connection
                // opened here is closed in finally.
                if (boolConnectedBaseBeforeStart || Connect())
                {   intState = 1;
                    OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                    string strResult = FirmwareVersionGet();
                    if (strResult == null) throw new Exception("Unable check connection with a device.");
                    // The firmware string must start with BATCHFIK, in any letter case, or the run
                    // stops before any device-specific command is sent.
                    if (!strResult.ToUpper().StartsWith("BATCHFIK")) throw new Exception("Selected incorrect device type.");
                    intOperationProgressCounter++;

                    intState = (int)OperationsTypes.CARD_READ;
                    do
                    {   OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        byte[] tempByteTabUID = Select();
                        if ((tempByteTabUID != null) && (tempByteTabUID.Length > 0))
                        {   mByteTabUID = tempByteTabUID;
                            mBoolOperationSucceed = true;
                            // Once a card answers, the counter jumps to the last step. The
                            // increment below then brings it up to the step count, which ends the
                            // loop on this pass.
                            intOperationProgressCounter = intOperationProgressSteps - 1;    // for operation success
                            // Forcing a positive try count makes the increment below run, so the
                            // loop ends even when it was started with an unlimited count.
                            tIntTryCount = 1;   // Just to terminate operation
                        }
                        // With a try count of 0 or less the counter never moves, so polling goes
                        // on until a card answers or the thread is cancelled or aborted.
                        if (tIntTryCount > 0) intOperationProgressCounter++;
                    }
                    while (intOperationProgressCounter < intOperationProgressSteps);
                }
                else
                {   throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception exceptionException)
            {   if ((exceptionException is OperationCanceledException) || (exceptionException is ThreadAbortException))
                {   OnProgressStatusChanged(intState, OperationsStatus.ABORTED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                else
                {   OnProgressStatusChanged(intState, OperationsStatus.FAILED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                // Failures are reported through progress events and then rethrown. The Async
                // wrappers swallow them.
                throw;
            }
            finally
            {   OnProgressStatusChanged(0, (mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);
                if (!boolConnectedBaseBeforeStart) Disconnect();
            }
        }
        /// <summary>
        /// This is the thread entry point. It polls with no try limit and discards exceptions,
        /// because errors are already reported through progress events.
        /// </summary>
        protected void DeviceWaitForCardAsync()
        {   try
            {   DeviceWaitForCard(-1);
            }
            catch { }
        }
        /// <summary>
        /// A new operation starts only when no worker thread is alive. Otherwise the call silently
        /// does nothing.
        /// </summary>
        public void DeviceWaitForCardAsyncStart()
        {   if ((mThread == null) || !mThread.IsAlive)
            {   ThreadStart threadStart = new ThreadStart(DeviceWaitForCardAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
            return;
        }
        #endregion Class MZ-2 utilities command methods for polling for a card

        #region Utilities method for RTC set
        /// <summary>
        /// RTC Set utilities method
        /// </summary>
        protected void DeviceRTCSet()
        {   int intState = 0;
            int intOperationProgressCounter = 0;
            int intOperationProgressSteps = 2;  // State 0: Check if the device firmware version starts from "BATCHFIK"
                                                // State 1: RTC set
            mBoolOperationSucceed = false;
            bool boolConnectedBaseBeforeStart = false;
            try
            {   boolConnectedBaseBeforeStart = IsConnected;
                if (boolConnectedBaseBeforeStart || Connect())
                {   intState = 1;
                    OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                    string strResult = FirmwareVersionGet();
                    if (strResult == null) throw new Exception("Unable check connection with a device.");
                    if (!strResult.ToUpper().StartsWith("BATCHFIK")) throw new Exception("Selected incorrect device type.");
                    intOperationProgressCounter++;

                    intState = (int)OperationsTypes.RTC_SET;
                    OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                    // The device clock is set from the local clock of this computer.
                    if (RTCSet(DateTime.Now))
                    { mBoolOperationSucceed = true; }
                    intOperationProgressCounter++;
                }
                else
                {   throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception exceptionException)
            {   if ((exceptionException is OperationCanceledException) || (exceptionException is ThreadAbortException))
                {   OnProgressStatusChanged(intState, OperationsStatus.ABORTED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                else
                {   OnProgressStatusChanged(intState, OperationsStatus.FAILED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                throw;
            }
            finally
            {   OnProgressStatusChanged(0, (mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);
                if (!boolConnectedBaseBeforeStart) Disconnect();
            }
        }
        /// <summary>
        /// RTC Set async utilities method
        /// </summary>
        protected void DeviceRTCSetAsync()
        {   try
            {   DeviceRTCSet();
            }
            catch { }
        }
        /// <summary>
        /// RTC Set start async utilities method
        /// </summary>
        public void DeviceRTCSetAsyncStart()
        {   if ((mThread == null) || !mThread.IsAlive)
            {   ThreadStart threadStart = new ThreadStart(DeviceRTCSetAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
            return;
        }
        #endregion
        #region Utilities method for events reading
        /// <summary>
        /// Read events utilities method
        /// </summary>
        /// <param name="tUIntFrom">Start event index</param>
        /// <param name="tUIntTo">End event index</param>
        public void DeviceEventsRead(UInt32 tUIntFrom, UInt32 tUIntTo)
        {   int intState = 0;
            int intOperationProgressCounter = 0;
            // Callers pass 1-based event numbers and the device counts from 0, so the start index
            // is shifted down here. With tUIntFrom = 1 and tUIntTo = 10, records 0 to 9 are read.
            // With tUIntFrom = 0 the unsigned value wraps to UInt32.MaxValue and the read loop
            // does not run.
            tUIntFrom--;	// Event indexing is from 1. Device indexing is from 0.
            // After the shift the step count is the number of records plus one for the firmware
            // check. From 1 to 10 gives (10 - 0) + 1 = 11 steps. This is computed before the shift
            // in the loop, so it stays fixed while tUIntFrom moves.
            int intOperationProgressSteps = (int)(tUIntTo - tUIntFrom) + 1; // State 0: Check if the device firmware version starts from "BATCHFIK"
            // State 1...(1 + intOperationProgressSteps): Operation progress steps
            mBoolOperationSucceed = false;
            bool boolConnectedBaseBeforeStart = false;
            try
            {   boolConnectedBaseBeforeStart = IsConnected;
                if (boolConnectedBaseBeforeStart || Connect())
                {   intState = 1;
                    OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                    string strResult = FirmwareVersionGet();
                    if (strResult == null) throw new Exception("Unable check connection with a device.");
                    if (!strResult.ToUpper().StartsWith("BATCHFIK")) throw new Exception("Selected incorrect device type.");
                    intOperationProgressCounter++;

                    // Events are read one 64-byte record per command, one request per record.
                    intState = (int)OperationsTypes.EVENT_READ;     // Single 64 bytes event because of GUI limitation for shared MZ-2 event display component
                    // The end index is exclusive in device numbering. After the shift, tUIntTo as
                    // given equals the last 1-based event, so every requested event is read
                    // exactly once.
                    for (; tUIntFrom < tUIntTo; tUIntFrom++)
                    {   OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        byte[] fBytesEventData = EventsRead(tUIntFrom);
                        // Any record that is not exactly 64 bytes aborts the whole read. Events
                        // already reported through the progress handler stay reported.
                        if ((fBytesEventData == null) || (fBytesEventData.Length != 64))
                        {   throw new Exception("Error occurred durring event read.");
                        }
                        // Each event's bytes go to the listener as a SUCCEED progress event. This
                        // is the only place event data leaves this method, so a handler must
                        // collect the events as they arrive.
                        OnProgressStatusChanged(intState, OperationsStatus.SUCCEED, (intOperationProgressCounter * 100) / intOperationProgressSteps, fBytesEventData);
                        intOperationProgressCounter++;
                    }
                    mBoolOperationSucceed = true;
                }
                else
                {   throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception exceptionException)
            {   if ((exceptionException is OperationCanceledException) || (exceptionException is ThreadAbortException))
                {   OnProgressStatusChanged(intState, OperationsStatus.ABORTED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                else
                {   OnProgressStatusChanged(intState, OperationsStatus.FAILED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                throw;
            }
            finally
            {   OnProgressStatusChanged(0, (mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100); // Events are displayed in progress event handler during event read operation
                if (!boolConnectedBaseBeforeStart) Disconnect();
            }
        }
        /// <summary>
        /// Read events async utilities method
        /// </summary>
        /// <param name="tObjectUIntTabLimits">Read events limits object {events start index, events end index}</param>
        protected void DeviceEventsReadAsync(object tObjectUIntTabLimits)
        {   try
            {   UInt32[] uInt32TabLimits = tObjectUIntTabLimits as UInt32[];
                // The argument must be a two-element UInt32 array holding the first and last
                // 1-based event. Anything else throws inside the swallowed try.
                DeviceEventsRead(uInt32TabLimits[0], uInt32TabLimits[1]);
            }
            catch { }
        }
        /// <summary>
        /// Read events start async utilities method
        /// </summary>
        public void DeviceEventsReadAsyncStart(UInt32 UIntFrom, UInt32 UIntTo)
        {   OperationStop();
            ChangeOpertionState(OperationsStates.PENDING);
            if ((mThread == null) || !mThread.IsAlive)
            {   UInt32[] uInt32TabLimits = new UInt32[2] { UIntFrom, UIntTo };
                ParameterizedThreadStart parameterizedThreadStart = new ParameterizedThreadStart(DeviceEventsReadAsync);
                mThread = new Thread(parameterizedThreadStart);
                mThread.Start(uInt32TabLimits);
            }
        }
        #endregion Utilities method for events reading

        #region Utilities method for config general write
        /// <summary>
        /// Config write utilities method
        /// </summary>
        public void DeviceConfigGeneralWrite()
        {   int intState = 0;
            int intOperationProgressCounter = 0;
            int intOperationProgressSteps = 6;  // State 0: Check if the device firmware version starts from "BATCHFIK"
                                                // State 1: Write Id_DMDBT (Interface configuration)
                                                // State 2: Write Id_DMDBT_POS (Main position configuration)
                                                // State 3: Write Id_DMDBT_POSEXT (Extended position configuration)
                                                // State 4: Write Id_DMDBT_NEG (Negative position configuration)
                                                // State 5: Write Device_Config (Device times configuration)
            mBoolOperationSucceed = false;
            bool boolConnectedBaseBeforeStart = false;
            try
            {   boolConnectedBaseBeforeStart = IsConnected;
                {   if (boolConnectedBaseBeforeStart || Connect())
                    {   intState = 1;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        string strResult = FirmwareVersionGet();
                        if (strResult == null) throw new Exception("Unable check connection with a device.");
                        if (!strResult.ToUpper().StartsWith("BATCHFIK")) throw new Exception("Selected incorrect device type.");
                        intOperationProgressCounter++;



                        // intState is reset to 0 after the check, so progress reports do not
                        // identify the individual write steps.
                        intState = 0;
                        // Every value of the address-field enum is written in declaration order.
                        // Adding an enum member adds a write but does not change the step count of
                        // 6.
                        foreach (BatchfikConfigAll.AddressFields addreFieldsActual in Enum.GetValues(typeof(BatchfikConfigAll.AddressFields)))
                        {   OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                            BatchfikConfigAddressField BATCHFIKConfigAddressField = mBATCHFIKConfigAll.AddressFieldGet(addreFieldsActual);
                            if (!AddressFieldSet(addreFieldsActual, BATCHFIKConfigAddressField)) 
                            {   throw new Exception("Unable to update address field.");
                            }
                            intOperationProgressCounter++;
                        }

                        intState = 0;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        if (!TimesConfigSet(mBATCHFIKConfigAll.Times))
                        {   throw new Exception("Unable to update device times.");
                        }
                        intOperationProgressCounter++;

                        mBoolOperationSucceed = true;
                    }
                    else
                    {   throw new Exception("Unable to open connection with a device.");
                    }
                }
            }
            catch (Exception exceptionException)
            {   if ((exceptionException is OperationCanceledException) || (exceptionException is ThreadAbortException))
                {   OnProgressStatusChanged(intState, OperationsStatus.ABORTED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                else
                {   OnProgressStatusChanged(intState, OperationsStatus.FAILED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                throw;
            }
            finally
            {   OnProgressStatusChanged(0, (mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);
                if (!boolConnectedBaseBeforeStart) Disconnect();
            }
        }
        /// <summary>
        /// Config write async utilities method
        /// </summary>
        protected void DeviceConfigGeneralWriteAsync()
        {   try
            {   DeviceConfigGeneralWrite();
            }
            catch { }
        }
        /// <summary>
        /// Config write async start utilities method
        /// </summary>
        public void DeviceConfigGeneralWriteAsyncStart()
        {   if ((mThread == null) || !mThread.IsAlive)
            {   ThreadStart threadStart = new ThreadStart(DeviceConfigGeneralWriteAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
            return;
        }
        #endregion
        #region Utilities method for config general read
        /// <summary>
        /// Config read utilities method
        /// </summary>
        public void DeviceConfigGeneralRead()
        {   int intState = 0;
            int intOperationProgressCounter = 0;
            int intOperationProgressSteps = 6;  // State 0: Check if the device firmware version starts from "BATCHFIK"
                                                // State 1: Read Id_DMDBT (Interface configuration)
                                                // State 2: Read Id_DMDBT_POS (Main position configuration)
                                                // State 3: Read Id_DMDBT_POSEXT (Extended position configuration)
                                                // State 4: Read Id_DMDBT_NEG (Negative position configuration)
                                                // State 5: Read Device_Config (Device times configuration)
            mBoolOperationSucceed = false;
            bool boolConnectedBaseBeforeStart = false;
            try
            {   boolConnectedBaseBeforeStart = IsConnected;
                {   if (boolConnectedBaseBeforeStart || Connect())
                    {   intState = 1;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        string strResult = FirmwareVersionGet();
                        if (strResult == null) throw new Exception("Unable check connection with a device.");
                        if (!strResult.ToUpper().StartsWith("BATCHFIK")) throw new Exception("Selected incorrect device type.");
                        intOperationProgressCounter++;

                        intState = 0;
                        // Each address field is read into the local configuration. The first one
                        // that fails to read stops the read and leaves the later fields as they
                        // were.
                        foreach (BatchfikConfigAll.AddressFields addreFieldsActual in Enum.GetValues(typeof(BatchfikConfigAll.AddressFields)))
                        {   OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                            BatchfikConfigAddressField BATCHFIKConfigAddressField = AddressFieldGet(addreFieldsActual);
                            if (BATCHFIKConfigAddressField != null)
                            {   mBATCHFIKConfigAll.AddressFieldSet(addreFieldsActual, BATCHFIKConfigAddressField);
                            }
                            else
                            {   throw new Exception("Unable to read address field.");
                            }
                            intOperationProgressCounter++;
                        }

                        intState = 0;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        BatchfikConfigTimes BATCHFIKConfigTimes = TimesConfigGet();
                        if (BATCHFIKConfigTimes != null)
                        {   mBATCHFIKConfigAll.Times = BATCHFIKConfigTimes;
                        }
                        else
                        {   throw new Exception("Unable to read device times.");
                        }
                        intOperationProgressCounter++;

                        mBoolOperationSucceed = true;
                    }
                    else
                    {   throw new Exception("Unable to open connection with a device.");
                    }
                }
            }
            catch (Exception exceptionException)
            {   if ((exceptionException is OperationCanceledException) || (exceptionException is ThreadAbortException))
                {   OnProgressStatusChanged(intState, OperationsStatus.ABORTED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                else
                {   OnProgressStatusChanged(intState, OperationsStatus.FAILED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                throw;
            }
            finally
            {   OnProgressStatusChanged(0, (mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);
                if (!boolConnectedBaseBeforeStart) Disconnect();
            }
        }
        /// <summary>
        /// Config read async utilities method
        /// </summary>
        protected void DeviceConfigGeneralReadAsync()
        {   try
            {   DeviceConfigGeneralRead();
            }
            catch { }
        }
        /// <summary>
        /// Config read async start utilities method
        /// </summary>
        public void DeviceConfigGeneralReadAsyncStart()
        {   if ((mThread == null) || !mThread.IsAlive)
            {   ThreadStart threadStart = new ThreadStart(DeviceConfigGeneralReadAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
            return;
        }
        #endregion
        #region Utilities method for config interface write
        /// <summary>
        /// Config interface write utilities method
        /// </summary>
        public void DeviceConfigInterfaceWrite()
        {   int intState = 0;
            int intOperationProgressCounter = 0;
            int intOperationProgressSteps = 2;  // State 0: Check if the device firmware version starts from "BATCHFIK"
                                                // State 1: Write Config interface (device interface configuration)
            mBoolOperationSucceed = false;
            bool boolConnectedBaseBeforeStart = false;
            try
            {   boolConnectedBaseBeforeStart = IsConnected;
                {   if (boolConnectedBaseBeforeStart || Connect())
                    {   intState = 1;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        string strResult = FirmwareVersionGet();
                        if (strResult == null) throw new Exception("Unable check connection with a device.");
                        if (!strResult.ToUpper().StartsWith("BATCHFIK")) throw new Exception("Selected incorrect device type.");
                        intOperationProgressCounter++;

                        intState = 0;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        if (!InterfaceConfigSet(mBATCHFIKConfigAll.Interface)) 
                        {   throw new Exception("Unable to update device interface.");
                        }
                        intOperationProgressCounter++;

                        mBoolOperationSucceed = true;
                    }
                    else
                    {   throw new Exception("Unable to open connection with a device.");
                    }
                }
            }
            catch (Exception exceptionException)
            {   if ((exceptionException is OperationCanceledException) || (exceptionException is ThreadAbortException))
                {   OnProgressStatusChanged(intState, OperationsStatus.ABORTED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                else
                {   OnProgressStatusChanged(intState, OperationsStatus.FAILED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                throw;
            }
            finally
            {   OnProgressStatusChanged(0, (mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);
                if (!boolConnectedBaseBeforeStart) Disconnect();
            }
        }
        /// <summary>
        /// Config interface write async utilities method
        /// </summary>
        protected void DeviceConfigInterfaceWriteAsync()
        {   try
            {   DeviceConfigInterfaceWrite();
            }
            catch { }
        }
        /// <summary>
        /// Config interface write async start utilities method
        /// </summary>
        public void DeviceConfigInterfaceWriteAsyncStart()
        {   if ((mThread == null) || !mThread.IsAlive)
            {   ThreadStart threadStart = new ThreadStart(DeviceConfigInterfaceWriteAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
            return;
        }
        #endregion
        #region Utilities method for config interface read
        /// <summary>
        /// Config interface read utilities method
        /// </summary>
        public void DeviceConfigInterfaceRead()
        {   int intState = 0;
            int intOperationProgressCounter = 0;
            int intOperationProgressSteps = 2;  // State 0: Check if the device firmware version starts from "BATCHFIK"
                                                // State 1: Read Config interface (device interface configuration)
            mBoolOperationSucceed = false;
            bool boolConnectedBaseBeforeStart = false;
            try
            {   boolConnectedBaseBeforeStart = IsConnected;
                {   if (boolConnectedBaseBeforeStart || Connect())
                    {   intState = 1;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        string strResult = FirmwareVersionGet();
                        if (strResult == null) throw new Exception("Unable check connection with a device.");
                        if (!strResult.ToUpper().StartsWith("BATCHFIK")) throw new Exception("Selected incorrect device type.");
                        intOperationProgressCounter++;

                        intState = 0;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        // The interface is read from EEPROM, so this shows the stored
                        // configuration rather than the RAM copy.
                        BatchfikConfigInterface BATCHFIKConfigInterface = InterfaceConfigGet(true);
                        if (BATCHFIKConfigInterface != null)
                        {   mBATCHFIKConfigAll.Interface = BATCHFIKConfigInterface;
                        }
                        else
                        {   throw new Exception("Unable to read device interface.");
                        }
                        intOperationProgressCounter++;

                        mBoolOperationSucceed = true;
                    }
                    else
                    {   throw new Exception("Unable to open connection with a device.");
                    }
                }
            }
            catch (Exception exceptionException)
            {   if ((exceptionException is OperationCanceledException) || (exceptionException is ThreadAbortException))
                {   OnProgressStatusChanged(intState, OperationsStatus.ABORTED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                else
                {   OnProgressStatusChanged(intState, OperationsStatus.FAILED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                throw;
            }
            finally
            {   OnProgressStatusChanged(0, (mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);
                if (!boolConnectedBaseBeforeStart) Disconnect();
            }
        }
        /// <summary>
        /// Config interface read async utilities method
        /// </summary>
        protected void DeviceConfigInterfaceReadAsync()
        {   try
            {   DeviceConfigInterfaceRead();
            }
            catch { }
        }
        /// <summary>
        /// Config interface read async start utilities method
        /// </summary>
        public void DeviceConfigInterfaceReadAsyncStart()
        {   if ((mThread == null) || !mThread.IsAlive)
            {   ThreadStart threadStart = new ThreadStart(DeviceConfigInterfaceReadAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
            return;
        }
        #endregion
        #region Utilities method for config users write
        /// <summary>
        /// Config users write utilities method
        /// </summary>
        public void DeviceConfigUsersWrite()
        {   int intState = 0;
            int intOperationProgressCounter = 0;
            int intOperationProgressSteps = 2;  // State 0: Check if the device firmware version starts from "BATCHFIK"
                                                // State 1: Clear device users, then write each user
            mBoolOperationSucceed = false;
            // The list is captured before connecting. Its count sets both the step total and the
            // indexes that UserSet writes.
            System.Collections.ArrayList arrayListUsers = mBATCHFIKConfigAll.Users;
            intOperationProgressSteps += arrayListUsers.Count;
            bool boolConnectedBaseBeforeStart = false;
            try
            {   boolConnectedBaseBeforeStart = IsConnected;
                {   if (boolConnectedBaseBeforeStart || Connect())
                    {   intState = 1;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        string strResult = FirmwareVersionGet();
                        if (strResult == null) throw new Exception("Unable check connection with a device.");
                        if (!strResult.ToUpper().StartsWith("BATCHFIK")) throw new Exception("Selected incorrect device type.");
                        intOperationProgressCounter++;

                        intState = 0;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        // Users are cleared on the device before being rewritten. If a later write
                        // fails, the device keeps only the users written up to that point.
                        if (!UsersClear()) 
                        {   throw new Exception("Unable to clear device users.");
                        }
                        intOperationProgressCounter++;

                        intState = 0;
                        for (int i = 0; i < arrayListUsers.Count; i++)
                        {   OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                            // The list position is used as the device slot index, so users always
                            // land in slots 0 to Count-1.
                            if (!UserSet(i, (BatchfikConfigUser)arrayListUsers[i]))
                            {   throw new Exception("Unable to update device user.");
                            }
                            intOperationProgressCounter++;
                        }
                        mBoolOperationSucceed = true;
                    }
                    else
                    {   throw new Exception("Unable to open connection with a device.");
                    }
                }
            }
            catch (Exception exceptionException)
            {   if ((exceptionException is OperationCanceledException) || (exceptionException is ThreadAbortException))
                {   OnProgressStatusChanged(intState, OperationsStatus.ABORTED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                else
                {   OnProgressStatusChanged(intState, OperationsStatus.FAILED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                throw;
            }
            finally
            {   OnProgressStatusChanged(0, (mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);
                if (!boolConnectedBaseBeforeStart) Disconnect();
            }
        }
        /// <summary>
        /// Config users write async utilities method
        /// </summary>
        protected void DeviceConfigUsersWriteAsync()
        {   try
            {   DeviceConfigUsersWrite();
            }
            catch { }
        }
        /// <summary>
        /// Config users write async start utilities method
        /// </summary>
        public void DeviceConfigUsersWriteAsyncStart()
        {   if ((mThread == null) || !mThread.IsAlive)
            {   ThreadStart threadStart = new ThreadStart(DeviceConfigUsersWriteAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
            return;
        }
        #endregion
        #region Utilities method for config users read
        /// <summary>
        /// Config users read utilities method
        /// </summary>
        public void DeviceConfigUsersRead()
        {   int intState = 0;
            int intOperationProgressCounter = 0;
            // Progress is measured as 1 firmware check plus 1000 fixed user slots. Every slot is
            // read, whether or not it is in use.
            int intOperationProgressSteps = 1001;   // State 0: Check if the device firmware version starts from "BATCHFIK"
                                                    // State 1..1000: Read Id_DMDBT_USERS (Device users configuration)
            mBoolOperationSucceed = false;
            bool boolConnectedBaseBeforeStart = false;
            try
            {   boolConnectedBaseBeforeStart = IsConnected;
                {   if (boolConnectedBaseBeforeStart || Connect())
                    {   intState = 1;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        string strResult = FirmwareVersionGet();
                        if (strResult == null) throw new Exception("Unable check connection with a device.");
                        if (!strResult.ToUpper().StartsWith("BATCHFIK")) throw new Exception("Selected incorrect device type.");
                        intOperationProgressCounter++;

                        intState = 0;
                        // The local user list is emptied first, so a failed read leaves only the
                        // users read so far.
                        mBATCHFIKConfigAll.UsersClear();
                        // A single missing user slot stops the whole read. The slot count is fixed
                        // at 1000 and is not queried from the device.
                        for (int i = 0; i < 1000; i++)
                        {   OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                            BatchfikConfigUser BATCHFIKConfigUser = UserGet(i);

                            if (BATCHFIKConfigUser != null)
                            {   mBATCHFIKConfigAll.UserSet(BATCHFIKConfigUser);
                            }
                            else
                            {   throw new Exception("Unable to read user.");
                            }
                            intOperationProgressCounter++;
                        }
                        mBoolOperationSucceed = true;
                    }
                    else
                    {   throw new Exception("Unable to open connection with a device.");
                    }
                }
            }
            catch (Exception exceptionException)
            {   if ((exceptionException is OperationCanceledException) || (exceptionException is ThreadAbortException))
                {   OnProgressStatusChanged(intState, OperationsStatus.ABORTED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                else
                {   OnProgressStatusChanged(intState, OperationsStatus.FAILED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                throw;
            }
            finally
            {   OnProgressStatusChanged(0, (mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);
                if (!boolConnectedBaseBeforeStart) Disconnect();
            }
        }
        /// <summary>
        /// Config users read async utilities method
        /// </summary>
        protected void DeviceConfigUsersReadAsync()
        {   try
            {   DeviceConfigUsersRead();
            }
            catch { }
        }
        /// <summary>
        /// Config users read async start utilities method
        /// </summary>
        public void DeviceConfigUsersReadAsyncStart()
        {   if ((mThread == null) || !mThread.IsAlive)
            {   ThreadStart threadStart = new ThreadStart(DeviceConfigUsersReadAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
            return;
        }
        #endregion
        #region Method Class read/write configs commands
        #region Overrides for ConfigAllWrite and ConfigAllRead methods
        /// <summary>
        /// Config write utilities method
        /// </summary>
        public override void ConfigAllWrite()
        {   int intState = 0;
            int intOperationProgressCounter = 0;
            int intOperationProgressSteps = 8;  // State 0: Check if the device firmware version starts from "BATCHFIK"
                                                // State 1: Write address fields
                                                // State 2: Write device times configuration
                                                // State 3: Write Config interface (device interface configuration)
                                                // State 4...: Clear and write users
            mBoolOperationSucceed = false;
            // The user count is added to the 8 fixed steps to size the progress bar.
            System.Collections.ArrayList arrayListUsers = mBATCHFIKConfigAll.Users;
            intOperationProgressSteps += arrayListUsers.Count;
            bool boolConnectedBaseBeforeStart = false;
            try
            {   try
                {   boolConnectedBaseBeforeStart = IsConnected;
                    if (boolConnectedBaseBeforeStart || Connect())
                    {   intState = 1;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        string strResult = FirmwareVersionGet();
                        if (strResult == null) throw new Exception("Unable check connection with a device.");
                        if (!strResult.ToUpper().StartsWith("BATCHFIK")) throw new Exception("Selected incorrect device type.");
                        intOperationProgressCounter++;

                        intState = 0;
                        // Address fields are written in enum-declaration order, then times, then
                        // the interface, then users. A failure at any step stops the later ones.
                        foreach (BatchfikConfigAll.AddressFields addreFieldsActual in Enum.GetValues(typeof(BatchfikConfigAll.AddressFields)))
                        {   OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                            BatchfikConfigAddressField BATCHFIKConfigAddressField = mBATCHFIKConfigAll.AddressFieldGet(addreFieldsActual);
                            if (!AddressFieldSet(addreFieldsActual, BATCHFIKConfigAddressField))
                            {   throw new Exception("Unable to update address field.");
                            }
                            intOperationProgressCounter++;
                        }

                        intState = 0;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        if (!TimesConfigSet(mBATCHFIKConfigAll.Times))
                        {   throw new Exception("Unable to update device times.");
                        }
                        intOperationProgressCounter++;

                        intState = 0;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        if (!InterfaceConfigSet(mBATCHFIKConfigAll.Interface))
                        {   throw new Exception("Unable to update device interface.");
                        }
                        intOperationProgressCounter++;

                        intState = 0;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        if (!UsersClear())
                        {   throw new Exception("Unable to clear device users.");
                        }
                        intOperationProgressCounter++;

                        intState = 0;
                        for (int i = 0; i < arrayListUsers.Count; i++)
                        {   OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                            if (!UserSet(i, (BatchfikConfigUser)arrayListUsers[i]))
                            {   throw new Exception("Unable to update device user.");
                            }
                            intOperationProgressCounter++;
                        }
                        mBoolOperationSucceed = true;
                    }
                    else
                    {   throw new Exception("Unable to open connection with a device.");
                    }
                }
                catch (Exception exceptionException)
                {   if ((exceptionException is OperationCanceledException) || (exceptionException is ThreadAbortException))
                    {   OnProgressStatusChanged(intState, OperationsStatus.ABORTED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                    }
                    else
                    {   OnProgressStatusChanged(intState, OperationsStatus.FAILED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        // Cancellation and abort are reported as ABORTED but not rethrown here, so
                        // the caller returns normally. Other errors are rethrown.
                        throw;
                    }
                }
            }
            finally
            {   Thread.BeginCriticalRegion();
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);
                if (!boolConnectedBaseBeforeStart) Disconnect();
                Thread.EndCriticalRegion();
            }
        }

        /// <summary>
        /// Config read utilities method
        /// </summary>
        public override void ConfigAllRead()
        {   int intState = 0;
            int intOperationProgressCounter = 0;
            // The steps are 1 check, the address fields, times, interface and 1000 users. The
            // percentage only stays correct if the number of address fields matches this total.
            int intOperationProgressSteps = 1007;   // State 0: Check if the device firmware version starts from "BATCHFIK"
                                                    // State 1: Read Id_DMDBT (Interface configuration)
                                                    // State 2: Read Id_DMDBT_POS (Main position configuration)
                                                    // State 3: Read Id_DMDBT_POSEXT (Extended position configuration)
                                                    // State 4: Read Id_DMDBT_NEG (Negative position configuration)
                                                    // State 5: Read Device_Config (Device times configuration)
                                                    // State 1006: Read Id_DMDBT_USERS (Device users configuration)
            mBoolOperationSucceed = false;
            bool boolConnectedBaseBeforeStart = false;
            try
            {   boolConnectedBaseBeforeStart = IsConnected;
                {   if (boolConnectedBaseBeforeStart || Connect())
                    {   intState = 1;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        string strResult = FirmwareVersionGet();
                        if (strResult == null) throw new Exception("Unable check connection with a device.");
                        if (!strResult.ToUpper().StartsWith("BATCHFIK")) throw new Exception("Selected incorrect device type.");
                        intOperationProgressCounter++;

                        intState = 0;
                        foreach (BatchfikConfigAll.AddressFields addreFieldsActual in Enum.GetValues(typeof(BatchfikConfigAll.AddressFields)))
                        {   OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                            BatchfikConfigAddressField BATCHFIKConfigAddressField = AddressFieldGet(addreFieldsActual);
                            if (BATCHFIKConfigAddressField != null)
                            {   mBATCHFIKConfigAll.AddressFieldSet(addreFieldsActual, BATCHFIKConfigAddressField);
                            }
                            else
                            {   throw new Exception("Unable to read address field.");
                            }
                            intOperationProgressCounter++;
                        }

                        intState = 0;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        BatchfikConfigTimes BATCHFIKConfigTimes = TimesConfigGet();
                        if (BATCHFIKConfigTimes != null)
                        {   mBATCHFIKConfigAll.Times = BATCHFIKConfigTimes;
                        }
                        else
                        {   throw new Exception("Unable to read device times.");
                        }
                        intOperationProgressCounter++;

                        intState = 0;
                        OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                        // The interface is read from EEPROM, not RAM, so values changed only in
                        // RAM are not picked up.
                        BatchfikConfigInterface BATCHFIKConfigInterface = InterfaceConfigGet(true);
                        if (BATCHFIKConfigInterface != null)
                        {   mBATCHFIKConfigAll.Interface = BATCHFIKConfigInterface;
                        }
                        else
                        {   throw new Exception("Unable to read device interface.");
                        }
                        intOperationProgressCounter++;



                        intState = 0;
                        mBATCHFIKConfigAll.UsersClear();
                        for (int i = 0; i < 1000; i++)
                        {   OnProgressStatusChanged(intState, OperationsStatus.PROGRESS, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                            BatchfikConfigUser BATCHFIKConfigUser = UserGet(i);

                            if (BATCHFIKConfigUser != null)
                            {   mBATCHFIKConfigAll.UserSet(BATCHFIKConfigUser);
                            }
                            else
                            {   throw new Exception("Unable to read user.");
                            }
                            intOperationProgressCounter++;
                        }
                        mBoolOperationSucceed = true;
                    }
                    else
                    {   throw new Exception("Unable to open connection with a device.");
                    }
                }
            }
            catch (Exception exceptionException)
            {   if ((exceptionException is OperationCanceledException) || (exceptionException is ThreadAbortException))
                {   OnProgressStatusChanged(intState, OperationsStatus.ABORTED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                else
                {   OnProgressStatusChanged(intState, OperationsStatus.FAILED, (intOperationProgressCounter * 100) / intOperationProgressSteps);
                }
                throw;
            }
            finally
            {   OnProgressStatusChanged(0, (mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);
                if (!boolConnectedBaseBeforeStart) Disconnect();
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
#endregion

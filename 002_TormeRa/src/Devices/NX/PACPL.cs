/*
 * Drives a PAC-P/PAC-PL reader over the NX frame protocol. Each public method builds one FrameNX
 * addressed to mByteDeviceAddress and sends it through FrameSend. It counts the exchange as
 * successful only when an answer comes back with the same command byte and, in most cases, status
 * 0xFF and an expected data length. The MIFARE calls load keys, log into sectors and read or write
 * single blocks after Select has powered the antenna and picked a card. The buffer methods stage
 * data in the reader before CardWrite sends it to the card, and CardRead splits one answer into
 * card type, block counts and RFID. InitCardSL1 chains a reset, a select and a fixed sequence of
 * key frames, and stores the selected card's RFID in the inherited mByteTabRFID.
 */
using System;
using System.Linq;
using System.Threading;
using ObrivioUtilities;
using TormeRa;
using TormeRa.Interfaces;
using TormeRa.Interfaces.NX;

namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Represents device PAC-P or PAC-PL (MIFARE UL)
    /// </summary>
    public class PACPL : ReaderNX
    {
        /// <summary>
        /// Only 0xDF, the value of MIFIRE_DESFIRE, is matched anywhere here, and only as a literal
        /// in InitCardSL1, where byte 1 of the Select answer is compared with it.
        /// </summary>
        public enum CardsTypes
        {
            UNKNOWN = -1,
            MIFIRE_S50 = 0x50,
            MIFIRE_S70 = 0x70,
            MIFIRE_ULTRA_LIGHT = 0x10,
            MIFIRE_DESFIRE = 0xDF,
        }

        /// <summary>
        /// Several methods send literal command bytes instead of these members. Halt's 0x40 and the
        /// base TurnAntennaPower's 0x10 equal Halt and TurnOnAntennaPower. The 0x5E to 0x6E codes
        /// used by the card, buffer, key and serial-number methods have no member here.
        /// </summary>
        public enum CommandsCodes
        {
            Echo = 0x00,
            SetTransponderType = 0x02,
            GetTransponderType = 0x04,
            UniqueWrite = 0x08,
            TurnOnAntennaPower = 0x10,
            Select = 0x12,
            LoadKeyToDKB = 0x14,
            LoadKeyToSKB = 0x16,
            LoginWithDKB = 0x18,
            LoginWithSKB = 0x1A,
            WriteBlock = 0x1C,
            ReadBlock = 0x1E,
            Halt = 0x40,
            Reset = 0xD0,
            RunBootloader = 0xD2,
            FirmwareVersion = 0xFE,
            LoginUser = 0xB2,
            ChangeLoginUser = 0xB4,
            LogoutUser = 0xD6,
            GetEventParam = 0x78,
            GetEvent = 0x7A,
            SetRTC = 0xB8,
            GetRTC = 0xB6,
            SetIOConfig = 0x50,
            GetIOConfig = 0x52,
            SetInterfaceConfig = 0x54,
            GetInterfaceConfig = 0x56,
            SetAutoReaderConfig = 0x58,
            GetAutoReaderConfig = 0x5A,
            SetAlarmConfig = 0xBE,
            GetAlarmConfig = 0xBC,
            CardMemoryRead = 0x20,
            CardMemoryWrite = 0x22,
            WriteOutputs = 0x70,
            ReadInputs = 0x72,
            AccesControllConfigWrite = 0x74,
            AccesControllConfigRead = 0x76,
            SetEventTrig = 0x7C,
            GetEventTrig = 0x7E,
            SetBuzzerConfig = 0xD8,
            MfPlusCmd = 0x3A
        }

        /// <summary>
        /// Defines key type.
        /// </summary>
        public enum KeyType
        {
            /// <summary>
            /// Key A type.
            /// </summary>
            A = 0xAA,

            /// <summary>
            /// Key B type
            /// </summary>
            B = 0xBB,
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PACPL"/> class.
        /// </summary>
        /// <param name="communicationInterfaceConfig">Communication interface configuonfiguration.</param>
        public PACPL(CommunicationInterfaceConfig communicationInterfaceConfig)
            : base(communicationInterfaceConfig)
        {
            // The base ReaderNX constructor runs first and sets the READER-NX values; these two
            // assignments overwrite them, so this object carries the PAC-P strings instead.
            mStrFirmwareVersionCompatibleConditional = "PAC-P";
            mStrTabFirmwareVersionCompatible = new string[] { "PAC-PU-Vx", "PAC-PUL-Vx" };
        }


        /// <summary>
        /// Gets the device type.
        /// </summary>
        /// <value>
        /// The type of the device.
        /// </value>
        public override DevicesTypes DeviceType
        {
            // Overrides the READER_NX value reported by ReaderNX.
            get { return DevicesTypes.PAC_PL; }
        }




        /// <summary>
        /// Halts this instance.
        /// </summary>
        /// <returns>Result of operation</returns>
        protected bool Halt()
        {
            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            // 0x40 is the same value as CommandsCodes.Halt; no data is attached.
            frameNXSend.Command = 0x40;

            FrameSend(frameNXSend, out frameAnswer);

            // Only a matching answer with status 0xFF counts. A missing answer, a different
            // command byte or any other status gives false, which makes Select(true) return null.
            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command &&
                frameAnswer.Status == 0xff)
                return true;
            return false;
        }

        /// <summary>
        /// Selects this instance.
        /// </summary>
        /// <returns>RFID</returns>
        public override byte[] Select()
        {
            // Sends the plain select, without the halt step and without the 0x01 data byte.
            return Select(false);
        }

        /// <summary>
        /// Selects with the specified flag halt.
        /// </summary>
        /// <param name="flagHalt">Flag halt.</param>
        /// <returns>RFID</returns>
        public byte[] Select(bool flagHalt)
        {
            // Stays empty when the answer is missing or carries another command byte. Callers can
            // therefore get null (antenna or halt failure), an empty array (no usable answer) or
            // the answer data.
            byte[] byteTabData = new byte[0];

            // Antenna power must be on before selecting; ReaderNX.TurnAntennaPower sends command
            // 0x10 with data 0x01 for this.
            if (!TurnAntennaPower(true))
            {
                return null;
            }

            // Halt runs only when asked for and, through the short-circuit, only after power-on
            // succeeded.
            if (flagHalt && !Halt())
            {
                return null;
            }

            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = (byte)CommandsCodes.Select;
            // The 0x01 byte goes out only with flagHalt; otherwise the select frame has no data.
            if (flagHalt) frameNXSend.Data = new byte[] { 0x01 };

            FrameSend(frameNXSend, out frameAnswer);

            // Status is not checked here, unlike the other commands, so any answer with the right
            // command byte hands back its data. This override also leaves mByteTabRFID untouched,
            // unlike ReaderNX.Select; InitCardSL1 fills it from these bytes itself.
            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command)
            {
                byteTabData = frameAnswer.Data;
            }

            return byteTabData;
        }

        /// <summary>
        /// Mifares the key dynamic write.
        /// </summary>
        /// <param name="bytesKey">The bytes key.</param>
        /// <returns>Result of operation</returns>
        public bool MifareKeyDynamicWrite(byte[] bytesKey)
        {
            // A key must be exactly 6 bytes; any other length returns false without sending
            // anything, while a null array throws on the Length read.
            if (bytesKey.Length != 0x06)
                return false;

            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = (byte)CommandsCodes.LoadKeyToDKB;
            byte[] byteTabData = new byte[6];

            for (int index = 0; index < 6; index++)
                byteTabData[index] = bytesKey[index];
            frameNXSend.Data = byteTabData;
            FrameSend(frameNXSend, out frameAnswer);

            // The answer data is ignored; only a matching command byte and status 0xFF decide the
            // result.
            if (frameAnswer != null && frameAnswer.IsAnswer &&
                frameAnswer.Command == frameNXSend.Command &&
                frameAnswer.Status == 0xff)
                return true;
            return false;
        }

        /// <summary>
        /// Mifares the static key write.
        /// </summary>
        /// <param name="bytesKey">The bytes key.</param>
        /// <param name="keyNum">The key num.</param>
        /// <returns>Result of operation</returns>
        public bool MifareKeyStaticWrite(byte[] bytesKey, int keyNum)
        {
            // Valid slot numbers are 0 to 31. For example, keyNum 5 with a 6-byte key gives the
            // payload key[0..5] followed by 0x05.
            if (bytesKey.Length != 0x06 || keyNum < 0 || keyNum > 0x1f)
                return false;

            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = (byte)CommandsCodes.LoadKeyToSKB;
            // Layout: six key bytes, then the slot number in byte 6.
            byte[] byteTabData = new byte[7];
            byteTabData[6] = (byte)keyNum;

            for (int index = 0; index < 6; index++)
                byteTabData[index] = bytesKey[index];
            frameNXSend.Data = byteTabData;

            FrameSend(frameNXSend, out frameAnswer);

            if (frameAnswer != null && frameAnswer.IsAnswer &&
                frameAnswer.Command == frameNXSend.Command &&
                frameAnswer.Status == 0xff)
                return true;
            return false;
        }

        /// <summary>
        /// Mifares the login sector with dynamic key.
        /// </summary>
        /// <param name="sectorNum">The sector num.</param>
        /// <param name="keyType">Type of the key.</param>
        /// <returns>Result of operation</returns>
        public bool MifareLoginSectorWithDynamic(int sectorNum, KeyType keyType)
        {
            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = (byte)CommandsCodes.LoginWithDKB;
            byte[] byteTabData = new byte[2];
            // sectorNum is cast to byte, keeping its low 8 bits (260 goes out as 4), and keyType
            // supplies 0xAA for A or 0xBB for B.
            byteTabData[0] = (byte)sectorNum;
            byteTabData[1] = (byte)keyType;
            frameNXSend.Data = byteTabData;

            FrameSend(frameNXSend, out frameAnswer);

            // Same success rule as the key-loading commands: matching command byte and status
            // 0xFF.
            if (frameAnswer != null && frameAnswer.IsAnswer &&
                frameAnswer.Command == frameNXSend.Command &&
                frameAnswer.Status == 0xff)
                return true;
            return false;
        }

        /// <summary>
        /// Mifares the login sector with static key.
        /// </summary>
        /// <param name="sectorNum">The sector num.</param>
        /// <param name="keyType">Type of the key.</param>
        /// <param name="keyNum">The key num.</param>
        /// <returns>Result of operation</returns>
        public bool MifareLoginSectorWithStatic(int sectorNum, KeyType keyType, int keyNum)
        {
            // Negative numbers are refused before any frame is built; there is no upper limit
            // here, and both values are cast to byte.
            if (keyNum < 0 || sectorNum < 0)
                return false;

            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = (byte)CommandsCodes.LoginWithSKB;

            // Payload order is sector, key type (0xAA or 0xBB), slot number.
            byte[] byteTabData = new byte[3];
            byteTabData[0] = (byte)sectorNum;
            byteTabData[1] = (byte)keyType;
            byteTabData[2] = (byte)keyNum;

            frameNXSend.Data = byteTabData;

            FrameSend(frameNXSend, out frameAnswer);

            if (frameAnswer != null && frameAnswer.IsAnswer &&
                frameAnswer.Command == frameNXSend.Command &&
                frameAnswer.Status == 0xff)
                return true;
            return false;
        }

        /// <summary>
        /// Mifares the block write.
        /// </summary>
        /// <param name="blockNum">The block num.</param>
        /// <param name="bytesBlock">The bytes block.</param>
        /// <returns>Result of operation</returns>
        public bool MifareBlockWrite(int blockNum, byte[] bytesBlock)
        {
            // Only blocks 0 to 3 and exactly 16 data bytes are accepted; anything else returns
            // false without sending.
            if (bytesBlock.Length != 0x10 || blockNum < 0 || blockNum >= 4)
                return false;
            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = (byte)CommandsCodes.WriteBlock;

            // 17-byte payload with the block number first and then the 16 data bytes. For example,
            // block 2 gives 0x02 followed by bytesBlock[0..15].
            byte[] byteTabData = new byte[17];
            byteTabData[0] = (byte)blockNum;
            for (int index = 0; index < 16; index++)
                byteTabData[index + 1] = bytesBlock[index];
            frameNXSend.Data = byteTabData;

            FrameSend(frameNXSend, out frameAnswer);

            if (frameAnswer != null && frameAnswer.IsAnswer &&
                frameAnswer.Command == frameNXSend.Command &&
                frameAnswer.Status == 0xff)
                return true;
            return false;
        }

        /// <summary>
        /// Mifares the block read.
        /// </summary>
        /// <param name="blockNum">The block num.</param>
        /// <returns>Read bytes or null in case of error</returns>
        public byte[] MifareBlockRead(int blockNum)
        {
            byte[] bytesBlock = null;

            // Same 0 to 3 range as MifareBlockWrite; out-of-range numbers return null without
            // sending.
            if (blockNum < 0 || blockNum >= 4)
                return null;

            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = (byte)CommandsCodes.ReadBlock;
            frameNXSend.Data = new byte[] { (byte)blockNum };

            FrameSend(frameNXSend, out frameAnswer);

            // The answer must report DataLength 17, and frameAnswer.Data is returned as is rather
            // than trimmed to 16 bytes.
            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command && frameAnswer.Status == 0xff && frameAnswer.DataLength == 17)
            {
                bytesBlock = frameAnswer.Data;
            }

            return bytesBlock;
        }

        /// <summary>
        /// Gets the device serial number.
        /// </summary>
        /// <returns>Serial number or null in case of error</returns>
        public byte[] DeviceSNGet()
        {
            byte[] byteTabData = null;

            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            // 0x6E has no CommandsCodes member; the request has no data.
            frameNXSend.Command = 0x6E;

            FrameSend(frameNXSend, out frameAnswer);

            // Any non-empty answer with status 0xFF is accepted; its length is not fixed.
            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command && frameAnswer.Status == 0xff && frameAnswer.DataLength > 0)
            {
                byteTabData = frameAnswer.Data;
            }

            return byteTabData;
        }

        /// <summary>
        /// Unlock the block get.
        /// </summary>
        /// <returns>Encrypted block. To decrypt use (new Utilities.UL_AuthNX()).DecryptBlock(byteTabEncryptedBlock, byteTabResponse, byteTabFixedKeyAccess)</returns>
        public byte[] UnlockBlockGet()
        {
            byte[] byteTabData = null;

            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            // UnlockBlockGet and UnlockBlockSet share command 0x6C. Here the request carries no
            // data and expects a 17-byte answer, while UnlockBlockSet sends 16 bytes and expects a
            // 1-byte answer.
            frameNXSend.Command = 0x6C;

            FrameSend(frameNXSend, out frameAnswer);

            // Any answer size other than 17 gives null.
            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command &&
                frameAnswer.Status == 0xff && frameAnswer.DataLength == 17)
            {
                byteTabData = frameAnswer.Data;
            }

            return byteTabData;
        }


        /// <summary>
        /// Unlocks the block set.
        /// </summary>
        /// <param name="tByteTabEncryptedBlock">Encrypted block. Get it with UnlockBlockGet</param>
        /// <returns>Result of operation</returns>
        public bool UnlockBlockSet(byte[] tByteTabEncryptedBlock)
        {
            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = 0x6C;

            // Only a block of exactly 16 bytes is attached as data.
            if (tByteTabEncryptedBlock != null && tByteTabEncryptedBlock.Length == 16)
            {
                frameNXSend.Data = tByteTabEncryptedBlock;
            }

            FrameSend(frameNXSend, out frameAnswer);

            // Success needs status 0xFF and a 1-byte answer, which sets this reply apart from the
            // 17-byte reply to UnlockBlockGet.
            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command &&
                frameAnswer.Status == 0xff && frameAnswer.DataLength == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Inits the MFC S50 or S70 card.
        /// </summary>
        /// <param name="tByteTabKeyMaster">The t byte tab key master.</param>
        /// <param name="tByteTabKeyConfig">The t byte tab key config.</param>
        /// <param name="tByteTabKeyL2Switch">The t byte tab key L2 switch.</param>
        /// <param name="tByteTabKeyL3Switch">The t byte tab key L3 switch.</param>
        /// <param name="tByteTabKeySL1Auth">The t byte tab key SL1 auth.</param>
        /// <returns>Result of operation</returns>
        public bool InitCardSL1(byte[] tByteTabKeyMaster,byte[] tByteTabKeyConfig, byte[] tByteTabKeyL2Switch,
              byte[] tByteTabKeyL3Switch,byte[] tByteTabKeySL1Auth)
        {
            // Both buffers start empty so the RFID copy below works even when Select returns
            // nothing.
            byte[] byteTabData = new byte[0];
            byte[] byteTabTmp = new byte[0];

            Frame frameAnswer = null;
            FrameNX frameNXSend = null;

            // The result of this first reset is not checked; only the select that follows decides
            // whether to go on.
            CardReset();
            // Select(true) returns null on power or halt failure, and ?? turns that into an empty
            // array so the length checks below handle it.
            byteTabData = Select(true) ?? new byte[0];

            // When fewer than two bytes come back, the stored RFID becomes empty and false is
            // returned.
            if(byteTabData.Length>=2)
                byteTabTmp = new byte[byteTabData.Length - 2];

            // The RFID is the select answer minus its first two bytes, so a 9-byte answer gives a
            // 7-byte RFID from bytes 2 to 8. With fewer than two bytes the loop bound is zero or
            // negative and nothing is copied.
            for (int i = 0; i < byteTabData.Length - 2; i++)
                byteTabTmp[i] = byteTabData[i + 2];

            // The RFID is stored before the type check, so it is updated even when the card is
            // rejected below.
            mByteTabRFID = byteTabTmp;

            if (byteTabData.Length < 2)
                return false;
            // Byte 1 of the select answer is the card type; only 0xDF lets initialisation
            // continue.
            byte type = byteTabData[1];
            if (type != 0xdf)
                return false;

            // Each key frame below is a 19-byte MfPlusCmd payload: 0xA8, 0x90, a selector byte,
            // then 16 key bytes. This first frame uses selector 0x02 with the L2 switch key. The
            // later frames use 0x00 with the master key, 0x01 with config, 0x03 with L3 switch and
            // 0x04 with SL1 auth, in that order.
            frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = (byte)CommandsCodes.MfPlusCmd;

            byteTabData = new byte[19];
            byteTabData[0] = 0xa8;
            byteTabData[1] = 0x90;
            byteTabData[2] = 0x02;
            // Buffer.BlockCopy throws if a key array is null or shorter than 16 bytes, so every
            // key must hold at least 16 bytes; any extra bytes are ignored.
            Buffer.BlockCopy(tByteTabKeyL2Switch, 0, byteTabData, 3, 16);

            frameNXSend.Data = byteTabData;

            // Card-level commands pass 2000 as the extra FrameSend argument, as CardRead and
            // CardWrite do; the short commands use the two-argument form.
            FrameSend(frameNXSend, out frameAnswer, 2000);

            // Status 0xFF continues to the master key. Status 0xE0 power-cycles and reselects the
            // card, then continues if it is still type 0xDF. Any other status, or a missing or
            // mismatched answer, returns false.
            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command)
            {
                if (frameAnswer.Status != 0xff)
                {
                    if (frameAnswer.Status == 0xe0)
                    {
                        // The recovery repeats the first reset, select, RFID copy and type check,
                        // and the key frame that got 0xE0 is not sent again.
                        CardReset();
                        byteTabData = Select(true) ?? new byte[0];

                        if (byteTabData.Length >= 2)
                            byteTabTmp = new byte[byteTabData.Length - 2];

                        for (int i = 0; i < byteTabData.Length - 2; i++)
                            byteTabTmp[i] = byteTabData[i + 2];

                        mByteTabRFID = byteTabTmp;

                        if (byteTabData.Length < 2)
                            return false;
                        type = byteTabData[1];
                        if (type != 0xdf)
                            return false;
                    }
                    else
                        return false;
                }
            }
            else
                return false;

            // From here every frame must come back with status 0xFF; the first failure returns
            // false and the remaining frames are not sent.
            frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = (byte)CommandsCodes.MfPlusCmd;

            byteTabData = new byte[19];
            byteTabData[0] = 0xa8;
            byteTabData[1] = 0x90;
            byteTabData[2] = 0x00;
            Buffer.BlockCopy(tByteTabKeyMaster, 0, byteTabData, 3, 16);

            frameNXSend.Data = byteTabData;

            FrameSend(frameNXSend, out frameAnswer, 2000);

            if (frameAnswer == null || !frameAnswer.IsAnswer || frameAnswer.Command != frameNXSend.Command || frameAnswer.Status != 0xff)
                return false;

            frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = (byte)CommandsCodes.MfPlusCmd;

            byteTabData = new byte[19];
            byteTabData[0] = 0xa8;
            byteTabData[1] = 0x90;
            byteTabData[2] = 0x01;
            Buffer.BlockCopy(tByteTabKeyConfig, 0, byteTabData, 3, 16);

            frameNXSend.Data = byteTabData;

            FrameSend(frameNXSend, out frameAnswer, 2000);

            if (frameAnswer == null || !frameAnswer.IsAnswer || frameAnswer.Command != frameNXSend.Command || frameAnswer.Status != 0xff)
                return false;

            frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = (byte)CommandsCodes.MfPlusCmd;

            byteTabData = new byte[19];
            byteTabData[0] = 0xa8;
            byteTabData[1] = 0x90;
            byteTabData[2] = 0x03;
            Buffer.BlockCopy(tByteTabKeyL3Switch, 0, byteTabData, 3, 16);

            frameNXSend.Data = byteTabData;

            FrameSend(frameNXSend, out frameAnswer, 2000);

            if (frameAnswer == null || !frameAnswer.IsAnswer || frameAnswer.Command != frameNXSend.Command || frameAnswer.Status != 0xff)
                return false;

            frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = (byte)CommandsCodes.MfPlusCmd;

            byteTabData = new byte[19];
            byteTabData[0] = 0xa8;
            byteTabData[1] = 0x90;
            byteTabData[2] = 0x04;
            Buffer.BlockCopy(tByteTabKeySL1Auth, 0, byteTabData, 3, 16);

            frameNXSend.Data = byteTabData;

            FrameSend(frameNXSend, out frameAnswer, 2000);

            if (frameAnswer == null || !frameAnswer.IsAnswer || frameAnswer.Command != frameNXSend.Command || frameAnswer.Status != 0xff)
                return false;

            // The closing MfPlusCmd frame carries only the byte 0xAA and goes out after all five
            // key frames were accepted.
            frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = (byte)CommandsCodes.MfPlusCmd;
            frameNXSend.Data = new byte[] { 0xaa };

            FrameSend(frameNXSend, out frameAnswer, 2000);

            if (frameAnswer == null || !frameAnswer.IsAnswer || frameAnswer.Command != frameNXSend.Command || frameAnswer.Status != 0xff)
                return false;

            // A final power cycle; the method reports success only if this reset also succeeds.
            if (!CardReset())
                return false;
            return true;
        }

        /// <summary>
        /// Cards the reset.
        /// </summary>
        /// <returns>Result of operation</returns>
        public bool CardReset()
        {
            // Antenna off, 100 ms pause, antenna on; the first step that fails returns false and
            // skips the rest.
            if (!TurnAntennaPower(false))
            {
                return false;
            }
            Thread.Sleep(100);
            if (!TurnAntennaPower(true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inits the card.
        /// </summary>
        /// <param name="tDateTime">The t date time.</param>
        /// <param name="tBoolAnnounceWithBuzzer">if set to <c>true</c> [t bool announce with buzzer].</param>
        /// <returns>Result of operation</returns>
        public bool InitCard(DateTime tDateTime, bool tBoolAnnounceWithBuzzer)
        {
            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            // 0x5E has no CommandsCodes member.
            frameNXSend.Command = 0x5E;

            // Generate 5-bytes DateTime representation
            // bit 0 - seconds bin (0-59)   6 bits
            // bit 6 - minutes bin (0-59)   6 bits
            // bit 12 - hours bin (0-23)    5 bits
            // bit 17 - day bin (1-31)      5 bits
            // bit 22 - mounth bin (1-12)   4 bits
            // bit 26 - year bin (0-99)     6 bits

            int intTmp = 0x00;

            // Each field is masked to its width before shifting; for example, 30 seconds and 15
            // minutes give 30 | (15 << 6) = 990 in the low 12 bits.
            intTmp |= (tDateTime.Second & 0x3f);
            intTmp |= (tDateTime.Minute & 0x3f) << 6;
            intTmp |= (tDateTime.Hour & 0x1f) << 12;
            intTmp |= (tDateTime.Day & 0x1f) << 17;
            intTmp |= (tDateTime.Month & 0x0f) << 22;
            // Only the last two digits of the year are packed. The year field reaches bit 31, so
            // from 32 on the int turns negative, yet each byte below is still extracted correctly
            // because it is masked with 0xFF after shifting.
            intTmp |= ((tDateTime.Year % 100) & 0x3f) << 26;


            byte[] byteTabData = new byte[5];
            // The 32 packed bits are sent little-endian in bytes 0 to 3; byte 4 is 1 when the
            // buzzer flag is set and 0 otherwise.
            byteTabData[0] = (byte)(intTmp & 0xff);
            byteTabData[1] = (byte)((intTmp >> (1 * 8)) & 0xff);
            byteTabData[2] = (byte)((intTmp >> (2 * 8)) & 0xff);
            byteTabData[3] = (byte)((intTmp >> (3 * 8)) & 0xff);
            byteTabData[4] = (byte)(tBoolAnnounceWithBuzzer ? 0x01 : 0x00);

            frameNXSend.Data = byteTabData;;

            // 4000 is passed here instead of the 2000 used by the other card commands.
            FrameSend(frameNXSend, out frameAnswer, 4000);

            // Success needs status 0xFF and at least one answer byte.
            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command && frameAnswer.Status == 0xff && frameAnswer.DataLength >= 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Systems the key set.
        /// </summary>
        /// <param name="tByteTabSystemKey">The t byte tab system key.</param>
        /// <returns>Result of operation</returns>
        public bool SystemKeySet(byte[] tByteTabSystemKey)
        {
            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            // 0x6A has no CommandsCodes member.
            frameNXSend.Command = 0x6A;

            // Only 16- or 32-byte keys are sent; null or any other length returns false before
            // anything goes out.
            if (tByteTabSystemKey != null && (tByteTabSystemKey.Length == 16 || tByteTabSystemKey.Length == 32))
            {
                frameNXSend.Data = tByteTabSystemKey;
            }
            else
                return false;

            FrameSend(frameNXSend, out frameAnswer);

            // Success needs status 0xFF and exactly one answer byte.
            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command && frameAnswer.Status == 0xff && frameAnswer.DataLength == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Buffer for writing on card clear.
        /// </summary>
        /// <param name="byteStatus">The byte status.</param>
        /// <returns>Result of operation</returns>
        public bool BufferClear(out byte byteStatus)
        {
            byteStatus = 0xFF;

            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            // 0x64 is sent with no data.
            frameNXSend.Command = 0x64;

            FrameSend(frameNXSend, out frameAnswer);

            // The answer must hold exactly one byte, and then status 0xFF alone decides the
            // result.
            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command && frameAnswer.DataLength == 1)
            {
                if (frameAnswer.Status == 0xFF)
                    return true;
                return false;
            }

            return false;
        }
        
        /// <summary>
        /// Write data in block to buffer.
        /// </summary>
        /// <param name="tIntBlockNum">Start block.</param>
        /// <param name="tByteTabBlock">Data for writing.</param>
        /// <returns>Result of operation</returns>
        public bool BufferSet(int tIntBlockNum, byte[] tByteTabBlock)
        {
            Frame frameAnswer = null;
            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = 0x68;

            // Data must be a non-empty multiple of 16 bytes and the start block non-negative. For
            // example, 32 bytes at block 3 give a 33-byte payload starting with 0x03.
            if (tByteTabBlock != null && tByteTabBlock.Length >= 16 &&
                tByteTabBlock.Length % 16 == 0 && tIntBlockNum >= 0)
            {
                byte[] tByteTabTmp = new byte[tByteTabBlock.Length + 1];
                // The cast keeps only the low 8 bits of the block number, so 257 is sent as 1.
                tByteTabTmp[0] = (byte)tIntBlockNum;
                Buffer.BlockCopy(tByteTabBlock, 0, tByteTabTmp, 1, tByteTabBlock.Length);
                frameNXSend.Data = tByteTabTmp;
            }
            else
                return false;

            FrameSend(frameNXSend, out frameAnswer);

            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command &&
                frameAnswer.Status == 0xff && frameAnswer.DataLength == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Read data in block from buffer.
        /// </summary>
        /// <param name="tIntBlockNum">Start block.</param>
        /// <returns>Data for writing or null in case of error</returns>
        public byte[] BufferGet(int tIntBlockNum)
        {
            byte[] byteTabCardData = null;

            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = 0x66;

            // Byte 0 is the start block and byte 1 stays fixed at 0x01.
            byte[] byteTabData = new byte[2] { 0x00, 0x01 };
            // Out-of-range numbers are not refused but replaced by block 0, so 300 reads block 0.
            if (tIntBlockNum < 0 || tIntBlockNum > 255)
                tIntBlockNum = 0;
            byteTabData[0] = (byte)tIntBlockNum;
            frameNXSend.Data = byteTabData;

            FrameSend(frameNXSend, out frameAnswer);

            // A 17-byte answer with status 0xFF is returned whole; anything else gives null.
            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command &&
                frameAnswer.Status == 0xFF && frameAnswer.DataLength == 17)
            {
                byteTabCardData = frameAnswer.Data;
            }

            return byteTabCardData;
        }

        /// <summary>
        /// Writes buffer data on card.
        /// </summary>
        /// <param name="tBoolClearCard">if set to <c>true</c> [t bool clear card].</param>
        /// <returns>Result of operation</returns>
        public bool CardWrite(bool tBoolClearCard)
        {
            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = 0x62;

            // Payload is {flag, 0}: byte 0 is 1 when tBoolClearCard is set, and byte 1 stays 0.
            // The int overload sends the same command with byte 0 at 0 and the key type in byte 1.
            byte[] tByteTabData = new byte[]{(byte)(tBoolClearCard?0x01:0x00),
                                             0x00};
            frameNXSend.Data = tByteTabData;

            FrameSend(frameNXSend, out frameAnswer, 2000);

            // This overload also requires a 1-byte answer; the int overload checks only the
            // status.
            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command && 
                frameAnswer.Status == 0xFF && frameAnswer.DataLength == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes buffer data on card.
        /// </summary>
        /// <param name="tIntKeyType">Type of the t int key.</param>
        /// <returns>Result of operation</returns>
        public bool CardWrite(int tIntKeyType)
        {
            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = 0x62;

            byte[] tByteTabData = new byte[]{0x00,
                                              0x00};
            // Key types 0, 1 and 2 go out as given; any other value, such as 7 or -1, is sent as
            // 0.
            if (tIntKeyType >= 0 && tIntKeyType <= 2)
                tByteTabData[1] = (byte)tIntKeyType;
            else
                tByteTabData[1] = 0;

            frameNXSend.Data = tByteTabData;

            FrameSend(frameNXSend, out frameAnswer, 2000);

            // Only the command byte and status 0xFF are checked; the answer length is not.
            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command && frameAnswer.Status == 0xFF)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads card data to buffer.
        /// </summary>
        /// <param name="tByteCardType">Type of the t byte card.</param>
        /// <param name="tByteTabCardRFID">The t byte tab card RFID.</param>
        /// <param name="tIntBlockCountMax">The t int block count max.</param>
        /// <param name="tIntBlockCountToRead">The t int block count to read.</param>
        /// <returns>Result of operation</returns>
        public bool CardRead(out byte tByteCardType, out byte[] tByteTabCardRFID, out int tIntBlockCountMax,
                            out int tIntBlockCountToRead)
        {
            // The outputs get fixed defaults first, so callers see type 0xFF, a null RFID and zero
            // counts whenever false is returned.
            tByteCardType = 0xFF;
            tByteTabCardRFID = null;
            tIntBlockCountMax = 0;
            tIntBlockCountToRead = 0;

            byte[] byteTabCardData = null;

            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = 0x60;

            FrameSend(frameNXSend, out frameAnswer, 2000);

            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command && frameAnswer.Status == 0xFF && frameAnswer.DataLength >= 1)
            {
                byteTabCardData = frameAnswer.Data;
                // Answer layout: byte 0 card type, byte 1 maximum block count, byte 2 blocks to
                // read, byte 3 skipped, then the RFID from byte 4 to the end. An 11-byte answer
                // gives a 7-byte RFID.
                tByteCardType = byteTabCardData[0];
                tIntBlockCountMax = byteTabCardData[1];
                tIntBlockCountToRead = byteTabCardData[2];
                tByteTabCardRFID = new byte[byteTabCardData.Length - 4];
                Buffer.BlockCopy(byteTabCardData, 4, tByteTabCardRFID, 0, tByteTabCardRFID.Length);
                return true;
            }

            return false;
        }


    }
}

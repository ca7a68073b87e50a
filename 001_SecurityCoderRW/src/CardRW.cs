/*
 * Drives a card reader on a serial port through the PACPL class. It configures the device, waits
 * for a card, writes, clears and reads one sector of a card, and reports each step as a progress
 * event. Every public operation follows one pattern: it resets the result fields, calls Connect,
 * checks the firmware string, and runs numbered steps whose counter sets the progress percentage.
 * In finally it reports a closing NOP event and calls Disconnect. Failures raised here are
 * Exceptions whose message is a CardRW_Exception_ identifier; the catch stores the message in
 * ErrorMessage, reports FAILED or ABORTED, and rethrows. Each AsyncStart method runs an operation
 * on one shared worker thread and swallows its exception. User data is checked against, and
 * appended to, a registry file that all instances share.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using System.Threading;
using System.Security.Cryptography;
using ObrivioUtilities;
using TormeRa.Interfaces;
using TormeRa.Devices.NX;

namespace SecurityCoderRW {

	/// <summary>
	/// Holds the settings a caller sets before an operation (sector, block, work mode, card type,
	/// keys, user data) and the results an operation writes back (RFID, card type byte, key type,
	/// data read). An instance is not tied to an open connection, because each operation connects
	/// and disconnects by itself. Several operations also overwrite settings: CardRead of a master
	/// card replaces the user key, sector, block and work mode, and CardWrite can replace UserData.
	/// </summary>
	public class CardRW {

#region deklaration

#region Public_Enums
		/// <summary>
		/// Names the step carried in ProgressStatusEventArgs. NOP is used for the closing event of
		/// every operation and for the per-card failure event in the cyclic loops, so NOP does not
		/// mean that nothing happened.
		/// </summary>
		public enum OperationsTypes {
			NOP = 0,
			CONN_CHECK,
			AUTOREADER_CONFIG,
			SWITCH_ANTENNA_POWER,
			WAITING_FOR_CARD,
			KEY_WRITE,
			CARD_LOGIN,
			CARD_WRITE,
			CARD_READ,
			CARD_INIT,
		}

		/// <summary>
		/// PROGRESS is sent while a step runs and SUCCEED or FAILED at the end of a step or
		/// operation. ABORTED is sent only when an OperationCanceledException or
		/// ThreadAbortException reaches a catch block.
		/// </summary>
		public enum OperationsStatus {
			PROGRESS = 0,
			SUCCEED,
			FAILED,
			ABORTED,
		}

		/// <summary>
		/// CardWrite sets this to show which key went into the sector's key block: NX for a master
		/// card, USER for a user card, or UNKNOWN when nothing was written there. CardRead sets it
		/// to show which key opened the sector: NX, USER for the user key, or OLD for a key taken
		/// from the Keys list.
		/// </summary>
		public enum KeyTypes {
			UNKNOWN	= 0,
			USER	= 1,
			NX		= 2,
			OLD		= 3,
			EMPTY	= 4,
		}

		/// <summary>
		/// Decides what CardWrite puts into the data block and what CardRead takes out of it. On a
		/// master card the mode is stored in bytes 0 and 11 of block 0: SEND_CARD_ID as 00/00,
		/// SEND_SECTOR_DATA_AFTER_LOGGED_IN as 01/01, SEND_CARD_ID_AFTER_LOGGED_IN as 00/01, and
		/// SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT as 03/01.
		/// </summary>
		public enum WorkModes {
			SEND_CARD_ID = 0,
			SEND_SECTOR_DATA_AFTER_LOGGED_IN,
			SEND_CARD_ID_AFTER_LOGGED_IN,
			SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT,
		}

		/// <summary>
		/// MASTER makes CardWrite and CardRead use sector 9, block 0 and the NX key, whatever
		/// SectorNum and BlockNum hold. USER uses SectorNum, BlockNum and the user key.
		/// </summary>
		public enum CardsTypes {
			MASTER = 0,
			USER = 1,
		}

#endregion Public_Enums

#region Public_Properties
		/// <summary>
		/// Serial port number taken by the constructor, which rejects values below 1.
		/// </summary>
		private int mIntPortNum = -1;
		/// <summary>
		/// Card type byte taken from byte 1 of the last accepted Select reply. Write, clear and
		/// read accept 0x50 and 0x70. CardWrite first initialises a card reporting 0xDF, while
		/// CardClear and CardRead reject 0xDF.
		/// </summary>
		private byte mByteCardType = 0x50;
		/// <summary>
		/// RFID bytes from the last accepted Select reply, which is the reply without its first two
		/// bytes. The cyclic loops compare each new reply with this value to tell a new card from
		/// the one still lying on the reader.
		/// </summary>
		private byte[] mByteTabRFID = null;
		private CardRW.CardsTypes mCardType = CardRW.CardsTypes.USER;
		private CardRW.WorkModes mWorkMode = CardRW.WorkModes.SEND_CARD_ID;
		/// <summary>
		/// Sector for user cards. It defaults to 9, the same sector the master card uses, so by
		/// default the login also falls back to the NX key.
		/// </summary>
		private int mIntSectorNum = 9;
		/// <summary>
		/// Block within the sector that holds user data. CardRead of a master card overwrites it
		/// with byte 8 of the master block.
		/// </summary>
		private int mIntBlockNum = 0;
		/// <summary>
		/// At most five bytes; the UserData setter truncates longer input. In the two sector-data
		/// modes CardWrite copies exactly five bytes from here.
		/// </summary>
		private byte[] mByteTabUserData = null;
		/// <summary>
		/// When true, CardWrite replaces UserData with freshly generated unique bytes, but only for
		/// user cards in the two sector-data work modes.
		/// </summary>
		private bool mBoolGenerateUserDataBeforeWrite = false;
		/// <summary>
		/// When true, a successful write or clear sets output 3 on the reader through
		/// PortOutputSet.
		/// </summary>
		private bool mBoolAnnounceWithBuzzer = false;
		/// <summary>
		/// User key, kept at six bytes: the constructor creates it with six bytes, the setter
		/// writes in place, and CardRead of a master card replaces it with the six bytes found in
		/// the master block.
		/// </summary>
		private byte[] mByteTabKeyUser = null;
		/// <summary>
		/// Key tried for sector 9: as the only key when reading a master card, as a fallback login
		/// key when writing or clearing sector 9, and as the key CardWrite stores on master cards.
		/// </summary>
		private byte[] mByteTabKeyNX = null;
		/// <summary>
		/// Key that CardClear writes into both key positions of every sector it clears.
		/// </summary>
		private byte[] mByteTabKeyTransport = null;
		/// <summary>
		/// Extra keys tried in order after the first login attempts fail. Entries that are not six
		/// bytes long are skipped.
		/// </summary>
		private ArrayList mArrayListKeys = null;
		/// <summary>
		/// Key that opened the sector in the last CardRead. Every operation resets it to an empty
		/// array at its start.
		/// </summary>
		private byte[] mByteTabKeyUsedToLogin = null;
		private CardRW.KeyTypes mKeyType = CardRW.KeyTypes.UNKNOWN;
#endregion Public_Properties

#region Private_Members
		/// <summary>
		/// Connection object shared by all operations; each operation opens it with Connect and
		/// closes it in finally.
		/// </summary>
		private PACPL mPACPL = null;
		/// <summary>
		/// Worker thread shared by all AsyncStart methods and by StopOperation, so each instance
		/// runs at most one background operation at a time.
		/// </summary>
		private Thread mThread = null;
		/// <summary>
		/// Reset to false when an operation starts, and set to true only after all its steps have
		/// passed.
		/// </summary>
		private bool mBoolOperationSucceed = false;
		/// <summary>
		/// Reset to empty when an operation starts; it holds the message of the exception that
		/// ended the last operation, except cancellations and aborts.
		/// </summary>
		private string mStrErrorMessage = "";
		// pro volání generateUserData
		private static string mStrPathUsersDataFile;
		/// <summary>
		/// String forms of user data already issued. It stays null until the first uniqueness check
		/// loads the file.
		/// </summary>
		private static ArrayList mArrayListUserData;
		/// <summary>
		/// Created on the first call to UserDataGenerateUnique and reused afterwards.
		/// </summary>
		private static RandomNumberGenerator mRandom;
#endregion Private_Members

#endregion deklaration

#region Public_Header

		/// <summary>
		/// Validates the port number before any device object is built. The PACPL object only
		/// receives the serial configuration here; each operation later connects through it.
		/// </summary>
		public CardRW(int tIntPortNum) {
			String tStrMessage;
			if (tIntPortNum < 1) {
				tStrMessage = "CardRW_Exception_SelectReader";
				throw new Exception(tStrMessage);
			}
			this.mIntPortNum = tIntPortNum;

			CommunicationInterfaceConfigSerial config = new CommunicationInterfaceConfigSerial();
			config.PortNum = tIntPortNum;
			this.mPACPL = new PACPL(config);

			// The buffers start as empty arrays rather than null. This lets the copying getters
			// and the RFID comparison in the cyclic loops work before any card has been seen.
			mByteTabRFID = new byte[0];
			mByteTabUserData = new byte[0];
			// The user key and the transport key both start as six 0xFF bytes.
			mByteTabKeyUser = new byte[0x06] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
			mByteTabKeyNX = new byte[0x06] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
			mByteTabKeyTransport = new byte[0x06] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
			mArrayListKeys = new ArrayList();
			mByteTabKeyUsedToLogin = new byte[0];
		}

		/// <summary>
		/// Returns a copy, so a caller cannot change the stored RFID through the returned array.
		/// </summary>
		public byte[] RFIDBytes {
			get {
				byte[] tByteTab = new byte[this.mByteTabRFID.Length];
				for (int i = 0; i < this.mByteTabRFID.Length; i++) {
					tByteTab[i] = this.mByteTabRFID[i];
				}
				return tByteTab;
			}
		}

		/// <summary>
		/// The text format comes entirely from Utilities.ConvertByteArrayToStr, the same conversion
		/// the user data registry uses.
		/// </summary>
		public String RFID {
			get {
				return Utilities.ConvertByteArrayToStr(this.mByteTabRFID);
			}
		}

		/// <summary>
		/// Card type byte from the last accepted Select reply.
		/// </summary>
		private byte RFIDCardType {
			get {
				return this.mByteCardType;
			}
		}

		/// <summary>
		/// Read by CardWrite and CardRead to choose between the master layout on sector 9 and the
		/// user layout on SectorNum.
		/// </summary>
		public CardRW.CardsTypes CardType {
			get {
				return this.mCardType;
			}
			set {
				this.mCardType = value;
			}
		}

		/// <summary>
		/// Read by CardWrite to build the data block and by CardRead to decode it; CardRead of a
		/// master card overwrites it.
		/// </summary>
		public CardRW.WorkModes WorkMode {
			get {
				return this.mWorkMode;
			}
			set {
				this.mWorkMode = value;
			}
		}

		/// <summary>
		/// Not used for master cards in CardWrite and CardRead, but CardWrite stores it inside the
		/// master block as byte 7. CardClear always uses it directly.
		/// </summary>
		public int SectorNum {
			get {
				return this.mIntSectorNum;
			}
			set {
				this.mIntSectorNum = value;
			}
		}

		/// <summary>
		/// Stored into byte 8 of the master block by CardWrite; CardRead of a master card sets it
		/// first to 0 and then to byte 8.
		/// </summary>
		public int BlockNum {
			get {
				return this.mIntBlockNum;
			}
			set {
				this.mIntBlockNum = value;
			}
		}

		/// <summary>
		/// Returns a copy, so later changes to the returned array do not reach the stored data.
		/// </summary>
		public byte[] UserData {
			get {
				byte[] tByteTab = new byte[this.mByteTabUserData.Length];
				for (int i = 0; i < this.mByteTabUserData.Length; i++) {
					tByteTab[i] = this.mByteTabUserData[i];
				}
				return tByteTab;
			}
			// Null gives an empty array. Longer input keeps only its first five bytes, for example
			// seven bytes become the first five. Shorter input is stored as given, but then the
			// five-byte copy in CardWrite's sector-data modes throws and the write fails.
			set {
				if (value == null) {
					this.mByteTabUserData = new byte[0];
					return;
				}
				int tIntLen = value.Length;
				if (tIntLen > 0x05) {
					tIntLen = 0x05;
				}
				this.mByteTabUserData = new byte[tIntLen];
				for (int i = 0; i < tIntLen; i++) {
					this.mByteTabUserData[i] = value[i];
				}
			}
		}

		/// <summary>
		/// Only CardWrite and CardWriteCyclically read this flag.
		/// </summary>
		public bool GenerateUserDataBeforeWrite {
			get {
				return this.mBoolGenerateUserDataBeforeWrite;
			}
			set {
				this.mBoolGenerateUserDataBeforeWrite = value;
			}
		}

		/// <summary>
		/// Checked only after an operation has succeeded, so a failed operation never sets the
		/// output.
		/// </summary>
		public bool AnnounceWithBuzzer {
			get {
				return this.mBoolAnnounceWithBuzzer;
			}
			set {
				this.mBoolAnnounceWithBuzzer = value;
			}
		}

		/// <summary>
		/// Returns a copy of the six-byte key.
		/// </summary>
		public byte[] KeyUser {
			get {
				byte[] tByteTab = new byte[this.mByteTabKeyUser.Length];
				for (int i = 0; i < this.mByteTabKeyUser.Length; i++) {
					tByteTab[i] = this.mByteTabKeyUser[i];
				}
				return tByteTab;
			}
			// Writes into the existing six-byte array. Input shorter than six bytes is padded with
			// 0xFF and longer input is cut off, so {1,2,3} becomes 01 02 03 FF FF FF. Null resets
			// all six bytes to 0xFF.
			set {
				if (value == null) {
					this.mByteTabKeyUser = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
					return;
				}
				for (int i = 0; i < this.mByteTabKeyUser.Length; i++) {
					if (i < value.Length) {
						this.mByteTabKeyUser[i] = value[i];
					} else {
						this.mByteTabKeyUser[i] = 0xFF;
					}
				}
			}
		}

		/// <summary>
		/// Replaces the whole list. The list itself is copied, but the byte arrays inside are
		/// shared with the caller. Every item must be a non-null byte array, because the login
		/// loops cast each item to byte[] and read its Length.
		/// </summary>
		public ArrayList Keys {
			set {
				this.mArrayListKeys.Clear();
				if (value != null) {
					this.mArrayListKeys.AddRange(value);
				}
			}
		}

		/// <summary>
		/// Empty unless the last CardRead opened a user card, either with the user key or with a
		/// key from the list.
		/// </summary>
		public byte[] KeyUsedToLogin {
			get {
				byte[] tByteTab = new byte[this.mByteTabKeyUsedToLogin.Length];
				for (int i = 0; i < this.mByteTabKeyUsedToLogin.Length; i++) {
					tByteTab[i] = this.mByteTabKeyUsedToLogin[i];
				}
				return tByteTab;
			}
		}

		public CardRW.KeyTypes KeyType {
			get {
				return this.mKeyType;
			}
		}

		/// <summary>
		/// Reflects only the last operation; each cyclic loop reflects the card it processed last.
		/// </summary>
		public bool OperationSucceed {
			get {
				return this.mBoolOperationSucceed;
			}
		}

		public String ErrorMessage {
			get {
				return this.mStrErrorMessage;
			}
		}

		/// <summary>
		/// A plain delegate field called together with ProgressStatusEvent. Both run synchronously
		/// on the thread that runs the operation, which is the worker thread when an AsyncStart
		/// method started it.
		/// </summary>
		public delegate void DelegateProgressStatusEventArgs(CardRW.ProgressStatusEventArgs arg1);
		public DelegateProgressStatusEventArgs ProgressStatus;
		public delegate void EventHandlerSenderProgressStatusEventArgs(Object sender, CardRW.ProgressStatusEventArgs e);
		public event EventHandlerSenderProgressStatusEventArgs ProgressStatusEvent;

#endregion Public_Header
		
		#region Public_Methods

		/// <summary>
		/// Draws five random bytes from RandomNumberGenerator and draws again until their string
		/// form is not in the registry. The returned value is not recorded here; CardWrite records
		/// it only after the card has been written.
		/// </summary>
		public static byte[] UserDataGenerateUnique() {
			byte[] tByteTab = new byte[5];
			if (mRandom == null) {
				mRandom = RandomNumberGenerator.Create();
			}

			// The first uniqueness check loads the registry file. A collision only repeats the
			// draw, so the loop ends as soon as an unused value comes up.
			do {
				mRandom.GetBytes(tByteTab);
			} while (!UserDataCheckIfUnique(tByteTab));

			return tByteTab;
		}

		/// <summary>
		/// Returns false for null or empty input, so such data never counts as unique. The registry
		/// is loaded from the file on the first call, and values are compared by their string form.
		/// </summary>
		public static bool UserDataCheckIfUnique(byte[] tByteTabUserData) {
			if (tByteTabUserData == null || tByteTabUserData.Length == 0) {
				return false;
			}
			if (mArrayListUserData == null) {
				UserDataUsedReadFromFile();
			}
			String tStrUserData = Utilities.ConvertByteArrayToStr(tByteTabUserData);
			if (mArrayListUserData.Contains(tStrUserData)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Rebuilds the registry from usersData.dat in the entry assembly's directory, one entry
		/// per line. It also sets the path that UserDataUsedWriteToFile appends to. A missing file
		/// leaves the registry empty, and any error is swallowed and keeps whatever was read before
		/// it.
		/// </summary>
		private static void UserDataUsedReadFromFile() {
			mArrayListUserData = new ArrayList();
			mArrayListUserData.Clear();
			try {
				mStrPathUsersDataFile = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) + "\\usersData.dat";
				if (File.Exists(mStrPathUsersDataFile)) {
					String tStr = String.Empty;
					try {
						using (StreamReader tStreamReader = new StreamReader(mStrPathUsersDataFile)) {
							// Reading stops at the end of the file and also at the first empty
							// line, so entries after a blank line are not loaded.
							do {
								tStr = tStreamReader.ReadLine();
								if (!String.IsNullOrEmpty(tStr)) {
									mArrayListUserData.Add(tStr);
								}
							} while (!String.IsNullOrEmpty(tStr));
						}
					} catch {
					}
				}
			} catch {
			}
		}

		/// <summary>
		/// Appends the string form of the user data to the file and to the in-memory registry, but
		/// only if the data is not already present.
		/// </summary>
		private static void UserDataUsedWriteToFile(byte[] tByteTabUserData) {
			String tStrUserData = Utilities.ConvertByteArrayToStr(tByteTabUserData);
			try {
				// The uniqueness check comes first: on first use it loads the registry and sets
				// mStrPathUsersDataFile, which the StreamWriter below needs.
				if (UserDataCheckIfUnique(tByteTabUserData)) {
					using (StreamWriter tStreamWriter = new StreamWriter(mStrPathUsersDataFile, true)) {
						tStreamWriter.WriteLine(tStrUserData);
					}
					// The in-memory list changes only after the file write has succeeded; errors
					// are swallowed silently.
					mArrayListUserData.Add(Utilities.ConvertByteArrayToStr(tByteTabUserData));
				}
			} catch {
			}
		}

		/// <summary>
		/// Connects, checks the firmware and turns autoreader mode off, in two steps with a maximum
		/// of 2. Progress therefore runs 0% for CONN_CHECK, 50% for AUTOREADER_CONFIG, then the
		/// closing 100%.
		/// </summary>
		public void DeviceConfigure() {
			String tStrMessage;
			CardRW.OperationsTypes tOperationType = CardRW.OperationsTypes.NOP;
			int tIntOperationNum = 0;
			int tIntOperationNumMax = 2;
			this.mBoolOperationSucceed = false;
			this.mStrErrorMessage = "";
			this.mByteTabKeyUsedToLogin = new byte[0];
			try {
				// If Connect returns false, the else branch throws UnableOpenConn. The catch below
				// reports it as FAILED with step NOP, since no step has started yet.
				if (this.mPACPL.Connect()) {
					#region Kontrola připojení a jeho nastavení
					tOperationType = CardRW.OperationsTypes.CONN_CHECK;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
					// A null reply means the reader did not answer. Otherwise the upper-cased
					// string must start with one of the two accepted prefixes, so the check
					// ignores case.
					String tStrFirmwareVersion = this.mPACPL.FirmwareVersionGet();
					if (tStrFirmwareVersion == null) {
						tStrMessage = "CardRW_Exception_ConnCheck";
						throw new Exception(tStrMessage);
					} else if (!tStrFirmwareVersion.ToUpper().StartsWith("PAC-PU") && !tStrFirmwareVersion.ToUpper().StartsWith("PROXY-5MS-USB")) {
						tStrMessage = "CardRW_Exception_IncorrectDeviceType";
						throw new Exception(tStrMessage);
					}
					tIntOperationNum += 1;
					#endregion Kontrola připojení a jeho nastavení

					#region Vypnutí autoreader módu
					tOperationType = CardRW.OperationsTypes.AUTOREADER_CONFIG;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
					// Autoreader mode is switched off here; if the reader refuses, the
					// configuration fails.
					if (!this.mPACPL.AutoreaderSetEnableState(false)) {
						tStrMessage = "CardRW_Exception_UnableConfigAutoreader";
						throw new Exception(tStrMessage);
					}
					tIntOperationNum += 1;
					#endregion Vypnutí autoreader módu

					// Set only after both steps have passed; the finally block uses this flag for
					// its closing status.
					this.mBoolOperationSucceed = true;
				} else {
					tStrMessage = "CardRW_Exception_UnableOpenConn";
					throw new Exception(tStrMessage);
				}
			} catch (Exception exc) {
				// A cancellation or thread abort leaves ErrorMessage empty and reports ABORTED.
				// Any other exception stores its message and reports FAILED at the step where it
				// happened.
				if (exc is OperationCanceledException || exc is ThreadAbortException) {
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.ABORTED, (tIntOperationNum * 100) / tIntOperationNumMax);
				} else {
					this.mStrErrorMessage = exc.Message;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.FAILED, (tIntOperationNum * 100) / tIntOperationNumMax);
				}
				// Rethrows, so a synchronous caller sees the failure; the Async wrapper swallows
				// it.
				throw;
			} finally {
				// Runs after both success and failure, so every run ends with a NOP event at 100%
				// and a Disconnect, even after an early throw.
				if (this.mBoolOperationSucceed) {
					OnProgressStatusChanged(CardRW.OperationsTypes.NOP, CardRW.OperationsStatus.SUCCEED, 100);
				} else {
					OnProgressStatusChanged(CardRW.OperationsTypes.NOP, CardRW.OperationsStatus.FAILED, 100);
				}
				this.mPACPL.Disconnect();
			}
		}

		/// <summary>
		/// Any exception is dropped here, so a background caller learns the outcome only from
		/// OperationSucceed, ErrorMessage and the progress events.
		/// </summary>
		private void DeviceConfigureAsync() {
			try {
				this.DeviceConfigure();
			} catch {
			}
		}

		/// <summary>
		/// Starts a new worker only if none is alive. While any background operation of this
		/// instance is still running, the call does nothing.
		/// </summary>
		public void DeviceConfigureAsyncStart() {
			if (this.mThread == null || !this.mThread.IsAlive) {
				ThreadStart threadDelegate = new ThreadStart(DeviceConfigureAsync);
				this.mThread = new Thread(threadDelegate);
				this.mThread.Start();
			}
		}

		/// <summary>
		/// Polls Select every 100 ms until a card answers. With tIntTryCount above zero the number
		/// of polls is limited; with zero or less it waits until a card appears or the thread is
		/// aborted.
		/// </summary>
		public void WaitForCard(int tIntTryCount) {
			String tStrMessage;
			CardRW.OperationsTypes tOperationType = CardRW.OperationsTypes.NOP;
			int tIntOperationNum = 0;
			int tIntOperationNumMax = 2;
			byte[] tByteTabRetVal = null;
			this.mBoolOperationSucceed = false;
			this.mStrErrorMessage = "";
			this.mByteTabKeyUsedToLogin = new byte[0];
			// RFID is cleared at the start, so a wait that finds no card leaves RFID empty.
			this.mByteTabRFID = new byte[0];
			// The limit widens the progress range. With 3 tries the maximum is 5; the counter goes
			// from 1 to 5 on failed polls, so up to four Select calls happen, reported at 20, 40,
			// 60 and 80%.
			if (tIntTryCount > 0) {
				tIntOperationNumMax += tIntTryCount;
			}
			try {
				if (this.mPACPL.Connect()) {
					#region Kontrola připojení a jeho nastavení
					tOperationType = CardRW.OperationsTypes.CONN_CHECK;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
					String tStrFirmwareVersion = this.mPACPL.FirmwareVersionGet();
					if (tStrFirmwareVersion == null) {
						tStrMessage = "CardRW_Exception_ConnCheck";
						throw new Exception(tStrMessage);
					} else if (!tStrFirmwareVersion.ToUpper().StartsWith("PAC-PU") && !tStrFirmwareVersion.ToUpper().StartsWith("PROXY-5MS-USB")) {
						tStrMessage = "CardRW_Exception_IncorrectDeviceType";
						throw new Exception(tStrMessage);
					}
					tIntOperationNum += 1;
					#endregion Kontrola připojení a jeho nastavení
					bool tBoolDataFromTheCardWasCaught = false;
					tOperationType = CardRW.OperationsTypes.WAITING_FOR_CARD;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
					do {
						// vyvolání select a převzetí jeho stavu
						// pokud vše proběhne OK, převezmu RFID pro další zpracování a z cyklu vyskočím
						// pokud není kartička, tak čekám dál na kartu
						tByteTabRetVal = this.mPACPL.Select(true);
						// Rule for an accepted Select reply: at least three bytes, status 0x00 in
						// byte 0, card type in byte 1, RFID from byte 2 onward. For example 00 50
						// A1 B2 C3 D4 gives type 0x50 and RFID A1 B2 C3 D4.
						if (tByteTabRetVal != null && tByteTabRetVal.Length > 2 && tByteTabRetVal[0] == 0x00) {
							byte[] tByteTabRFID = new byte[tByteTabRetVal.Length - 2];
							for (int i = 0; i < tByteTabRetVal.Length - 2; i++) {
								tByteTabRFID[i] = tByteTabRetVal[i + 2];
							}
							tBoolDataFromTheCardWasCaught = true;
							mByteTabRFID = tByteTabRFID;
							mByteCardType = tByteTabRetVal[1];
							OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.SUCCEED, (tIntOperationNum * 100) / tIntOperationNumMax);
							break;
						} else {
							#region progress status
							// Each empty poll sends a FAILED event for WAITING_FOR_CARD, so
							// listeners get one such event about every 100 ms while waiting.
							OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.FAILED, (tIntOperationNum * 100) / tIntOperationNumMax);
							#endregion progress status
							// Without a limit the counter stays put, so the while condition never
							// ends the loop; only the break on an accepted reply does.
							if (tIntTryCount > 0) {
								tIntOperationNum += 1;
							}
							Thread.Sleep(100);
						}
					} while (tIntOperationNum < tIntOperationNumMax);
					tIntOperationNum += 1;
					// Running out of polls throws nothing. The result is OperationSucceed false,
					// an empty ErrorMessage and a closing FAILED event.
					this.mBoolOperationSucceed = tBoolDataFromTheCardWasCaught;
				} else {
					tStrMessage = "CardRW_Exception_UnableOpenConn";
					throw new Exception(tStrMessage);
				}
			} catch (Exception exc) {
				if (exc is OperationCanceledException || exc is ThreadAbortException) {
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.ABORTED, (tIntOperationNum * 100) / tIntOperationNumMax);
				} else {
					this.mStrErrorMessage = exc.Message;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.FAILED, (tIntOperationNum * 100) / tIntOperationNumMax);
				}
				throw;
			} finally {
				OnProgressStatusChanged(CardRW.OperationsTypes.NOP, this.mBoolOperationSucceed ? CardRW.OperationsStatus.SUCCEED : CardRW.OperationsStatus.FAILED, 100);
				this.mPACPL.Disconnect();
			}
		}

		/// <summary>
		/// Passes -1, so the background wait has no limit and ends only when a card arrives or
		/// StopOperation aborts it.
		/// </summary>
		private void WaitForCardAsync() {
			try {
				WaitForCard(-1);
			} catch {
			}
		}
		public void WaitForCardAsyncStart() {
			if (this.mThread == null || !this.mThread.IsAlive) {
				ThreadStart threadDelegate = new ThreadStart(WaitForCardAsync);
				this.mThread = new Thread(threadDelegate);
				this.mThread.Start();
			}
		}

		/// <summary>
		/// Writes one card: connect and check firmware, select, initialise if needed, log in, write
		/// the data block, then write block 3 with keys and access bytes. For a user card in a
		/// sector-data mode it finally records the user data in the registry. The progress maximum
		/// is 5, or 7 when the card needs initialising.
		/// </summary>
		public void CardWrite() {
			String tStrMessage;
			CardRW.OperationsTypes tOperationType = CardRW.OperationsTypes.NOP;
			int tIntOperationNum = 0;
			int tIntOperationNumMax = 5;
			this.mBoolOperationSucceed = false;
			this.mStrErrorMessage = "";
			this.mByteTabKeyUsedToLogin = new byte[0];
			this.mKeyType = CardRW.KeyTypes.UNKNOWN;
			byte[] tByteTabRetVal = null;
			// Local copies let a master write target sector 9, block 0 while SectorNum and
			// BlockNum stay unchanged, because those two values go into the master block as bytes
			// 7 and 8.
			int tIntSectorNum = this.mIntSectorNum;
			int tIntBlockNum = this.mIntBlockNum;
			if (this.mCardType == CardsTypes.MASTER) {
				tIntSectorNum = 0x09; // master
				tIntBlockNum = 0;
			}
			try {
				if (this.mPACPL.Connect()) {
					#region Kontrola připojení a jeho nastavení
					tOperationType = CardRW.OperationsTypes.CONN_CHECK;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
					String tStrFirmwareVersion = this.mPACPL.FirmwareVersionGet();
					if (tStrFirmwareVersion == null) {
						tStrMessage = "CardRW_Exception_ConnCheck";
						throw new Exception(tStrMessage);
					} else if (!tStrFirmwareVersion.ToUpper().StartsWith("PAC-PU") && !tStrFirmwareVersion.ToUpper().StartsWith("PROXY-5MS-USB")) {
						tStrMessage = "CardRW_Exception_IncorrectDeviceType";
						throw new Exception(tStrMessage);
					}
					tIntOperationNum += 1;
					#endregion Kontrola připojení a jeho nastavení

					#region 0 - hledání karty a zjištění jejího RFID
					tOperationType = CardRW.OperationsTypes.WAITING_FOR_CARD;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
					// Only one Select attempt is made; if no card is present, the write fails at
					// once with UnableToSelect.
					tByteTabRetVal = this.mPACPL.Select(true);
					if (tByteTabRetVal != null && tByteTabRetVal.Length > 2 && tByteTabRetVal[0] == 0x00) {
						byte[] tByteTabRFID = null;
						tByteTabRFID = new byte[tByteTabRetVal.Length - 2];
						for (int i = 0; i < tByteTabRetVal.Length - 2; i++) {
							tByteTabRFID[i] = tByteTabRetVal[i + 2];
						}
						this.mByteTabRFID = tByteTabRFID;
						this.mByteCardType = tByteTabRetVal[1];
						OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.SUCCEED, (tIntOperationNum * 100) / tIntOperationNumMax);
					} else {
						tStrMessage = "CardRW_Exception_UnableToSelect";
						throw new Exception(tStrMessage);
					}
					tIntOperationNum += 1;
					#endregion 0 - hledání karty a zjištění jejího RFID

					#region 1 - inicializace nové kartičky
					// A 0xDF card is initialised with InitCardSL1, which gets the same sixteen
					// 0xFF bytes for every argument, and is then selected again. The maximum grows
					// by 2 so the percentages still reach 100: after the first select the counter
					// is 2 of 7, which gives 28%.
					if (this.mByteCardType == 0xDF) {
						tIntOperationNumMax += 2;
						tOperationType = CardRW.OperationsTypes.CARD_INIT;
						OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
						// jakmile je to nová kartička, tak ji inicializuju
						tByteTabRetVal = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
						if (!this.mPACPL.InitCardSL1(tByteTabRetVal, tByteTabRetVal, tByteTabRetVal, tByteTabRetVal, tByteTabRetVal)) {
							tStrMessage = "CardRW_Exception_UnableToInitNewCard";
							throw new Exception(tStrMessage);
						}
						tIntOperationNum += 1;
						// a budu hledat kartičku znovu, abych převzal její RFID a typ
						tOperationType = CardRW.OperationsTypes.WAITING_FOR_CARD;
						tByteTabRetVal = this.mPACPL.Select(true);
						if (tByteTabRetVal != null && tByteTabRetVal.Length > 2 && tByteTabRetVal[0] == 0x00) {
							byte[] tByteTabRFID = null;
							tByteTabRFID = new byte[tByteTabRetVal.Length - 2];
							for (int i = 0; i < tByteTabRetVal.Length - 2; i++) {
								tByteTabRFID[i] = tByteTabRetVal[i + 2];
							}
							this.mByteTabRFID = tByteTabRFID;
							this.mByteCardType = tByteTabRetVal[1];
							OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.SUCCEED, (tIntOperationNum * 100) / tIntOperationNumMax);
						} else {
							tStrMessage = "CardRW_Exception_UnableToSelect";
							throw new Exception(tStrMessage);
						}
						tIntOperationNum += 1;
					} else if (this.mByteCardType != 0x50 && this.mByteCardType != 0x70) {
						tStrMessage = "CardRW_Exception_UnsupportedType";
						throw new Exception(tStrMessage);
					}

					#endregion 1 - inicializace nové kartičky

					#region 2 - přihlášení ke karticce
					tOperationType = CardRW.OperationsTypes.CARD_LOGIN;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
					// vyvolám přihlášení na sektor se zadaným klíčem A, pokud to neprojde a jde o sektor 9, tak zkusím klíč NX, a pak klíče ze seznamu
					bool tBoolLogged = false;
					// Each login attempt loads a key with MifareKeyDynamicWrite, selects the card
					// again and logs in with key type A. If a key cannot be loaded, the whole
					// operation ends; if a login is refused, the next key is tried.
					if (!this.mPACPL.MifareKeyDynamicWrite(this.mByteTabKeyUser)) {
						tStrMessage = "CardRW_Exception_UnableWriteKey";
						throw new Exception(tStrMessage);
					}
					tByteTabRetVal = this.mPACPL.Select(true);
					// The NX fallback is tried only for sector 9, which every master write uses
					// and a user write uses only when SectorNum is 9.
					if (this.mPACPL.MifareLoginSectorWithDynamic(tIntSectorNum, PACPL.KeyType.A)) {
						tBoolLogged = true;
					} else if (tIntSectorNum == 9) { // master
						// tady zkusím klíč NX
						if (!this.mPACPL.MifareKeyDynamicWrite(this.mByteTabKeyNX)) {
							tStrMessage = "CardRW_Exception_UnableWriteKey";
							throw new Exception(tStrMessage);
						}
						tByteTabRetVal = this.mPACPL.Select(true);
						if (this.mPACPL.MifareLoginSectorWithDynamic(tIntSectorNum, PACPL.KeyType.A)) {
							tBoolLogged = true;
						}
					}
					// List keys are tried in list order, entries whose length is not six are
					// skipped, and the first successful login ends the search.
					if (!tBoolLogged && this.mArrayListKeys.Count > 0) {
						foreach (byte[] tByteTabKey in this.mArrayListKeys) {
							if (tByteTabKey.Length == 0x06) {
								if (!this.mPACPL.MifareKeyDynamicWrite(tByteTabKey)) {
									tStrMessage = "CardRW_Exception_UnableWriteKey";
									throw new Exception(tStrMessage);
								}
								tByteTabRetVal = this.mPACPL.Select(true);
								if (this.mPACPL.MifareLoginSectorWithDynamic(tIntSectorNum, PACPL.KeyType.A)) {
									tBoolLogged = true;
									break;
								}
							}
						}
					}
					if (!tBoolLogged) {
						tStrMessage = "CardRW_Exception_UnableToLogin";
						throw new Exception(tStrMessage);
					}
					tIntOperationNum += 1;
					#endregion 2 - přihlášení ke kartičce

					#region 3 - přeformátování karty
					// The data block starts as sixteen 0xFF bytes; any byte that the chosen layout
					// does not set stays 0xFF.
					byte[] tByteTabData = new byte[0x10];
					for (int i = 0; i < tByteTabData.Length; i++) {
						tByteTabData[i] = 0xFF;
					}
					// CardRead decodes this block again: bytes 1 to 6 become KeyUser, bytes 0 and
					// 11 give WorkMode, byte 7 gives SectorNum and byte 8 gives BlockNum. Both
					// methods must keep these positions the same.
					if (this.mCardType == CardRW.CardsTypes.MASTER) { // jedná se o nastavení master karty
						tByteTabData[0] = 0x00; // badge type
						Buffer.BlockCopy(this.mByteTabKeyUser, 0, tByteTabData, 0x01, 6); // kód zákaznické instituce - klíč A
						tByteTabData[0x07] = (byte)mIntSectorNum; // Secteur_De_Badge - sektor aktivní karty
						tByteTabData[0x08] = (byte)mIntBlockNum; // Bloc_De_Badge
						tByteTabData[0x09] = 0; // Usage local
						tByteTabData[0x0A] = 0x28; // Feature avec pile
						tByteTabData[0x0B] = 0x00; // Query on
						tByteTabData[0x0C] = 0x00; // HEADER - prazdne
						tByteTabData[0x0D] = 0x00; // HEADER - prazdne
						tByteTabData[0x0E] = 0x00; // HEADER - prazdne
						tByteTabData[0x0F] = 0x00; // HEADER - prazdne
						// WorkMode
						if (this.mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN) {
							// The mode bytes overwrite the zeros set above; SEND_CARD_ID matches
							// no branch and keeps 00 in both bytes.
							tByteTabData[0x0] = 0x01;
							tByteTabData[0x0B] = 0x01;
						} else if (this.mWorkMode == CardRW.WorkModes.SEND_CARD_ID_AFTER_LOGGED_IN) {
							tByteTabData[0x0] = 0x00;
							tByteTabData[0x0B] = 0x01;
						} else if (this.mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT) {
							tByteTabData[0x0] = 0x03;
							tByteTabData[0x0B] = 0x01;
						}
						// A master card gets the NX key in its key block in step 4.
						this.mKeyType = CardRW.KeyTypes.NX;
					} else { // jedná se o uživatelskou karticku
						// The new value is generated before the block is built, so the value
						// written to the card is the one recorded in the registry after the key
						// block has been written.
						if (this.mBoolGenerateUserDataBeforeWrite) {
							if (mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN || mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT) {
								this.mByteTabUserData = CardRW.UserDataGenerateUnique();
							}
						}
						// WorkMode
						if (this.mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN) {
							// Bytes 0 to 4 hold the user data and bytes 5 to 15 stay 0xFF.
							// UserData must hold at least five bytes, or this copy throws.
							Buffer.BlockCopy(this.mByteTabUserData, 0, tByteTabData, 0, 0x05);
							this.mKeyType = CardRW.KeyTypes.USER;
						} else if (this.mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT) {
							// Bytes 0 to 4 hold the user data and bytes 5 to 7 the first three
							// RFID bytes, which CardRead compares after decrypting. This needs an
							// RFID of at least three bytes.
							Buffer.BlockCopy(this.mByteTabUserData, 0, tByteTabData, 0, 0x05);
							tByteTabData[0x05] = this.mByteTabRFID[0];
							tByteTabData[0x06] = this.mByteTabRFID[1];
							tByteTabData[0x07] = this.mByteTabRFID[2];
							TEA tTea = new TEA(0x49B68CA2, 0x97BB9D3C, 0x123AA8CF, 0x9C9342A7);
							// The cipher changes the buffer in place, working on 8-byte blocks
							// from index 0 up to the end of the array, so both halves of the
							// 16-byte block go through it.
							tTea.Encrypt(tByteTabData, 0, 8);
							this.mKeyType = CardRW.KeyTypes.USER;
						} else if (this.mWorkMode == CardRW.WorkModes.SEND_CARD_ID_AFTER_LOGGED_IN) {
							// No data block is written, but the key type is USER, so step 4 still
							// writes the user key into block 3.
							tByteTabData = new byte[0];
							mKeyType = CardRW.KeyTypes.USER;
						} else {
							// For SEND_CARD_ID nothing is written at all: the empty buffer skips
							// the data write and UNKNOWN makes step 4 skip block 3.
							tByteTabData = new byte[0];
							this.mKeyType = CardRW.KeyTypes.UNKNOWN;
						}
					}
					tOperationType = CardRW.OperationsTypes.CARD_WRITE;
					// The counter advances even when the write is skipped, so the later
					// percentages stay the same in every mode.
					if (tByteTabData.Length > 0) {
						OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
						if (!this.mPACPL.MifareBlockWrite(tIntBlockNum, tByteTabData)) {
							tStrMessage = "CardRW_Exception_UnableWriteData";
							throw new Exception(tStrMessage);
						}
					}
					tIntOperationNum += 1;
					#endregion 3 - přeformátování karty

					#region 4 - aktualizace klíčů A a B
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
					// Block 3 is built with the key in bytes 0 to 5 and again in bytes 10 to 15,
					// the access bytes in 6 to 8, and byte 9 as set below; unset bytes stay 0.
					tByteTabData = new byte[0x10];
					// výpočet access bitů: datové bloky 0, 1, 2 v režimu 0, trailer v režimu 1
					byte tByteAccessBlock0, tByteAccessBlock1, tByteAccessBlock2, tByteAccessTrailer, tByteC1, tByteC2, tByteC3;
					tByteAccessBlock0 = 0;
					tByteAccessBlock1 = 0;
					tByteAccessBlock2 = 0;
					tByteAccessTrailer = 1;
					// Bit 3 of each C value is for the key block and bits 0 to 2 are for blocks 0
					// to 2. With data blocks at 0 and the key block at 1, this gives C1 = 0, C2 =
					// 0 and C3 = 0x08.
					tByteC1 = (byte)(((tByteAccessTrailer & 0x04) << 1) | (tByteAccessBlock2 & 0x04) | ((tByteAccessBlock1 & 0x04) >> 1) | ((tByteAccessBlock0 & 0x04) >> 2));
					tByteC2 = (byte)(((tByteAccessTrailer & 0x02) << 2) | ((tByteAccessBlock2 & 0x02) << 1) | (tByteAccessBlock1 & 0x02) | ((tByteAccessBlock0 & 0x02) >> 1));
					tByteC3 = (byte)(((tByteAccessTrailer & 0x01) << 3) | ((tByteAccessBlock2 & 0x01) << 2) | ((tByteAccessBlock1 & 0x01) << 1) | (tByteAccessBlock0 & 0x01));
					// Each access byte pairs inverted and plain nibbles. Here byte 6 is ~C2:~C1 =
					// 0xFF, byte 7 is C1:~C3 = 0x07, and byte 8 is C3:C2 = 0x80.
					tByteTabData[0x06] = (byte)(((~tByteC2 << 4) & 0xF0) | (~tByteC1 & 0x0F));
					tByteTabData[0x07] = (byte)(((tByteC1 << 4) & 0xF0) | (~tByteC3 & 0x0F));
					tByteTabData[0x08] = (byte)(((tByteC3 << 4) & 0xF0) | (tByteC2 & 0x0F));
					tByteTabData[0x09] = 0x69; // user byte nastav na 0x69
					//zapis klíče
					if (this.mKeyType == CardRW.KeyTypes.NX) {
						// The key chosen in step 3 fills both key positions.
						Buffer.BlockCopy(this.mByteTabKeyNX, 0, tByteTabData, 0x00, this.mByteTabKeyNX.Length);
						Buffer.BlockCopy(this.mByteTabKeyNX, 0, tByteTabData, 0x0A, this.mByteTabKeyNX.Length);
					} else if (this.mKeyType == CardRW.KeyTypes.USER) {
						Buffer.BlockCopy(this.mByteTabKeyUser, 0, tByteTabData, 0x00, this.mByteTabKeyUser.Length);
						Buffer.BlockCopy(this.mByteTabKeyUser, 0, tByteTabData, 0x0A, this.mByteTabKeyUser.Length);
					}
					// Block 3 is written only when step 3 chose a key type, so a SEND_CARD_ID user
					// card keeps its existing keys.
					if (this.mKeyType != CardRW.KeyTypes.UNKNOWN && !this.mPACPL.MifareBlockWrite(3, tByteTabData)) {
						tStrMessage = "CardRW_Exception_UnableWriteData";
						throw new Exception(tStrMessage);
					}
					// jedná se o nastavení uživatelské karticky
					if (this.mCardType == CardRW.CardsTypes.USER) {
						// The registry entry is added only after both writes have passed, so a
						// failed write does not use up the value. Data given by the caller is
						// recorded as well as generated data.
						if (mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN || mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT) {
							UserDataUsedWriteToFile(this.mByteTabUserData);
						}
					}
					tIntOperationNum += 1;
					#endregion 4 - aktualizace klíčů A a B
					this.mBoolOperationSucceed = true;
					// The reader output is set only after a successful write.
					if (mBoolAnnounceWithBuzzer && mBoolOperationSucceed) {
						this.mPACPL.PortOutputSet(3, true);
					}
				} else {
					tStrMessage = "CardRW_Exception_UnableOpenConn";
					throw new Exception(tStrMessage);
				}
			} catch (Exception exc) {
				if (exc is OperationCanceledException || exc is ThreadAbortException) {
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.ABORTED, (tIntOperationNum * 100) / tIntOperationNumMax);
				} else {
					this.mStrErrorMessage = exc.Message;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.FAILED, (tIntOperationNum * 100) / tIntOperationNumMax);
				}
				throw;
			} finally {
				OnProgressStatusChanged(CardRW.OperationsTypes.NOP, this.mBoolOperationSucceed ? CardRW.OperationsStatus.SUCCEED : CardRW.OperationsStatus.FAILED, 100);
				this.mPACPL.Disconnect();
			}
		}

		/// <summary>
		/// Exceptions are dropped here; results remain readable through the properties and events.
		/// </summary>
		private void CardWriteAsync() {
			try {
				this.CardWrite();
			} catch {
			}
		}

		/// <summary>
		/// Same single-worker rule as the other AsyncStart methods: the call does nothing while any
		/// background operation is running.
		/// </summary>
		public void CardWriteAsyncStart() {
			if (this.mThread == null || !this.mThread.IsAlive) {
				ThreadStart threadDelegate = new ThreadStart(CardWriteAsync);
				this.mThread = new Thread(threadDelegate);
				this.mThread.Start();
			}
		}


		/// <summary>
		/// Connects and checks the firmware once, then loops over cards for good. For each card it
		/// waits until a card different from the last one processed answers, then runs the same
		/// steps as CardWrite. A failure on one card is reported and the loop goes on; only a
		/// cancellation or thread abort breaks it.
		/// </summary>
		private void CardWriteCyclically() {
			String tStrMessage;
			CardRW.OperationsTypes tOperationType = CardRW.OperationsTypes.NOP;
			int tIntOperationNum = 0;
			int tIntOperationNumMax = 5;
			this.mBoolOperationSucceed = false;
			this.mStrErrorMessage = "";
			this.mByteTabKeyUsedToLogin = new byte[0];
			this.mKeyType = CardRW.KeyTypes.UNKNOWN;
			byte[] tByteTabRetVal = null;
			// The master override is worked out once, before the loop, so CardType changes made
			// while the loop runs do not move the target sector.
			int tIntSectorNum = this.mIntSectorNum;
			int tIntBlockNum = this.mIntBlockNum;
			if (this.mCardType == CardsTypes.MASTER) {
				tIntSectorNum = 0x09; // master
				tIntBlockNum = 0;
			}

			// The finally block at the end runs only after the loop has ended, so the reader stays
			// connected across all cards.
			try {
				if (this.mPACPL.Connect()) {
					#region Kontrola připojení a jeho nastavení
					tOperationType = CardRW.OperationsTypes.CONN_CHECK;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
					String tStrFirmwareVersion = this.mPACPL.FirmwareVersionGet();
					if (tStrFirmwareVersion == null) {
						tStrMessage = "CardRW_Exception_ConnCheck";
						throw new Exception(tStrMessage);
					} else if (!tStrFirmwareVersion.ToUpper().StartsWith("PAC-PU") && !tStrFirmwareVersion.ToUpper().StartsWith("PROXY-5MS-USB")) {
						tStrMessage = "CardRW_Exception_IncorrectDeviceType";
						throw new Exception(tStrMessage);
					}
					tIntOperationNum += 1;
					#endregion Kontrola připojení a jeho nastavení

					while (true) {
						#region cyklus pro provádění nastavování karet
						try {
							this.mBoolOperationSucceed = false;
							// Per-card reset. The counter restarts at 1 because the connection
							// check counts once for the whole run, and the maximum returns to 5
							// after a card that needed initialising raised it to 7.
							tIntOperationNum = 1;
							tIntOperationNumMax = 5;

							#region 0 - hledání karty a zjištění jejího RFID
							tOperationType = CardRW.OperationsTypes.WAITING_FOR_CARD;
							int tIntCardMissing = 0;
							bool tBoolCardWasChanged = false;
							// There is no timeout here; the loop keeps polling until a changed
							// card is seen.
							do {
								OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
								tByteTabRetVal = this.mPACPL.Select(true);
								if (tByteTabRetVal != null && tByteTabRetVal.Length > 2 && tByteTabRetVal[0] == 0x00) {
									tIntCardMissing = 0;
									byte[] tByteTabRFID = new byte[tByteTabRetVal.Length - 2];
									for (int i = 0; i < tByteTabRetVal.Length - 2; i++) {
										tByteTabRFID[i] = tByteTabRetVal[i + 2];
									}
									OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.SUCCEED, (tIntOperationNum * 100) / tIntOperationNumMax);

									// Any difference in length or in any byte counts as a new
									// card. While RFID is empty, any accepted reply counts as new,
									// because an accepted RFID has at least one byte.
									if (this.mByteTabRFID.Length != tByteTabRFID.Length) {
										tBoolCardWasChanged = true;
									} else {
										for (int i = 0; i < this.mByteTabRFID.Length; i++) {
											if (this.mByteTabRFID[i] != tByteTabRFID[i]) {
												tBoolCardWasChanged = true;
												break;
											}
										}
									}
									// Card type and RFID are stored only for a new card, so the
									// card just written is recognised on the next poll and not
									// written again.
									if (tBoolCardWasChanged) {
										mByteCardType = tByteTabRetVal[1];
										this.mByteTabRFID = tByteTabRFID;
									}
								} else {
									// The miss counter stops at 11. When it reaches 11, after
									// eleven empty polls of 100 ms each, the stored RFID is
									// cleared, so a card removed and put back is written again.
									if (tIntCardMissing <= 0x0A) {
										tIntCardMissing += 1;
									}
									if (tIntCardMissing > 0x0A) {
										mByteTabRFID = new byte[0];
									}
									Thread.Sleep(100);
								}
							} while (!tBoolCardWasChanged);
							tIntOperationNum += 1;
							#endregion 0 - hledání karty a zjištění jejího RFID

							#region 1 - inicializace nové kartičky
							// Same initialisation as in CardWrite. The raised maximum lasts only
							// for this card, because the next pass resets it to 5.
							if (this.mByteCardType == 0xDF) {
								tIntOperationNumMax += 2;
								tOperationType = CardRW.OperationsTypes.CARD_INIT;
								OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
								// jakmile je to nová kartička, tak ji inicializuju
								tByteTabRetVal = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
								if (!this.mPACPL.InitCardSL1(tByteTabRetVal, tByteTabRetVal, tByteTabRetVal, tByteTabRetVal, tByteTabRetVal)) {
									tStrMessage = "CardRW_Exception_UnableToInitNewCard";
									throw new Exception(tStrMessage);
								}
								tIntOperationNum += 1;
								// a budu hledat kartičku znovu, abych převzal její RFID a typ
								tOperationType = CardRW.OperationsTypes.WAITING_FOR_CARD;
								tByteTabRetVal = this.mPACPL.Select(true);
								if (tByteTabRetVal != null && tByteTabRetVal.Length > 2 && tByteTabRetVal[0] == 0x00) {
									byte[] tByteTabRFID = null;
									tByteTabRFID = new byte[tByteTabRetVal.Length - 2];
									for (int i = 0; i < tByteTabRetVal.Length - 2; i++) {
										tByteTabRFID[i] = tByteTabRetVal[i + 2];
									}
									this.mByteTabRFID = tByteTabRFID;
									this.mByteCardType = tByteTabRetVal[1];
									OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.SUCCEED, (tIntOperationNum * 100) / tIntOperationNumMax);
								} else {
									tStrMessage = "CardRW_Exception_UnableToSelect";
									throw new Exception(tStrMessage);
								}
								tIntOperationNum += 1;
							} else if (this.mByteCardType != 0x50 && this.mByteCardType != 0x70) {
								tStrMessage = "CardRW_Exception_UnsupportedType";
								throw new Exception(tStrMessage);
							}

							#endregion 1 - inicializace nové kartičky

							#region 2 - přihlášení ke karticce
							// Same order of key attempts as in CardWrite, with tIntSectorNum fixed
							// before the loop.
							tOperationType = CardRW.OperationsTypes.CARD_LOGIN;
							OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
							// vyvolám přihlášení na sektor se zadaným klíčem A, pokud to neprojde a jde o sektor 9, tak zkusím klíč NX, a pak klíče ze seznamu
							bool tBoolLogged = false;
							if (!this.mPACPL.MifareKeyDynamicWrite(this.mByteTabKeyUser)) {
								tStrMessage = "CardRW_Exception_UnableWriteKey";
								throw new Exception(tStrMessage);
							}
							tByteTabRetVal = this.mPACPL.Select(true);
							if (this.mPACPL.MifareLoginSectorWithDynamic(tIntSectorNum, PACPL.KeyType.A)) {
								tBoolLogged = true;
							} else if (tIntSectorNum == 9) { // master
								if (!this.mPACPL.MifareKeyDynamicWrite(this.mByteTabKeyNX)) {
									tStrMessage = "CardRW_Exception_UnableWriteKey";
									throw new Exception(tStrMessage);
								}
								tByteTabRetVal = this.mPACPL.Select(true);
								if (this.mPACPL.MifareLoginSectorWithDynamic(tIntSectorNum, PACPL.KeyType.A)) {
									tBoolLogged = true;
								}
							}
							if (!tBoolLogged && this.mArrayListKeys.Count > 0) {
								foreach (byte[] tByteTabKey in this.mArrayListKeys) {
									if (tByteTabKey.Length == 0x06) {
										if (!this.mPACPL.MifareKeyDynamicWrite(tByteTabKey)) {
											tStrMessage = "CardRW_Exception_UnableWriteKey";
											throw new Exception(tStrMessage);
										}
										tByteTabRetVal = this.mPACPL.Select(true);
										if (this.mPACPL.MifareLoginSectorWithDynamic(tIntSectorNum, PACPL.KeyType.A)) {
											tBoolLogged = true;
											break;
										}
									}
								}
							}
							if (!tBoolLogged) {
								tStrMessage = "CardRW_Exception_UnableToLogin";
								throw new Exception(tStrMessage);
							}
							tIntOperationNum += 1;
							#endregion 2 - přihlášení ke kartičce

							#region 3 - přeformátování karty
							// The block layouts are the same as in CardWrite, so CardRead decodes
							// cards written by either method in the same way.
							byte[] tByteTabData = new byte[0x10];
							for (int i = 0; i < tByteTabData.Length; i++) {
								tByteTabData[i] = 0xFF;
							}
							if (this.mCardType == CardRW.CardsTypes.MASTER) { // jedná se o nastavení master karty
								tByteTabData[0] = 0x00; // badge type
								Buffer.BlockCopy(this.mByteTabKeyUser, 0, tByteTabData, 0x01, 6); // kód zákaznické instituce - klíč A
								tByteTabData[0x07] = (byte)mIntSectorNum; // Secteur_De_Badge - sektor aktivní karty
								tByteTabData[0x08] = (byte)mIntBlockNum; // Bloc_De_Badge
								tByteTabData[0x09] = 0; // Usage local
								tByteTabData[0x0A] = 0x28; // Feature avec pile
								tByteTabData[0x0B] = 0x00; // Query on
								tByteTabData[0x0C] = 0x00; // HEADER - prazdne
								tByteTabData[0x0D] = 0x00; // HEADER - prazdne
								tByteTabData[0x0E] = 0x00; // HEADER - prazdne
								tByteTabData[0x0F] = 0x00; // HEADER - prazdne
								// WorkMode
								if (this.mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN) {
									tByteTabData[0x0] = 0x01;
									tByteTabData[0x0B] = 0x01;
								} else if (this.mWorkMode == CardRW.WorkModes.SEND_CARD_ID_AFTER_LOGGED_IN) {
									tByteTabData[0x0] = 0x00;
									tByteTabData[0x0B] = 0x01;
								} else if (this.mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT) {
									tByteTabData[0x0] = 0x03;
									tByteTabData[0x0B] = 0x01;
								}
								this.mKeyType = CardRW.KeyTypes.NX;
							} else { // jedná se o uživatelskou karticku
								// With generation on, every card in the run gets new unique data,
								// and each value is recorded after its card is written.
								if (this.mBoolGenerateUserDataBeforeWrite) {
									if (mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN || mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT) {
										this.mByteTabUserData = CardRW.UserDataGenerateUnique();
									}
								}
								// WorkMode
								if (this.mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN) {
									Buffer.BlockCopy(this.mByteTabUserData, 0, tByteTabData, 0, 0x05);
									this.mKeyType = CardRW.KeyTypes.USER;
								} else if (this.mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT) {
									Buffer.BlockCopy(this.mByteTabUserData, 0, tByteTabData, 0, 0x05);
									tByteTabData[0x05] = this.mByteTabRFID[0];
									tByteTabData[0x06] = this.mByteTabRFID[1];
									tByteTabData[0x07] = this.mByteTabRFID[2];
									TEA tTea = new TEA(0x49B68CA2, 0x97BB9D3C, 0x123AA8CF, 0x9C9342A7);
									tTea.Encrypt(tByteTabData, 0, 8);
									this.mKeyType = CardRW.KeyTypes.USER;
								} else if (this.mWorkMode == CardRW.WorkModes.SEND_CARD_ID_AFTER_LOGGED_IN) {
									tByteTabData = new byte[0];
									this.mKeyType = CardRW.KeyTypes.USER;
								} else {
									tByteTabData = new byte[0];
									this.mKeyType = CardRW.KeyTypes.UNKNOWN;
								}
							}
							// As in CardWrite, an empty buffer skips only the data write, and the
							// step counter still advances.
							tOperationType = CardRW.OperationsTypes.CARD_WRITE;
							if (tByteTabData.Length > 0) {
								OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
								if (!this.mPACPL.MifareBlockWrite(tIntBlockNum, tByteTabData)) {
									tStrMessage = "CardRW_Exception_UnableWriteData";
									throw new Exception(tStrMessage);
								}
							}
							tIntOperationNum += 1;
							#endregion 3 - přeformátování karty

							#region 4 - formátování klíčů sektoru
							// The key block is built exactly as in CardWrite.
							OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
							tByteTabData = new byte[0x10];
							// výpočet access bitů: datové bloky 0, 1, 2 v režimu 0, trailer v režimu 1
							byte tByteAccessBlock0, tByteAccessBlock1, tByteAccessBlock2, tByteAccessTrailer, tByteC1, tByteC2, tByteC3;
							tByteAccessBlock0 = 0;
							tByteAccessBlock1 = 0;
							tByteAccessBlock2 = 0;
							tByteAccessTrailer = 1;
							tByteC1 = (byte)(((tByteAccessTrailer & 0x04) << 1) | (tByteAccessBlock2 & 0x04) | ((tByteAccessBlock1 & 0x04) >> 1) | ((tByteAccessBlock0 & 0x04) >> 2));
							tByteC2 = (byte)(((tByteAccessTrailer & 0x02) << 2) | ((tByteAccessBlock2 & 0x02) << 1) | (tByteAccessBlock1 & 0x02) | ((tByteAccessBlock0 & 0x02) >> 1));
							tByteC3 = (byte)(((tByteAccessTrailer & 0x01) << 3) | ((tByteAccessBlock2 & 0x01) << 2) | ((tByteAccessBlock1 & 0x01) << 1) | (tByteAccessBlock0 & 0x01));
							tByteTabData[0x06] = (byte)(((~tByteC2 << 4) & 0xF0) | (~tByteC1 & 0x0F));
							tByteTabData[0x07] = (byte)(((tByteC1 << 4) & 0xF0) | (~tByteC3 & 0x0F));
							tByteTabData[0x08] = (byte)(((tByteC3 << 4) & 0xF0) | (tByteC2 & 0x0F));
							tByteTabData[0x09] = 0x69; // user byte nastav na 0x69

							//zapis klíče
							if (this.mKeyType == CardRW.KeyTypes.NX) {
								Buffer.BlockCopy(this.mByteTabKeyNX, 0, tByteTabData, 0x00, this.mByteTabKeyNX.Length);
								Buffer.BlockCopy(this.mByteTabKeyNX, 0, tByteTabData, 0x0A, this.mByteTabKeyNX.Length);
							} else if (this.mKeyType == CardRW.KeyTypes.USER) {
								Buffer.BlockCopy(this.mByteTabKeyUser, 0, tByteTabData, 0x00, this.mByteTabKeyUser.Length);
								Buffer.BlockCopy(this.mByteTabKeyUser, 0, tByteTabData, 0x0A, this.mByteTabKeyUser.Length);
							}
							// Block 3 is written only when a key type was chosen.
							if (this.mKeyType != CardRW.KeyTypes.UNKNOWN && !this.mPACPL.MifareBlockWrite(3, tByteTabData)) {
								tStrMessage = "CardRW_Exception_UnableWriteData";
								throw new Exception(tStrMessage);
							}
							// jedná se o nastavení uživatelské karticky
							if (this.mCardType == CardRW.CardsTypes.USER) {
								// The registry grows by one entry per card written in a
								// sector-data mode.
								if (mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN || mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT) {
									UserDataUsedWriteToFile(this.mByteTabUserData);
								}
							}
							tIntOperationNum += 1;
							#endregion 4 - formátování klíčů sektoru

							// After each card this holds that card's result; the closing event in
							// finally shows the value left by the last card handled.
							this.mBoolOperationSucceed = true;
							if (mBoolAnnounceWithBuzzer && mBoolOperationSucceed) {
								this.mPACPL.PortOutputSet(3, true);
							}
						} catch (Exception exc) {
							// A cancellation or abort breaks the endless loop; this is the only
							// way the loop ends.
							if (exc is OperationCanceledException || exc is ThreadAbortException) {
								break;
							}
							// Any other error is stored and reported as a NOP FAILED event for
							// this card, and the loop goes back to waiting for the next card.
							this.mStrErrorMessage = exc.Message;
							OnProgressStatusChanged(CardRW.OperationsTypes.NOP, CardRW.OperationsStatus.FAILED, (tIntOperationNum * 100) / tIntOperationNumMax);
						}
						#endregion cyklus pro provádění nastavování karet
					}
				} else {
					tStrMessage = "CardRW_Exception_UnableOpenConn";
					throw new Exception(tStrMessage);
				}
			} catch (Exception exc) {
				if (exc is OperationCanceledException || exc is ThreadAbortException) {
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.ABORTED, (tIntOperationNum * 100) / tIntOperationNumMax);
				} else {
					this.mStrErrorMessage = exc.Message;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.FAILED, (tIntOperationNum * 100) / tIntOperationNumMax);
				}
				throw;
			} finally {
				// Reached only after the loop has stopped or the connection step has failed; it
				// closes the connection once for the whole run.
				OnProgressStatusChanged(CardRW.OperationsTypes.NOP, this.mBoolOperationSucceed ? CardRW.OperationsStatus.SUCCEED : CardRW.OperationsStatus.FAILED, 100);
				this.mPACPL.Disconnect();
			}
		}
		/// <summary>
		/// Exceptions are dropped, because the loop runs until StopOperation aborts the worker.
		/// </summary>
		private void CardWriteCyclicallyAsync() {
			try {
				this.CardWriteCyclically();
			} catch {
			}
		}

		/// <summary>
		/// Starts the endless write loop on the worker thread; StopOperation is the only way to end
		/// it.
		/// </summary>
		public void CardWriteCyclicallyAsyncStart() {
			if (this.mThread == null || !this.mThread.IsAlive) {
				ThreadStart threadDelegate = new ThreadStart(CardWriteCyclicallyAsync);
				this.mThread = new Thread(threadDelegate);
				this.mThread.Start();
			}
		}

		/// <summary>
		/// Clears SectorNum: it fills blocks 0 to 2 with 0xFF and writes block 3 with the transport
		/// key and the same access bytes used elsewhere. If SectorNum is not 9, it then tries
		/// sector 9 with the NX key and clears it the same way. It succeeds if at least one sector
		/// was cleared.
		/// </summary>
		public void CardClear() {
			String tStrMessage;
			CardRW.OperationsTypes tOperationType = CardRW.OperationsTypes.NOP;
			int tIntOperationNum = 0;
			// Eleven steps: connection, login, four for the first sector, the NX login and four
			// for sector 9.
			int tIntOperationNumMax = 11;
			byte[] tByteTabRetVal = null;
			this.mBoolOperationSucceed = false;
			this.mStrErrorMessage = "";
			this.mByteTabKeyUsedToLogin = new byte[0];
			try {
				if (this.mPACPL.Connect()) {
					#region Kontrola připojení a jeho nastavení
					tOperationType = CardRW.OperationsTypes.CONN_CHECK;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
					String tStrFirmwareVersion = this.mPACPL.FirmwareVersionGet();
					if (tStrFirmwareVersion == null) {
						tStrMessage = "CardRW_Exception_ConnCheck";
						throw new Exception(tStrMessage);
					} else if (!tStrFirmwareVersion.ToUpper().StartsWith("PAC-PU") && !tStrFirmwareVersion.ToUpper().StartsWith("PROXY-5MS-USB")) {
						tStrMessage = "CardRW_Exception_IncorrectDeviceType";
						throw new Exception(tStrMessage);
					}
					tIntOperationNum += 1;
					#endregion Kontrola připojení a jeho nastavení

					#region 0 - hledání karty a zjištění jejího RFID
					// Unlike write and read, the clear ignores CardType and always uses SectorNum
					// directly.
					bool tBoolLogged = false;
					tOperationType = CardRW.OperationsTypes.CARD_LOGIN;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
					// Here the user key is loaded before the Select, and the first login attempt
					// follows that Select with no second one.
					if (!this.mPACPL.MifareKeyDynamicWrite(this.mByteTabKeyUser)) {
						tStrMessage = "CardRW_Exception_UnableWriteKey";
						throw new Exception(tStrMessage);
					}
					tByteTabRetVal = this.mPACPL.Select(true);
					if (tByteTabRetVal != null && tByteTabRetVal.Length > 2 && tByteTabRetVal[0] == 0x00) {
						byte[] tByteTabRFID = null;
						tByteTabRFID = new byte[tByteTabRetVal.Length - 2];
						for (int i = 0; i < tByteTabRetVal.Length - 2; i++) {
							tByteTabRFID[i] = tByteTabRetVal[i + 2];
						}
						this.mByteTabRFID = tByteTabRFID;
						this.mByteCardType = tByteTabRetVal[1];
						OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.SUCCEED, (tIntOperationNum * 100) / tIntOperationNumMax);
					} else {
						tStrMessage = "CardRW_Exception_UnableToSelect";
						throw new Exception(tStrMessage);
					}
					#endregion 0 - hledání karty a zjištění jejího RFID

					#region 1 - Kontrola novosti nebo vyplněnosti karty
					// A 0xDF card cannot be cleared here and gets its own message, separate from
					// the unsupported-type message.
					if (this.mByteCardType == 0xDF) {
						tStrMessage = "CardRW_Exception_NewOrDesfire";
						throw new Exception(tStrMessage);
					} else if (this.mByteCardType != 0x50 && this.mByteCardType != 0x70) {
						tStrMessage = "CardRW_Exception_UnsupportedType";
						throw new Exception(tStrMessage);
					}
					#endregion 1 - Kontrola novosti nebo vyplněnosti karty

					#region 2 - přihlášení ke karticce
					// vyvolám přihlášení na sektor se zadaným klíčem A, pokud to neprojde a jde o sektor 9, tak zkusím klíč NX, a pak klíče ze seznamu
					if (this.mPACPL.MifareLoginSectorWithDynamic(this.mIntSectorNum, PACPL.KeyType.A)) {
						tBoolLogged = true;
					} else if (this.mIntSectorNum == 9) {
						if (!this.mPACPL.MifareKeyDynamicWrite(this.mByteTabKeyNX)) {
							tStrMessage = "CardRW_Exception_UnableWriteKey";
							throw new Exception(tStrMessage);
						}
						tByteTabRetVal = this.mPACPL.Select(true);
						if (this.mPACPL.MifareLoginSectorWithDynamic(this.mIntSectorNum, PACPL.KeyType.A)) {
							tBoolLogged = true;
						}
					}
					// Same list fallback as in writing; a failed login is not an error here and
					// only decides which branch runs below.
					if (!tBoolLogged && this.mArrayListKeys.Count > 0) {
						foreach (byte[] tByteTabKey in this.mArrayListKeys) {
							if (tByteTabKey.Length == 0x06) {
								if (!this.mPACPL.MifareKeyDynamicWrite(tByteTabKey)) {
									tStrMessage = "CardRW_Exception_UnableWriteKey";
									throw new Exception(tStrMessage);
								}
								this.mPACPL.Select(true);
								if (this.mPACPL.MifareLoginSectorWithDynamic(this.mIntSectorNum, PACPL.KeyType.A)) {
									tBoolLogged = true;
									break;
								}
							}
						}
					}
					// The counter advances whether or not the login succeeded.
					tIntOperationNum += 1;
					#endregion 2 - přihlášení ke karticce

					#region 3, 4, 5, 6 - vymazání přihlášeného sektoru a vrácení na tovární klíče
					// Blocks 0 to 2 are written one at a time, and each block advances the
					// counter.
					if (tBoolLogged) {
						tOperationType = CardRW.OperationsTypes.CARD_WRITE;
						OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
						byte[] tByteTabData = new byte[0x10];
						for (int i = 0; i < 0x10; i++) {
							tByteTabData[i] = 0xFF;
						}
						for (int tIntBlock = 0; tIntBlock < 3; tIntBlock++) {
							OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
							if (!this.mPACPL.MifareBlockWrite(tIntBlock, tByteTabData)) {
								tStrMessage = "CardRW_Exception_UnableWriteData";
								throw new Exception(tStrMessage);
							}
							tIntOperationNum += 1;
						}
						// vrácení na výchozí stav
						OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
						// Block 3 is rebuilt with the transport key in both key positions and
						// access bytes FF 07 80.
						tByteTabData = new byte[0x10];
						Buffer.BlockCopy(this.mByteTabKeyTransport, 0, tByteTabData, 0x00, this.mByteTabKeyTransport.Length);
						Buffer.BlockCopy(this.mByteTabKeyTransport, 0, tByteTabData, 0x0A, this.mByteTabKeyTransport.Length);
						// výpočet access bitů: datové bloky 0, 1, 2 v režimu 0, trailer v režimu 1
						byte tByteAccessBlock0, tByteAccessBlock1, tByteAccessBlock2, tByteAccessTrailer, tByteC1, tByteC2, tByteC3;
						tByteAccessBlock0 = 0;
						tByteAccessBlock1 = 0;
						tByteAccessBlock2 = 0;
						tByteAccessTrailer = 1;
						tByteC1 = (byte)(((tByteAccessTrailer & 0x04) << 1) | (tByteAccessBlock2 & 0x04) | ((tByteAccessBlock1 & 0x04) >> 1) | ((tByteAccessBlock0 & 0x04) >> 2));
						tByteC2 = (byte)(((tByteAccessTrailer & 0x02) << 2) | ((tByteAccessBlock2 & 0x02) << 1) | (tByteAccessBlock1 & 0x02) | ((tByteAccessBlock0 & 0x02) >> 1));
						tByteC3 = (byte)(((tByteAccessTrailer & 0x01) << 3) | ((tByteAccessBlock2 & 0x01) << 2) | ((tByteAccessBlock1 & 0x01) << 1) | (tByteAccessBlock0 & 0x01));
						tByteTabData[0x6] = (byte)(((~tByteC2 << 4) & 0xF0) | (~tByteC1 & 0x0F));
						tByteTabData[0x7] = (byte)(((tByteC1 << 4) & 0xF0) | (~tByteC3 & 0x0F));
						tByteTabData[0x8] = (byte)(((tByteC3 << 4) & 0xF0) | (tByteC2 & 0x0F));
						tByteTabData[0x9] = 0x69; // user byte nastav na 0x69
						// Block 3 is written last, so the sector is opened with the old key while
						// blocks 0 to 2 are written.
						if (!this.mPACPL.MifareBlockWrite(3, tByteTabData)) {
							tStrMessage = "CardRW_Exception_UnableWriteData";
							throw new Exception(tStrMessage);
						}
						tIntOperationNum += 1;
					} else {
						// If sector 9 cannot be opened, the method returns early. The finally
						// block still reports a closing FAILED event and disconnects, and
						// ErrorMessage stays empty.
						if (this.mIntSectorNum == 9) {
							return;
						}
						// Skips the four steps of the first sector so the later percentages stay
						// the same.
						tIntOperationNum += 4;
					}
					#endregion 3, 4, 5, 6 - vymazání přihlášeného sektoru a vrácení na tovární klíče

					#region 7 - přihlášení k sektoru NX
					bool tBoolNxSectorLogged = false;
					// sektor 9 se přihlašuje klíčem NX jen tehdy, když nebyl zpracován již výše
					if (this.mIntSectorNum != 9) {
						// When SectorNum is 9, this second pass is skipped, because sector 9 was
						// already handled above.
						tOperationType = CardRW.OperationsTypes.CARD_LOGIN;
						OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
						if (!this.mPACPL.MifareKeyDynamicWrite(this.mByteTabKeyNX)) {
							tStrMessage = "CardRW_Exception_UnableWriteKey";
							throw new Exception(tStrMessage);
						}
						tByteTabRetVal = this.mPACPL.Select(true);
						if (this.mPACPL.MifareLoginSectorWithDynamic(9, PACPL.KeyType.A)) {
							tBoolNxSectorLogged = true;
						}
					}
					// The counter advances even when the NX login was skipped or refused.
					tIntOperationNum += 1;
					#endregion 7 - přihlášení k sektoru NX

					#region 8, 9, 10, 11 - vymazání sektoru NX a vrácení na tovární klíče
					// Sector 9 is cleared exactly like the first sector, ending with the transport
					// key in block 3.
					if (tBoolNxSectorLogged) {
						tOperationType = CardRW.OperationsTypes.CARD_WRITE;
						OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
						byte[] tByteTabData = new byte[0x10];
						for (int i = 0; i < 0x10; i++) {
							tByteTabData[i] = 0xFF;
						}
						for (int tIntBlock = 0; tIntBlock < 3; tIntBlock++) {
							OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
							if (!this.mPACPL.MifareBlockWrite(tIntBlock, tByteTabData)) {
								tStrMessage = "CardRW_Exception_UnableWriteData";
								throw new Exception(tStrMessage);
							}
							tIntOperationNum += 1;
						}
						// vrácení na výchozí stav
						tByteTabData = new byte[0x10];
						Buffer.BlockCopy(this.mByteTabKeyTransport, 0, tByteTabData, 0x00, this.mByteTabKeyTransport.Length);
						Buffer.BlockCopy(this.mByteTabKeyTransport, 0, tByteTabData, 0x0A, this.mByteTabKeyTransport.Length);
						// výpočet access bitů: datové bloky 0, 1, 2 v režimu 0, trailer v režimu 1
						byte tByteAccessBlock0, tByteAccessBlock1, tByteAccessBlock2, tByteAccessTrailer, tByteC1, tByteC2, tByteC3;
						tByteAccessBlock0 = 0;
						tByteAccessBlock1 = 0;
						tByteAccessBlock2 = 0;
						tByteAccessTrailer = 1;
						tByteC1 = (byte)(((tByteAccessTrailer & 0x04) << 1) | (tByteAccessBlock2 & 0x04) | ((tByteAccessBlock1 & 0x04) >> 1) | ((tByteAccessBlock0 & 0x04) >> 2));
						tByteC2 = (byte)(((tByteAccessTrailer & 0x02) << 2) | ((tByteAccessBlock2 & 0x02) << 1) | (tByteAccessBlock1 & 0x02) | ((tByteAccessBlock0 & 0x02) >> 1));
						tByteC3 = (byte)(((tByteAccessTrailer & 0x01) << 3) | ((tByteAccessBlock2 & 0x01) << 2) | ((tByteAccessBlock1 & 0x01) << 1) | (tByteAccessBlock0 & 0x01));
						tByteTabData[0x6] = (byte)(((~tByteC2 << 4) & 0xF0) | (~tByteC1 & 0x0F));
						tByteTabData[0x7] = (byte)(((tByteC1 << 4) & 0xF0) | (~tByteC3 & 0x0F));
						tByteTabData[0x8] = (byte)(((tByteC3 << 4) & 0xF0) | (tByteC2 & 0x0F));
						tByteTabData[0x9] = 0x69; // user byte nastav na 0x69
						if (!this.mPACPL.MifareBlockWrite(3, tByteTabData)) {
							tStrMessage = "CardRW_Exception_UnableWriteData";
							throw new Exception(tStrMessage);
						}
						tIntOperationNum += 1;
					} else {
						// Skips the four steps of sector 9 so the counter ends at 11.
						tIntOperationNum += 4;
					}
					#endregion 8, 9, 10, 11 - vymazání sektoru NX a vrácení na tovární klíče

					// Success means at least one sector was cleared. If neither login works, the
					// clear returns with a closing FAILED event and no message.
					this.mBoolOperationSucceed = (tBoolLogged || tBoolNxSectorLogged);
					// The reader output is set only when something was cleared.
					if (mBoolAnnounceWithBuzzer && mBoolOperationSucceed) {
						this.mPACPL.PortOutputSet(3, true);
					}
				} else {
					tStrMessage = "CardRW_Exception_UnableOpenConn";
					throw new Exception(tStrMessage);
				}
			} catch (Exception exc) {
				if (exc is OperationCanceledException || exc is ThreadAbortException) {
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.ABORTED, (tIntOperationNum * 100) / tIntOperationNumMax);
				} else {
					this.mStrErrorMessage = exc.Message;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.FAILED, (tIntOperationNum * 100) / tIntOperationNumMax);
				}
				throw;
			} finally {
				OnProgressStatusChanged(CardRW.OperationsTypes.NOP, this.mBoolOperationSucceed ? CardRW.OperationsStatus.SUCCEED : CardRW.OperationsStatus.FAILED, 100);
				this.mPACPL.Disconnect();
			}
		}
		/// <summary>
		/// Exceptions are dropped; the results stay in the properties.
		/// </summary>
		private void CardClearAsync() {
			try {
				this.CardClear();
			} catch {
			}
		}

		/// <summary>
		/// Same single-worker rule as the other AsyncStart methods.
		/// </summary>
		public void CardClearAsyncStart() {
			if (this.mThread == null || !this.mThread.IsAlive) {
				ThreadStart threadDelegate = new ThreadStart(CardClearAsync);
				this.mThread = new Thread(threadDelegate);
				this.mThread.Start();
			}
		}


		/// <summary>
		/// Runs the CardClear steps for every new card in an endless loop, with the same
		/// card-change detection as CardWriteCyclically. When SectorNum is 9 and sector 9 cannot be
		/// opened, the card is left unchanged with OperationSucceed false, and the loop waits for
		/// the next card.
		/// </summary>
		private void CardClearCyclically() {
			String tStrMessage;
			CardRW.OperationsTypes tOperationType = CardRW.OperationsTypes.NOP;
			int tIntOperationNum = 0;
			// Only the connection check uses this value; each pass through the loop resets it to
			// 11.
			int tIntOperationNumMax = 12;
			byte[] tByteTabRetVal = null;
			this.mBoolOperationSucceed = false;
			this.mStrErrorMessage = "";
			this.mByteTabKeyUsedToLogin = new byte[0];
			try {
				if (this.mPACPL.Connect()) {
					#region Kontrola připojení a jeho nastavení
					tOperationType = CardRW.OperationsTypes.CONN_CHECK;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
					String tStrFirmwareVersion = this.mPACPL.FirmwareVersionGet();
					if (tStrFirmwareVersion == null) {
						tStrMessage = "CardRW_Exception_ConnCheck";
						throw new Exception(tStrMessage);
					} else if (!tStrFirmwareVersion.ToUpper().StartsWith("PAC-PU") && !tStrFirmwareVersion.ToUpper().StartsWith("PROXY-5MS-USB")) {
						tStrMessage = "CardRW_Exception_IncorrectDeviceType";
						throw new Exception(tStrMessage);
					}
					tIntOperationNum += 1;
					#endregion Kontrola připojení a jeho nastavení

					// Ends only through a cancellation or thread abort caught in the inner catch.
					while (true) {
						#region Cyklus pro mazání karet
						try {
							this.mBoolOperationSucceed = false;
							// Per-card reset; the connection check counts once for the whole run.
							tIntOperationNum = 1;
							tIntOperationNumMax = 11;
							#region 0 - hledání karty a zjištění jejího RFID
							tOperationType = CardRW.OperationsTypes.WAITING_FOR_CARD;
							int tIntCardMissing = 0;
							bool tBoolCardWasChanged = false;
							// Same polling as the write loop: a card already cleared is ignored
							// until it has been missing for eleven polls or a different card
							// answers.
							do {
								OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
								tByteTabRetVal = this.mPACPL.Select(true);
								if (tByteTabRetVal != null && tByteTabRetVal.Length > 2 && tByteTabRetVal[0] == 0x00) {
									tIntCardMissing = 0;
									byte[] tByteTabRFID = new byte[tByteTabRetVal.Length - 2];
									for (int i = 0; i < tByteTabRetVal.Length - 2; i++) {
										tByteTabRFID[i] = tByteTabRetVal[i + 2];
									}
									OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.SUCCEED, (tIntOperationNum * 100) / tIntOperationNumMax);

									if (this.mByteTabRFID.Length != tByteTabRFID.Length) {
										tBoolCardWasChanged = true;
									} else {
										for (int i = 0; i < this.mByteTabRFID.Length; i++) {
											if (this.mByteTabRFID[i] != tByteTabRFID[i]) {
												tBoolCardWasChanged = true;
												break;
											}
										}
									}
									if (tBoolCardWasChanged) {
										mByteCardType = tByteTabRetVal[1];
										this.mByteTabRFID = tByteTabRFID;
									}
								} else {
									if (tIntCardMissing <= 0x0A) {
										tIntCardMissing += 1;
									}
									if (tIntCardMissing > 0x0A) {
										mByteTabRFID = new byte[0];
									}
									Thread.Sleep(100);
								}
							} while (!tBoolCardWasChanged);
							tIntOperationNum += 1;
							#endregion 0 - hledání karty a zjištění jejího RFID

							// Declared per card, so a login from the previous card never carries
							// over.
							bool tBoolLogged = false;

							#region 1 - Kontrola novosti nebo vyplněnosti karty
							// Same type check as CardClear; a rejected card is reported as a NOP
							// FAILED event and the loop continues.
							if (this.mByteCardType == 0xDF) {
								tStrMessage = "CardRW_Exception_NewOrDesfire";
								throw new Exception(tStrMessage);
							} else if (this.mByteCardType != 0x50 && this.mByteCardType != 0x70) {
								tStrMessage = "CardRW_Exception_UnsupportedType";
								throw new Exception(tStrMessage);
							}
							#endregion 1 - Kontrola novosti nebo vyplněnosti karty

							#region 2 - přihlášení ke karticce
							// Unlike CardClear, this loop loads the user key on every pass,
							// because the previous card may have left a different key loaded in
							// the reader.
							tOperationType = CardRW.OperationsTypes.CARD_LOGIN;
							OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
							// vyvolám přihlášení na sektor se zadaným klíčem A, pokud to neprojde a jde o sektor 9, tak zkusím klíč NX, a pak klíče ze seznamu
							if (!this.mPACPL.MifareKeyDynamicWrite(this.mByteTabKeyUser)) {
								tStrMessage = "CardRW_Exception_UnableWriteKey";
								throw new Exception(tStrMessage);
							}
							tByteTabRetVal = this.mPACPL.Select(true);
							if (this.mPACPL.MifareLoginSectorWithDynamic(this.mIntSectorNum, PACPL.KeyType.A)) {
								tBoolLogged = true;
							} else if (this.mIntSectorNum == 9) {
								if (!this.mPACPL.MifareKeyDynamicWrite(this.mByteTabKeyNX)) {
									tStrMessage = "CardRW_Exception_UnableWriteKey";
									throw new Exception(tStrMessage);
								}
								tByteTabRetVal = this.mPACPL.Select(true);
								if (this.mPACPL.MifareLoginSectorWithDynamic(this.mIntSectorNum, PACPL.KeyType.A)) {
									tBoolLogged = true;
								}
							}
							if (!tBoolLogged && this.mArrayListKeys.Count > 0) {
								foreach (byte[] tByteTabKey in this.mArrayListKeys) {
									if (tByteTabKey.Length == 0x06) {
										if (!this.mPACPL.MifareKeyDynamicWrite(tByteTabKey)) {
											tStrMessage = "CardRW_Exception_UnableWriteKey";
											throw new Exception(tStrMessage);
										}
										this.mPACPL.Select(true);
										if (this.mPACPL.MifareLoginSectorWithDynamic(this.mIntSectorNum, PACPL.KeyType.A)) {
											tBoolLogged = true;
											break;
										}
									}
								}
							}
							tIntOperationNum += 1;
							#endregion 2 - přihlášení ke karticce

							#region 3, 4, 5, 6 - vymazání přihlášeného sektoru a vrácení na tovární klíče
							// Same clearing sequence as in CardClear.
							if (tBoolLogged) {
								tOperationType = CardRW.OperationsTypes.CARD_WRITE;
								OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
								byte[] tByteTabData = new byte[0x10];
								for (int i = 0; i < 0x10; i++) {
									tByteTabData[i] = 0xFF;
								}
								for (int tIntBlock = 0; tIntBlock < 3; tIntBlock++) {
									OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
									if (!this.mPACPL.MifareBlockWrite(tIntBlock, tByteTabData)) {
										tStrMessage = "CardRW_Exception_UnableWriteData";
										throw new Exception(tStrMessage);
									}
									tIntOperationNum += 1;
								}
								// vrácení na výchozí stav
								OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
								tByteTabData = new byte[0x10];
								Buffer.BlockCopy(this.mByteTabKeyTransport, 0, tByteTabData, 0x00, this.mByteTabKeyTransport.Length);
								Buffer.BlockCopy(this.mByteTabKeyTransport, 0, tByteTabData, 0x0A, this.mByteTabKeyTransport.Length);
								// výpočet access bitů: datové bloky 0, 1, 2 v režimu 0, trailer v režimu 1
								byte tByteAccessBlock0, tByteAccessBlock1, tByteAccessBlock2, tByteAccessTrailer, tByteC1, tByteC2, tByteC3;
								tByteAccessBlock0 = 0;
								tByteAccessBlock1 = 0;
								tByteAccessBlock2 = 0;
								tByteAccessTrailer = 1;
								tByteC1 = (byte)(((tByteAccessTrailer & 0x04) << 1) | (tByteAccessBlock2 & 0x04) | ((tByteAccessBlock1 & 0x04) >> 1) | ((tByteAccessBlock0 & 0x04) >> 2));
								tByteC2 = (byte)(((tByteAccessTrailer & 0x02) << 2) | ((tByteAccessBlock2 & 0x02) << 1) | (tByteAccessBlock1 & 0x02) | ((tByteAccessBlock0 & 0x02) >> 1));
								tByteC3 = (byte)(((tByteAccessTrailer & 0x01) << 3) | ((tByteAccessBlock2 & 0x01) << 2) | ((tByteAccessBlock1 & 0x01) << 1) | (tByteAccessBlock0 & 0x01));
								tByteTabData[0x6] = (byte)(((~tByteC2 << 4) & 0xF0) | (~tByteC1 & 0x0F));
								tByteTabData[0x7] = (byte)(((tByteC1 << 4) & 0xF0) | (~tByteC3 & 0x0F));
								tByteTabData[0x8] = (byte)(((tByteC3 << 4) & 0xF0) | (tByteC2 & 0x0F));
								tByteTabData[0x9] = 0x69; // user byte nastav na 0x69
								if (!this.mPACPL.MifareBlockWrite(3, tByteTabData)) {
									tStrMessage = "CardRW_Exception_UnableWriteData";
									throw new Exception(tStrMessage);
								}
								tIntOperationNum += 1;
							} else if (this.mIntSectorNum != 9) {
								// With SectorNum 9 and no login, nothing is added here; the four
								// steps skipped in the NX section below still advance the counter.
								tIntOperationNum += 4;
							}
							#endregion 3, 4, 5, 6 - vymazání přihlášeného sektoru a vrácení na tovární klíče

							#region 7 - přihlášení k sektoru NX
							// Sector 9 is tried with the NX key only when SectorNum is a different
							// sector.
							bool tBoolNxSectorLogged = false;
							// sektor 9 se přihlašuje klíčem NX jen tehdy, když nebyl zpracován již výše
							if (this.mIntSectorNum != 9) {
								tOperationType = CardRW.OperationsTypes.CARD_LOGIN;
								OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
								if (!this.mPACPL.MifareKeyDynamicWrite(this.mByteTabKeyNX)) {
									tStrMessage = "CardRW_Exception_UnableWriteKey";
									throw new Exception(tStrMessage);
								}
								tByteTabRetVal = this.mPACPL.Select(true);
								if (this.mPACPL.MifareLoginSectorWithDynamic(9, PACPL.KeyType.A)) {
									tBoolNxSectorLogged = true;
								}
							}
							tIntOperationNum += 1;
							#endregion 7 - přihlášení k sektoru NX

							#region 8, 9, 10, 11 - vymazání sektoru NX a vrácení na tovární klíče
							// Same clearing of sector 9 as in CardClear.
							if (tBoolNxSectorLogged) {
								tOperationType = CardRW.OperationsTypes.CARD_WRITE;
								OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
								byte[] tByteTabData = new byte[0x10];
								for (int i = 0; i < 0x10; i++) {
									tByteTabData[i] = 0xFF;
								}
								for (int tIntBlock = 0; tIntBlock < 3; tIntBlock++) {
									OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
									if (!this.mPACPL.MifareBlockWrite(tIntBlock, tByteTabData)) {
										tStrMessage = "CardRW_Exception_UnableWriteData";
										throw new Exception(tStrMessage);
									}
									tIntOperationNum += 1;
								}
								// vrácení na výchozí stav
								tByteTabData = new byte[0x10];
								Buffer.BlockCopy(this.mByteTabKeyTransport, 0, tByteTabData, 0x00, this.mByteTabKeyTransport.Length);
								Buffer.BlockCopy(this.mByteTabKeyTransport, 0, tByteTabData, 0x0A, this.mByteTabKeyTransport.Length);
								// výpočet access bitů: datové bloky 0, 1, 2 v režimu 0, trailer v režimu 1
								byte tByteAccessBlock0, tByteAccessBlock1, tByteAccessBlock2, tByteAccessTrailer, tByteC1, tByteC2, tByteC3;
								tByteAccessBlock0 = 0;
								tByteAccessBlock1 = 0;
								tByteAccessBlock2 = 0;
								tByteAccessTrailer = 1;
								tByteC1 = (byte)(((tByteAccessTrailer & 0x04) << 1) | (tByteAccessBlock2 & 0x04) | ((tByteAccessBlock1 & 0x04) >> 1) | ((tByteAccessBlock0 & 0x04) >> 2));
								tByteC2 = (byte)(((tByteAccessTrailer & 0x02) << 2) | ((tByteAccessBlock2 & 0x02) << 1) | (tByteAccessBlock1 & 0x02) | ((tByteAccessBlock0 & 0x02) >> 1));
								tByteC3 = (byte)(((tByteAccessTrailer & 0x01) << 3) | ((tByteAccessBlock2 & 0x01) << 2) | ((tByteAccessBlock1 & 0x01) << 1) | (tByteAccessBlock0 & 0x01));
								tByteTabData[0x6] = (byte)(((~tByteC2 << 4) & 0xF0) | (~tByteC1 & 0x0F));
								tByteTabData[0x7] = (byte)(((tByteC1 << 4) & 0xF0) | (~tByteC3 & 0x0F));
								tByteTabData[0x8] = (byte)(((tByteC3 << 4) & 0xF0) | (tByteC2 & 0x0F));
								tByteTabData[0x9] = 0x69; // user byte nastav na 0x69
								if (!this.mPACPL.MifareBlockWrite(3, tByteTabData)) {
									tStrMessage = "CardRW_Exception_UnableWriteData";
									throw new Exception(tStrMessage);
								}
								tIntOperationNum += 1;
							} else {
								tIntOperationNum += 4;
							}
							#endregion 8, 9, 10, 11 - vymazání sektoru NX a vrácení na tovární klíče

							// Whether at least one sector of this card was cleared.
							this.mBoolOperationSucceed = (tBoolLogged || tBoolNxSectorLogged);
							if (mBoolAnnounceWithBuzzer && mBoolOperationSucceed) {
								this.mPACPL.PortOutputSet(3, true);
							}
						} catch (Exception exc) {
							// A cancellation or abort breaks the loop; any other error is stored
							// and reported for this card, and waiting starts again.
							if (exc is OperationCanceledException || exc is ThreadAbortException) {
								break;
							}
							this.mStrErrorMessage = exc.Message;
							OnProgressStatusChanged(CardRW.OperationsTypes.NOP, CardRW.OperationsStatus.FAILED, (tIntOperationNum * 100) / tIntOperationNumMax);
						}
						#endregion Cyklus pro mazání karet
					}
				} else {
					tStrMessage = "CardRW_Exception_UnableOpenConn";
					throw new Exception(tStrMessage);
				}
			} catch (Exception exc) {
				if (exc is OperationCanceledException || exc is ThreadAbortException) {
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.ABORTED, (tIntOperationNum * 100) / tIntOperationNumMax);
				} else {
					this.mStrErrorMessage = exc.Message;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.FAILED, (tIntOperationNum * 100) / tIntOperationNumMax);
				}
				throw;
			} finally {
				OnProgressStatusChanged(CardRW.OperationsTypes.NOP, this.mBoolOperationSucceed ? CardRW.OperationsStatus.SUCCEED : CardRW.OperationsStatus.FAILED, 100);
				this.mPACPL.Disconnect();
			}
		}
		/// <summary>
		/// Exceptions are dropped; the loop runs until StopOperation.
		/// </summary>
		private void CardClearCyclicallyAsync() {
			try {
				this.CardClearCyclically();
			} catch {
			}
		}

		/// <summary>
		/// Starts the endless clear loop on the worker thread.
		/// </summary>
		public void CardClearCyclicallyAsyncStart() {
			if (this.mThread == null || !this.mThread.IsAlive) {
				ThreadStart threadDelegate = new ThreadStart(CardClearCyclicallyAsync);
				this.mThread = new Thread(threadDelegate);
				this.mThread.Start();
			}
		}

		/// <summary>
		/// Reads one block. It selects the card, logs in (master cards only with the NX key, user
		/// cards with the user key and then the list), and reads the block. It then decodes the
		/// block into settings for a master card, or into UserData for a user card.
		/// </summary>
		public void CardRead() {
			String tStrMessage;
			CardRW.OperationsTypes tOperationType = CardRW.OperationsTypes.NOP;
			int tIntOperationNum = 0;
			// The steps advance the counter to 4 of 7, about 57%, before the closing NOP event
			// reports 100%.
			int tIntOperationNumMax = 7;
			this.mBoolOperationSucceed = false;
			this.mStrErrorMessage = "";
			this.mByteTabKeyUsedToLogin = new byte[0];
			byte[] tByteTabRetVal = null;
			int tIntSectorNum = this.mIntSectorNum;
			int tIntBlockNum = this.mIntBlockNum;
			// A master card is read from sector 9, block 0 whatever SectorNum and BlockNum hold.
			if (this.mCardType == CardsTypes.MASTER) {
				tIntSectorNum = 0x09; // master
				tIntBlockNum = 0;
			}

			try {
				if (this.mPACPL.Connect()) {
					#region Kontrola připojení a jeho nastavení
					tOperationType = CardRW.OperationsTypes.CONN_CHECK;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
					String tStrFirmwareVersion = this.mPACPL.FirmwareVersionGet();
					if (tStrFirmwareVersion == null) {
						tStrMessage = "CardRW_Exception_ConnCheck";
						throw new Exception(tStrMessage);
					} else if (!tStrFirmwareVersion.ToUpper().StartsWith("PAC-PU") && !tStrFirmwareVersion.ToUpper().StartsWith("PROXY-5MS-USB")) {
						tStrMessage = "CardRW_Exception_IncorrectDeviceType";
						throw new Exception(tStrMessage);
					}
					tIntOperationNum += 1;
					#endregion Kontrola připojení a jeho nastavení

					#region 0 - hledání karty a zjištění jejího RFID
					tOperationType = CardRW.OperationsTypes.WAITING_FOR_CARD;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
					// A single Select attempt; if no card is present, the read fails.
					tByteTabRetVal = this.mPACPL.Select(true);
					if (tByteTabRetVal != null && tByteTabRetVal.Length > 2 && tByteTabRetVal[0] == 0x00) {
						byte[] tByteTabRFID = null;
						tByteTabRFID = new byte[tByteTabRetVal.Length - 2];
						for (int i = 0; i < tByteTabRetVal.Length - 2; i++) {
							tByteTabRFID[i] = tByteTabRetVal[i + 2];
						}
						this.mByteTabRFID = tByteTabRFID;
						this.mByteCardType = tByteTabRetVal[1];
						OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.SUCCEED, (tIntOperationNum * 100) / tIntOperationNumMax);
					} else {
						tStrMessage = "CardRW_Exception_UnableToSelect";
						throw new Exception(tStrMessage);
					}
					tIntOperationNum += 1;
					#endregion 0 - hledání karty a zjištění jejího RFID

					#region 1 - Kontrola novosti nebo vyplněnosti karty
					// Only 0x50 and 0x70 can be read; 0xDF falls under the unsupported-type
					// message.
					if (this.mByteCardType != 0x50 && this.mByteCardType != 0x70) {
						tStrMessage = "CardRW_Exception_UnsupportedType";
						throw new Exception(tStrMessage);
					}
					#endregion 1 - Kontrola novosti nebo vyplněnosti karty

					#region 2 - přihlášení ke karticce
					bool tBoolLogged = false;
					tOperationType = CardRW.OperationsTypes.CARD_LOGIN;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
					// pokud je to master karta, tak vyvolám přihlášení na sektor se zadaným klíčem NX, pokud to neprojde, tak přihlášení končí chybou
					this.mKeyType = CardRW.KeyTypes.UNKNOWN;
					// The key type was reset just above, so a failed login leaves UNKNOWN. For
					// master cards the Keys list is not used.
					if (this.mCardType == CardRW.CardsTypes.MASTER) {
						if (!this.mPACPL.MifareKeyDynamicWrite(this.mByteTabKeyNX)) {
							tStrMessage = "CardRW_Exception_UnableWriteKey";
							throw new Exception(tStrMessage);
						}
						tByteTabRetVal = this.mPACPL.Select(true);
						if (this.mPACPL.MifareLoginSectorWithDynamic(tIntSectorNum, PACPL.KeyType.A)) {
							this.mKeyType = CardRW.KeyTypes.NX;
							tBoolLogged = true;
							// BlockNum is set to 0 here and later overwritten with byte 8 of the
							// master block.
							this.mIntBlockNum = 0; // master
						} else {
							tStrMessage = "CardRW_Exception_UnableToLogin";
							throw new Exception(tStrMessage);
						}
					} else {
						// vyvolám přihlášení na sektor se zadaným klíčem A, pokud to neprojde, 
						// tak zkusím klíče ze seznamu a pokud to neprojde, tak skončím chybou
						if (!this.mPACPL.MifareKeyDynamicWrite(this.mByteTabKeyUser)) {
							tStrMessage = "CardRW_Exception_UnableWriteKey";
							throw new Exception(tStrMessage);
						}
						// User cards never fall back to the NX key, even in sector 9.
						tByteTabRetVal = this.mPACPL.Select(true);
						if (this.mPACPL.MifareLoginSectorWithDynamic(tIntSectorNum, PACPL.KeyType.A)) {
							tBoolLogged = true;
							// Stores a reference to the user key array; the KeyUsedToLogin getter
							// hands out copies.
							this.mByteTabKeyUsedToLogin = this.mByteTabKeyUser;
							this.mKeyType = CardRW.KeyTypes.USER;
						}
						if (!tBoolLogged && this.mArrayListKeys.Count > 0) {
							foreach (byte[] tByteTabKey in this.mArrayListKeys) {
								if (tByteTabKey.Length == 0x06) {
									if (!this.mPACPL.MifareKeyDynamicWrite(tByteTabKey)) {
										tStrMessage = "CardRW_Exception_UnableWriteKey";
										throw new Exception(tStrMessage);
									}
									tByteTabRetVal = this.mPACPL.Select(true);
									if (this.mPACPL.MifareLoginSectorWithDynamic(tIntSectorNum, PACPL.KeyType.A)) {
										this.mByteTabKeyUsedToLogin = tByteTabKey;
										// OLD marks a key taken from the Keys list; KeyUsedToLogin
										// then holds that list entry.
										this.mKeyType = CardRW.KeyTypes.OLD;
										tBoolLogged = true;
										break;
									}
								}
							}
						}
						// Unlike CardClear, a read with no working key is an error.
						if (!tBoolLogged) {
							tStrMessage = "CardRW_Exception_UnableToLogin";
							throw new Exception(tStrMessage);
						}
					}
					tIntOperationNum += 1;
					#endregion 2 - přihlášení ke kartičce

					#region 3 - čtení dat
					MemoryStream tMemStr = new MemoryStream();
					tOperationType = CardRW.OperationsTypes.CARD_READ;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.PROGRESS, (tIntOperationNum * 100) / tIntOperationNumMax);
					// vyvolám CARD READ
					byte[] tBytes = this.mPACPL.MifareBlockRead(tIntBlockNum);
					// The reply must hold at least sixteen bytes; all of it is kept, even if it is
					// longer.
					if (tBytes != null && tBytes.Length >= 0x10) {
						tMemStr.Write(tBytes, 0, tBytes.Length);
					} else {
						tStrMessage = "CardRW_Exception_UnableToRead";
						throw new Exception(tStrMessage);
					}
					tIntOperationNum += 1;
					tByteTabRetVal = tMemStr.ToArray();

					// Decodes the layout that CardWrite uses on master cards. Because the fields
					// are overwritten, a following user-card operation on this instance uses the
					// key, sector, block and mode read from the master card.
					if (this.mCardType == CardRW.CardsTypes.MASTER) {
						// A new six-byte array replaces the user key, so KeyUsedToLogin or copies
						// handed out earlier do not change.
						this.mByteTabKeyUser = new byte[6];
						Buffer.BlockCopy(tByteTabRetVal, 0x01, this.mByteTabKeyUser, 0, 6);
						// A mode pair not listed in any branch, including 00/00, gives
						// SEND_CARD_ID.
						if (tByteTabRetVal[0] == 0x01 && tByteTabRetVal[11] == 0x01) {
							this.mWorkMode = CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN;
						} else if (tByteTabRetVal[0] == 0x00 && tByteTabRetVal[11] == 0x01) {
							this.mWorkMode = CardRW.WorkModes.SEND_CARD_ID_AFTER_LOGGED_IN;
						} else if (tByteTabRetVal[0] == 0x03 && tByteTabRetVal[11] == 0x01) {
							this.mWorkMode = CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT;
						} else {
							this.mWorkMode = CardRW.WorkModes.SEND_CARD_ID;
						}
						// The sector and block of the user cards are taken from bytes 7 and 8.
						this.mIntSectorNum = tByteTabRetVal[7];
						this.mIntBlockNum = tByteTabRetVal[8];
					} else if (this.mCardType == CardRW.CardsTypes.USER) {
						// The user data is decoded according to the current WorkMode, which the
						// caller set or an earlier master read filled in.
						this.mByteTabUserData = new byte[5];
						if (this.mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN) {
							Buffer.BlockCopy(tByteTabRetVal, 0x00, this.mByteTabUserData, 0, 0x05);
						} else if (this.mWorkMode == CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT) {
							TEA tTea = new TEA(0x49B68CA2, 0x97BB9D3C, 0x123AA8CF, 0x9C9342A7);
							// The buffer is decrypted in place, 8-byte block by block, to the end
							// of the buffer. Only bytes 0 to 7 are used after this.
							tTea.Decrypt(tByteTabRetVal, 0, 8);
							// zde ověřím, zda RFID v decrypt bajtech je stejne jako nactene RFID, pokud ne hlásím chybu
							if (tByteTabRetVal[5] == this.mByteTabRFID[0] && tByteTabRetVal[6] == this.mByteTabRFID[1] && tByteTabRetVal[7] == this.mByteTabRFID[2]) {
								// The data is accepted only if bytes 5 to 7 match the first three
								// RFID bytes. A block copied from another card, or decrypted with
								// the wrong mode, fails with ControlData.
								Buffer.BlockCopy(tByteTabRetVal, 0x00, this.mByteTabUserData, 0, 0x05);
							} else {
								tStrMessage = "CardRW_Exception_ControlData";
								throw new Exception(tStrMessage);
							}
						} else {
							// In the card-ID modes UserData holds up to five RFID bytes. A
							// four-byte RFID gives its four bytes followed by one zero byte.
							Buffer.BlockCopy(this.mByteTabRFID, 0x00, this.mByteTabUserData, 0, this.mByteTabRFID.Length > 5 ? 5 : this.mByteTabRFID.Length);
						}
					}

					// Set only after the data has been decoded; a failed RFID comparison leaves it
					// false.
					this.mBoolOperationSucceed = true;
					#endregion 3 - čtení dat
				} else {
					tStrMessage = "CardRW_Exception_UnableOpenConn";
					throw new Exception(tStrMessage);
				}
			} catch (Exception exc) {
				if (exc is OperationCanceledException || exc is ThreadAbortException) {
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.ABORTED, (tIntOperationNum * 100) / tIntOperationNumMax);
				} else {
					this.mStrErrorMessage = exc.Message;
					OnProgressStatusChanged(tOperationType, CardRW.OperationsStatus.FAILED, (tIntOperationNum * 100) / tIntOperationNumMax);
				}
				throw;
			} finally {
				OnProgressStatusChanged(CardRW.OperationsTypes.NOP, this.mBoolOperationSucceed ? CardRW.OperationsStatus.SUCCEED : CardRW.OperationsStatus.FAILED, 100);
				this.mPACPL.Disconnect();
			}
		}

		/// <summary>
		/// Exceptions are dropped; the decoded values stay in the properties.
		/// </summary>
		private void CardReadAsync() {
			try {
				this.CardRead();
			} catch {
			}
		}

		/// <summary>
		/// Same single-worker rule as the other AsyncStart methods.
		/// </summary>
		public void CardReadAsyncStart() {
			if (this.mThread == null || !this.mThread.IsAlive) {
				ThreadStart threadDelegate = new ThreadStart(CardReadAsync);
				this.mThread = new Thread(threadDelegate);
				this.mThread.Start();
			}
		}

		/// <summary>
		/// Aborts the worker, if one is running, and waits up to 100 ms for it to finish. The abort
		/// lands in the running operation's catch, which reports ABORTED; its finally then
		/// disconnects. Calls made synchronously on other threads are not affected.
		/// </summary>
		public void StopOperation() {
			if (this.mThread != null && this.mThread.IsAlive) {
				this.mThread.Abort();
				this.mThread.Join(100);
			}
		}

		/// <summary>
		/// Builds one argument object and hands it first to the ProgressStatus delegate, then to
		/// ProgressStatusEvent. Both run on the calling thread, and an exception in a handler
		/// reaches the running operation.
		/// </summary>
		internal void OnProgressStatusChanged(CardRW.OperationsTypes tOperationType, CardRW.OperationsStatus tOperationStatus, int tIntProgress) {
			CardRW.ProgressStatusEventArgs eventArgs = new CardRW.ProgressStatusEventArgs(tOperationType, tOperationStatus, tIntProgress);
			if (this.ProgressStatus != null) {
				this.ProgressStatus(eventArgs);
			}
			if (this.ProgressStatusEvent != null) {
				this.ProgressStatusEvent(this, eventArgs);
			}
		}

		#endregion Public_Methods


		#region Nested

		/// <summary>
		/// Fixed snapshot of one progress report; none of its values can change after it is built.
		/// </summary>
		public class ProgressStatusEventArgs : EventArgs {
			private CardRW.OperationsTypes mOperationType;
			private CardRW.OperationsStatus mOperationStatus;
			private int mIntProgress;

			public ProgressStatusEventArgs(CardRW.OperationsTypes tOperationType, CardRW.OperationsStatus tOperationStatus, int tIntProgress) {
				this.mOperationType = tOperationType;
				this.mOperationStatus = tOperationStatus;
				this.mIntProgress = tIntProgress;
				// Clamps the progress to 0 through 100, so a value of 120 is reported as 100 and
				// -5 as 0.
				if (this.mIntProgress > 100) {
					this.mIntProgress = 100;
				} else if (this.mIntProgress < 0) {
					this.mIntProgress = 0;
				}
			}

			public CardRW.OperationsTypes OperationType {
				get {
					return this.mOperationType;
				}
			}
			public CardRW.OperationsStatus OperationStatus {
				get {
					return this.mOperationStatus;
				}
			}
			public int Progress {
				get {
					return this.mIntProgress;
				}
			}
		}



		/// <summary>
		/// Block cipher with four 32-bit key words that works in place on 8-byte blocks. Each block
		/// is read as two big-endian 32-bit halves, Y from bytes 0 to 3 and Z from bytes 4 to 7,
		/// and written back in the same order.
		/// </summary>
		private class TEA {
			/// <summary>
			/// Added to the round sum once per round in Encrypt and subtracted once per round in
			/// Decrypt.
			/// </summary>
			private const uint DELTA = 0x9e3779b9;
			private uint mUIntKey0 = 0;
			private uint mUIntKey1 = 0;
			private uint mUIntKey2 = 0;
			private uint mUIntKey3 = 0;

			/// <summary>
			/// The key words are stored unchanged; CardWrite and CardRead must pass the same four
			/// words for the data to decrypt.
			/// </summary>
			internal TEA(uint tUIntKey0, uint tUIntKey1, uint tUIntKey2, uint tUIntKey3) {
				mUIntKey0 = tUIntKey0;
				mUIntKey1 = tUIntKey1;
				mUIntKey2 = tUIntKey2;
				mUIntKey3 = tUIntKey3;
			}

			/// <summary>
			/// Returns false and leaves the buffer unchanged if the range lies outside the array or
			/// length is not a multiple of 8. Otherwise it transforms 8-byte blocks from index
			/// onward while index stays below the array length, and returns true.
			/// </summary>
			internal bool Encrypt(byte[] tByteTab, int index, int length) {
				if (index > tByteTab.Length || index + length > tByteTab.Length) {
					return false;
				}
				// length & 7 is non-zero for any length that is not a multiple of 8; for example
				// 12 & 7 = 4, so the call is rejected.
				if ((length & 0x07) != 0) {
					return false;
				}
				uint UIntY;
				uint UIntZ;
				uint sum = 0;
				do {
					// Byte index+0 becomes the most significant byte of Y; for example bytes 01 02
					// 03 04 give Y = 0x01020304.
					UIntY = (uint)(tByteTab[index]);
					UIntY <<= 8;
					UIntY += tByteTab[index + 1];
					UIntY <<= 8;
					UIntY += tByteTab[index + 2];
					UIntY <<= 8;
					UIntY += tByteTab[index + 3];
					UIntZ = tByteTab[index + 4];
					UIntZ <<= 8;
					UIntZ += tByteTab[index + 5];
					UIntZ <<= 8;
					UIntZ += tByteTab[index + 6];
					UIntZ <<= 8;
					UIntZ += tByteTab[index + 7];
					// 32 rounds. Each round adds DELTA to sum, updates Y from Z using key words 0
					// and 1, then updates Z from the new Y using key words 2 and 3.
					for (int n = 0; n < 32; n++) {
						sum += DELTA;
						UIntY += ((UIntZ << 4) + this.mUIntKey0) ^ (unchecked(UIntZ + sum)) ^ ((UIntZ >> 5) + this.mUIntKey1);
						UIntZ += ((UIntY << 4) + this.mUIntKey2) ^ (unchecked(UIntY + sum)) ^ ((UIntY >> 5) + this.mUIntKey3);
					}
					// Writes Z back lowest byte first, from index+7 down to index+4, which
					// restores the big-endian order.
					tByteTab[index + 7] = (byte)(UIntZ & 0xFF);
					UIntZ >>= 8;
					tByteTab[index + 6] = (byte)(UIntZ & 0xFF);
					UIntZ >>= 8;
					tByteTab[index + 5] = (byte)(UIntZ & 0xFF);
					UIntZ >>= 8;
					tByteTab[index + 4] = (byte)(UIntZ & 0xFF);
					// Y is stored the same way into bytes index+3 down to index.
					tByteTab[index + 3] = (byte)(UIntY & 0xFF);
					UIntY >>= 8;
					tByteTab[index + 2] = (byte)(UIntY & 0xFF);
					UIntY >>= 8;
					tByteTab[index + 1] = (byte)(UIntY & 0xFF);
					UIntY >>= 8;
					tByteTab[index] = (byte)(UIntY & 0xFF);

					// Moves on to the next 8-byte block.
					index += 8;
				} while (index < tByteTab.Length);
				return true;
			}

			/// <summary>
			/// Undoes Encrypt for the first block. It uses the same checks and return values, and
			/// the same walk over 8-byte blocks up to the end of the array.
			/// </summary>
			internal bool Decrypt(byte[] tByteTab, int index, int length) {
				if (index > tByteTab.Length || index + length > tByteTab.Length) {
					return false;
				}
				if ((length & 0x07) != 0) {
					return false;
				}
				uint UIntY;
				uint UIntZ;
				// 0xC6EF3720 is 32 × DELTA modulo 2^32 (0x9E3779B9 × 32 = 0x13C6EF3720). This is
				// the sum after the 32 encryption rounds of a first block, so the rounds are
				// undone starting from their last value.
				uint sum = 0xC6EF3720;
				do {
					UIntY = (uint)(tByteTab[index]);
					UIntY <<= 8;
					UIntY += tByteTab[index + 1];
					UIntY <<= 8;
					UIntY += tByteTab[index + 2];
					UIntY <<= 8;
					UIntY += tByteTab[index + 3];
					UIntZ = tByteTab[index + 4];
					UIntZ <<= 8;
					UIntZ += tByteTab[index + 5];
					UIntZ <<= 8;
					UIntZ += tByteTab[index + 6];
					UIntZ <<= 8;
					UIntZ += tByteTab[index + 7];
					// The rounds run in reverse: Z is restored from Y with key words 2 and 3, then
					// Y from Z with key words 0 and 1, and only then is DELTA subtracted.
					for (int n = 0; n < 32; n++) {
						UIntZ -= ((UIntY << 4) + this.mUIntKey2) ^ (unchecked(UIntY + sum)) ^ ((UIntY >> 5) + this.mUIntKey3);
						UIntY -= ((UIntZ << 4) + this.mUIntKey0) ^ (unchecked(UIntZ + sum)) ^ ((UIntZ >> 5) + this.mUIntKey1);
						sum -= DELTA;
					}
					// The result is written back big-endian, like in Encrypt.
					tByteTab[index + 7] = (byte)(UIntZ & 0xFF);
					UIntZ >>= 8;
					tByteTab[index + 6] = (byte)(UIntZ & 0xFF);
					UIntZ >>= 8;
					tByteTab[index + 5] = (byte)(UIntZ & 0xFF);
					UIntZ >>= 8;
					tByteTab[index + 4] = (byte)(UIntZ & 0xFF);
					tByteTab[index + 3] = (byte)(UIntY & 0xFF);
					UIntY >>= 8;
					tByteTab[index + 2] = (byte)(UIntY & 0xFF);
					UIntY >>= 8;
					tByteTab[index + 1] = (byte)(UIntY & 0xFF);
					UIntY >>= 8;
					tByteTab[index] = (byte)(UIntY & 0xFF);

					// Moves on to the next 8-byte block.
					index += 8;
				} while (index < tByteTab.Length);
				return true;
			}
		}


		#endregion Nested
	}
}

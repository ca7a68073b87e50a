/*
 * Holds the application's user options (serial port number, buzzer flag, generate-before-write
 * flag, UI language and a Port/Device table of readers) and moves them to and from
 * Properties.Settings.Default, where the table is stored as an XML string. ReadSettings loads the
 * stored values and WriteSettings saves them. Each of them ends by putting a deep clone in
 * mProgramSettings, so that WriteSettings can skip saving when nothing changed since the last read
 * or write. Equality compares every field, including the table's XML text, and Compare turns a
 * difference into FieldsChanged flags. ReadersRefresh replaces the table rows with those returned
 * by DeviceNX.AvailableSerialDeviceTable.
 */
using System;
using System.Data;
using TormeRa.Devices.NX;
using System.IO;

namespace SecurityCoder
{
	public class ProgramSettings : ICloneable
	{
		/// <summary>
		/// Starts at -1, the same value the stored PreferedReaderPort setting has by default.
		/// </summary>
		private int mIntSerialPortNum = -1;
		private bool mBoolAnnounceWithBuzzer = true;
		private string mStrLanguage = "";
		private bool mBoolGenerateUserDataBeforeWrite = false;
		/// <summary>
		/// The default constructor gives this table an int Port column and a string Device column.
		/// Every copy path keeps that schema by using DataTable.Clone plus ImportRow.
		/// </summary>
		private DataTable mDataTableDevices;
		/// <summary>
		/// Snapshot of the last read or written state. It is null until the first ReadSettings or
		/// WriteSettings call.
		/// </summary>
		private ProgramSettings mProgramSettings;

		/// <summary>
		/// Values are bit flags so Compare can OR several together; for example, a change in
		/// language and readers gives OTHERS|READERS|LANGUAGE = 7.
		/// </summary>
		[Flags]
		public enum FieldsChanged
		{
			NOTHING = 0,
			OTHERS = 1,
			READERS = 2,
			LANGUAGE = 4
		}

		public ProgramSettings()
		{
			mDataTableDevices = new DataTable();
			mDataTableDevices.TableName = "Devices";
			mDataTableDevices.Columns.Add(new DataColumn("Port", typeof(int)));
			mDataTableDevices.Columns.Add(new DataColumn("Device", typeof(string)));
		}

		/// <summary>
		/// Deep copy. DataTable.Clone copies only the columns, so the rows are imported one by one
		/// and the new table is independent of the source. mProgramSettings is not copied and stays
		/// null.
		/// </summary>
		public ProgramSettings(ProgramSettings tProgramSettings)
		{
			mIntSerialPortNum = tProgramSettings.mIntSerialPortNum;
			mBoolAnnounceWithBuzzer = tProgramSettings.mBoolAnnounceWithBuzzer;
			mBoolGenerateUserDataBeforeWrite = tProgramSettings.mBoolGenerateUserDataBeforeWrite;
			mStrLanguage = tProgramSettings.mStrLanguage;
			mDataTableDevices = tProgramSettings.mDataTableDevices.Clone();
			foreach (DataRow row in tProgramSettings.mDataTableDevices.Rows)
			{
				mDataTableDevices.ImportRow(row);
			}
		}

		public DataTable DeviceTable
		{
			get
			{
				// Returns a copy so callers can edit it without touching the stored table. The
				// setter imports rows into the existing table, so its Port/Device schema is kept.
				DataTable tDataTableReturn = mDataTableDevices.Clone();
				foreach (DataRow row in mDataTableDevices.Rows)
				{
					tDataTableReturn.ImportRow(row);
				}
				return tDataTableReturn;
			}
			set
			{
				mDataTableDevices.Rows.Clear();
				foreach (DataRow row in value.Rows)
				{
					mDataTableDevices.ImportRow(row);
				}
			}
		}

		/// <summary>
		/// Serialised table, used both when saving and as the table part of Equals and Compare.
		/// </summary>
		public string DeviceTableXml
		{
			get
			{
				string tStrReturn = "";
				using (StringWriter tStringWriter = new StringWriter())
				{
					mDataTableDevices.WriteXml(tStringWriter);
					tStrReturn = tStringWriter.ToString();
				}
				return tStrReturn;
			}
		}

		public int SerialPortNum
		{
			get { return mIntSerialPortNum; }
			set { mIntSerialPortNum = value; }
		}

		public bool AnnounceWithBuzzer
		{
			get { return mBoolAnnounceWithBuzzer; }
			set { mBoolAnnounceWithBuzzer = value; }
		}

		public string Language
		{
			get { return mStrLanguage; }
			set { mStrLanguage = value; }
		}

		public bool GenerateUserDataBeforeWrite
		{
			get { return mBoolGenerateUserDataBeforeWrite; }
			set { mBoolGenerateUserDataBeforeWrite = value; }
		}

		public object Clone()
		{
			return new ProgramSettings(this);
		}

		/// <summary>
		/// Takes the values of a freshly constructed instance: port -1, buzzer on, no data
		/// generation, empty language and an empty Port/Device table.
		/// </summary>
		public void SetDefaultValues()
		{
			ProgramSettings tLobInitSettings = new ProgramSettings();
			mDataTableDevices = tLobInitSettings.mDataTableDevices.Clone();
			foreach (DataRow row in tLobInitSettings.mDataTableDevices.Rows)
			{
				mDataTableDevices.ImportRow(row);
			}
			mIntSerialPortNum = tLobInitSettings.mIntSerialPortNum;
			mBoolAnnounceWithBuzzer = tLobInitSettings.mBoolAnnounceWithBuzzer;
			mBoolGenerateUserDataBeforeWrite = tLobInitSettings.mBoolGenerateUserDataBeforeWrite;
			mStrLanguage = tLobInitSettings.mStrLanguage;
		}

		public void ReadSettings()
		{
			try
			{
				string tStrDataSet = Properties.Settings.Default.DeviceTable;
				// An empty stored string, which is the setting's default, means no table was
				// saved, so the current table is left unchanged.
				if (tStrDataSet != "")
				{
					using (StringReader tStringReader = new StringReader(tStrDataSet))
					{
						mDataTableDevices.ReadXml(tStringReader);
					}
				}
				mIntSerialPortNum = Properties.Settings.Default.PreferedReaderPort;
				mBoolAnnounceWithBuzzer = Properties.Settings.Default.AnnounceWithBuzzer;
				mBoolGenerateUserDataBeforeWrite = Properties.Settings.Default.GenerateUserDataBeforeWrite;
				mStrLanguage = Properties.Settings.Default.Language;
				// An empty stored language falls back to ru-RU.
				if (mStrLanguage == "")
				{
					mStrLanguage = "ru-RU";
				}
			}
			catch
			{
				// Any exception while reading resets every field to its default and saves it, so
				// the stored settings become a consistent set.
				SetDefaultValues();
				WriteSettings();
			}
			// The snapshot is taken on both the success and the failure path.
			mProgramSettings = (ProgramSettings)this.Clone();
		}

		public void WriteSettings()
		{
			// Uses operator !=, so saving happens only when a field or the table XML differs from
			// the snapshot. On the first call the snapshot is null and saving always happens.
			if (this != mProgramSettings)
			{
				string tStrDataSet = "";
				using (StringWriter tStringWriter = new StringWriter())
				{
					mDataTableDevices.WriteXml(tStringWriter);
					tStrDataSet = tStringWriter.ToString();
				}
				Properties.Settings.Default.DeviceTable = tStrDataSet;
				Properties.Settings.Default.PreferedReaderPort = mIntSerialPortNum;
				Properties.Settings.Default.AnnounceWithBuzzer = mBoolAnnounceWithBuzzer;
				Properties.Settings.Default.GenerateUserDataBeforeWrite = mBoolGenerateUserDataBeforeWrite;
				Properties.Settings.Default.Language = mStrLanguage;
				Properties.Settings.Default.Save();
			}
			mProgramSettings = (ProgramSettings)this.Clone();
		}

		/// <summary>
		/// Clears and refills the rows rather than swapping tables, which keeps this table's
		/// schema.
		/// </summary>
		public void ReadersRefresh()
		{
			DataTable tDataTableDevices = DeviceNX.AvailableSerialDeviceTable();
			mDataTableDevices.Rows.Clear();
			foreach (DataRow row in tDataTableDevices.Rows)
			{
				mDataTableDevices.ImportRow(row);
			}
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			ProgramSettings p = obj as ProgramSettings;
			if ((System.Object)p == null)
			{
				return false;
			}

			// p is typed ProgramSettings, so this call resolves to the field-by-field Equals
			// overload below, not back to this method.
			return (this.Equals(p));
		}
		public override int GetHashCode()
		{
			// Combines the port, the two flags (bits 16 and 17) and the language, but not the
			// table. Instances that are equal under Equals agree on all of these, so they still
			// get the same hash.
			return mIntSerialPortNum ^ ((mBoolAnnounceWithBuzzer ? 1 : 0) << 16) ^ ((mBoolGenerateUserDataBeforeWrite ? 1 : 0) << 17) ^ ((mStrLanguage == null) ? 0 : mStrLanguage.GetHashCode());
		}
		public bool Equals(ProgramSettings x)
		{
			// If parameter is null return false:
			if ((object)x == null)
			{
				return false;
			}

			// Return true if the fields equal:
			if (mIntSerialPortNum != x.mIntSerialPortNum)
			{
				return false;
			}
			if ((mBoolAnnounceWithBuzzer != x.mBoolAnnounceWithBuzzer) || (mBoolGenerateUserDataBeforeWrite != x.mBoolGenerateUserDataBeforeWrite))
			{
				return false;
			}
			if (mStrLanguage != x.mStrLanguage)
			{
				return false;
			}
			// Tables are compared by their XML text, so both the row values and the row order
			// count.
			if (this.DeviceTableXml != x.DeviceTableXml)
			{
				return false;
			}
			return true;
		}
		public static bool operator ==(ProgramSettings x, ProgramSettings y)
		{
			// If both are null, or both are same instance, return true.
			if (System.Object.ReferenceEquals(x, y))
			{
				return true;
			}

			// If one is null, but not both, return false.
			if (((object)x == null) || ((object)y == null))
			{
				return false;
			}

			// Return true if the fields equal:
			return x.Equals(y);
		}
		public static bool operator !=(ProgramSettings x, ProgramSettings y)
		{
			return !(x == y);
		}

		/// <summary>
		/// Returns NOTHING when Equals holds. Otherwise OTHERS is always set, with LANGUAGE and
		/// READERS added when those parts differ. For example, if only the buzzer flag differs the
		/// result is 1; if only the language differs it is OTHERS|LANGUAGE = 5.
		/// </summary>
		public FieldsChanged Compare(ProgramSettings tLobInitSettings)
		{
			FieldsChanged tLobInitSettingsFieldsChanged = FieldsChanged.NOTHING;
			if (Equals(tLobInitSettings))
			{
				return FieldsChanged.NOTHING;
			}
			tLobInitSettingsFieldsChanged |= FieldsChanged.OTHERS;
			if (tLobInitSettings.mStrLanguage != this.mStrLanguage)
			{
				tLobInitSettingsFieldsChanged |= FieldsChanged.LANGUAGE;
			}
			if (tLobInitSettings.DeviceTableXml != DeviceTableXml)
			{
				tLobInitSettingsFieldsChanged |= FieldsChanged.READERS;
			}
			return tLobInitSettingsFieldsChanged;
		}
	}
}

/*
 * Holds one user record of a device configuration: a five-byte RFID tag and a rights byte. The
 * record is exchanged as a six-byte array through Bytes, with the tag first and the rights byte
 * last. An RFID made only of 0xFF bytes marks an empty slot. Copies are deep, and equality
 * compares the tag and rights by value rather than by reference.
 */
using System;

namespace TormeRa.Devices.NX
{
	public class UWU4ConfigUser : ICloneable
	{
		// Właściwości statyczne
		public const int RFID_LENGTH = 5;
		public const byte RIGHTS_FLAGS_MASK = 0x3F;
		public const int USERS_COUNT_MAX = 1000;
		public const int ADMINS_COUNT_MAX = 0;
		public const int INDEX_USER_MIN = 0;
		/// <summary>
		/// With USERS_COUNT_MAX at 1000, user indexes run 0..999; admin indexes then give min 1000
		/// and max 999, an empty range because ADMINS_COUNT_MAX is 0.
		/// </summary>
		public const int INDEX_USER_MAX = 0 + USERS_COUNT_MAX - 1;
		public const int INDEX_ADMIN_MIN = INDEX_USER_MAX + 1;
		public const int INDEX_ADMIN_MAX = INDEX_ADMIN_MIN + ADMINS_COUNT_MAX - 1;

		// Elementy podrzędne
		[Flags]
		public enum RightsFlags
		{
			ACCESS_CONTROL = 0x1,
			ACCESS_BLOCKADE = 0x2,
			ALARM_SYSTEM = 0x4,
			EXTERNAL_DEVICE_CONTROL = 0x8,
			MASTER = 0x10,
			INSTALLER = 0x20,
			NONE = 0x00,
		};

		// Właściwości prywatne
		private byte[] mByteTabRFID;
		private RightsFlags mRightsFlags;

		// Konstruktory
		public UWU4ConfigUser()
		{
			// Filling with 0xFF makes a new record report IsEmpty, while rights stay at NONE.
			mByteTabRFID = new byte[RFID_LENGTH];
			for (int i = 0; i < mByteTabRFID.Length; i++)
				mByteTabRFID[i] = 0xFF;
		}
		public UWU4ConfigUser(byte[] tByteTab)
			: this()
		{
			// The base constructor runs first, so a null or short array leaves the empty defaults
			// in place.
			Bytes = tByteTab;
		}
		public UWU4ConfigUser(UWU4ConfigUser tUWU4ConfigUser)
		{
			// Allocates a fresh array so the copy and the source never share RFID storage; a null
			// source throws.
			mByteTabRFID = new byte[RFID_LENGTH];
			for (int i = 0; i < mByteTabRFID.Length; i++)
				mByteTabRFID[i] = tUWU4ConfigUser.mByteTabRFID[i];
			mRightsFlags = tUWU4ConfigUser.mRightsFlags;
		}

		// Właściwości udostępniane/prywatne
		public byte[] RFID
		{
			// Returns the internal array itself, so writes into it by a caller change this record.
			get
			{
				return mByteTabRFID;
			}
			set
			{
				// Null or too-short input is ignored without error; a longer array contributes
				// only its first five bytes.
				if ((value == null) || (value.Length < RFID_LENGTH)) return;
				for (int i = 0; i < RFID_LENGTH; i++)
					mByteTabRFID[i] = value[i];
			}
		}
		public bool IsEmpty
		{
			get
			{
				// Only the RFID bytes decide emptiness; rights are not checked.
				foreach (byte theByte in mByteTabRFID)
					if (theByte != 0xFF) return false;
				return true;
			}
		}
		public RightsFlags Rights
		{
			get
			{
				return mRightsFlags;
			}
			set
			{
				mRightsFlags = value;
			}
		}
		public bool HasRightAccessControl
		{
			get
			{
				if ((mRightsFlags & RightsFlags.ACCESS_CONTROL) != 0)
					return true;
				return false;
			}
			set
			{
				// Sets or clears just this one bit, leaving the other rights untouched; the same
				// pattern repeats for each right below.
				if (value)
					mRightsFlags |= RightsFlags.ACCESS_CONTROL;
				else
					mRightsFlags &= ~RightsFlags.ACCESS_CONTROL;
			}
		}
		public bool HasRightAccessBlockade
		{
			get
			{
				if ((mRightsFlags & RightsFlags.ACCESS_BLOCKADE) != 0)
					return true;
				return false;
			}
			set
			{
				if (value)
					mRightsFlags |= RightsFlags.ACCESS_BLOCKADE;
				else
					mRightsFlags &= ~RightsFlags.ACCESS_BLOCKADE;
			}
		}
		public bool HasRightAlarmSystem
		{
			get
			{
				if ((mRightsFlags & RightsFlags.ALARM_SYSTEM) != 0)
					return true;
				return false;
			}
			set
			{
				if (value)
					mRightsFlags |= RightsFlags.ALARM_SYSTEM;
				else
					mRightsFlags &= ~RightsFlags.ALARM_SYSTEM;
			}
		}
		public bool HasRightExternalDeviceControl
		{
			get
			{
				if ((mRightsFlags & RightsFlags.EXTERNAL_DEVICE_CONTROL) != 0)
					return true;
				return false;
			}
			set
			{
				if (value)
					mRightsFlags |= RightsFlags.EXTERNAL_DEVICE_CONTROL;
				else
					mRightsFlags &= ~RightsFlags.EXTERNAL_DEVICE_CONTROL;
			}
		}
		public bool HasRightMaster
		{
			get
			{
				if ((mRightsFlags & RightsFlags.MASTER) != 0)
					return true;
				return false;
			}
			set
			{
				if (value)
					mRightsFlags |= RightsFlags.MASTER;
				else
					mRightsFlags &= ~RightsFlags.MASTER;
			}
		}
		public bool HasRightInstaller
		{
			get
			{
				if ((mRightsFlags & RightsFlags.INSTALLER) != 0)
					return true;
				return false;
			}
			set
			{
				if (value)
					mRightsFlags |= RightsFlags.INSTALLER;
				else
					mRightsFlags &= ~RightsFlags.INSTALLER;
			}
		}
		public byte[] Bytes
		{
			get
			{
				// Example: RFID 01 02 03 04 05 with ACCESS_CONTROL and MASTER gives 01 02 03 04 05
				// 11.
				byte[] tByteTab = new byte[RFID_LENGTH + 1];
				Buffer.BlockCopy(mByteTabRFID, 0, tByteTab, 0, RFID_LENGTH);
				tByteTab[tByteTab.Length - 1] = (byte)mRightsFlags;
				return tByteTab;
			}
			set
			{
				// Needs at least six bytes, and any extra bytes are ignored.
				if ((value == null) || (value.Length < RFID_LENGTH + 1)) return;
				Buffer.BlockCopy(value, 0, mByteTabRFID, 0, RFID_LENGTH);
				// The whole byte is cast, so bits above 0x20 are kept as they are.
				mRightsFlags = (RightsFlags)value[RFID_LENGTH];
			}
		}

		// Metody udostępniane
		public object Clone()
		{
			return (new UWU4ConfigUser(this));
		}
		public bool Equals(UWU4ConfigUser x)
		{
			// The cast to object keeps this check from calling the overloaded == operator.
			if ((object)x == null) return false;
			if (mRightsFlags != x.mRightsFlags) return false;
			for (int i = 0; i < RFID_LENGTH; i++)
				if (mByteTabRFID[i] != x.mByteTabRFID[i]) return false;
			return true;
		}
		public override bool Equals(object obj)
		{
			if (obj == null) return false;

			UWU4ConfigUser x = obj as UWU4ConfigUser;
			if ((object)x == null) return false;

			return Equals(x);
		}
		public override int GetHashCode()
		{
			unchecked
			{
				// Starts from the rights value, then folds each RFID byte in as hash*31+byte,
				// letting overflow wrap.
				int hash = (int)mRightsFlags;
				for (int i = 0; i < RFID_LENGTH; i++)
					hash = hash * 31 + mByteTabRFID[i];
				return hash;
			}
		}
		public static bool operator == (UWU4ConfigUser x, UWU4ConfigUser y)
		{
			// This also covers both arguments being null.
			if (object.ReferenceEquals(x, y))
				return true;
			
			// If one is null, but not both, return false.
			if (((object)x == null) || ((object)y == null))
				return false;

			return x.Equals(y);
		}
		public static bool operator != (UWU4ConfigUser x, UWU4ConfigUser y)
		{
			return !(x == y);
		}
	}
}

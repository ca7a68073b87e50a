using System;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace TormeRa.Devices.NX
{
	/// <summary>
	/// Mifare classic key object.
	/// </summary>
	public class PACMKeyMifareClassic : ICloneable
	{
		/// <summary>
		/// Key length.
		/// </summary>
		public const int KEY_LENGTH				= 6;

		/// <summary>
		/// Autoreaders keys store capacity.
		/// </summary>
		public const int KEYS_COUNT_MAX			= 32;
 
		/// <summary>
		/// Always exactly KEY_LENGTH bytes; it is created in every constructor and only ever
		/// overwritten in place.
		/// </summary>
		private byte[] mByteTabKey;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PACMKeyMifareClassic()
		{
			mByteTabKey = new byte[KEY_LENGTH];
			// A new key has all six bytes set to 0xFF, which is the state IsEmpty reports as
			// empty.
			for (int i = 0; i < mByteTabKey.Length; mByteTabKey[i++] = 0xFF);
		}

		/// <summary>
		/// Constructs object from array of bytes.
		/// </summary>
		/// <param name="tByteTab">Array of bytes.</param>
		public PACMKeyMifareClassic(byte[] tByteTab)
		{
			// The buffer is allocated before Bytes is assigned because the setter copies into it;
			// a null or short array leaves it all zero, not 0xFF.
			mByteTabKey = new byte[KEY_LENGTH];
			Bytes = tByteTab;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="tPACMKeyMifareClassic">Object to copy.</param>
		public PACMKeyMifareClassic(PACMKeyMifareClassic tPACMKeyMifareClassic)
		{
			mByteTabKey = new byte[KEY_LENGTH];
			for (int i = 0; i < mByteTabKey.Length; i++) mByteTabKey[i] = tPACMKeyMifareClassic.mByteTabKey[i];
		}


		/// <summary>
		/// Get or set key bytes.
		/// </summary>
		public byte[] Key
		{
			set
			{
				// Only the first KEY_LENGTH bytes are taken; shorter or null input is ignored.
				if (value != null && value.Length >= KEY_LENGTH)
				{
					for (int i = 0; i < KEY_LENGTH; i++) mByteTabKey[i] = value[i];
				}
			}
			// Returns the internal array itself, so callers writing to it change the key, unlike
			// Bytes which returns a copy.
			get { return mByteTabKey; }
		}

		/// <summary>
		/// Returns key emptiness.
		/// </summary>
		public bool IsEmpty
		{
			// Empty means every byte is 0xFF, matching the default constructor; an all-zero key is
			// not empty.
			get
			{
				foreach (byte tByte in mByteTabKey)
				{
					if (tByte != 0xFF) return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Get or set array of bytes representing all object properties.
		/// </summary>
		public byte[] Bytes
		{
			set
			{
				if (value != null && value.Length >= KEY_LENGTH)
				{
					Buffer.BlockCopy(value, 0, mByteTabKey, 0, KEY_LENGTH);
				}
			}
			get
			{
				byte[] tByteTab = new byte[KEY_LENGTH];
					
				Buffer.BlockCopy(mByteTabKey, 0, tByteTab, 0, KEY_LENGTH);

				return tByteTab;
			}
		}


		// =========================
		// ICloneable implementation
		// =========================

		/// <summary>
		/// Returns cloned object.
		/// </summary>
		/// <returns>Cloned object.</returns>
		public object Clone()
		{
			return new PACMKeyMifareClassic(this);
		}
 

		// ===============
		// Equals override
		// ===============

		/// <summary>
		/// Compares two objects.
		/// </summary>
		/// <param name="x">Object to compare with this object.</param>
		/// <returns>True if equal, false otherwise.</returns>
		public bool Equals(PACMKeyMifareClassic x)
		{
			if (x == (PACMKeyMifareClassic)null) return false;

			// Compares byte by byte over the fixed length; both arrays are always KEY_LENGTH long.
			for (int i = 0; i < KEY_LENGTH; i++)
			{
				if (mByteTabKey[i] != x.mByteTabKey[i]) return false;
			}

			return true;
		}

		/// <summary>
		/// Compares two objects.
		/// </summary>
		/// <param name="obj">Object to compare with this object.</param>
		/// <returns>True if equal, false otherwise.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null) return false;

			PACMKeyMifareClassic x = obj as PACMKeyMifareClassic;
			if ((object)x == null) return false;
		 
			return Equals(x);
		}

		/// <summary>
		/// Returns a hash code for the object.
		/// </summary>
		/// <returns>Object hash code.</returns>
		public override int GetHashCode()
		{
			// Built from the key bytes that Equals compares; the array is always KEY_LENGTH long.
			return ((mByteTabKey[0] ^ mByteTabKey[4]) << 24) ^ ((mByteTabKey[1] ^ mByteTabKey[5]) << 16) ^ (mByteTabKey[2] << 8) ^ mByteTabKey[3];
		}

		// ==================
		// Operator overloads
		// ==================

		/// <summary>
		/// Compares two objects for equality.
		/// </summary>
		/// <param name="x">First object to compare.</param>
		/// <param name="y">Second obejct to compare.</param>
		/// <returns>True of equal, false otherwise.</returns>
		public static bool operator == (PACMKeyMifareClassic x, PACMKeyMifareClassic y)
		{
			if (Object.ReferenceEquals(x, y)) return true;

			if (((object)x == null) || ((object)y == null)) return false;

			return x.Equals(y);
		}

		/// <summary>
		/// Compares two objects for not equality.
		/// </summary>
		/// <param name="x">First object to compare.</param>
		/// <param name="y">Second object to compare.</param>
		/// <returns>False if equal, true otherwise.</returns>
		public static bool operator != (PACMKeyMifareClassic x, PACMKeyMifareClassic y)
		{
			return !(x == y);
		}
	}
}

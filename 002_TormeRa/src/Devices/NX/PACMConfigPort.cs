using System;
using System.Xml.Serialization;


namespace TormeRa.Devices.NX
{
	/// <summary>
	/// Configuration of one output line (LED or buzzer), packed into the 6-byte block the device
	/// expects.
	/// </summary>
	public class PACMConfigPort : ICloneable
	{
		/// <summary>
		/// Values double as indexes into the port array of PACMConfigAll, so they must stay 0-based
		/// and contiguous.
		/// </summary>
		public enum Ports
		{
			LED_RED1	= 0x00,

			LED_RED2	= 0x01,

			BUZZER		= 0x02
		}

		public enum DirectionsAllowed
		{
			OUTPUT	= 0x00
		}

		public enum Directions
		{
			OUTPUT	= 0x00
		}

		public enum OutputsPolaritiesTypes
		{
			INVERTED	= 0x00,

			DIRECT		= 0x01
		}

		public enum OutputsTriggersTypes
		{
			ON_STATE	= 0x00,

			ON_EDGE		= 0x02
		}

		public enum OutputsTypes
		{
			PERMANENT_0		= 0x00,

			PERMANENT_1		= 0x01,

			RS_AUTO_LOW		= 0x02,

			RS				= 0x03
		}



		/// <summary>
		/// Polarity and trigger share byte 1: bit 0x01 is polarity, bit 0x02 is trigger. Example:
		/// DIRECT with ON_EDGE packs to 0x03.
		/// </summary>
		public const byte OUTPUTS_POLARITIES_TYPES_MASK	= 0x01;

		public const byte OUTPUTS_TRIGGERS_TYPES_MASK	= 0x02;



		/// <summary>
		/// Not part of the byte layout or the XML; it is only copied and compared.
		/// </summary>
		private DirectionsAllowed			mDirectionAllowed		= new DirectionsAllowed();
		private Directions					mDirection				= Directions.OUTPUT;
		private OutputsPolaritiesTypes		mOutputPolarityType		= OutputsPolaritiesTypes.DIRECT;
		private OutputsTriggersTypes		mOutputTriggerType		= new OutputsTriggersTypes();
		private OutputsTypes				mOutputType				= new OutputsTypes();
		private byte						mByteOutputWaveHoldUp	= new byte();
		private byte						mByteOutputWaveLow		= new byte();
		private byte						mByteOutputWaveHigh		= new byte();



		/// <summary>
		/// Default constructor.
		/// </summary>
		public PACMConfigPort()
		{
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="tPACMConfigPort">Object to copy.</param>
		public PACMConfigPort(PACMConfigPort tPACMConfigPort)
		{
			mDirectionAllowed		= tPACMConfigPort.mDirectionAllowed;
			mDirection				= tPACMConfigPort.mDirection;
			mOutputPolarityType		= tPACMConfigPort.mOutputPolarityType;
			mOutputTriggerType		= tPACMConfigPort.mOutputTriggerType;
			mOutputType				= tPACMConfigPort.mOutputType;
			mByteOutputWaveHoldUp	= tPACMConfigPort.mByteOutputWaveHoldUp;
			mByteOutputWaveLow		= tPACMConfigPort.mByteOutputWaveLow;
			mByteOutputWaveHigh		= tPACMConfigPort.mByteOutputWaveHigh;
		}


		/// <summary>
		/// Get or set output polarity type.
		/// </summary>
		public OutputsPolaritiesTypes OutputPolarityType
		{
			set { mOutputPolarityType = value; }
			get { return mOutputPolarityType; }
		}

		/// <summary>
		/// Get or set output trigger type.
		/// </summary>
		public OutputsTriggersTypes OutputTriggerType
		{
			set { mOutputTriggerType = value; }
			get { return mOutputTriggerType; }
		}

		/// <summary>
		/// Get or set output type.
		/// </summary>
		public OutputsTypes OutputType
		{
			set { mOutputType = value; }
			get { return mOutputType; }
		}

		/// <summary>
		/// Get or set output wave hold up.
		/// </summary>
		public byte OutputWaveHoldUp
		{
			set { mByteOutputWaveHoldUp = value; }
			get { return mByteOutputWaveHoldUp; }
		}

		/// <summary>
		/// Get or set output wave low.
		/// </summary>
		public byte OutputWaveLow
		{
			set { mByteOutputWaveLow = value; }
			get { return mByteOutputWaveLow; }
		}

		/// <summary>
		/// Get or set output wave high.
		/// </summary>
		public byte OutputWaveHigh
		{
			set { mByteOutputWaveHigh = value; }
			get { return mByteOutputWaveHigh; }
		}


		/// <summary>
		/// Returns array of bytes representing all object properties .
		/// </summary>
		public byte[] Bytes
		{
			set
			{
				// Null or arrays shorter than 6 bytes leave all fields unchanged.
				if (value != null && value.Length >= 6)
				{
					// Direction is decoded from byte 0 but has no property, so XML does not carry
					// it.
					mDirection				= (Directions)value[0];
					mOutputPolarityType		= (OutputsPolaritiesTypes)(value[1] & OUTPUTS_POLARITIES_TYPES_MASK);
					mOutputTriggerType		= (OutputsTriggersTypes)(value[1] & OUTPUTS_TRIGGERS_TYPES_MASK);
					mOutputType				= (OutputsTypes)value[2];
					mByteOutputWaveHoldUp	= value[3];
					mByteOutputWaveLow		= value[4];
					mByteOutputWaveHigh		= value[5];
				}
			}
			get
			{
				byte[] tByteTab = new byte[6];

				tByteTab[0]		= (byte)mDirection;
				tByteTab[1]		= (byte)((int)mOutputPolarityType | (int)mOutputTriggerType);
				tByteTab[2]		= (byte)mOutputType;
				tByteTab[3]		= mByteOutputWaveHoldUp;
				tByteTab[4]		= mByteOutputWaveLow;
				tByteTab[5]		= mByteOutputWaveHigh;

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
			return new PACMConfigPort(this);
		}
 

		// ===============
		// Equals override
		// ===============

		/// <summary>
		/// Compares two objects.
		/// </summary>
		/// <param name="x">Object to compare with this object.</param>
		/// <returns>True if equal, false otherwise.</returns>
		public bool Equals(PACMConfigPort x)
		{
			if (x == (PACMConfigPort)null) return false;

			// Every field, including ones missing from the byte layout, must match for two ports
			// to be equal.
			if (x.mDirectionAllowed != mDirectionAllowed) return false;
			if (x.mDirection != mDirection) return false;
			if (x.mOutputPolarityType != mOutputPolarityType) return false;
			if (x.mOutputTriggerType != mOutputTriggerType) return false;
			if (x.mOutputType != mOutputType) return false;
			if (x.mByteOutputWaveHoldUp != mByteOutputWaveHoldUp) return false;
			if (x.mByteOutputWaveLow != mByteOutputWaveLow) return false;
			if (x.mByteOutputWaveHigh != mByteOutputWaveHigh) return false;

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

			PACMConfigPort x = obj as PACMConfigPort;
			if ((object)x == null) return false;
		 
			return Equals(x);
		}

		/// <summary>
		/// Returns a hash code for the object.
		/// </summary>
		/// <returns>Object hash code.</returns>
		public override int GetHashCode()
		{
			// Built from the fields that Equals compares.
			unchecked
			{
				int tIntHash = (int)mDirectionAllowed;
				tIntHash = tIntHash * 31 + (int)mDirection;
				tIntHash = tIntHash * 31 + (int)mOutputPolarityType;
				tIntHash = tIntHash * 31 + (int)mOutputTriggerType;
				tIntHash = tIntHash * 31 + (int)mOutputType;
				tIntHash = tIntHash * 31 + mByteOutputWaveHoldUp;
				tIntHash = tIntHash * 31 + mByteOutputWaveLow;
				tIntHash = tIntHash * 31 + mByteOutputWaveHigh;
				return tIntHash;
			}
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
		public static bool operator == (PACMConfigPort x, PACMConfigPort y)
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
		public static bool operator != (PACMConfigPort x, PACMConfigPort y)
		{
			return !(x == y);
		}
	}
}

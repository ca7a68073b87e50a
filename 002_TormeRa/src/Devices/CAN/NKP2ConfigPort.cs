/*
 * Describes one configurable port that works either as an input or as an output, and encodes it
 * into the eight-byte block that Bytes produces and consumes. The directions a port may take are
 * fixed at construction by PortsDirectionsAllowed. The PortDirection setter and the Bytes setter
 * both silently reject a direction outside that set. Output ports use the output type, mode and
 * three wave bytes, and input ports use the input type and time delay. Bytes, Equals and
 * GetHashCode look only at the fields of the current direction, so the other direction's fields
 * are kept but never affect encoding or comparison.
 */
using System;
using ObrivioUtilities;

namespace TormeRa.Devices.CAN
{
    public class NKP2ConfigPort : ICloneable
    {
		/// <summary>
		/// IO lets the port switch between INPUT and OUTPUT; the other two members fix the port to
		/// one direction.
		/// </summary>
		public enum PortsDirectionsAllowed
		{
			OUTPUT = 0,
			INPUT,
			IO
		}
		/// <summary>
		/// Written as byte 0 of Bytes, so OUTPUT is 0 and INPUT is 1.
		/// </summary>
		public enum PortsDirections
		{
			[StringValueAttribute("Output")]
			OUTPUT = 0,
			[StringValueAttribute("Input")]
			INPUT
		}
        /// <summary>
        /// Written to bit 1 of byte 1, so EDGE is 0 and STATE is 1.
        /// </summary>
        public enum TriggersTypes
        {
            [StringValueAttribute("On edge")]
            EDGE = 0,
            [StringValueAttribute("On level")]
            STATE
        }
        /// <summary>
        /// Written to bit 0 of byte 1, so NORMALY_CLOSED is 0 and NORMALY_OPEN is 1.
        /// </summary>
        public enum PolaritiesTypes
        {
            [StringValueAttribute("Normal")]
            NORMALY_CLOSED = 0,
            [StringValueAttribute("Inverted")]
            NORMALY_OPEN
        }
        public enum OutputsTypes
        {
            [StringValueAttribute("Permanently off")]
            PERMANENTLY_OFF = 0,
            [StringValueAttribute("Open door lock")]
            OPEN_DOOR_LOCK,
           [StringValueAttribute("Remote output")]
           REMOTE,

        }
        /// <summary>
        /// Written to bit 2 of byte 1 for output ports. When decoding, 0 maps to WAVE and any other
        /// value of the three-bit field maps to DIRECT.
        /// </summary>
        public enum OutputsModeTypes
        {
            [StringValueAttribute("Wave")]
            WAVE = 0,
            [StringValueAttribute("Direct")]
            DIRECT
        }
        public enum InputsTypes
        {
            [StringValueAttribute("Permanently off")]
            PERMANENTLY_OFF = 0,
            [StringValueAttribute("Open door sensor")]
            OPEN_DOOR_SENSOR,
            [StringValueAttribute("Open door button")]
            OPEN_DOOR_BUTTON,
            [StringValueAttribute("Service request reader 1")]
            SERVICE_REQUEST_1,
            [StringValueAttribute("Service request reader 2")]
            SERVICE_REQUEST_2,
            [StringValueAttribute("Remote input")]
            REMOTE,
            [StringValueAttribute("Pass thru sensor")]
            PASS_THRU,
            [StringValueAttribute("Conditional access control reader 1")]
            CONDITIONAL_READ1,
            [StringValueAttribute("Conditional access control reader 2")]
            CONDITIONAL_READ2,
            [StringValueAttribute("Deactivate access control")]
            ACCESS_CONTROL_DEACTIVATE,
            [StringValueAttribute("Activated emergency exit")]
            EMERGENCY_EXIT_ACTIVATED
        }
        private PortsDirectionsAllowed mPortDirectionsAllowed;
		private PortsDirections mPortDirection;
        /// <summary>
        /// A new port starts with trigger STATE, polarity NORMALY_OPEN and mode DIRECT. Output and
        /// input types start at PERMANENTLY_OFF, their zero member.
        /// </summary>
        private TriggersTypes mTriggerType = TriggersTypes.STATE;
        private PolaritiesTypes mPolarityType = PolaritiesTypes.NORMALY_OPEN;
        private OutputsTypes mOutputType;
        private OutputsModeTypes mOutputModeType = OutputsModeTypes.DIRECT;
        private byte mByteOutputWaveHoldUp;
        private byte mByteOutputWaveHigh;
        private byte mByteOutputWaveLow;
        private InputsTypes mInputType; 
        private byte mByteInputTimeDelay;
        /// <summary>
        /// Picks a starting direction that the allowed set permits: INPUT for IO or INPUT,
        /// otherwise OUTPUT.
        /// </summary>
        public NKP2ConfigPort( PortsDirectionsAllowed tPortDirectionsAllowed )
        {
            mPortDirectionsAllowed = tPortDirectionsAllowed;

            if ((mPortDirectionsAllowed == PortsDirectionsAllowed.IO) ||
               (mPortDirectionsAllowed == PortsDirectionsAllowed.INPUT) )
            {
                mPortDirection = PortsDirections.INPUT;
            }
            else
            {
                mPortDirection = PortsDirections.OUTPUT;
            }

        }
        /// <summary>
        /// Copies every field, including the allowed set and the fields of the inactive direction;
        /// Clone builds its copy through this constructor.
        /// </summary>
        public NKP2ConfigPort( NKP2ConfigPort tNKP2ConfigPort )
        {
            mPortDirectionsAllowed = tNKP2ConfigPort.mPortDirectionsAllowed;
            mPortDirection = tNKP2ConfigPort.mPortDirection;
   
            mTriggerType = tNKP2ConfigPort.mTriggerType;
            mPolarityType = tNKP2ConfigPort.mPolarityType;
            mOutputType = tNKP2ConfigPort.mOutputType;
            mOutputModeType = tNKP2ConfigPort.mOutputModeType;
            mByteOutputWaveHoldUp = tNKP2ConfigPort.mByteOutputWaveHoldUp;
            mByteOutputWaveHigh = tNKP2ConfigPort.mByteOutputWaveHigh;
            mByteOutputWaveLow = tNKP2ConfigPort.mByteOutputWaveLow;             
            mInputType = tNKP2ConfigPort.mInputType;
            mByteInputTimeDelay = tNKP2ConfigPort.mByteInputTimeDelay;
        }

		/// <summary>
		/// There is no setter, so the allowed set can change only by building a new port.
		/// </summary>
		public PortsDirectionsAllowed PortDirectionsAllowed
		{
			get
			{
				return mPortDirectionsAllowed;
			}
		}
		
        public PortsDirections PortDirection
        {
            get
            {
                return mPortDirection;
            }
            set
            {
                // A requested direction is stored only if the allowed set permits it; otherwise
                // the call is ignored without an error. For example, an OUTPUT-only port stays
                // OUTPUT when set to INPUT.
                if
                (
                    ( value == PortsDirections.INPUT ) &&
                    ( ( mPortDirectionsAllowed == PortsDirectionsAllowed.IO ) ||
                      ( mPortDirectionsAllowed == PortsDirectionsAllowed.INPUT ) )
                )
                {
                    mPortDirection = value;
                }
                else if // OUTPUT port
                (
                    ( value == PortsDirections.OUTPUT ) &&
                    ( ( mPortDirectionsAllowed == PortsDirectionsAllowed.IO ) ||
                      ( mPortDirectionsAllowed == PortsDirectionsAllowed.OUTPUT ) )
                )
                {
                    mPortDirection = value;
                }
            }
        } 

        public TriggersTypes TriggerType
        {
            get
            {
                return mTriggerType;
            }
            set
            {
                mTriggerType = value;
            }
        }

        public PolaritiesTypes PolarityType
        {
            get
            {
                return mPolarityType;
            }
            set
            {
                mPolarityType = value;
            }
        }

        public OutputsTypes OutputType
        {
            get
            {
                return mOutputType;
            }
            set
            {
                mOutputType = value;
            }
        }

        public OutputsModeTypes OutputModeType
        {
            get
            {
                return mOutputModeType;
            }
            set
            {
                mOutputModeType = value;
            }
        }

        public byte OutputWaveHoldUp
        {
            get
            {
                return mByteOutputWaveHoldUp;
            }
            set
            {
                mByteOutputWaveHoldUp = value;
            }
        }

        public byte OutputWaveHigh
        {
            get
            {
                return mByteOutputWaveHigh;
            }
            set
            {
                mByteOutputWaveHigh = value;
            }
        }

        public byte OutputWaveLow
        {
            get
            {
                return mByteOutputWaveLow;
            }
            set
            {
                mByteOutputWaveLow = value;
            }
        }

        public InputsTypes InputType
        {
            get
            {
                return mInputType;
            }
            set
            {
                mInputType = value;
            }
        }
 
        public byte InputTimeDelay
        {
            get
            {
                return mByteInputTimeDelay;
            }
            set
            {
                mByteInputTimeDelay = value;
            }
        }

        public byte[] Bytes
        {
            get
            {
                byte[] lReturn = new byte[8];
                
                // Byte 0 is the direction. For an output port with polarity NORMALY_OPEN, trigger
                // STATE and mode DIRECT, byte 1 becomes 1 | 2 | 4 = 0x07.
                lReturn[0] = (byte)(this.mPortDirection);
                if (this.mPortDirection == PortsDirections.OUTPUT)
                {
                    lReturn[1] = (byte)(this.mPolarityType);
                    lReturn[1] |= (byte)(((byte)this.mTriggerType) << 1);                   
                    lReturn[1] |= (byte)(((byte)this.mOutputModeType) << 2);
                    lReturn[2] = (byte)(this.mOutputType);
                    lReturn[3] = this.mByteOutputWaveHoldUp;
                    // Wave low goes in byte 4 and wave high in byte 5, the same positions the
                    // setter reads them from.
                    lReturn[4] = this.mByteOutputWaveLow;
                    lReturn[5] = this.mByteOutputWaveHigh;                    
                }
                else
                {
                    // Input ports encode only polarity and trigger in byte 1, so the mode bit
                    // stays zero.
                    lReturn[1] = (byte)(this.mPolarityType);
                    lReturn[1] |= (byte)(((byte)this.mTriggerType) << 1);
                    lReturn[2] = (byte)(this.mInputType);
                    lReturn[3] = this.mByteInputTimeDelay;
                    // Bytes 4 and 5 are zeroed for input ports, so values left in the unused
                    // output fields never reach the block.
                    lReturn[4] =0;
                    lReturn[5] = 0;
                }

                //Reserve bytes
                lReturn[6] = 0;
                lReturn[7] = 0;

                return lReturn;
            }
            set
            {
                // A null array or one shorter than six bytes is ignored. Bytes 6 and 7, which the
                // getter always writes as zero, are not needed.
                if( (null != value)&&(value.Length >= 6) )
                {
                    // A byte 0 other than 0 or 1, or a direction the allowed set forbids, matches
                    // neither branch below. The whole block is then dropped and every field keeps
                    // its old value.
                    PortsDirections lePortDirection = (PortsDirections)(value[0]);

                    if 
                    (
                        ( lePortDirection == PortsDirections.INPUT ) &&
                        ( ( mPortDirectionsAllowed == PortsDirectionsAllowed.IO ) ||
                          ( mPortDirectionsAllowed == PortsDirectionsAllowed.INPUT ) )
                    )
                    {
                        //Input port
                        this.mPortDirection = lePortDirection;
                        // This branch leaves the output fields untouched, so their earlier values
                        // survive a switch to input and back to output.
                        this.mPolarityType = (PolaritiesTypes)((value[1]) & 0x01);
                        this.mTriggerType = (TriggersTypes)((value[1] >> 1) & 0x01);
                        this.mInputType = (InputsTypes)value[2];
                        this.mByteInputTimeDelay = (value[3]);
                    }
                    else if // OUTPUT port
                    (
                        ( lePortDirection == PortsDirections.OUTPUT ) &&
                        ( ( mPortDirectionsAllowed == PortsDirectionsAllowed.IO ) ||
                          ( mPortDirectionsAllowed == PortsDirectionsAllowed.OUTPUT ) )
                       
                    )
                    {
                        this.mPortDirection = lePortDirection;
                        this.mPolarityType = (PolaritiesTypes)((value[1]) & 0x01);
                        this.mTriggerType = (TriggersTypes)((value[1] >> 1) & 0x01);
                        // Reads the three bits 2..4, although the getter writes only bit 2. For
                        // example, value[1] = 0x10 gives a field of 4, which selects DIRECT.
                        int liModeType = (int)((value[1] >> 2) & 0x07);
                        switch ((int)(liModeType))
                        {
                            case 0:
                                this.mOutputModeType = OutputsModeTypes.WAVE;
                                break;
                            default:
                                this.mOutputModeType = OutputsModeTypes.DIRECT;
                                break;
                        }

                        this.mOutputType = (OutputsTypes)value[2];
                        this.mByteOutputWaveHoldUp = value[3];
                        this.mByteOutputWaveLow = value[4];
                        this.mByteOutputWaveHigh = value[5];
                    }
                 
                }
            }
        }
        
        #region IClonable

        public Object Clone()
        {
            return new NKP2ConfigPort(this);
        }

        #endregion

        #region IEquatable
        
        public bool Equals(NKP2ConfigPort x)
        {
            //If parameter is null, return false.
            if (Object.ReferenceEquals(x, null))
            {
                return false;
            }


            // Ports with different allowed sets are never equal, even when their encoded blocks
            // match.
            if (x.mPortDirectionsAllowed != this.mPortDirectionsAllowed)
            {
                return false;
            }
            if (x.mPortDirection != this.mPortDirection)
            {
                return false;
            }
            if (x.mPolarityType != this.mPolarityType)
            {
                return false;
            }
            if (x.mTriggerType != this.mTriggerType)
            {
                return false;
            }
            // Only the fields of the current direction are compared, matching what Bytes encodes,
            // so ports that differ only in unused fields compare equal. Directions were already
            // found equal above, so testing x alone decides the branch.
            if (x.mPortDirection == PortsDirections.OUTPUT)
            {
                if (x.mOutputModeType != this.mOutputModeType)
                {
                    return false;
                }
                if (x.mOutputType != this.mOutputType) 
                { 
                    return false; 
                }
                if (x.mByteOutputWaveLow != this.mByteOutputWaveLow)
                {
                    return false;
                }
                if (x.mByteOutputWaveHoldUp != this.mByteOutputWaveHoldUp)
                {
                    return false;
                }
                if (x.mByteOutputWaveHigh != this.mByteOutputWaveHigh)
                {
                    return false;
                }
            }
            else
            {
                if (x.mInputType != this.mInputType)
                {
                    return false;
                }
                if (x.mByteInputTimeDelay != this.mByteInputTimeDelay)
                {
                    return false;
                }
            }


            return true;
        }

        #endregion

        #region Object

        public override bool Equals(System.Object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }

            // If parameter cannot be cast to NKP2ConfigPort return false.
            NKP2ConfigPort p = obj as NKP2ConfigPort;
            if ((object)p == null)
            {
                return false;
            }

            // Return true if the fields match:
            return Equals(p);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Mirrors Equals: it hashes the shared fields and then only the current
                // direction's fields, so ports that Equals treats as equal always hash the same.
                // unchecked lets the multiply-and-add wrap on overflow.
                int liHash = (int)mPortDirectionsAllowed;
                liHash = liHash * 31 + (int)mPortDirection;
                liHash = liHash * 31 + (int)mPolarityType;
                liHash = liHash * 31 + (int)mTriggerType;
                if (mPortDirection == PortsDirections.OUTPUT)
                {
                    liHash = liHash * 31 + (int)mOutputModeType;
                    liHash = liHash * 31 + (int)mOutputType;
                    liHash = liHash * 31 + mByteOutputWaveLow;
                    liHash = liHash * 31 + mByteOutputWaveHoldUp;
                    liHash = liHash * 31 + mByteOutputWaveHigh;
                }
                else
                {
                    liHash = liHash * 31 + (int)mInputType;
                    liHash = liHash * 31 + mByteInputTimeDelay;
                }
                return liHash;
            }
        }
        #endregion
        #region Operatos

        public static bool operator ==(NKP2ConfigPort x, NKP2ConfigPort y)
        {
            // Also returns true when both operands are null; a single null operand gives false.
            if (Object.ReferenceEquals(x, y))
            {
                return true;
            }
            if (((object)x == null) || ((object)y == null))
            {
                return false;
            }
            return x.Equals(y);
        }

        public static bool operator !=(NKP2ConfigPort x, NKP2ConfigPort y)
        {
            return !(x == y);
        }
        #endregion

    }
}

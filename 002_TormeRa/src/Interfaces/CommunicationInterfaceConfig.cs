using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;

/// <summary>
/// Contains classes related to communication between computer and TCUs.
/// </summary>
/// <remarks>
/// Futures used to create a new segment:<ul>
/// <li>Create a new class that extends the abstract class <see cref="CommunicationInterface"/></li>
/// <li>Create a new class that extends the abstract class <see cref="CommunicationInterfaceConfig"/></li>
/// </ul>
/// The purpose of above classes is to create a new following abstract classes type with same basic structure:
/// <li><see cref="CommunicationInterface"/></li>
/// <li><see cref="CommunicationInterfaceConfig"/></li>
/// </remarks>
namespace TormeRa.Interfaces
{
    /// <summary>
    /// This class holds the timing configurations shared by all
    /// communication interfaces.
    /// </summary>
    public class CommunicationInterfaceConfig : ICloneable
    {
        /// <summary>
        /// New configuration object with default timings.
        /// </summary>
        public CommunicationInterfaceConfig()
        {
        }

        /// <summary>
        /// Redefine the values of the parameters without clonning
        /// the object.
        /// </summary>
        /// <param name="config"></param>
        public CommunicationInterfaceConfig(CommunicationInterfaceConfig config)
        {
            // Copies only the four timing fields, so the setter clamps are bypassed and the
            // source's values are taken as they stand.
            this.mIntTimerPeriod = config.mIntTimerPeriod;
            this.mIntTimeoutAnswer = config.mIntTimeoutAnswer;
            this.mIntTimeoutFrame = config.mIntTimeoutFrame;
            this.mIntDelayTransmition = config.mIntDelayTransmition;
        }

        #region Interface read only attributes.

        /// <summary>
        /// Minimum period between two transmission/reception attempts.
        /// </summary>
        public const int TIMER_PERIOD_MIN = 5;

        /// <summary>
        /// Default timer period, used to update the internal counter.
        /// </summary>
        protected int mIntTimerPeriod = 20;

        /// <summary>
        /// Default message timeout, used to detect inactivity for a long time.
        /// </summary>
        protected int mIntTimeoutFrame = 80;

        /// <summary>
        /// Default message answer timeout used to detect inactivity response
        /// or interruption de data frame.
        /// </summary>
        protected int mIntTimeoutAnswer = 180;

        /// <summary>
        /// Delay used to ensure transmition of continous frames.
        /// </summary>
        protected int mIntDelayTransmition;

        #endregion

        #region Interface attributes access methods.

        /// <summary>
        /// Gets and sets the interfaces timer period.
        /// </summary>
        public int TimerPeriod
        { 
            // TimerPeriod never goes below TIMER_PERIOD_MIN (5), and TimeoutFrame is kept above it
            // by the setter.
            get { return this.mIntTimerPeriod; }
            set
            {
                // Assign first, then clamp, so a value below the minimum is stored as 5 rather
                // than rejected.
                this.mIntTimerPeriod = value;
                if (this.mIntTimerPeriod < TIMER_PERIOD_MIN)
                {
                    this.mIntTimerPeriod = TIMER_PERIOD_MIN;
                }

                // Raising the period can leave the frame timeout shorter than one tick; it is
                // pushed to period + 1. Example: period set to 100 with timeout 80 gives timeout
                // 101.
                if (this.mIntTimeoutFrame < this.mIntTimerPeriod)
                {
                    // The frame timeout must outlast a timer tick, otherwise it could expire
                    // before a single update of the counter.
                    this.mIntTimeoutFrame = this.mIntTimerPeriod + 1;
                }
            }
        }

        /// <summary>
        /// Gets and sets the frame timeout.
        /// </summary>
        public int TimeoutFrame
        { 
            // The frame timeout is always kept above the current timer period.
            get { return this.mIntTimeoutFrame; }
            set 
            { 
                // Example: with period 20, setting 10 stores 21; setting 20 keeps 20, since only a
                // strictly smaller value is raised.
                this.mIntTimeoutFrame = value; 
                if (this.mIntTimeoutFrame < this.mIntTimerPeriod)
                {
                    this.mIntTimeoutFrame = this.mIntTimerPeriod + 1;
                }
            }
        }

        /// <summary>
        /// Gets and sets the answer timeout.
        /// </summary>
        public int TimeoutAnswer
        { 
            get { return this.mIntTimeoutAnswer; }
            set 
            { 
                // Negative values are clamped to 0; zero is accepted and stored as is.
                this.mIntTimeoutAnswer = value;
                if (this.mIntTimeoutAnswer < 0)
                {
                    this.mIntTimeoutAnswer = 0;
                }
            }
        }

        /// <summary>
        /// Gets and sets the delay between transmission/receptions.
        /// </summary>
        public int DelayTransmition
        {
            get { return this.mIntDelayTransmition; }
            set 
            { 
                // Negative delays are clamped to 0, so the delay counter never starts negative.
                this.mIntDelayTransmition = value;
                if (this.mIntDelayTransmition < 0)
                {
                    this.mIntDelayTransmition = 0;
                }
            }
        }

        #endregion

        #region ICloneable, IComparable Membres

        /// <summary>
        /// Use this method to get a copy of the object.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public virtual object Clone()
        {
            // Goes through the copy constructor, so subclasses must override Clone to keep their
            // own fields.
            return new CommunicationInterfaceConfig(this);
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current System.Object.</param>
        /// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // The cast admits subclasses, so a base config can compare equal to a serial or TCP
            // config that has the same timings.
            CommunicationInterfaceConfig config = obj as CommunicationInterfaceConfig;
            if ((object)config == null)
            {
                return false;
            }
            // Overload resolution picks the typed Equals, which compares the four timing fields.
            return Equals(config);
        }

        /// <summary>
        /// Serves as a hash function for a particular type,
        /// suitable for use in hashing algorithms and data structures
        /// like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current System.Object.
        /// </returns>
        public override int GetHashCode()
        {
            // Built from the four timing fields that Equals compares.
            return (mIntTimerPeriod << 24) ^ (mIntTimeoutFrame << 16) ^ (mIntTimeoutAnswer << 8) ^ mIntDelayTransmition;
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="x">The System.Object to compare with the current System.Object.</param>
        /// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public bool Equals(CommunicationInterfaceConfig x)
        {
            // If parameter is null, return false.
            if ((object)x == null)
            {
                // A null argument is never equal; the checks cast to object so the overloaded ==
                // is not called recursively.
                return false;
            }

            // Return true if the fields match:
            if ((this.mIntTimerPeriod != x.mIntTimerPeriod) ||
                (this.mIntTimeoutAnswer != x.mIntTimeoutAnswer) ||
                (this.mIntTimeoutFrame != x.mIntTimeoutFrame) ||
                (this.mIntDelayTransmition != x.mIntDelayTransmition))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="x">The configuration to left compare.</param>
        /// <param name="y">The configuration to right compare.</param>
        /// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public static bool operator ==(CommunicationInterfaceConfig x, CommunicationInterfaceConfig y)
        {
            // If both are null, return true.
            if (object.ReferenceEquals(x, y))
            {
                // Also covers both null and the same instance.
                return true;
            }

            // If one is null but not both, return false.
            if (((object)x == null) || ((object)y == null))
            {
                return false;
            }

            // Reached only when both sides are non-null and distinct.
            return x.Equals(y);
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="x">The configuration to left compare.</param>
        /// <param name="y">The configuration to right compare.</param>
        /// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public static bool operator !=(CommunicationInterfaceConfig x, CommunicationInterfaceConfig y)
        {
            // Defined through == so the two operators always agree.
            return !(x == y);
        }

        #endregion
    }

    /// <summary>
    /// Exception class of all interfaces generated exceptions.
    /// </summary>
    public class CommunicationInterfaceConfigException : System.Exception
    {
        #region Class constructors.

        /// <summary>
        /// Takes an anonymous parametrized exception.
        /// </summary>
        public CommunicationInterfaceConfigException()
            : base("Inproper config object cast for this type of interface.")
        {
        }

        /// <summary>
        /// Takes a parametrized exception.
        /// </summary>
        /// <param name="message">Exception description message.</param>
        public CommunicationInterfaceConfigException(string message)
            : base(message)
        {
        }

        #endregion
    };

    /// <summary>
    /// This class defines a serial communication interface
    /// and the respective Clone and Equals methods.
    /// </summary>
    public class CommunicationInterfaceConfigSerial : CommunicationInterfaceConfig, ICloneable
    {

        /// <summary>
        /// Orders port names by length, then by ordinal text, so "COM2" sorts before "COM10".
        /// </summary>
        private class SortComNames : IComparer
        {
            public int Compare(Object x, Object y)
            {
                // Both items must be strings; any other type throws InvalidCastException.
                string first = (string)x;
                string second = (string)y;

                // Shorter names go first; this gives numeric order for names that share a prefix
                // such as "COM".
                if (first.Length < second.Length)
                    return -1;
                else if (first.Length == second.Length)
                    return string.Compare(first, second);
                else
                    return 1;
            }
        }

        /// <summary>
        /// Supported serial baudrates.
        /// </summary>
        public enum Baudrates { BPS_1200, BPS_2400, BPS_4800, BPS_9600, BPS_19200, BPS_38400, BPS_57600, BPS_115200 };

        /// <summary>
        /// Default COM port to open.
        /// </summary>
        protected int mIntPortNum = -1;

        /// <summary>
        /// Default serial baudrate of selected porrt.
        /// </summary>
        protected Baudrates mBaudrate = Baudrates.BPS_9600;

        #region Class constructors.

        /// <summary>
        /// New configuration object without parameter
        /// specification.
        /// </summary>
        public CommunicationInterfaceConfigSerial()
        {
        }

        /// <summary>
        /// New configuration object with base
        /// configurations of CommunicationInterfaceConfig.
        /// </summary>
        /// <param name="tCommunicationInterfaceConfig"></param>
        public CommunicationInterfaceConfigSerial(CommunicationInterfaceConfig tCommunicationInterfaceConfig)
            : base(tCommunicationInterfaceConfig)
        {
            // Only the timings come from the source; the serial fields return to their defaults
            // whatever the source type was.
            this.mBaudrate = Baudrates.BPS_9600;
            this.mIntPortNum = -1;
        }

        /// <summary>
        /// Returns a new configuration object with the same
        /// parameters of the source configuration object.
        /// </summary>
        /// <param name="tCommunicationInterfaceConfigSerial">
        /// Source configuration object to be clone.
        /// </param>
        public CommunicationInterfaceConfigSerial(CommunicationInterfaceConfigSerial tCommunicationInterfaceConfigSerial)
            : base(tCommunicationInterfaceConfigSerial)
        {
            // Copies the timings through the base constructor, then the serial port fields.
            this.mBaudrate = tCommunicationInterfaceConfigSerial.mBaudrate;
            this.mIntPortNum = tCommunicationInterfaceConfigSerial.mIntPortNum;
        }

        #endregion

        #region Properties access methods.

        /// <summary>
        /// Gets and sets the interfaces baudrate.
        /// </summary>
        public Baudrates SerialBaudrate
        { 
            get { return this.mBaudrate; }
            set { this.mBaudrate = value; }
        }

        /// <summary>
        /// Gets and sets the interfaces port number.
        /// </summary>
        public int PortNum
        { 
            get { return this.mIntPortNum; }
            set 
            { 
                // Negative numbers are clamped to 0, so the default -1 can only appear before the
                // setter is first used.
                this.mIntPortNum = value;
                if (this.mIntPortNum < 0)
                {
                    this.mIntPortNum = 0;
                }
            }
        }

        #endregion

        #region Class methods.

        /// <summary>
        /// Gets the names of the serial ports available on the computer.
        /// </summary>
        /// <returns>The port names, sorted by length and then by name.</returns>
        public static ArrayList SerialPortSearchAvailable()
        {
            // Returns an empty list when the system reports no ports.
            ArrayList availableComPortList = new ArrayList();
            availableComPortList.Clear();

            // Gets the names of all available serial ports on the 
            // current computer by calling the static method 
            // GetPortNames. 
            String[] ports = System.IO.Ports.SerialPort.GetPortNames();

            // Copy the port names into the list to be sorted.
            foreach (string s in ports)
            {
                availableComPortList.Add(s);
            }

            // Sorts with SortComNames (length, then name), so "COM2" comes before "COM10".
            availableComPortList.Sort(new SortComNames());

            return availableComPortList;
        }
        #endregion

        #region ICloneable, IComparable Membres

        /// <summary>
        /// Use this method to get a copy of the object.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            // Keeps the runtime type serial, so the Config setter's type check still passes on the
            // copy.
            return new CommunicationInterfaceConfigSerial(this);
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current System.Object.</param>
        /// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // A base or TCP config never equals a serial config through this overload.
            CommunicationInterfaceConfigSerial config = obj as CommunicationInterfaceConfigSerial;
            if ((object)config == null)
            {
                return false;
            }
            return Equals(config);
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="x">The System.Object to compare with the current System.Object.</param>
        /// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public bool Equals(CommunicationInterfaceConfigSerial x)
        {
            // The cast calls the base typed Equals, which also handles a null x before the serial
            // fields are read.
            if (!base.Equals((CommunicationInterfaceConfig) x))
            {
                return false;
            }

            // Return true if the fields match:
            if (this.mBaudrate != x.mBaudrate)
            {
                return false;
            }

            if (this.mIntPortNum != x.mIntPortNum)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Serves as a hash function for a particular type, suitable for use in hashing 
        /// algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>A hash code for the current System.Object.</returns>
        public override int GetHashCode()
        {
            // Uses the base timing hash only: the base Equals also accepts a serial config, so
            // adding the serial fields would give equal objects different hashes.
            return base.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="x">The configuration to left compare.</param>
        /// <param name="y">The configuration to right compare.</param>
        /// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public static bool operator ==(CommunicationInterfaceConfigSerial x, CommunicationInterfaceConfigSerial y)
        {
            // If both are null, return true.
            if (object.ReferenceEquals(x, y))
            {
                return true;
            }

            // If one is null but not both, return false.
            if (((object)x == null) || ((object)y == null))
            {
                return false;
            }

            return x.Equals(y);
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="x">The configuration to left compare.</param>
        /// <param name="y">The configuration to right compare.</param>
        /// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public static bool operator !=(CommunicationInterfaceConfigSerial x, CommunicationInterfaceConfigSerial y)
        {
            return !(x == y);
        }

        #endregion
    };

    /// <summary>
    /// This class defines a TCP communication interface
    /// and the respective Clone and Equals methods.
    /// </summary>
    /// <seealso cref="CommunicationInterfaceConfig"/>
    /// <seealso cref="CommunicationInterfaceConfigSerial"/>
    public class CommunicationInterfaceConfigTCP : CommunicationInterfaceConfig, ICloneable
    {
        #region Attributes variables.

        /// <summary>
        /// Remote TCP port number.
        /// </summary>
        protected UInt16 m_remotePortNum;

        /// <summary>
        /// Target IP address.
        /// </summary>
        protected IPAddress m_ipAddress;

        #endregion

        #region Class constructors.

        /// <summary>
        /// Object constructor without configurations passed as arguments.
        /// </summary>
        public CommunicationInterfaceConfigTCP()
        {
            // Defaults: remote port 5000 on the loopback address.
            this.m_remotePortNum = 5000;
            this.m_ipAddress = IPAddress.Loopback;
        }

        /// <summary>
        /// Over-rides the default constructor and sets all parameters
        /// will the given parameters.
        /// </summary>
        /// <param name="config">New configurations to set.</param>
        public CommunicationInterfaceConfigTCP(CommunicationInterfaceConfig config)
            : base(config)
        {
            // Only the timings are copied; the endpoint goes back to the defaults.
            this.m_remotePortNum = 5000;
            this.m_ipAddress = IPAddress.Loopback;
        }

        /// <summary>
        /// This constructor uses the source configuration object to number
        /// all values of the class attributes.
        /// </summary>
        /// <param name="config">
        /// Object of class CommunicationInterfaceConfigTCP, which serves as source of
        /// assingment for attributes.
        /// </param>
        public CommunicationInterfaceConfigTCP(CommunicationInterfaceConfigTCP config)
            : base(config)
        {
            this.m_remotePortNum = config.m_remotePortNum;
            // Shares the same IPAddress instance with the source rather than making a new one.
            this.m_ipAddress = config.m_ipAddress;
        }

        #endregion

        #region Parameters access methods.

        /// <summary>
        /// Sets the remote port number to use in communication within
        /// the limit range between 0 and 65535.
        /// </summary>
        public UInt16 PortNum
        {
            get { return this.m_remotePortNum; }
            // UInt16 already limits the value to 0–65535; no other check is made.
            set { this.m_remotePortNum = value; }
        }

        /// <summary>
        /// Sets the target IP address to be connect and interact with.
        /// </summary>
        public IPAddress IP
        {
            get { return this.m_ipAddress; }
            set
            {
                // A null address is ignored, so m_ipAddress is never null and Equals can call it
                // without a check.
                if (value != null)
                {
                    this.m_ipAddress = value;
                }
            }
        }

        #endregion

        #region ICloneable, IComparable Membres

        /// <summary>
        /// Use this method to get a copy of the object.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            return new CommunicationInterfaceConfigTCP(this);
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current System.Object.</param>
        /// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            CommunicationInterfaceConfigTCP config = obj as CommunicationInterfaceConfigTCP;
            if ((object)config == null)
            {
                return false;
            }
            // Calls the typed overload below, which compares port and address after the timings.
            return this.Equals(config);
        }

        /// <summary>
        /// Serves as a hash function for a particular type,
        /// suitable for use in hashing algorithms and data structures
        /// like a hash table.
        /// </summary>
        /// <returns>A hash code for the current System.Object.</returns>
        public override int GetHashCode()
        {
            // Uses the base timing hash only: the base Equals also accepts a TCP config, so
            // adding the port or address would give equal objects different hashes.
            return base.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="x">The System.Object to compare with the current System.Object.</param>
        /// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public bool Equals(CommunicationInterfaceConfigTCP x)
        {
            // If parameter is null, return false.
            if (!base.Equals((CommunicationInterfaceConfig)x))
            {
                return false;
            }

            // Return true if the fields match:
            if (this.m_remotePortNum != x.m_remotePortNum)
            {
                return false;
            }

            // Compared by address value, not by reference.
            if (!this.m_ipAddress.Equals(x.m_ipAddress))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="x">
        /// The configuration to left compare.
        /// </param>
        /// <param name="y">
        /// The configuration to right compare.
        /// </param>
        /// <returns>
        /// true if the specified System.Object is equal to the current System.Object; otherwise, false.
        /// </returns>
        public static bool operator ==(CommunicationInterfaceConfigTCP x, CommunicationInterfaceConfigTCP y)
        {
            // If both are null, return true.
            if (object.ReferenceEquals(x, y))
            {
                return true;
            }

            // If one is null but not both, return false.
            if (((object)x == null) || ((object)y == null))
            {
                return false;
            }

            return x.Equals(y);
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <param name="x">The configuration to left compare.</param>
        /// <param name="y">The configuration to right compare.</param>
        /// <returns>true if the specified System.Object is equal to the current System.Object; otherwise, false.</returns>
        public static bool operator !=(CommunicationInterfaceConfigTCP x, CommunicationInterfaceConfigTCP y)
        {
            return !(x == y);
        }

        #endregion
    }
}

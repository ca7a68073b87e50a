/*
 * Declares serial and TCP interface types for the NX namespace that add no members of their own
 * and pass every constructor call straight to their base classes.
 */
namespace TormeRa.Interfaces.NX
{
    public class CommunicationInterfaceSerialNX : CommunicationInterfaceSerial
    {
        public CommunicationInterfaceSerialNX() : base()
        {

        }

        #region Constructors.

        /// <summary>
        /// The base constructor throws CommunicationInterfaceConfigException unless config is a
        /// CommunicationInterfaceConfigSerial.
        /// </summary>
        public CommunicationInterfaceSerialNX(CommunicationInterfaceConfig config)
            : base(config)
        {
            
        }
        #endregion
    }

    public class CommunicationInterfaceTCPNX : CommunicationInterfaceTCP
    {
        #region Constructors.

        /// <summary>
        /// Default constructor.
        /// </summary>
        public CommunicationInterfaceTCPNX()
            : base()
        {
        }

        public CommunicationInterfaceTCPNX(CommunicationInterfaceConfig config)
            : base(config)
        {
            
        }
        #endregion
    }
}

/*
 * Holds the whole configuration of one MZ2 device: four address-field entries indexed by the
 * AddressFields enum, a network interface block, a times block and up to USER_COUNT_MAX users
 * keyed by card UID. Address fields and the interface and times blocks are cloned when stored,
 * while user objects are stored and handed out as the same instances. The object round-trips
 * through XmlSerializer by writing every value as an attribute of a single element, with users
 * flattened into numbered attributes. SerializeToXmlString and DeserializeFromXmlString wrap that
 * round trip in UTF-16 strings. Equality compares all four parts, with users matched by card UID.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections;
using System.IO;
using System.Text;
using System.Net;
using System.Data;
using System.Collections.Generic;

namespace TormeRa.Devices.MZ2
{
    /// <summary>
    /// Config of all device
    /// </summary>
    public class BatchfikConfigAll : IXmlSerializable, ICloneable
    {
        /// <summary>
        /// Wybór pola adresowego
        /// </summary>
        public enum AddressFields
        {
            /// <summary>
            /// The numeric values double as indexes into mBatchfikConfigAddressFieldTab, and
            /// ReadXml and WriteXml hard-code the same 0 to 3 order: company, street, city,
            /// country.
            /// </summary>
            COMPANY=0,
            STREET,
            CITY,
            COUNTRY
        };

        /// <summary>
        /// Must match the number of AddressFields members; it sizes the address array and bounds
        /// every loop over it.
        /// </summary>
        public const int ADDRESS_FIELDS_COUNT = 4;

        /// <summary>
        /// Checked only when UserSet adds a new card UID; ReadXml adds users without this check.
        /// </summary>
        public const int USER_COUNT_MAX = 1000;

        private BatchfikConfigAddressField[] mBatchfikConfigAddressFieldTab;

        private BatchfikConfigInterface mBatchfikConfigInterface;

        private BatchfikConfigTimes mBatchfikConfigTimes;

        /// <summary>
        /// Keys are card UID strings and values are BatchfikConfigUser objects; each UID appears
        /// once, so adding an existing UID through Hashtable.Add throws ArgumentException.
        /// </summary>
        private Hashtable mHashtableBatchfikConfigUserByCardUID;


        /// <summary>
        /// Starts with default-constructed parts and no users, so every array slot and block is
        /// non-null before ReadXml fills them in place.
        /// </summary>
        public BatchfikConfigAll()
        {
            this.mBatchfikConfigAddressFieldTab = new BatchfikConfigAddressField[ADDRESS_FIELDS_COUNT];
            for (int i = 0; i < ADDRESS_FIELDS_COUNT; i++)
            {
                this.mBatchfikConfigAddressFieldTab[i] = new BatchfikConfigAddressField();
            }
            this.mBatchfikConfigInterface = new BatchfikConfigInterface();
            this.mBatchfikConfigTimes = new BatchfikConfigTimes();
            this.mHashtableBatchfikConfigUserByCardUID = new Hashtable();
            this.mHashtableBatchfikConfigUserByCardUID.Clear();
        }      

        /// <summary>
        ///     Copy constructor
        /// </summary>
        public BatchfikConfigAll(BatchfikConfigAll tBATCHFIKConfigAll)
        {
            // Reads the source's private fields directly; a null source throws
            // NullReferenceException at the first access.
            this.mBatchfikConfigAddressFieldTab = new BatchfikConfigAddressField[ADDRESS_FIELDS_COUNT];
            for (int i = 0; i < ADDRESS_FIELDS_COUNT; i++)
            {
                this.mBatchfikConfigAddressFieldTab[i] = (BatchfikConfigAddressField)tBATCHFIKConfigAll.mBatchfikConfigAddressFieldTab[i].Clone();
            }
            this.mBatchfikConfigInterface = (BatchfikConfigInterface)tBATCHFIKConfigAll.mBatchfikConfigInterface.Clone();
            this.mBatchfikConfigTimes = (BatchfikConfigTimes)tBATCHFIKConfigAll.mBatchfikConfigTimes.Clone();
            this.mHashtableBatchfikConfigUserByCardUID = new Hashtable();
            //Copy configured users
            this.mHashtableBatchfikConfigUserByCardUID.Clear();
            // This loop copies references, so the copy and the source share the same
            // BatchfikConfigUser objects, and a change made through UserGet on one, or the
            // master-flag reset in UserSet, shows in both.
            foreach (DictionaryEntry item in tBATCHFIKConfigAll.mHashtableBatchfikConfigUserByCardUID)
            {
                this.mHashtableBatchfikConfigUserByCardUID.Add(item.Key, item.Value);
            }
        }

        #region ConfigPropeties

        /// <summary>
        /// The getter returns the stored instance itself, so edits through it change this
        /// configuration; the setter stores a clone and silently ignores null.
        /// </summary>
        public BatchfikConfigInterface Interface
        {
            get
            {
                return this.mBatchfikConfigInterface;
            }
            set
            {
                if(value != null)  this.mBatchfikConfigInterface = (BatchfikConfigInterface)value.Clone();
            }
        }

        /// <summary>
        /// Same rules as Interface: the live instance goes out, a clone is stored, and null is
        /// ignored.
        /// </summary>
        public BatchfikConfigTimes Times
        {
            get
            {
                return this.mBatchfikConfigTimes;
            }
            set
            {
                if(value != null)  this.mBatchfikConfigTimes = (BatchfikConfigTimes)value.Clone();
            }
        }

        /// <summary>
        /// Builds a fresh table on every read, one row per user with name, master flag and card
        /// UID; the PIN is not included. Row order follows Hashtable enumeration, so it is neither
        /// sorted nor stable across changes.
        /// </summary>
        public DataTable UsersDataTable
        {
            get
            {
                DataTable tDataTable = new DataTable();

                tDataTable.TableName = "Users table";
                tDataTable.Columns.Add(new DataColumn("Name",typeof(string)));
                tDataTable.Columns.Add(new DataColumn("Master", typeof(bool)));
                tDataTable.Columns.Add(new DataColumn("Card UID", typeof(string)));
                tDataTable.Rows.Clear();

                foreach (BatchfikConfigUser item in this.mHashtableBatchfikConfigUserByCardUID.Values)
                {
                    tDataTable.Rows.Add(item.Name,item.IsMaster,item.CardUID);
                }
                return tDataTable;
            }
        }

        /// <summary>
        /// The list is new on each read, but its elements are the stored user objects, so adding to
        /// the list does not change the configuration, while editing an element does.
        /// </summary>
        public ArrayList Users
        {
            get
            {
                ArrayList tArrayListUsers = new ArrayList();
                tArrayListUsers.AddRange(mHashtableBatchfikConfigUserByCardUID.Values);
                return tArrayListUsers;
            }
        }

        #endregion

        #region  Methods

        /// <summary>
        /// Configure address field
        /// </summary>
        /// <param name="tAddressField">Address field</param>
        /// <param name="tBATCHFIKConfigAddressField">Configuration</param>
        public void AddressFieldSet(AddressFields tAddressField, BatchfikConfigAddressField tBATCHFIKConfigAddressField)
        {
            // The enum value is used as an array index, so a value cast from outside 0..3 throws
            // IndexOutOfRangeException, and a null configuration throws at Clone.
            this.mBatchfikConfigAddressFieldTab[(int)tAddressField] = (BatchfikConfigAddressField)tBATCHFIKConfigAddressField.Clone();
        }

        /// <summary>
        /// Reads configure of address field
        /// </summary>
        /// <param name="tAddressField">Address field</param>
        /// <returns>Configuration</returns>
        public BatchfikConfigAddressField AddressFieldGet(AddressFields tAddressField)
        {
            // Returns a clone, so the caller must go back through AddressFieldSet to change a
            // field.
            return (BatchfikConfigAddressField)this.mBatchfikConfigAddressFieldTab[(int)tAddressField].Clone();
        }

        /// <summary>
        /// Dodaje lub aktualizuje użytkownika     
        /// </summary>
        /// <param name="tBATCHFIKConfigUser">Dane użytkownika, jeśli kod karty = "" to nic nie robi</param>    
        public void UserSet(BatchfikConfigUser tBATCHFIKConfigUser)
        {
            // Only the empty string is skipped; a null CardUID reaches the Hashtable, which
            // rejects null keys with ArgumentNullException.
            if (tBATCHFIKConfigUser.CardUID == "") return;
            if (mHashtableBatchfikConfigUserByCardUID.ContainsKey(tBATCHFIKConfigUser.CardUID))
            {
                // Replacing an existing UID stores the passed instance itself and skips the limit
                // check, so updates still work when the table is full.
                mHashtableBatchfikConfigUserByCardUID[tBATCHFIKConfigUser.CardUID] = tBATCHFIKConfigUser;
            }
            else
            {
                // Example: with 1000 users stored, a new UID throws here, while an existing UID is
                // replaced above.
                if (mHashtableBatchfikConfigUserByCardUID.Count >= USER_COUNT_MAX)
                {
                    throw new Exception("Limit of users reached.");
                }
                mHashtableBatchfikConfigUserByCardUID.Add(tBATCHFIKConfigUser.CardUID, tBATCHFIKConfigUser);
            }
            // The reset changes the stored objects in place; users loaded by ReadXml are not
            // checked, so several masters can exist until a master is set through this method.
            if (tBATCHFIKConfigUser.IsMaster == true)//Si nouveau user a master, alors il faut enlever le drapeau master pour les autres user
            {
                foreach (BatchfikConfigUser item in this.mHashtableBatchfikConfigUserByCardUID.Values)
                {
                    if (item.CardUID == tBATCHFIKConfigUser.CardUID) continue;
                    item.IsMaster = false;
                }
            }
        }

        /// <summary>
        /// Odczytuje kompletny u¿ytkownika     
        /// </summary>
        /// <param name="tStrCardUID">UID karty u¿ytkownika</param>    
        public BatchfikConfigUser UserGet(string tStrCardUID)
        {
            // Returns the stored instance, not a copy, or null when the UID is absent; a null UID
            // throws from ContainsKey.
            if (mHashtableBatchfikConfigUserByCardUID.ContainsKey(tStrCardUID))
            {
                return (BatchfikConfigUser)mHashtableBatchfikConfigUserByCardUID[tStrCardUID];
            }
            return null;
        }

        /// <summary>
        /// Usuwa użytkownika     
        /// </summary>
        /// <param name="tStrCardUID">UID karty u¿ytkownika</param>    
        public void UserRemove(string tStrCardUID)
        {
            // An unknown UID is ignored rather than reported.
            if (mHashtableBatchfikConfigUserByCardUID.ContainsKey(tStrCardUID))
            {
                mHashtableBatchfikConfigUserByCardUID.Remove(tStrCardUID);
            }
        }

        /// <summary>
        /// Clears all users
        /// </summary>
        public void UsersClear()
        {
            mHashtableBatchfikConfigUserByCardUID.Clear();
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        ///     Clone method. Creates full copy of instance.
        /// </summary>
        public object Clone()
        {
            // Delegates to the copy constructor, so the clone shares user objects with this
            // instance in the same way.
            return new BatchfikConfigAll(this);
        }

        #endregion

        #region Overrides of Object

        /// <summary>
        /// Null or any object that is not a BatchfikConfigAll compares unequal; otherwise the typed
        /// overload decides.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (Object.ReferenceEquals(obj, null))
            {
                return false;
            }
            BatchfikConfigAll item = obj as BatchfikConfigAll;
            if (Object.ReferenceEquals(item, null))
            {
                return false;
            }
            return Equals(item);
        }

        public bool Equals(BatchfikConfigAll tBATCHFIKConfigAll)
        {
            if (Object.ReferenceEquals(tBATCHFIKConfigAll, null))
            {
                return false;
            }
            // These comparisons use the != operators of the part types, so what counts as equal
            // for the interface, times and address fields is decided by those types.
            if (tBATCHFIKConfigAll.mBatchfikConfigInterface != this.mBatchfikConfigInterface) return false;
            if (tBATCHFIKConfigAll.mBatchfikConfigTimes != this.mBatchfikConfigTimes) return false;
            for (int i = 0; i < ADDRESS_FIELDS_COUNT; i++)
            {
                if (tBATCHFIKConfigAll.mBatchfikConfigAddressFieldTab[i] != this.mBatchfikConfigAddressFieldTab[i]) return false;
            }
            // Equal counts plus every key of the other table being found here means both tables
            // hold the same set of UIDs, since keys are unique; for example, {A,B} against {A,C}
            // fails at C.
            if (tBATCHFIKConfigAll.mHashtableBatchfikConfigUserByCardUID.Count != this.mHashtableBatchfikConfigUserByCardUID.Count) return false;
            foreach (string item in tBATCHFIKConfigAll.mHashtableBatchfikConfigUserByCardUID.Keys)
            {
                if (!this.mHashtableBatchfikConfigUserByCardUID.ContainsKey(item)) return false;
                if (((BatchfikConfigUser)tBATCHFIKConfigAll.mHashtableBatchfikConfigUserByCardUID[item]) != ((BatchfikConfigUser)this.mHashtableBatchfikConfigUserByCardUID[item])) return false;
            }
            return true;
        }

        /// <summary>
        /// For example, 3 users and a times hash of 5 give 3 ^ 5 = 6; configurations that Equals
        /// accepts have the same user count, so the hash stays consistent whenever equal times
        /// blocks give equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            // Built from the user count and the times, which Equals compares by value.
            return this.mHashtableBatchfikConfigUserByCardUID.Count ^ this.mBatchfikConfigTimes.GetHashCode();
        }        

        /// <summary>
        /// The casts to object make the null checks use reference comparison instead of calling
        /// this operator again.
        /// </summary>
        public static bool operator ==(BatchfikConfigAll x, BatchfikConfigAll y)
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
            return x.Equals(y);
        }

        public static bool operator !=(BatchfikConfigAll x, BatchfikConfigAll y)
        {
            return !(x == y);
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Returning null is the usual IXmlSerializable answer when no schema is supplied.
        /// </summary>
        public virtual XmlSchema GetSchema()
        {
            return (null);
        }

        /// <summary>
        /// Reads only attributes of the reader's current element and fills the existing parts in
        /// place, so it relies on the constructor having created them; users are added to whatever
        /// the table already holds. A missing boolean, address or number attribute reaches
        /// bool.Parse, IPAddress.Parse or uint.Parse as null and throws, while a missing text
        /// attribute simply becomes null.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            this.mBatchfikConfigAddressFieldTab[0].Field = reader.GetAttribute("AddressFieldCompany");
            this.mBatchfikConfigAddressFieldTab[1].Field = reader.GetAttribute("AddressFieldStreet");
            this.mBatchfikConfigAddressFieldTab[2].Field = reader.GetAttribute("AddressFieldCity");
            this.mBatchfikConfigAddressFieldTab[3].Field = reader.GetAttribute("AddressFieldCountry");
            this.mBatchfikConfigInterface.DHCPEnabled = bool.Parse(reader.GetAttribute("DHCPEnabled"));
            this.mBatchfikConfigInterface.IP = IPAddress.Parse(reader.GetAttribute("IP"));
            this.mBatchfikConfigInterface.Mask = IPAddress.Parse(reader.GetAttribute("Mask"));
            this.mBatchfikConfigInterface.Gateway = IPAddress.Parse(reader.GetAttribute("Gateway"));
            this.mBatchfikConfigInterface.DNS1 = IPAddress.Parse(reader.GetAttribute("DNS1"));
            this.mBatchfikConfigInterface.DNS2 = IPAddress.Parse(reader.GetAttribute("DNS2"));
            this.mBatchfikConfigInterface.DefaultIP = IPAddress.Parse(reader.GetAttribute("DefaultIP"));
            this.mBatchfikConfigInterface.DefaultMask = IPAddress.Parse(reader.GetAttribute("DefaultMask"));
            this.mBatchfikConfigInterface.NetBiosName = reader.GetAttribute("NetBiosName");
            this.mBatchfikConfigTimes.TimeToLogout = uint.Parse(reader.GetAttribute("TimeToLogout"));
            this.mBatchfikConfigTimes.TimeOfBarrelRelease = uint.Parse(reader.GetAttribute("TimeOfBarrelRelease"));
            // Users are stored as numbered attribute groups; with UserCount 2 the loop reads
            // Name0, Pin0, CardUID0 and IsMaster0, then the same names ending in 1.
            int tIntUserCount = int.Parse(reader.GetAttribute("UserCount"));
            for (int i = 0; i < tIntUserCount; i++)
            {
                BatchfikConfigUser tBATCHFIKConfigUser = new BatchfikConfigUser();
                tBATCHFIKConfigUser.Name = reader.GetAttribute("Name" + i.ToString());
                tBATCHFIKConfigUser.Pin = reader.GetAttribute("Pin" + i.ToString());
                tBATCHFIKConfigUser.CardUID = reader.GetAttribute("CardUID" + i.ToString());
                tBATCHFIKConfigUser.IsMaster = bool.Parse(reader.GetAttribute("IsMaster" + i.ToString()));
                // Unlike UserSet, this Add does not skip empty UIDs, does not check USER_COUNT_MAX
                // and does not clear other master flags, and a repeated UID throws
                // ArgumentException.
                mHashtableBatchfikConfigUserByCardUID.Add(tBATCHFIKConfigUser.CardUID, tBATCHFIKConfigUser);
            }
        }

        /// <summary>
        /// Writes everything as attributes of the current element, in the order ReadXml reads it;
        /// bool.ToString gives True or False, which bool.Parse accepts on the way back.
        /// </summary>
        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("AddressFieldCompany", this.mBatchfikConfigAddressFieldTab[0].Field);
            writer.WriteAttributeString("AddressFieldStreet", this.mBatchfikConfigAddressFieldTab[1].Field);
            writer.WriteAttributeString("AddressFieldCity", this.mBatchfikConfigAddressFieldTab[2].Field);
            writer.WriteAttributeString("AddressFieldCountry", this.mBatchfikConfigAddressFieldTab[3].Field);
            writer.WriteAttributeString("DHCPEnabled",this.mBatchfikConfigInterface.DHCPEnabled.ToString());
            writer.WriteAttributeString("IP", this.mBatchfikConfigInterface.IP.ToString());
            writer.WriteAttributeString("Mask", this.mBatchfikConfigInterface.Mask.ToString());
            writer.WriteAttributeString("Gateway", this.mBatchfikConfigInterface.Gateway.ToString());
            writer.WriteAttributeString("DNS1", this.mBatchfikConfigInterface.DNS1.ToString());
            writer.WriteAttributeString("DNS2", this.mBatchfikConfigInterface.DNS2.ToString());
            writer.WriteAttributeString("DefaultIP", this.mBatchfikConfigInterface.DefaultIP.ToString());
            writer.WriteAttributeString("DefaultMask", this.mBatchfikConfigInterface.DefaultMask.ToString());
            writer.WriteAttributeString("NetBiosName", this.mBatchfikConfigInterface.NetBiosName);
            writer.WriteAttributeString("TimeToLogout", this.mBatchfikConfigTimes.TimeToLogout.ToString());
            writer.WriteAttributeString("TimeOfBarrelRelease", this.mBatchfikConfigTimes.TimeOfBarrelRelease.ToString());
            writer.WriteAttributeString("UserCount", mHashtableBatchfikConfigUserByCardUID.Count.ToString());
            // The index counts users in Hashtable enumeration order, so which user gets number 0
            // is arbitrary, but the numbers run from 0 to UserCount minus 1, matching the loop in
            // ReadXml.
            int i = 0;
            foreach(BatchfikConfigUser item in mHashtableBatchfikConfigUserByCardUID.Values)
            {
                // A null Name, Pin or CardUID throws here at ToString, as a null address in the
                // interface block does above.
                writer.WriteAttributeString("Name" + i.ToString(), item.Name.ToString());
                writer.WriteAttributeString("Pin" + i.ToString(), item.Pin.ToString());
                writer.WriteAttributeString("CardUID" + i.ToString(), item.CardUID.ToString());
                writer.WriteAttributeString("IsMaster" + i.ToString(), item.IsMaster.ToString());
                i++;
            }
        }

        #endregion

        #region Serial Methods

        /// <summary>
        /// Serializes through XmlSerializer, which calls WriteXml, into a UTF-16 memory stream,
        /// then decodes the bytes with the same encoding; any exception is swallowed and reported
        /// as null.
        /// </summary>
        public virtual string SerializeToXmlString()
        {
            try
            {
                MemoryStream tMemoryStream = new MemoryStream();
                XmlTextWriter tXmlTextWriter = new XmlTextWriter(tMemoryStream, Encoding.Unicode);
                XmlSerializer tXmlSerializer = new XmlSerializer(typeof(BatchfikConfigAll));
                tXmlSerializer.Serialize(tXmlTextWriter, this);
                tMemoryStream = (MemoryStream)tXmlTextWriter.BaseStream;
                UnicodeEncoding tUnicodeEncoding = new UnicodeEncoding();
                string tStrXml = tUnicodeEncoding.GetString(tMemoryStream.ToArray());
                return tStrXml;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Encodes the string as UTF-16 and reads it back with the same encoding so the bytes
        /// match. Unlike SerializeToXmlString it lets exceptions through, including
        /// ArgumentNullException for a null string, and the caller must cast the returned object.
        /// </summary>
        public static object DeserializeFromXmlString(string xmlString)
        {
            UnicodeEncoding tUnicodeEncoding = new UnicodeEncoding();
            MemoryStream tMemoryStream = new MemoryStream(tUnicodeEncoding.GetBytes(xmlString));
            XmlSerializer tXmlSerializer = new XmlSerializer(typeof(BatchfikConfigAll));
            return tXmlSerializer.Deserialize(new StreamReader(tMemoryStream, Encoding.Unicode));
        }

        #endregion
    }
}

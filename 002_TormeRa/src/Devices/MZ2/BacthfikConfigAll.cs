/*
 * Holds one complete device configuration: four address fields, an interface settings object, a
 * times object and up to USER_COUNT_MAX users keyed by their card UID. The address fields,
 * interface and times are cloned when set through the public members or copied, while user objects
 * are stored and handed out as the same instances. Equality walks every part and every user key,
 * and the hash combines the user count with the times object. The whole configuration is written
 * as attributes of a single XML element, with users flattened into indexed attributes, and can be
 * converted to and from a UTF-16 string.
 */
using System;
using System.Data;
using System.Net;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO;
using System.Text;
using System.Collections;

namespace TormeRa.Devices.MZ2
{
    public class BacthfikConfigAll : IXmlSerializable, ICloneable
    {
        /// <summary>
        /// Must equal the number of AddressFields members, because the array is indexed by the
        /// enum's ordinal value (COMPANY 0 to COUNTRY 3) and the XML code uses indexes 0 to 3
        /// directly.
        /// </summary>
        public const int ADDRESS_FIELDS_COUNT = 4;
        public enum AddressFields { COMPANY, STREET, CITY, COUNTRY};
        public const int USER_COUNT_MAX = 1000;

        private BatchfikConfigAddressField[] mBatchfikConfigAddressFieldTab;
        private BatchfikConfigInterface mBatchfikConfigInterface;
        private BatchfikConfigTimes mBatchfikConfigTimes;
        /// <summary>
        /// Keys are CardUID strings and values are BatchfikConfigUser objects, so each card UID
        /// maps to at most one user.
        /// </summary>
        private Hashtable mHashtableBatchfikConfigUserByCardUID;

        public BacthfikConfigAll()
        {
            mBatchfikConfigAddressFieldTab = new BatchfikConfigAddressField[ADDRESS_FIELDS_COUNT];
            for (int i = 0; i < ADDRESS_FIELDS_COUNT; i++) mBatchfikConfigAddressFieldTab[i] = new BatchfikConfigAddressField();
            mBatchfikConfigInterface = new BatchfikConfigInterface();
            mBatchfikConfigTimes = new BatchfikConfigTimes();
            mHashtableBatchfikConfigUserByCardUID = new Hashtable();
            mHashtableBatchfikConfigUserByCardUID.Clear();
        }

        /// <summary>
        /// Address fields, interface and times are deep-copied through Clone, but the user table
        /// only receives the source's entries, so both configurations share the same user instances
        /// and changing one user's fields shows up in both.
        /// </summary>
        public BacthfikConfigAll(BacthfikConfigAll tBATCHFIKConfigAll)
        {
            mBatchfikConfigAddressFieldTab = new BatchfikConfigAddressField[ADDRESS_FIELDS_COUNT];
            for (int i = 0; i < ADDRESS_FIELDS_COUNT; i++) mBatchfikConfigAddressFieldTab[i] = (BatchfikConfigAddressField)tBATCHFIKConfigAll.mBatchfikConfigAddressFieldTab[i].Clone();
            mBatchfikConfigInterface = (BatchfikConfigInterface)tBATCHFIKConfigAll.mBatchfikConfigInterface.Clone();
            mBatchfikConfigTimes = (BatchfikConfigTimes)tBATCHFIKConfigAll.mBatchfikConfigTimes.Clone();
            mHashtableBatchfikConfigUserByCardUID = new Hashtable();
            mHashtableBatchfikConfigUserByCardUID.Clear();
            foreach (DictionaryEntry tDictionaryEntry in tBATCHFIKConfigAll.mHashtableBatchfikConfigUserByCardUID)
            {
                mHashtableBatchfikConfigUserByCardUID.Add(tDictionaryEntry.Key, tDictionaryEntry.Value);
            }
        }

        public BatchfikConfigInterface Interface
        {
            get { return mBatchfikConfigInterface; }
            // The setter stores a clone, so later changes to the caller's object do not affect
            // this configuration; a null value is ignored and the old settings are kept. The
            // getter returns the stored instance itself, so edits through it change this
            // configuration directly.
            set { if (value != null) mBatchfikConfigInterface = (BatchfikConfigInterface)value.Clone(); }
        }

        public BatchfikConfigTimes Times
        {
            get { return mBatchfikConfigTimes; }
            set { if (value != null) mBatchfikConfigTimes = (BatchfikConfigTimes)value.Clone(); }
        }

        /// <summary>
        /// Builds a new table on every read, with one row per user in hashtable enumeration order;
        /// the PIN is not included, and editing the table does not change the stored users.
        /// </summary>
        public DataTable UsersDataTable
        {
            get
            {
                DataTable DataTable = new DataTable();
                DataTable.TableName = "Users table";
                DataTable.Columns.Add(new DataColumn("Name", typeof(string)));
                DataTable.Columns.Add(new DataColumn("Master", typeof(bool)));
                DataTable.Columns.Add(new DataColumn("Card UID", typeof(string)));
                //Clean DataTable
                DataTable.Rows.Clear();
                //Users datas
                foreach (BatchfikConfigUser tBATCHFIKConfigUser in mHashtableBatchfikConfigUserByCardUID.Values)
                {
                    DataTable.Rows.Add(tBATCHFIKConfigUser.Name, tBATCHFIKConfigUser.IsMaster, tBATCHFIKConfigUser.CardUID);
                }
                return DataTable;
            }
        }

        /// <summary>
        /// Returns a new list each time, but its elements are the stored user objects, so adding or
        /// removing items does not change the table while changing a user's properties does.
        /// </summary>
        public ArrayList Users
        {
            get
            {
                ArrayList ArrayList = new ArrayList();
                ArrayList.AddRange(mHashtableBatchfikConfigUserByCardUID.Values);
                return ArrayList;
            }
        }

        /// <summary>
        /// Stores a clone indexed by the enum value; a null field throws when Clone is called on
        /// it.
        /// </summary>
        public void AddressFieldSet(AddressFields tAddressField, BatchfikConfigAddressField tBATCHFIKConfigAddressField)
        {
            mBatchfikConfigAddressFieldTab[(int)(tAddressField)] = (BatchfikConfigAddressField)tBATCHFIKConfigAddressField.Clone();
        }

        public BatchfikConfigAddressField AddressFieldGet(AddressFields tAddressField)
        {
            // Returns a clone, so the caller cannot change the stored field without calling
            // AddressFieldSet.
            return (BatchfikConfigAddressField)mBatchfikConfigAddressFieldTab[(int)(tAddressField)].Clone();
        }

        /// <summary>
        /// Adds or replaces a user by card UID. A user with an empty CardUID is ignored. Replacing
        /// an existing UID is allowed even when 1000 users are stored; only adding a new UID at
        /// that count throws. If the incoming user is master, every other stored user is set to
        /// non-master, so the last master set wins.
        /// </summary>
        public void UserSet(BatchfikConfigUser tBATCHFIKConfigUser)
        {
            if (tBATCHFIKConfigUser.CardUID == "") return;

            if (mHashtableBatchfikConfigUserByCardUID.ContainsKey(tBATCHFIKConfigUser.CardUID))
            {
                mHashtableBatchfikConfigUserByCardUID[tBATCHFIKConfigUser.CardUID] = tBATCHFIKConfigUser;
            }
            else
            {
                if (mHashtableBatchfikConfigUserByCardUID.Count >= USER_COUNT_MAX) throw new Exception("Limit of users reached.");
                mHashtableBatchfikConfigUserByCardUID.Add(tBATCHFIKConfigUser.CardUID, tBATCHFIKConfigUser);
            }
            if (tBATCHFIKConfigUser.IsMaster)
            {
                foreach (BatchfikConfigUser tUser in mHashtableBatchfikConfigUserByCardUID.Values)
                {
                    // Compares by CardUID, not by reference, so the user just stored keeps its
                    // master flag.
                    if (tUser.CardUID != tBATCHFIKConfigUser.CardUID) tUser.IsMaster = false;
                }
            }
        }

        public BatchfikConfigUser UserGet(string tStrCardUID)
        {
            // An unknown UID returns null rather than throwing, so callers must check the result.
            if (mHashtableBatchfikConfigUserByCardUID.ContainsKey(tStrCardUID))
            {
                //Return user corresponding to this card UID
                return (BatchfikConfigUser)mHashtableBatchfikConfigUserByCardUID[tStrCardUID];
            }
            else
            {
                //No user for these card UID
                return null;
            }
        }

        /// <summary>
        /// Removing a UID that is not present does nothing.
        /// </summary>
        public void UserRemove(string tStrCardUID)
        {
            if (mHashtableBatchfikConfigUserByCardUID.ContainsKey(tStrCardUID))
            {
                mHashtableBatchfikConfigUserByCardUID.Remove(tStrCardUID);
            }
        }

        public void UsersClear()
        {
            mHashtableBatchfikConfigUserByCardUID.Clear();
        }

        #region ICloneable Membres

        public object Clone()
        {
            return (object)new BacthfikConfigAll(this);
        }
        #endregion
       
        #region Methodes d'égalité
        
        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }

            // If parameter cannot be cast to BacthfikConfigAll return false.
            BacthfikConfigAll tOther = obj as BacthfikConfigAll;
            if ((object)tOther == null)
            {
                return false;
            }

            // Return true if the fields match:
            return Equals(tOther);
        }

        /// <summary>
        /// Compares the interface, times, each address field and each user with those types' own !=
        /// operators. The user count is checked first, so once every key of x is found in this
        /// table, both tables hold exactly the same key set.
        /// </summary>
        public bool Equals(BacthfikConfigAll x)
        {
            if ((object)x == null) return false;

            if (x.mBatchfikConfigInterface != this.mBatchfikConfigInterface) return false;
            if (x.mBatchfikConfigTimes != this.mBatchfikConfigTimes) return false;
            for (int i = 0; i < ADDRESS_FIELDS_COUNT; i++)
            {
                if (x.mBatchfikConfigAddressFieldTab[i] != this.mBatchfikConfigAddressFieldTab[i]) return false;
            }
            if (x.mHashtableBatchfikConfigUserByCardUID.Count != this.mHashtableBatchfikConfigUserByCardUID.Count) return false;
            foreach (string key in x.mHashtableBatchfikConfigUserByCardUID.Keys)
            {
                if (!this.mHashtableBatchfikConfigUserByCardUID.ContainsKey(key)) return false;
                if ((BatchfikConfigUser)x.mHashtableBatchfikConfigUserByCardUID[key] != (BatchfikConfigUser)this.mHashtableBatchfikConfigUserByCardUID[key]) return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Only the user count and the times object take part. For example, 3 users and a times
            // hash of 5 give 3 ^ 5 = 6. Configurations that are equal under Equals have the same
            // count and equal times, so they get the same hash.
            return mHashtableBatchfikConfigUserByCardUID.Count ^ mBatchfikConfigTimes.GetHashCode();
        }

        public static bool operator ==(BacthfikConfigAll x, BacthfikConfigAll y)
        {
            // If both are null, or both are same instance, return true.
            if (object.ReferenceEquals(x, y)) return true;

            // If one is null, but not both, return false.
            if (((object)x == null) || ((object)y == null)) return false;

            // Return true if the fields match:
            return x.Equals(y);
        }
       
        public static bool operator !=(BacthfikConfigAll x, BacthfikConfigAll y)
        {
            return !(x == y);
        }
        #endregion

        #region IXmlSerializable Membres

        public virtual XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Fills the existing objects from attributes of the current element. A missing or
        /// malformed attribute makes bool.Parse, IPAddress.Parse, uint.Parse or int.Parse throw.
        /// The user attribute names must match those written by WriteXml.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            mBatchfikConfigAddressFieldTab[0].Field = reader.GetAttribute("AddressFieldCompany");
            mBatchfikConfigAddressFieldTab[1].Field = reader.GetAttribute("AddressFieldStreet");
            mBatchfikConfigAddressFieldTab[2].Field = reader.GetAttribute("AddressFieldCity");
            mBatchfikConfigAddressFieldTab[3].Field = reader.GetAttribute("AddressFieldCountry");
            mBatchfikConfigInterface.DHCPEnabled = bool.Parse(reader.GetAttribute("DHCPEnabled"));
            mBatchfikConfigInterface.IP = IPAddress.Parse(reader.GetAttribute("IP"));
            mBatchfikConfigInterface.Mask = IPAddress.Parse(reader.GetAttribute("Mask"));
            mBatchfikConfigInterface.Gateway = IPAddress.Parse(reader.GetAttribute("Gateway"));
            mBatchfikConfigInterface.DNS1 = IPAddress.Parse(reader.GetAttribute("DNS1"));
            mBatchfikConfigInterface.DNS2 = IPAddress.Parse(reader.GetAttribute("DNS2"));
            mBatchfikConfigInterface.DefaultIP = IPAddress.Parse(reader.GetAttribute("DefaultIP"));
            mBatchfikConfigInterface.DefaultMask = IPAddress.Parse(reader.GetAttribute("DefaultMask"));
            mBatchfikConfigInterface.NetBiosName = reader.GetAttribute("NetBiosName");
            mBatchfikConfigTimes.TimeToLogout = uint.Parse(reader.GetAttribute("TimeToLogout"));
            mBatchfikConfigTimes.TimeOfBarrelRelease = uint.Parse(reader.GetAttribute("TimeOfBarrelRelease"));
            // UserCount tells how many indexed groups (Name0, Pin0, CardUID0, IsMaster0, then
            // Name1 and so on) are read.
            int tInt32UserCount = int.Parse(reader.GetAttribute("UserCount"));
            for (int i = 0; i < tInt32UserCount; i++)
            {
                BatchfikConfigUser tBATCHFIKConfigUser = new BatchfikConfigUser();
                tBATCHFIKConfigUser.Name = reader.GetAttribute("Name" + i.ToString());
                tBATCHFIKConfigUser.Pin = reader.GetAttribute("Pin" + i.ToString());
                tBATCHFIKConfigUser.CardUID = reader.GetAttribute("CardUID" + i.ToString());
                tBATCHFIKConfigUser.IsMaster = bool.Parse(reader.GetAttribute("IsMaster" + i.ToString()));
                // Users go directly into the table instead of through UserSet, so the user limit
                // and the single-master rule are not applied here, and a CardUID that is already
                // present throws from Hashtable.Add.
                mHashtableBatchfikConfigUserByCardUID.Add(tBATCHFIKConfigUser.CardUID, tBATCHFIKConfigUser);
            }
        }

        /// <summary>
        /// Writes every setting as an attribute of the current element, so ReadXml can read them
        /// back from that one element without moving into child nodes.
        /// </summary>
        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("AddressFieldCompany", mBatchfikConfigAddressFieldTab[0].Field);
            writer.WriteAttributeString("AddressFieldStreet", mBatchfikConfigAddressFieldTab[1].Field);
            writer.WriteAttributeString("AddressFieldCity", mBatchfikConfigAddressFieldTab[2].Field);
            writer.WriteAttributeString("AddressFieldCountry", mBatchfikConfigAddressFieldTab[3].Field);
            writer.WriteAttributeString("DHCPEnabled", mBatchfikConfigInterface.DHCPEnabled.ToString());
            writer.WriteAttributeString("IP", mBatchfikConfigInterface.IP.ToString());
            writer.WriteAttributeString("Mask", mBatchfikConfigInterface.Mask.ToString());
            writer.WriteAttributeString("Gateway", mBatchfikConfigInterface.Gateway.ToString());
            writer.WriteAttributeString("DNS1", mBatchfikConfigInterface.DNS1.ToString());
            writer.WriteAttributeString("DNS2", mBatchfikConfigInterface.DNS2.ToString());
            writer.WriteAttributeString("DefaultIP", mBatchfikConfigInterface.DefaultIP.ToString());
            writer.WriteAttributeString("DefaultMask", mBatchfikConfigInterface.DefaultMask.ToString());
            writer.WriteAttributeString("NetBiosName", mBatchfikConfigInterface.NetBiosName);
            writer.WriteAttributeString("TimeToLogout", mBatchfikConfigTimes.TimeToLogout.ToString());
            writer.WriteAttributeString("TimeOfBarrelRelease", mBatchfikConfigTimes.TimeOfBarrelRelease.ToString());
            writer.WriteAttributeString("UserCount", mHashtableBatchfikConfigUserByCardUID.Count.ToString());
            // Users are numbered from 0 in hashtable enumeration order, so the numbering can
            // differ between runs, but ReadXml uses only the index to group each user's
            // attributes.
            int i = 0;
            foreach (BatchfikConfigUser tBATCHFIKConfigUser in mHashtableBatchfikConfigUserByCardUID.Values)
            {
                // Calling ToString on each string property means a null Name, Pin or CardUID
                // throws here.
                writer.WriteAttributeString("Name" + i.ToString(), tBATCHFIKConfigUser.Name.ToString());
                writer.WriteAttributeString("Pin" + i.ToString(), tBATCHFIKConfigUser.Pin.ToString());
                writer.WriteAttributeString("CardUID" + i.ToString(), tBATCHFIKConfigUser.CardUID.ToString());
                writer.WriteAttributeString("IsMaster" + i.ToString(), tBATCHFIKConfigUser.IsMaster.ToString());
                i++;
            }
        }

        /// <summary>
        /// Serializes through XmlSerializer, which calls WriteXml, into a UTF-16 memory stream and
        /// decodes the bytes with the same encoding. Any exception is swallowed, so a null result
        /// means serialization failed.
        /// </summary>
        public virtual String SerializeToXmlString()
        {
            try
            {
                MemoryStream tMemoryStream = new MemoryStream();
                XmlTextWriter tTextWriter = new XmlTextWriter(tMemoryStream, Encoding.Unicode);
                XmlSerializer tXmlSerializer = new XmlSerializer(typeof(BacthfikConfigAll));
                tXmlSerializer.Serialize(tTextWriter, this);
                // Reads the buffer back from the writer's base stream, which is the same
                // MemoryStream that was passed in.
                tMemoryStream = (MemoryStream)tTextWriter.BaseStream;
                string tStrXmlString = new UnicodeEncoding().GetString(tMemoryStream.ToArray());
                return tStrXmlString;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Re-encodes the string as UTF-16 so the bytes match what SerializeToXmlString produced.
        /// DTD processing is prohibited and no resolver is set, so external entities are not
        /// loaded. Unlike serialization, errors are not caught here and reach the caller. The
        /// result is an object that callers must cast to BacthfikConfigAll.
        /// </summary>
        public static object DeserializeFromXmlString(String xmlString)
        {
            MemoryStream tMemoryStream = new MemoryStream(new UnicodeEncoding().GetBytes(xmlString));
            XmlSerializer tXmlSerializer = new XmlSerializer(typeof(BacthfikConfigAll));
            XmlReaderSettings tXmlReaderSettings = new XmlReaderSettings();
            tXmlReaderSettings.DtdProcessing = DtdProcessing.Prohibit;
            tXmlReaderSettings.XmlResolver = null;
            object tObject = tXmlSerializer.Deserialize(XmlReader.Create(new StreamReader(tMemoryStream, Encoding.Unicode), tXmlReaderSettings));
            return tObject;
        }
        #endregion
    }
}

/*
 * Declares a WCF data contract holding a message id plus raw HL7 and XML text, and a service
 * contract whose one operation takes a Guid key and both strings and returns such a message.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Shared
{
    [DataContract]
    public class Message
    {
        long mId;
        /// <summary>
        /// Only the properties marked DataMember are serialized, so the private backing fields
        /// never appear on the wire.
        /// </summary>
        [DataMember]
        public long Id
        {
            get { return mId; }
            set { mId = value; }
        }

        string mHl7RawMessage;
        [DataMember]
        public string Hl7RawMessage
        {
            get { return mHl7RawMessage; }
            set { mHl7RawMessage = value; }
        }

        string mXmlMessage;
        [DataMember]
        public string XmlMessage
        {
            get { return mXmlMessage; }
            set { mXmlMessage = value; }
        }
    }

    [ServiceContract]
    public interface IService
    {
        /// <summary>
        /// Without OperationContract this method would not be exposed as part of the service
        /// contract.
        /// </summary>
        [OperationContract]
        Message AcceptMessage(Guid APIKey, string hl7Msg, string xmlMsg);
    }
}

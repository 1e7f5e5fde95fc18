/*
 * Saves an incoming HL7 message and its XML form as a new tbl_Hl7 row, with the API key as its
 * creator and the local time as its creation date, then echoes the saved text back with the row's
 * Id, which is read only after SaveChanges has stored the row.
 */
using System;
using Dal;
using Shared;

namespace Bal
{
    public class Service : IService
    {
        /// <summary>
        /// Stores an unprocessed row for the poller.
        /// </summary>
        public Message AcceptMessage(Guid APIKey, string hl7Msg, string xmlMsg)
        {
            using (var ctx = new HL7Context())
            {
                var row = new tbl_Hl7
                {
                    Hl7RawMessage = hl7Msg,
                    XmlMessage = xmlMsg,
                    CreatedBy = APIKey.ToString(),
                    CreadtedDate = DateTime.Now
                };
                ctx.tbl_Hl7.Add(row);
                ctx.SaveChanges();
                return new Message { Id = row.Id, Hl7RawMessage = row.Hl7RawMessage, XmlMessage = row.XmlMessage };
            }
        }
    }
}

/*
 * Pairs a GUID id with a pre-signed URL string; both stay settable after construction.
 */
using System;

namespace TorvaRia.Domain
{
    public class UploadTicket
    {
        public Guid Id { get; set; }
        public string PreSignedURL { get; set; }

        public UploadTicket(Guid id, string presignedUrl)
        {
            Id = id;
            PreSignedURL = presignedUrl;
        }
    }
}

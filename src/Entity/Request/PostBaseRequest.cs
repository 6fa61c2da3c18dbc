/*
 * Base for the signed POST requests. It wraps a single payload and derives its signature from that
 * payload.
 */
using VelraTro.Common.DEncrypt;
using VelraTro.Model;
using VelraTro.Security.Model;
using VelraTro.Security.Upstream.TeldeVan.Model;
using System;

namespace VelraTro.Security.Upstream.TeldeVan.Request
{
    public abstract class PostBaseRequest<TBaseInfo> : RequestBase where TBaseInfo : IBaseInfo
    {
        [NotParameter]
        public override Uri EndPointBaseUri { get; set; }

        /// <summary>
        /// Calls MD5.Encrypt on BaseInfo.Md5OpenText and upper-cases the result. BaseInfo must be
        /// set before this is read, or it throws NullReferenceException.
        /// </summary>
        public string Md5Info => MD5.Encrypt(value: BaseInfo.Md5OpenText).ToUpper();

        public TBaseInfo BaseInfo { get; set; }
    }
}

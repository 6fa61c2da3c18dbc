// Stand-in for VelraTro's request base (VelraTro.Model).
using Microsoft.Extensions.Logging;
using System;
using VelraTro.Security.Model;

namespace VelraTro.Model
{
    public abstract class RequestBase
    {
        public virtual Uri EndPointBaseUri { get; set; }

        [NotParameter]
        public IServiceProvider Service { get; set; }

        [NotParameter]
        public ILogger Logger { get; set; }
    }
}

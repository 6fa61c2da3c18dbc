/*
 * Vehicle-exit payload that follows the same rules as the entry payload. RegionCode is kept out of
 * JSON and replaced by its split parts, and the hash text joins plate, region parts and private
 * key.
 */
using VelraTro.Security.Model;
using Newtonsoft.Json;
using System;

namespace VelraTro.Security.Upstream.TeldeVan.Model
{
    public class CarExit : Security.Model.CarExit, IBaseInfo
    {
        [NotParameter]
        [JsonIgnore]
        public virtual string PrivateKey { get; set; }

        [NotParameter]
        [JsonIgnore]
        public override string RegionCode { get => base.RegionCode; set => base.RegionCode = value; }

        /// <summary>
        /// Needs at least two non-empty comma-separated parts. For example, "2，B07" with a
        /// full-width comma gives RegionType 2 and RegionNo "B07".
        /// </summary>
        public int RegionType => RegionCode.Split(new[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries)[0].ToInt();

        public string RegionNo => RegionCode.Split(new[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries)[1];

        [NotParameter]
        [JsonIgnore]
        public virtual string Md5OpenText => $"{VehicleNo}{RegionType}{RegionNo}{PrivateKey}";
    }
}

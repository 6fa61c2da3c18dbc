/*
 * Photo upload payload. The raw ImgData bytes are kept out of JSON and are sent instead as a JPEG
 * data URI under the same ImgData name. The hash text joins record id, image type, image name and
 * private key.
 */
using VelraTro.Security.Model;
using Newtonsoft.Json;
using System;

namespace VelraTro.Security.Upstream.TeldeVan.Model
{
    public class CarOrGatePhoto : Security.Model.CarOrGatePhoto, IBaseInfo
    {
        [NotParameter]
        [JsonIgnore]
        public virtual string PrivateKey { get; set; }

        [NotParameter]
        [JsonIgnore]
        public override string RegionCode { get => base.RegionCode; set => base.RegionCode = value; }

        [NotParameter]
        [JsonIgnore]
        public virtual string Md5OpenText => $"{RecordId}{ImgType}{ImgName}{PrivateKey}";

        [NotParameter]
        [JsonIgnore]
        public override byte[] ImgData { get; set; }

        [Body(name: nameof(ImgData))]
        [JsonProperty(nameof(ImgData))]
        public string ImgDataBase64String => ImgData != null && ImgData.Length > 0 ? $"data:image/jpeg;base64,{Convert.ToBase64String(ImgData)}" : null;
    }
}

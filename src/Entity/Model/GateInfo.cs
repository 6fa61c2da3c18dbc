/*
 * Identifies one gate by number, type and region code, and splits the region code on ASCII or
 * full-width commas into a numeric type and a region number.
 */
using VelraTro.Security.Model;
using System;

namespace VelraTro.Security.Upstream.TeldeVan.Model
{
    public class GateInfo
    {
        public string GateNo { get; set; }

        public int GateType { get; set; }

        public string RegionCode { get; set; }

        public int RegionType => RegionCode.Split(new[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries)[0].ToInt();

        public string RegionNo => RegionCode.Split(new[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries)[1];
    }
}

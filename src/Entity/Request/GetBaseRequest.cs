/*
 * Common base for the GET requests. It carries the gate number and gate type as required values,
 * and the region number and region type as optional ones.
 */
using VelraTro.Model;
using VelraTro.Security.Model;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace VelraTro.Security.Upstream.TeldeVan.Request
{
    public abstract class GetBaseRequest : RequestBase
    {
        /// <summary>
        /// Marked NotParameter, unlike the gate and region fields.
        /// </summary>
        [NotParameter]
        public override Uri EndPointBaseUri { get; set; }

        /// <summary>
        /// A missing value fails validation with the display name put into the "{0}" slot.
        /// </summary>
        [DisplayName("闸机编号")]
        [Required(ErrorMessage = "{0}不能为空")]
        public string GateNo { get; set; }

        [DisplayName("闸机类型")]
        [Required(ErrorMessage = "{0}不能为空")]
        public int GateType { get; set; }

        [DisplayName("工地区域编号")]
        public string RegionNo { get; set; }

        [DisplayName("工地区域类型")]
        public int RegionType { get; set; }
    }
}

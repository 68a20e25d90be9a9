/*
 * Plain data classes for the web admin layer. Each type holds only public auto-properties, some
 * with default values, and has no methods, so the types share no state and need no call order.
 */
using WatsonWebserver.Core;
using System.Net.Http;
using System.Text.Json;
using RestSharp;
using Newtonsoft.Json;
using System.Collections.Generic;
using Quartz.Util;
using MimeKit;
using MailKit.Net.Smtp;
using WatsonWebserver;
using Microsoft.EntityFrameworkCore;
using System.Text.Json.Serialization;
using System.Net.Http.Headers;

namespace BelleVan.Webserver
{
    /// <summary>
    /// Name defaults to null, while Role, Race and Status start with fixed strings. JoinDate stays
    /// a string rather than a date, so nothing here parses or checks it.
    /// </summary>
    public class GuildMemberDto
    {
        public string Name { get; set; } = null;
        public int Level { get; set; }
        public string Role { get; set; } = "Member";
        public int RefObjId { get; set; }
        public string Race { get; set; } = "China";
        public string Status { get; set; } = "offline";
        public int GpDonation { get; set; }
        public string JoinDate { get; set; }
    }
    /// <summary>
    /// SqlQuery defaults to an empty string, but Name, TypeKey and Icon default to null. A caller
    /// testing for a missing value must therefore check these fields differently.
    /// </summary>
    public class RankingTabRequest
    {
        public int ID { get; set; }
        public string Name { get; set; } = null;
        public int TypeId { get; set; }
        public string TypeKey { get; set; } = null;
        public string Icon { get; set; } = null;
        public string SqlQuery { get; set; } = "";
    }
        /// <summary>
        /// The rates are decimal with no range checks, so zero or negative values pass through
        /// unchanged.
        /// </summary>
        public class UpdateSettingsRequest
    {
        public string BillingIP { get; set; }
        public int BillingPort { get; set; }
        public decimal ExpRate { get; set; }
        public decimal DropRate { get; set; }
        public decimal GoldRate { get; set; }
        public bool MaintenanceMode { get; set; }
    }
    public class AddStreamRequest
    {
        public string Platform { get; set; }
        public string Channel { get; set; }
        public string DisplayName { get; set; }
        public string AvatarURL { get; set; }
    }
    /// <summary>
    /// The property names are camelCase, unlike the PascalCase AddStreamRequest, and avatar
    /// corresponds to AvatarURL there.
    /// </summary>
    public class StreamDTO
    {
        public int id { get; set; }
        public string platform { get; set; }
        public string channel { get; set; }
        public string displayName { get; set; }
        public string avatar { get; set; }
    }
    /// <summary>
    /// Bonus defaults to 0, so a package with no bonus set carries 0 rather than an unset value.
    /// </summary>
    public class DonatePackageDto
    {
        public string Name { get; set; }
        public decimal Price { get; set; }
        public int Silk { get; set; }
        public int Bonus { get; set; } = 0;
    }

    public class SimpleDonateProviderDto
    {
        public string Provider { get; set; }
        public string Image { get; set; }
        public List<DonatePackageDto> Packages { get; set; }
    }

    /// <summary>
    /// Packages is a single string here, whereas SimpleDonateProviderDto holds a
    /// List&lt;DonatePackageDto&gt;. These types contain no conversion between the two.
    /// </summary>
    public class AdminDonateProviderDto
    {
        public string Provider { get; set; }
        public bool IsEnabled { get; set; }
        public string Config { get; set; }
        public string Packages { get; set; }
        public string Image { get; set; }
    }

    /// <summary>
    /// Has the same five properties as AdminDonateProviderDto.
    /// </summary>
    public class UpdateProviderRequest
    {
        public string Provider { get; set; }
        public bool IsEnabled { get; set; }
        public string Config { get; set; }
        public string Packages { get; set; }
        public string Image { get; set; }
    }

    /// <summary>
    /// Carries Price as decimal and Password as a string, and performs no validation.
    /// </summary>
    public class InitPaymentRequest
    {
        public string Provider { get; set; }
        public decimal Price { get; set; }
        public string Code { get; set; }
        public string Password { get; set; }
    }
}

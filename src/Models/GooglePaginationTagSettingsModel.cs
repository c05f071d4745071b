/*
 * Carries the plugin's settings to and from the admin configuration page, with labels taken from
 * locale resources.
 */
using Nop.Web.Framework.Mvc.ModelBinding;
using Nop.Web.Framework.Mvc.Models;

namespace MelveVo.Plugin.Misc.GooglePaginationTag.Models
{
    public class GooglePaginationTagSettingsModel : BaseNopModel
    {
        /// <summary>
        /// Follows nopCommerce's multi-store pattern: this holds the store scope being edited, and
        /// Enabled_OverrideForStore marks whether Enabled is overridden for that store.
        /// </summary>
        public int ActiveStoreScopeConfiguration { get; set; }




        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.GooglePaginationTag.Settings.Enabled")]
        public bool Enabled { get; set; }

        public bool Enabled_OverrideForStore { get; set; }

        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.GooglePaginationTag.Settings.showDebugInfo")]
        public bool showDebugInfo { get; set; }

        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.GooglePaginationTag.Settings.SerialNumber")]
        public string SerialNumber { get; set; }

        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.GooglePaginationTag.Settings.StoreUrl")]
        public string StoreUrl { get; set; }

        public bool IsRegisted { get; set; }

        public GooglePaginationTagSettingsModel()
        {
            
        }
    }
}

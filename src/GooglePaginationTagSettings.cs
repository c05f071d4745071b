/*
 * Holds the plugin's stored options, loaded and saved through nopCommerce's setting service.
 */
using Nop.Core.Configuration;

namespace MelveVo.Plugin.Misc.GooglePaginationTag
{
    public class GooglePaginationTagSettings : ISettings
    {
        #region Properties
        public bool Enabled { get; set; }


        public string SerialNumber { get; set; }

        public bool showDebugInfo { get; set; }

        #endregion
    }
}

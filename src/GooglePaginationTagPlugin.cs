/*
 * Adds a nopCommerce widget plugin that renders one view component. Install seeds its settings,
 * adds it to the active widget list and loads its locale resources. Uninstall removes each of
 * these in turn. Both methods end by calling the base implementation.
 */
using System.Collections.Generic;
using MelveVo.Plugin.Misc.GooglePaginationTag.Logger;
using Microsoft.AspNetCore.Http;
using Nop.Core;
using Nop.Core.Domain.Cms;
using Nop.Core.Infrastructure;
using Nop.Services.Cms;


using Nop.Core.Plugins;

using Nop.Services.Common;
using Nop.Services.Configuration;

namespace MelveVo.Plugin.Misc.GooglePaginationTag
{
    public class GooglePaginationTagPlugin : BasePlugin, IMiscPlugin, IWidgetPlugin
    {
        private readonly IWebHelper _webHelper;

        public GooglePaginationTagPlugin(IWebHelper webHelper)
        {
            _webHelper = webHelper;
        }

        /// <summary>
        /// The relative path is appended straight onto the store location, so it relies on that
        /// location ending with a slash.
        /// </summary>
        public override string GetConfigurationPageUrl()
        {
            return _webHelper.GetStoreLocation() + "Admin/GooglePaginationTag/Settings";
            
        }

        
        /// <summary>
        /// The view component name is also used as the single widget zone this plugin asks to be
        /// rendered in.
        /// </summary>
        public IList<string> GetWidgetZones()
        {
            return new List<string> { GooglePaginationTagDefaults.ViewComponentName };
        }

        /// <summary>
        /// The same component is returned for any zone, whatever widgetZone holds.
        /// </summary>
        public void GetPublicViewComponent(string widgetZone, out string viewComponentName)
        {
            viewComponentName = GooglePaginationTagDefaults.ViewComponentName;
        }

        public override void Install()
        {
            //settings

            var settings = new GooglePaginationTagSettings
            {
                Enabled = true,
                SerialNumber = "",
                showDebugInfo = false
            };

            // Saving the defaults means later loads of GooglePaginationTagSettings find stored
            // values instead of type defaults.
            var settingService = EngineContext.Current.Resolve<ISettingService>();
            settingService.SaveSetting(settings);

            var widgetSettings = EngineContext.Current.Resolve<WidgetSettings>();
            // Saving the system name into the active widget list is what turns the widget on right
            // after install.
            widgetSettings.ActiveWidgetSystemNames.Add(this.PluginDescriptor.SystemName);
            settingService.SaveSetting(widgetSettings);

            new InstallLocaleResources(GooglePaginationTagDefaults.ResourcesPath, false).Install();

            base.Install();
        }

        public override void Uninstall()
        {
            //settings
          
            var settingService = EngineContext.Current.Resolve<ISettingService>();

           
            // Reverses the activation done in Install and saves the list before the plugin's own
            // settings are deleted.
            var widgetSettings = EngineContext.Current.Resolve<WidgetSettings>();
            widgetSettings.ActiveWidgetSystemNames.Remove(PluginDescriptor.SystemName);
            settingService.SaveSetting(widgetSettings);

            settingService.DeleteSetting<GooglePaginationTagSettings>();

            //locales
            new InstallLocaleResources(GooglePaginationTagDefaults.ResourcesPath, false).UnInstall("Admin.MelveVo.Plugin.Misc.GooglePaginationTag");

            base.Uninstall();
        }
    }
}

/*
 * Emits rel prev/next link tags for a pageable model that other request code placed in
 * HttpContext.Items under a fixed key. The component reads that item, wraps it in a GoogleTagPager
 * tied to the "pagenumber" query parameter, and formats one tag for each direction the pager
 * reports as available. Empty content is returned when the zone is blank, the plugin is disabled,
 * the item is absent or not an IPageableModel, or there is neither a previous nor a next page.
 */
using System.Text;
using MelveVo.Plugin.Misc.GooglePaginationTag.Core;
using MelveVo.Plugin.Misc.GooglePaginationTag.Logger;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewComponents;
using Nop.Core;
using Nop.Core.Domain.Localization;
using Nop.Web.Framework.Components;
using Nop.Web.Framework.UI.Paging;

namespace MelveVo.Plugin.Misc.GooglePaginationTag.Components
{
    [ViewComponent(Name = "GooglePaginationTag")]
    public class GooglePaginationTagViewComponent : NopViewComponent
    {

        private readonly GooglePaginationTagSettings _pluginSettings;

        private readonly ZENDATRALogger _zendatraLogger;

        /// <summary>
        /// Copied from settings once in the constructor, so this instance keeps the value it
        /// started with.
        /// </summary>
        private readonly bool _isDebugEnabled;


        public GooglePaginationTagViewComponent(GooglePaginationTagSettings pluginSettings)
        {
            _pluginSettings = pluginSettings;
            _isDebugEnabled = _pluginSettings.showDebugInfo;
            _zendatraLogger = new ZENDATRALogger(_isDebugEnabled);

        }

        private void Debug(string msg)
        {
            if (_isDebugEnabled)
            {
                _zendatraLogger.LogMessage(msg);
            }
           
        }

        /// <summary>
        /// The rel value fills the format's first placeholder, and the URL the pager builds for
        /// that same rel value fills the second.
        /// </summary>
        private string GetHtmlTag(GoogleTagPager pagination,string urlType)
        {
           return string.Format(GooglePaginationTagDefaults.DefaultRelHtmlTagFormat, urlType,
                pagination.CreateUrl(urlType));
        }

        public IViewComponentResult Invoke(string widgetZone, object additionalData)
        {
            
            if (string.IsNullOrWhiteSpace(widgetZone))
                return Content("");

            if (!_pluginSettings.Enabled)
            {
                return Content("");
            }

            object pagableModel = null;

            if (HttpContext.Items.ContainsKey(GooglePaginationTagDefaults.HttpContextModel))
            {
                pagableModel = HttpContext.Items[GooglePaginationTagDefaults.HttpContextModel];

            }


            if (pagableModel == null)
            {
                return Content("");
            }

            // Items stores plain objects, so this check keeps the cast below from throwing.
            if (!(pagableModel is IPageableModel))
            {
                return Content("");
            }

            var pagination = new GoogleTagPager((IPageableModel) pagableModel, ViewContext,
                "pagenumber");

            var htmlRel = new StringBuilder();
            // The leading line break puts the first tag on its own line.
            htmlRel.AppendLine();

            if (pagination.HasPreviousPage)
            {
                htmlRel.AppendLine(GetHtmlTag(pagination, GooglePaginationTagDefaults.MetaTagPrev));
            }
            if (pagination.HasNextPage)
            {
                htmlRel.AppendLine(GetHtmlTag(pagination, GooglePaginationTagDefaults.MetaTagNext));
            }

            // With no tag added, the builder holds only that line break, so nothing is emitted.
            if (!pagination.HasPreviousPage && !pagination.HasNextPage)
            {
                return Content("");
            }

            // HtmlString keeps the tag markup from being HTML-encoded on output.
            return new HtmlContentViewComponentResult(new HtmlString(htmlRel.ToString()));


        }
    }
}

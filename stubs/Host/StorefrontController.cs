// Stand-in for the shop's storefront: list pages of 25 items whose models carry a paging context.
using System;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Domain.Cms;
using Nop.Services.Cms;
using Nop.Services.Events;
using Nop.Web.Framework.Events;
using Nop.Web.Framework.Mvc.Models;
using Nop.Web.Framework.UI.Paging;
using Nop.Web.Models.Blogs;
using Nop.Web.Models.Catalog;
using Nop.Web.Models.News;

public class StorefrontController : Controller
{
    /// <summary>
    /// Every list has this many items whatever its id, tag or query, unlike the shop's lists, whose
    /// paging comes from the items they load; with 10 a page, page 3 has no next page because 30 is
    /// not below 25.
    /// </summary>
    private const int ItemCount = 25;

    private const string WidgetZone = "GooglePaginationTag";

    [HttpGet("category/{id}")]
    public IActionResult Category() => List(new CategoryModel { PagingFilteringContext = Page() });

    [HttpGet("manufacturer/{id}")]
    public IActionResult Manufacturer() => List(new ManufacturerModel { PagingFilteringContext = Page() });

    [HttpGet("vendor/{id}")]
    public IActionResult Vendor() => List(new VendorModel { PagingFilteringContext = Page() });

    [HttpGet("search")]
    public IActionResult Search() => List(new SearchModel { PagingFilteringContext = Page() });

    [HttpGet("blog")]
    public IActionResult Blog() => List(new BlogPostListModel { PagingFilteringContext = Page() });

    [HttpGet("blog/tag/{tag}")]
    public IActionResult BlogByTag() => List(new BlogPostTagModel { PagingFilteringContext = Page() });

    [HttpGet("news")]
    public IActionResult News() => List(new NewsItemListModel { PagingFilteringContext = Page() });

    /// <summary>
    /// The page that ?pagenumber=N asks for, ?pagesize=N items a page (10 by default)
    /// </summary>
    private BasePageableModel Page()
    {
        int.TryParse(Request.Query["pagenumber"], out var pageNumber);
        int.TryParse(Request.Query["pagesize"], out var pageSize);
        pageNumber = Math.Max(pageNumber, 1);
        pageSize = pageSize > 0 ? pageSize : 10;
        return new BasePageableModel
        {
            PageNumber = pageNumber,
            HasPreviousPage = pageNumber > 1,
            HasNextPage = pageNumber * pageSize < ItemCount
        };
    }

    /// <summary>
    /// Publishes the prepared model, then renders the page with the active widgets of the head's zone
    /// </summary>
    private IActionResult List(BaseNopModel model)
    {
        foreach (var consumer in HttpContext.RequestServices.GetServices<IConsumer<ModelPrepared<BaseNopModel>>>())
            consumer.HandleEvent(new ModelPrepared<BaseNopModel>(model));

        var widgetSettings = HttpContext.RequestServices.GetRequiredService<WidgetSettings>();
        ViewBag.WidgetZone = WidgetZone;
        ViewBag.ViewComponentNames = HttpContext.RequestServices.GetServices<IWidgetPlugin>()
            .Where(plugin => widgetSettings.ActiveWidgetSystemNames.Contains(plugin.PluginDescriptor.SystemName)
                && plugin.GetWidgetZones().Contains(WidgetZone))
            .Select(plugin =>
            {
                plugin.GetPublicViewComponent(WidgetZone, out var viewComponentName);
                return viewComponentName;
            })
            .ToList();
        return View("~/Views/List.cshtml", model);
    }
}

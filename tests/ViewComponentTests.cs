/*
 * Drives the pagination view component directly with a fake HTTP context for
 * /category/1?pagesize=5, optionally holding a paging model in HttpContext.Items, and checks the
 * link tags it writes when enabled, disabled, given the wrong zone, or given a missing or unusable
 * model.
 */
using System.Linq;
using MelveVo.Plugin.Misc.GooglePaginationTag;
using MelveVo.Plugin.Misc.GooglePaginationTag.Components;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewComponents;
using Nop.Web.Framework.UI.Paging;
using Xunit;

public class ViewComponentTests
{
    /// <summary>
    /// Returns the rendered output as trimmed, non-empty lines, so empty output gives an empty
    /// array.
    /// </summary>
    private static string[] Render(bool enabled, string widgetZone, object pagingModel)
    {
        var httpContext = new DefaultHttpContext();
        httpContext.Request.Path = "/category/1";
        httpContext.Request.QueryString = new QueryString("?pagesize=5");
        if (pagingModel != null)
            httpContext.Items[GooglePaginationTagDefaults.HttpContextModel] = pagingModel;

        var component = new GooglePaginationTagViewComponent(new GooglePaginationTagSettings { Enabled = enabled })
        {
            ViewComponentContext = new ViewComponentContext { ViewContext = new ViewContext { HttpContext = httpContext } }
        };
        var result = component.Invoke(widgetZone, null);
        // Accepts either result type the component may return and reduces both to one string.
        var html = result is HtmlContentViewComponentResult htmlResult
            ? htmlResult.EncodedContent.ToString()
            : ((ContentViewComponentResult)result).Content;
        return html.Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0).ToArray();
    }

    private static BasePageableModel Page(int pageNumber, bool hasPreviousPage, bool hasNextPage)
    {
        return new BasePageableModel { PageNumber = pageNumber, HasPreviousPage = hasPreviousPage, HasNextPage = hasNextPage };
    }

    [Fact]
    public void WritesPrevBeforeNextOnlyWhereThosePagesExist()
    {
        const string zone = GooglePaginationTagDefaults.ViewComponentName;
        // Page 3 has both neighbours, so prev to page 2 comes before next to page 4, and the
        // existing pagesize=5 query stays ahead of pagenumber.
        Assert.Equal(new[]
        {
            "<link rel=\"prev\" href=\"/category/1?pagesize=5&pagenumber=2\" />",
            "<link rel=\"next\" href=\"/category/1?pagesize=5&pagenumber=4\" />"
        }, Render(true, zone, Page(3, true, true)));
        Assert.Equal(new[] { "<link rel=\"next\" href=\"/category/1?pagesize=5&pagenumber=2\" />" }, Render(true, zone, Page(1, false, true)));

        // Disabled settings, a blank zone name, no model, a non-paging item or a lone page each
        // produce no tags.
        Assert.Empty(Render(false, zone, Page(3, true, true)));
        Assert.Empty(Render(true, " ", Page(3, true, true)));
        Assert.Empty(Render(true, zone, null));
        Assert.Empty(Render(true, zone, "not a paging model"));
        Assert.Empty(Render(true, zone, Page(1, false, false)));
    }
}

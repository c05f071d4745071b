/*
 * Checks that before installing, page 2 of a category gets no prev/next links, and after
 * installing, page 2 of every listed list page links prev to page 1 and next to page 3.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

[Collection("host")]
public class StorefrontTests : HostTests
{
    public StorefrontTests(WebApplicationFactory<Program> factory) : base(factory)
    {
    }

    [Fact]
    public async Task EveryListKindGetsPrevAndNextOnceInstalled()
    {
        await Reinstall(install: false);
        Assert.Empty(await Links("/category/1?pagenumber=2"));

        await Reinstall();
        foreach (var path in new[] { "/category/1", "/manufacturer/1", "/vendor/1", "/search?q=shoes", "/blog", "/blog/tag/news", "/news" })
        {
            // A path that already has a query, like the search one, takes "&" instead of "?".
            var page = path + (path.Contains('?') ? "&" : "?") + "pagenumber=";
            Assert.Equal(new[] { "prev " + page + "1", "next " + page + "3" }, await Links(page + "2"));
        }
    }
}

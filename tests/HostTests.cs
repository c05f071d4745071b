using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

/// <summary>
/// The host sets static state (EngineContext), so every test through it shares one host and runs in sequence
/// </summary>
[CollectionDefinition("host")]
public class HostCollection : ICollectionFixture<WebApplicationFactory<Program>>
{
}

public abstract class HostTests
{
    protected readonly WebApplicationFactory<Program> Factory;

    protected readonly HttpClient Client;

    protected HostTests(WebApplicationFactory<Program> factory)
    {
        Factory = factory;
        Client = factory.CreateClient();
    }

    protected async Task<string> Post(string url, Dictionary<string, string> form = null)
    {
        var response = await Client.PostAsync(url, new FormUrlEncodedContent(form ?? new Dictionary<string, string>()));
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsStringAsync();
    }

    /// <summary>
    /// Uninstalls, then installs when asked, so that each test starts from a known state
    /// </summary>
    protected async Task<string> Reinstall(bool install = true)
    {
        await Post("/Admin/Plugin/Uninstall");
        return install ? await Post("/Admin/Plugin/Install") : null;
    }

    /// <summary>
    /// The rel link tags of a page, as "rel href"
    /// </summary>
    protected async Task<string[]> Links(string url)
    {
        var html = await Client.GetStringAsync(url);
        return Regex.Matches(html, "<link rel=\"(\\w+)\" href=\"([^\"]*)\" />").Select(match => match.Groups[1].Value + " " + match.Groups[2].Value).ToArray();
    }
}

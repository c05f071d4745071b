// Stand-in for the shop's Nop.Web.Framework and Nop.Web models: only the members that the plugin and the host call.
using System.ComponentModel;
using System.Linq;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.WebUtilities;
using Nop.Core.Infrastructure;
using Nop.Services.Localization;
using Nop.Web.Framework.Mvc.Models;
using Nop.Web.Framework.UI.Paging;

namespace Nop.Web.Framework.Components
{
    public abstract class NopViewComponent : ViewComponent
    {
    }
}

namespace Nop.Web.Framework.Events
{
    public class ModelPrepared<T>
    {
        public ModelPrepared(T model)
        {
            Model = model;
        }

        public T Model { get; }
    }
}

namespace Nop.Web.Framework.Mvc.Models
{
    public class BaseNopModel
    {
    }
}

namespace Nop.Web.Framework.Mvc.ModelBinding
{
    /// <summary>
    /// Display name read from the installed text of the key in the first language; the key itself where there is none
    /// </summary>
    public class NopResourceDisplayNameAttribute : DisplayNameAttribute
    {
        private readonly string _resourceKey;

        public NopResourceDisplayNameAttribute(string resourceKey)
        {
            _resourceKey = resourceKey;
        }

        public override string DisplayName
        {
            get
            {
                // nopCommerce takes the current working language here rather than the first one.
                var language = EngineContext.Current.Resolve<ILanguageService>().GetAllLanguages().First();
                return EngineContext.Current.Resolve<ILocalizationService>()
                    .GetLocaleStringResourceByName(_resourceKey, language.Id, false)?.ResourceValue ?? _resourceKey;
            }
        }
    }
}

namespace Nop.Web.Framework.UI.Paging
{
    public interface IPageableModel
    {
        int PageNumber { get; }

        bool HasPreviousPage { get; }

        bool HasNextPage { get; }
    }

    public class BasePageableModel : IPageableModel
    {
        public int PageNumber { get; set; }

        public bool HasPreviousPage { get; set; }

        public bool HasNextPage { get; set; }
    }

    public class Pager
    {
        protected readonly IPageableModel model;

        protected readonly ViewContext viewContext;

        protected string pageQueryName = "pagenumber";

        public Pager(IPageableModel model, ViewContext context)
        {
            this.model = model;
            viewContext = context;
        }

        /// <summary>
        /// The current request's path and query, with the page query value set to the page number
        /// </summary>
        protected virtual string CreateDefaultUrl(int pageNumber)
        {
            var request = viewContext.HttpContext.Request;
            var query = QueryHelpers.ParseQuery(request.QueryString.Value);
            query[pageQueryName] = pageNumber.ToString();
            return request.PathBase + request.Path + new QueryBuilder(query).ToQueryString();
        }
    }
}

namespace Nop.Web.Models.Catalog
{
    public class CategoryModel : BaseNopModel
    {
        public BasePageableModel PagingFilteringContext { get; set; }
    }

    public class ManufacturerModel : BaseNopModel
    {
        public BasePageableModel PagingFilteringContext { get; set; }
    }

    public class VendorModel : BaseNopModel
    {
        public BasePageableModel PagingFilteringContext { get; set; }
    }

    public class SearchModel : BaseNopModel
    {
        public BasePageableModel PagingFilteringContext { get; set; }
    }
}

namespace Nop.Web.Models.Blogs
{
    public class BlogPostListModel : BaseNopModel
    {
        public BasePageableModel PagingFilteringContext { get; set; }
    }

    public class BlogPostTagModel : BaseNopModel
    {
        public BasePageableModel PagingFilteringContext { get; set; }
    }
}

namespace Nop.Web.Models.News
{
    public class NewsItemListModel : BaseNopModel
    {
        public BasePageableModel PagingFilteringContext { get; set; }
    }
}

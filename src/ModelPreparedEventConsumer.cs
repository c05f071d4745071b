/*
 * Captures the paging context of category, manufacturer, vendor, search, blog list and news list
 * models as they are prepared. It stores that context in the current request's HttpContext.Items
 * under one shared key, so code later in the same request can read it. Models of other types are
 * ignored. A model whose type name is BlogPostTagModel is read through reflection instead.
 */
using Microsoft.AspNetCore.Http;
using Nop.Services.Events;
using Nop.Web.Framework.Events;
using Nop.Web.Framework.Mvc.Models;
using Nop.Web.Framework.UI.Paging;
using Nop.Web.Models.Blogs;
using Nop.Web.Models.Catalog;
using Nop.Web.Models.News;

namespace MelveVo.Plugin.Misc.GooglePaginationTag
{
    public class ModelPreparedEventConsumer : IConsumer<ModelPrepared<BaseNopModel>>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public ModelPreparedEventConsumer(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }
        public void HandleEvent(ModelPrepared<BaseNopModel> eventMessage)
        {
        
            var model = eventMessage.Model;

            if (model is null)
                return;

            // Every branch writes the same key, so whichever context is stored last during the
            // request is the one that remains.
            if (model is CategoryModel category)
                _httpContextAccessor.HttpContext.Items[GooglePaginationTagDefaults.HttpContextModel] = category.PagingFilteringContext;

            if (model is ManufacturerModel manufacturer)
                _httpContextAccessor.HttpContext.Items[GooglePaginationTagDefaults.HttpContextModel] = manufacturer.PagingFilteringContext;

            if (model is VendorModel vendor)
                _httpContextAccessor.HttpContext.Items[GooglePaginationTagDefaults.HttpContextModel] = vendor.PagingFilteringContext;

            if (model is SearchModel search)
                _httpContextAccessor.HttpContext.Items[GooglePaginationTagDefaults.HttpContextModel] = search.PagingFilteringContext;

            if (model is BlogPostListModel blog)
                _httpContextAccessor.HttpContext.Items[GooglePaginationTagDefaults.HttpContextModel] = blog.PagingFilteringContext;

            if (model is NewsItemListModel news)
                _httpContextAccessor.HttpContext.Items[GooglePaginationTagDefaults.HttpContextModel] = news.PagingFilteringContext;

            // This model is matched by name, not by type, so its paging property is fetched by
            // reflection. If the property is missing, GetProperty yields null and the call throws.
            // A value that is not an IPageableModel fails the cast. The empty catch absorbs both
            // cases so that model preparation carries on.
            if(model.GetType().Name == "BlogPostTagModel")
            {
                try
                {
                    var pagingFilteringContext = (IPageableModel)model.GetType().GetProperty("PagingFilteringContext").GetValue(model, null);

                    if (!(pagingFilteringContext is null))
                        _httpContextAccessor.HttpContext.Items[GooglePaginationTagDefaults.HttpContextModel] = pagingFilteringContext;
                }
                catch { }
            }
        }
    }
}

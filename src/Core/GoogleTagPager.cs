using Microsoft.AspNetCore.Mvc.Rendering;
using Nop.Web.Framework.UI.Paging;

namespace MelveVo.Plugin.Misc.GooglePaginationTag.Core
{
    /// <summary>
    /// Class for adding Google Tags for Pagination component
    /// </summary>
    public class GoogleTagPager : Pager
    {
        #region Ctor

        /// <summary>
        /// Init paging object
        /// Must define view.
        /// Must call Pager.Render
        /// </summary>
        /// <param name="model">Model</param>
        /// <param name="context">View context</param>
        /// <param name="pageQueryName">Page query name</param>
        public GoogleTagPager(IPageableModel model, ViewContext context, string pageQueryName) : base(model, context)
        {
            //HasPreviousNage and HasnextPage should be enough for all view cases
            this.HasPreviousPage = model.HasPreviousPage;
            // Both flags are copied once here, so later changes to the model do not reach this
            // pager.
            this.HasNextPage = model.HasNextPage;

            // A null, empty or whitespace-only name leaves the query name set by the base Pager
            // unchanged.
            if (!string.IsNullOrWhiteSpace(pageQueryName))
                this.pageQueryName = pageQueryName;
        }

        #endregion

        #region Other methods
        /// <summary>
        /// Creates url with google tag (rel="next" / rel="prev")
        /// (https://support.google.com/webmasters/answer/1663744?hl=en)
        /// </summary>
        public string CreateUrl(string tag)
        {
            // Only the exact, case-sensitive "next" moves forward; any other tag, including null,
            // builds the previous link. For example, on page 3 "next" gives page 4 and "prev"
            // gives page 2. The page number is not range-checked here, so on page 1 a non-"next"
            // tag yields page 0. The HasPreviousPage and HasNextPage flags tell whether each link
            // applies.
            if (tag == "next")
                return CreateDefaultUrl(model.PageNumber + 1);
            else
                return CreateDefaultUrl(model.PageNumber - 1);
        }

        #endregion
        #region Properties
        /// <summary>
        /// Value indicating if previous page exists.
        /// By default on preview page data can be null, but standard nopCommerce keep previous and next
        /// page buttons anyway, which results in wrong behaviour.
        /// E.g. used in category/categoryId page at first result page, where is no previous page, but
        /// property model.HasPreviousPage contains true. If set properly to false, result is correct.
        /// </summary>
        public bool HasPreviousPage { get; set; }

        /// <summary>
        /// Value indicationg if next page exists.
        /// This should work in all cases, but it has been added because HasPreviousPage was added, and
        /// it is better to have a couple because of consistency.
        /// </summary>
        public bool HasNextPage { get; set; }
        #endregion
    }
}

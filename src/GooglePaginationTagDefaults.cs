namespace MelveVo.Plugin.Misc.GooglePaginationTag
{
    public static class GooglePaginationTagDefaults
    {
        /// <summary>
        /// Key under which the page model is shared within one HTTP request; readers and writers
        /// must match.
        /// </summary>
        public const string HttpContextModel = "googlepaginationtagmodel";

        /// <summary>
        /// Name of the view component, and of the widget zone it renders in
        /// </summary>
        public const string ViewComponentName = "GooglePaginationTag";

        /// <summary>
        /// Folder of the plugin's locale XML files
        /// </summary>
        public const string ResourcesPath = "~/Plugins/Misc.GooglePaginationTag/Resources";

        /// <summary>
        /// Link tag written into the page head: {0} is the rel value, {1} the page URL
        /// </summary>
        public const string DefaultRelHtmlTagFormat = "<link rel=\"{0}\" href=\"{1}\" />";

        /// <summary>
        /// Rel value of the link to the previous page
        /// </summary>
        public const string MetaTagPrev = "prev";

        /// <summary>
        /// Rel value of the link to the next page
        /// </summary>
        public const string MetaTagNext = "next";
    }
}

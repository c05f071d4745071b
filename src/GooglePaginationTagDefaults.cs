namespace MelveVo.Plugin.Misc.GooglePaginationTag
{
    public static class GooglePaginationTagDefaults
    {
        /// <summary>
        /// Key under which the page model is shared within one HTTP request; readers and writers
        /// must match.
        /// </summary>
        public const string HttpContextModel = "googlepaginationtagmodel";
    }
}

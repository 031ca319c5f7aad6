namespace SeldaZa.WebApi.Areas.HelpPage
{
    /// <summary>
    /// Indicates whether the sample is used for request or response
    /// </summary>
    public enum SampleDirection
    {
        /// <summary>
        /// Request is pinned to 0, and Response follows as 1.
        /// </summary>
        Request = 0,
        Response
    }
}

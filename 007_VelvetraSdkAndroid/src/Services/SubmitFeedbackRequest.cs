namespace Velvetra.Device.Engine.Services
{
    /// <summary>
    /// Options for request a feedback request
    /// </summary>
    public class SubmitFeedbackRequest
    {
        /// <summary>
        /// Unique identifier of Velvetra
        /// </summary>
        public string VelvetraIDKey { get; set; }

        /// <summary>
        /// Authentication token
        /// </summary>
        public string AuthToken { get; set; }

        /// <summary>
        /// User name
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// User email
        /// </summary>
        public string UserEmail { get; set; }

        /// <summary>
        /// Feedback text
        /// </summary>
        public string Text { get; set; }


        /// <summary>
        /// Feedback type code
        /// </summary>
        public int FeedbackTypeCode { get; set; }
    }
}

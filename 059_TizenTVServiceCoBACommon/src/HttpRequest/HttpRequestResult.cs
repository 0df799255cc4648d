namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    /// <summary>
    /// Class containing REST message request outcome information
    /// </summary>
    public class HttpRequestResult
    {
        /// <summary>
        /// Request data packaget
        /// </summary>
        public RequestDataPackage RequestDataPackage { get; set; }

        /// <summary>
        /// Reponse data if successful, empty if no response or error
        /// </summary>
        public string ResponseData { get; set; }
    }
}

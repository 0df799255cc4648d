namespace Tizen.TV.Service.CoBA.Core
{
    internal sealed class WebFile
    {
        //! url for web request
        public string url;
        //! magic key 
        public string magickey;

        //! Constructor
        public WebFile(string _url, string _magickey = "")
        {
            url = _url;
            magickey = _magickey;
        }
    }
}

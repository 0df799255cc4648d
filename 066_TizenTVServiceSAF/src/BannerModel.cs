/*
 * Holds one banner's ad id, click id, image URL, width, height and rotation interval, all as
 * strings. Every field starts null except the interval, which starts as "5000".
 */
namespace Tizen.TV.Service.SAF
{
    public class BannerModel
    {
        public BannerModel()
        {
            adid = null;
            cid = null;
            imageurl = null;
            width = null;
            height = null;
            rotationInterval = "5000";
        }

        public string adid { get; set; }
        public string cid { get; set; }
        public string imageurl { get; set; }
        public string width { get; set; }
        public string height { get; set; }
        public string rotationInterval { get; set; }
    }
}

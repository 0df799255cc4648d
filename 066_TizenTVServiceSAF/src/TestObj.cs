/*
 * A plain data holder with 29 string auto-properties, each with a public getter and setter and no
 * logic. Every property starts as null, and values that look numeric, such as fileSize or
 * gradeAvg, are kept as text, so any code reading them has to parse them itself.
 */
namespace Tizen.TV.Service.SAF
{
    /// <summary>
    /// The property names are lower-case and are used as they stand, so any code that matches them
    /// by name must use exactly the same spelling.
    /// </summary>
    public class TestObj
    {
        public string accelerator { get; set; }
        public string category { get; set; }
        public string contact { get; set; }
        public string description { get; set; }
        public string fileDension { get; set; }
        public string fileDecompSize { get; set; }
        public string fileExtension { get; set; }
        public string fileSize { get; set; }
        public string gesture { get; set; }
        public string gradeAvg { get; set; }
        public string homepage { get; set; }
        public string icon_r { get; set; }
        public string id { get; set; }
        public string multiScreen { get; set; }
        public string pointer { get; set; }
        public string rated { get; set; }
        public string ratedIcon { get; set; }
        public string requiredVersion { get; set; }
        public string screenshot1 { get; set; }
        public string screenshot2 { get; set; }
        public string screenshot3 { get; set; }
        public string screenshot4 { get; set; }
        public string title { get; set; }
        public string titleLang { get; set; }
        public string titleLangDesc { get; set; }
        public string updated { get; set; }
        public string usbInstall { get; set; }
        public string vendor { get; set; }
        public string version { get; set; }
    }
}

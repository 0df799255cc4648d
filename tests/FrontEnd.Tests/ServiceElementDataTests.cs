/*
 * Checks the audio and subtitle language lists that the current service reports, and the results
 * for indexes outside those lists.
 */
using Tizen.TV.Service.ServiceElementData;
using Xunit;

namespace FrontEnd.Tests
{
    public class ServiceElementDataTests
    {
        /// <summary>
        /// Packs a three-letter code into one int, one byte per letter: "eng" is 101 &lt;&lt; 16 |
        /// 110 &lt;&lt; 8 | 103 = 6647399.
        /// </summary>
        private static int Code(string language) => language[0] << 16 | language[1] << 8 | language[2];

        [Fact]
        public void LanguageListsOfTheCurrentService()
        {
            Assert.Equal(2, ServiceElementData.GetSizeOfAudioLanguageList());
            Assert.Equal(Code("eng"), ServiceElementData.GetAudioLanguageCode(0));
            Assert.Equal(AudioEncodingType.AC3, ServiceElementData.GetAudioEncodingType(0));
            Assert.Equal(Code("fra"), ServiceElementData.GetAudioLanguageCode(1));
            Assert.Equal(AudioEncodingType.MPEG, ServiceElementData.GetAudioEncodingType(1));

            Assert.Equal(2, ServiceElementData.GetSizeOfSubtitleLanguageList());
            Assert.Equal(Code("deu"), ServiceElementData.GetSubtitleLanguageCode(1));
            Assert.Equal(SubtitleMode.HardOfHearing, ServiceElementData.GetSubtitleModeType(1));
        }

        [Fact]
        public void IndexPastTheListGivesNegativeResults()
        {
            // With two entries the valid indexes are 0 and 1, so 2 and -1 both fall outside.
            Assert.True(ServiceElementData.GetAudioLanguageCode(2) < 0);
            Assert.Equal(AudioEncodingType.ENCODING_NONE, ServiceElementData.GetAudioEncodingType(2));
            Assert.True(ServiceElementData.GetSubtitleLanguageCode(-1) < 0);
        }
    }
}

using System.Linq;
using DestinyLocalization;
using Xunit;

namespace Backend.Tests
{
    /// <summary>DestinyLocalization: Interface.SetCulture / GetString over the culture resources.</summary>
    public class LocalizationTests
    {
        private static readonly string[] Ids = typeof(DestinyLocalization.DestinyLocalization.LanguageStrings).GetProperties()
            .Where(p => p.Name.StartsWith("ID_")).Select(p => p.Name).ToArray();
        private static readonly string[] Cultures = { "de-DE", "es-ES", "fr-FR", "it-IT", "ja-JP", "pl-PL", "pt-PT", "tr-TR", "zh-CN", "zh-TW" };

        private static string Text(string culture, string id)
        {
            Interface.SetCulture(culture);
            return Interface.GetString(id);
        }

        [Fact]
        public void Every_culture_gives_its_own_text_for_every_id()
        {
            Assert.Equal(24, Ids.Length);
            foreach (string culture in Cultures.Concat(new[] { "en-US" }))
                foreach (string id in Ids)
                    Assert.False(string.IsNullOrEmpty(Text(culture, id)), culture + " " + id);

            Assert.Equal(11, Cultures.Concat(new[] { "en-US" }).Select(c => Text(c, "ID_WHITECAL")).Distinct().Count());
            Assert.Equal("Weißkalibrierung", Text("de-DE", "ID_WHITECAL"));
            Assert.Equal("取消", Text("zh-CN", "ID_CANCEL"));
            Assert.Equal("Tamam", Text("tr-TR", "ID_OK"));
        }

        [Fact]
        public void Any_other_culture_gives_the_default_text()
        {
            Assert.Equal("White Calibration", Text("en-US", "ID_WHITECAL"));
            Assert.Equal("White Calibration", Text("nl-NL", "ID_WHITECAL"));
            Assert.Equal("White Calibration", Text("de-de", "ID_WHITECAL"));
            Assert.Null(Text("fr-FR", "ID_NO_SUCH_ID"));
        }
    }
}

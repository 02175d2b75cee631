namespace DestinyLocalization
{
	using System;

	public static class Interface
	{
		/// <summary>
		/// Shared by every caller; the value SetCulture last stored picks the resource set
		/// GetString reads. "en-US" has no case of its own, so it starts on the default branch.
		/// </summary>
		static string _culture = "en-US";

		/// <summary>
		/// Stores the value as given, with no check, so an unknown tag such as "en-GB" is kept and
		/// sends GetString to its default branch.
		/// </summary>
		public static void SetCulture(string culture)
		{
			_culture = culture;
		}

        public static String GetString(string id)
        {
            // Matching is exact and case-sensitive, so "de-de" or "de" does not select German, and
            // each case reads only its own resource set.
            switch(_culture)
            {
                case "de-DE":
                    return DestinyLocalization.de.LanguageStrings.ResourceManager.GetString(id);
                case "es-ES":
                    return DestinyLocalization.es.LanguageStrings.ResourceManager.GetString(id);
                case "fr-FR":
                    return DestinyLocalization.fr.LanguageStrings.ResourceManager.GetString(id);
                case "it-IT":
                    return DestinyLocalization.it.LanguageStrings.ResourceManager.GetString(id);
                case "ja-JP":
                    return DestinyLocalization.ja.LanguageStrings.ResourceManager.GetString(id);
                case "pl-PL":
                    return DestinyLocalization.pl.LanguageStrings.ResourceManager.GetString(id);
                case "pt-PT":
                    return DestinyLocalization.pt.LanguageStrings.ResourceManager.GetString(id);
                case "tr-TR":
                    return DestinyLocalization.tr.LanguageStrings.ResourceManager.GetString(id);
                
                case "zh-CN":
                    return DestinyLocalization.zh_CN.LanguageStrings.ResourceManager.GetString(id);
                case "zh-TW":
                    return DestinyLocalization.zh_TW.LanguageStrings.ResourceManager.GetString(id);	
                // Also taken for null, "en-US" and any unlisted tag.
                default:
                    return DestinyLocalization.LanguageStrings.ResourceManager.GetString(id);
            }
        }
	}
}

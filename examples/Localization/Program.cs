// Example of DestinyLocalization: prints one string id (default ID_WHITECAL) in each culture.
using System;

static class Program
{
    static void Main(string[] args)
    {
        string id = args.Length > 0 ? args[0] : "ID_WHITECAL";
        foreach (string culture in new[] { "en-US", "de-DE", "es-ES", "fr-FR", "it-IT", "ja-JP", "pl-PL", "pt-PT", "tr-TR", "zh-CN", "zh-TW" })
        {
            DestinyLocalization.Interface.SetCulture(culture);
            Console.WriteLine("{0}  {1}", culture, DestinyLocalization.Interface.GetString(id));
        }
    }
}

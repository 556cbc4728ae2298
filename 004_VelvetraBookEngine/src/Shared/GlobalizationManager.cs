/*
 * Maps a language code to localized asset names and messages through fixed switch tables. Only
 * "pt-BR" has its own entries; every other code falls to the default branch, and so does a null
 * code, since a C# string switch sends null to default. Subtitle and image lookups read the app
 * language from Controller, while GetLocalizedString reads the device language from the hardware
 * helper. A user-chosen app language therefore does not affect that message.
 */
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;

namespace Velvetra.Book.Engine.Shared
{
    public class GlobalizationManager
    {
        /// <summary>
        /// Returns only a file name for the subtitle text of the current app language; loading it
        /// is left to the caller.
        /// </summary>
        public static string GetLocalizedSub()
        {
            string language = Controller.Instance.CurrentAppLanguage;

            // Matching is exact and case-sensitive, so "pt-br" or plain "pt" gets "sub-enUS.txt".
            switch (language)
            {
                case "pt-BR":
                    return "sub-ptBR.txt";
                default:
                    return "sub-enUS.txt";
            }
        }

        /// <summary>
        /// The resource selects the asset pair, and the language picks one of the two names. For
        /// example, MoreBooks with languageDest "pt-BR" returns "02-999-03-026" whatever the app
        /// language is.
        /// </summary>
        public static string GetLocalizedResource(ImageResource resource, string languageDest = null)
        {
            var currentLanguage = Controller.Instance.CurrentAppLanguage;

            // Only null means "use the app language". An empty string still overrides it and then
            // falls to the default names.
            if (languageDest != null) 
            {
                 currentLanguage = languageDest;
            }

            // Stays empty for any ImageResource value without a case below, so callers get
            // string.Empty rather than an error.
            string localized = string.Empty;

            switch (resource)
            {
                // Every case follows the same shape: a "pt-BR" name, then the default name for all
                // other languages.
                case ImageResource.MoreBooks:
                    switch (currentLanguage)
                    {
                        case "pt-BR":
                            localized = "02-999-03-026";
                            break;
                        default:
                            localized = "02-999-03-005";
                            break;
                    }
                    break;
                case ImageResource.Pages:
                    switch (currentLanguage)
                    {
                        case "pt-BR":
                            localized = "02-999-03-036";
                            break;
                        default:
                            localized = "02-999-03-006";
                            break;
                    }
                    break;
                case ImageResource.Tips:
                    switch (currentLanguage)
                    {
                        case "pt-BR":
                            localized = "02-999-03-076";
                            break;
                        default:
                            localized = "02-999-03-007";
                            break;
                    }
                    break;
                case ImageResource.Record:
                    switch (currentLanguage)
                    {
                        case "pt-BR":
                            localized = "02-999-03-035";
                            break;
                        default:
                            localized = "02-999-03-008";
                            break;
                    }
                    break;
                case ImageResource.ReadOn:
                    switch (currentLanguage)
                    {
                        case ("pt-BR"):
                            localized = "02-999-03-028";
                            break;
                        default:
                            localized = "02-999-03-010";
                            break;
                    }
                    break;
                case ImageResource.ReadOff:
                    switch (currentLanguage)
                    {
                        case ("pt-BR"):
                            localized = "02-999-03-027";
                            break;
                        default:
                            localized = "02-999-03-009";
                            break;
                    }
                    break;
                case ImageResource.TxtOn:
                    switch (currentLanguage)
                    {
                        case ("pt-BR"):
                            localized = "02-999-03-040";
                            break;
                        default:
                            localized = "02-999-03-012";
                            break;
                    }
                    break;
                case ImageResource.TxtOff:
                    switch (currentLanguage)
                    {
                        case ("pt-BR"):
                            localized = "02-999-03-039";
                            break;
                        default:
                            localized = "02-999-03-011";
                            break;
                    }
                    break;
                case ImageResource.SoundOn:
                    switch (currentLanguage)
                    {
                        case ("pt-BR"):
                            localized = "02-999-03-038";
                            break;
                        default:
                            localized = "02-999-03-014";
                            break;
                    }
                    break;
                case ImageResource.SoundOff:
                    switch (currentLanguage)
                    {
                        case ("pt-BR"):
                            localized = "02-999-03-037";
                            break;
                        default:
                            localized = "02-999-03-013";
                            break;
                    }
                    break;
                // The same Language button asset differs per language, like the others, so its
                // image follows the language being shown.
                case ImageResource.Language:
                    switch (currentLanguage)
                    {
                        case ("pt-BR"):
                            localized = "02-999-03-025";
                            break;
                        default:
                            localized = "02-999-03-034";
                            break;
                    }
                    break;
                // From here to StopUseMyRecord, the "pt-BR" name is the default name with "-001"
                // appended, unlike the earlier cases, which use unrelated numbers.
                case ImageResource.StartRecord:
                    switch (currentLanguage)
                    {
                        case ("pt-BR"):
                            localized = "02-999-03-030-001";
                            break;
                        default:
                            localized = "02-999-03-030";
                            break;
                    }
                    break;
                case ImageResource.StopRecord:
                    switch (currentLanguage)
                    {
                        case ("pt-BR"):
                            localized = "02-999-03-031-001";
                            break;
                        default:
                            localized = "02-999-03-031";
                            break;
                    }
                    break;
                case ImageResource.UseMyRecord:
                    switch (currentLanguage)
                    {
                        case ("pt-BR"):
                            localized = "02-999-03-032-001";
                            break;
                        default:
                            localized = "02-999-03-032";
                            break;
                    }
                    break;
                case ImageResource.StopUseMyRecord:
                    switch (currentLanguage)
                    {
                        case ("pt-BR"):
                            localized = "02-999-03-033-001";
                            break;
                        default:
                            localized = "02-999-03-033";
                            break;
                    }
                    break;
            }

            return localized;
        }

        /// <summary>
        /// Message text is built in code rather than loaded from an asset. Any LocalizedString
        /// value other than MicrophoneDisabled returns string.Empty.
        /// </summary>
        public static string GetLocalizedString(LocalizedString type)
        {
            string localized = string.Empty;

            switch (type)
            {
                case (LocalizedString.MicrophoneDisabled):
                    // Uses the device's language rather than Controller's app language, so this
                    // text can differ from the language of the surrounding images.
                    switch (ManagerHelper.Hardware.DeviceLanguage)
                    {
                        case ("pt-BR"):
                            // Shown to users whose device language is exactly "pt-BR"; every other
                            // device language gets the English text below.
                            localized = "O aplicativo não têm permissão para acessar seu microfone. Por favor habilite esta permissão nas configurações do seu dispositivo.";
                            break;
                        default:
                            localized = "Microphone permission is disabled. Please allow the application to use the microphone on your device settings";
                            break;
                    }
                    break;
            }

            // Callers should be ready for an empty result when the type has no case.
            return localized;
        }

    }
}

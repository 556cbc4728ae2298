/*
 * Keys for localized text; the only member, MicrophoneDisabled, has the default value 0.
 */
#region using


#endregion

namespace Velvetra.Book.Engine.Shared
{
    public enum LocalizedString
    {
        MicrophoneDisabled
    }
}

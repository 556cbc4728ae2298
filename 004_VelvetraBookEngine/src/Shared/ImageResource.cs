/*
 * Names fifteen graphic resources with fixed values 0 to 14. They include paired on and off states
 * for read, text and sound, start and stop recording, and using one's own recording.
 */
#region using


#endregion

namespace Velvetra.Book.Engine.Shared
{
    /// <summary>
    /// Recursos gráficos que necessitam de download do servidor.
    /// </summary>
    public enum ImageResource
    {
        MoreBooks = 0,

        Pages = 1,

        Tips = 2,

        Record = 3,

        ReadOn = 4,

        ReadOff = 5,

        TxtOn = 6,

        TxtOff = 7,

        SoundOn = 8,

        SoundOff = 9,

        Language = 10,

        StartRecord = 11,

        StopRecord = 12,

        UseMyRecord = 13,

        StopUseMyRecord = 14
    }
}

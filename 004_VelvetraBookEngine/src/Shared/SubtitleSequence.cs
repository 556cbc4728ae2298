#region using


#endregion

namespace Velvetra.Book.Engine.Shared
{
    /// <summary>
    /// Sequencia da legenda.
    /// </summary>
    public class SubtitleSequence
    {
        /// <summary>
        /// Tempo inicial em milisegundos.
        /// </summary>
        public int Start { get; set; }

        /// <summary>
        /// Tempo final em milisegundos.
        /// </summary>
        public int End { get; set; }
    }
}

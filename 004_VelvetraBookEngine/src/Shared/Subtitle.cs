#region using


#endregion

namespace Velvetra.Book.Engine.Shared
{
    /// <summary>
    /// Legenda.
    /// </summary>
    public class Subtitle
    {
        /// <summary>
        /// Texto da legenda.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Tempo inicial em milisegundos.
        /// </summary>
        public int Start { get; set; }

        /// <summary>
        /// Tempo final em milisegundos.
        /// </summary>
        public int End { get; set; }

        /// <summary>
        /// Ordem sequencial.
        /// </summary>
        public int Sequence { get; set; }
    }
}

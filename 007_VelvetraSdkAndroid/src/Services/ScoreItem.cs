/*
 * One score entry with its position, player and device data. CompareTo orders entries by Score
 * alone in ascending order, so List<ScoreItem>.Sort puts the lowest score first and ignores
 * Position.
 */
using System;

namespace Velvetra.Device.Engine.Services
{
    public class ScoreItem : IComparable<ScoreItem>
    {
        public int Position { get; set; }

        public string VelvetraIdKey { get; set; }

        public string Username { get; set; }

        public int Score { get; set; }

        public int DeviceTypeCode { get; set; }

        public string CountryCode { get; set; }


        #region IComparable<ScoreItem> Members

        public int CompareTo(ScoreItem other)
        {
            return Score.CompareTo(other.Score);
        }

        #endregion
    }
}

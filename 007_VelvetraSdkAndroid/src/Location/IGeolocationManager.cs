/*
 * Declares a location source that exposes the latest Position and a status string. Readiness,
 * status and position changes are signaled with plain EventArgs, so listeners read the new values
 * from the properties.
 */
using System;

namespace Velvetra.Device.Engine.Location
{
    public delegate void StatusRetrieved(object sender, EventArgs e);
    public delegate void PositionChanged(object sender, EventArgs e);
    public delegate void GeolocationReady(object sender, EventArgs e);
    public enum PulseMode { Direct, Background, DigitalSkin };

    public interface IGeolocationManager
    {
        string CurrentStatus { get; }
        bool IsAvaiable { get; }
        event StatusRetrieved OnStatusRetrieved;
        event PositionChanged OnPositionChanged;
        event GeolocationReady OnGeolocationReady;
        GeolocationPosition Position { get; }
        
    }
}

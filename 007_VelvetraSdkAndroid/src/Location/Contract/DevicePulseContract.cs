/*
 * Data contract for a batch of device pulses; PulseManager wraps its item under the same
 * 'DevicePulseItems' name, with position and battery values as strings.
 */
using System;
using System.Collections.Generic;

namespace Velvetra.Device.Engine.Location.Contract
{
    public class DevicePulseContract
    {
        public List<DevicePulseItemsContract> DevicePulseItems { get; set; }
    }

    public class DevicePulseItemsContract
    {
        public String Longitude { get; set; }
        public String Latitude { get; set; }
        public String BatteryInfo { get; set; }
        public string Notes { get; set; }
        public DateTime Date { get; set; }
    }
}

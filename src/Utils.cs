using System;
using UnityEngine;

public class Utils
{

    /// <summary>
    /// The device's clock: no network time is read. ToLocalTime turns it into local time, so the
    /// date is the local one.
    /// </summary>
    public static DateTime GetWebTime() {
        return DateTime.UtcNow.ToLocalTime();

    }


    /// <summary>
    /// Only the low 32 bits of x are used; the upper bits are masked off. For example, 0x11223344
    /// gives 0x44332211.
    /// </summary>
    public static uint SwapEndian(ulong x)
    {
        return (uint)(((x & 0x000000ff) << 24) + ((x & 0x0000ff00) << 8) + ((x & 0x00ff0000) >> 8) + ((x & 0xff000000) >> 24));
    }
}

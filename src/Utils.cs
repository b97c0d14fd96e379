using System;
using UnityEngine;

public class Utils
{

    /// <summary>
    /// new DateTime() is DateTime.MinValue, so no network time is read. ToLocalTime shifts MinValue
    /// by the local offset, so the value is the same on every call.
    /// </summary>
    public static DateTime GetWebTime() {
        DateTime dateTime = new DateTime();
        dateTime = dateTime.ToLocalTime();
        return dateTime;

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

/*
 * Checks the daily sign-in against a fresh data path and a per-device preference key, then checks
 * that SwapEndian keeps only the low 32 bits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SignInTests
{
    [Fact]
    public void OneSignInADeviceADay()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        string key = "sign_" + SystemInfo.deviceUniqueIdentifier;
        // Yesterday's stamp allows one sign-in: the first call reports true and stamps today, so
        // the second reports false.
        PlayerPrefs.SetString(key, DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
        var results = new List<bool>();
        SignIn.DoSignin(results.Add);
        Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), PlayerPrefs.GetString(key, ""));
        Assert.False(SignIn.CanSignin());
        SignIn.DoSignin(results.Add);
        Assert.Equal(new[] { true, false }, results);
    }

    [Fact]
    public void SwapEndianReversesTheLow32Bits()
    {
        // The low bytes 11 22 33 44 come back reversed as 44 33 22 11, and the AA above bit 32 is
        // dropped.
        Assert.Equal(0x44332211u, Utils.SwapEndian(0xAA11223344UL));
    }
}

/*
 * Allows one sign-in per local calendar day per device, keeping the last date in PlayerPrefs under
 * a key built from the device identifier.
 */
using UnityEngine;
using System;
public class SignIn
{
    public static void DoSignin(Action<bool> callback)
    {
        if (CanSignin() == true) {

            PlayerPrefs.SetString(signKey(),today());

            callback?.Invoke(true);

        } else
        {
             // A refused sign-in leaves the stored date unchanged.
             callback?.Invoke(false);
        }

    }

    public static  bool CanSignin()
    {

        if (PlayerPrefs.GetString(signKey(),"").Equals(today()) )
        {
            return false;
        }
        return true;
    }

    static string signKey() {
        string id = SystemInfo.deviceUniqueIdentifier;
        return "sign_" + id;
    }

    static String today()
    {


        return Utils.GetWebTime().ToString("yyyy-MM-dd"); 
        
    }
}

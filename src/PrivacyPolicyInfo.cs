/*
 * Stores privacy-policy consent as a 1/0 PlayerPrefs flag; reading writes 0 when the key is
 * absent, so consent defaults to false.
 */
using UnityEngine;

public class PrivacyPolicyInfo 
{
    const string isAgreeKey = "privacypolicyagree";


    public static bool IsAgree
    {
        get
        {
            if (!PlayerPrefs.HasKey(isAgreeKey))
                PlayerPrefs.SetInt(isAgreeKey, 0);
            return PlayerPrefs.GetInt(isAgreeKey).Equals(1);
        }
        set
        {
            PlayerPrefs.SetInt(isAgreeKey, value ? 1 : 0);
        }
    }
}

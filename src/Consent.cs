/*
 * Wires a button to open the privacy policy page, only when an AdsManager instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class Consent : MonoBehaviour
{
    public Button privayPolicyButton;
    void Awake()
    {
        privayPolicyButton.onClick.AddListener(()=>
        {
            PrivacyPolicy();
        });
    }

    void PrivacyPolicy()
    {
        if(AdsManager.Instance)
        {
            Application.OpenURL("https://privacy-policy.example/");
        }
    } 
}

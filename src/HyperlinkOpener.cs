/*
 * Opens the privacy policy address through Application.OpenURL when invoked.
 */
using UnityEngine;

public class HyperlinkOpener: MonoBehaviour {
    const string PrivacyPolicy = "https://privacy-policy.example/";

    public void OpenPrivacyPolicy() {
        Application.OpenURL(PrivacyPolicy);
    }
}

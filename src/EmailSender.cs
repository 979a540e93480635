/*
 * Opens the device mail client with a support message; the subject and the body, which carries the
 * device model and OS, are URL-escaped into a mailto link.
 */
using UnityEngine;
public class EmailSender : MonoBehaviour
{
    #region EMAIL_SENDER
    public void EmailUsOnlineMode()
    {
    }
    public void EmailUsChallengesCompleted()
    {
        EmailUs("FEEDBACK/SUGGESTION Challenge Mode - Shoot Goal Beach");
    }
    public void EmailUsRate()
    {
    }
    private void EmailUs(string emailSubject)
    {
        string email = "support@zalrolor.com";
        string subject = MyEscapeURL(emailSubject);
        string body = MyEscapeURL("Please Enter your message here\n\n\n\n________\n\nPlease Do Not Modify This\n\nModel: " + SystemInfo.deviceModel + "\n\nOS: " + SystemInfo.operatingSystem + "\n\n________");
        // Flags the ads manager before the mail app opens and the game is paused.
        MacroAdsManager.Instance.noAdAfterOnPause = true;
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }
    private string MyEscapeURL(string url)
    {
        // EscapeURL writes spaces as '+', which mail clients would keep literally, so they are
        // turned into %20.
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
    #endregion
}

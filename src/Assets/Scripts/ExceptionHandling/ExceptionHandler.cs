/*
 * Turns errors into a popup and, outside the editor, a webhook report. While the component lives,
 * it listens to Unity's log stream, and each Error or Exception entry becomes an ExceptionData
 * passed to ShowErrorScreen. ShowErrorScreen fills default texts, shows the popup via ShowPopUp,
 * then calls DiscordWebhook.SendErrorReport. The popup references are static and shared, and must
 * be assigned before Start runs or any popup is shown.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class ExceptionHandler : MonoBehaviour
{
    public static GameObject errorScreen;
    public static TextMeshProUGUI txt_infoTitle;
    public static TextMeshProUGUI txt_infoMessage;
    public static TextMeshProUGUI txt_exceptionMessage;

    void Start()
    {
        errorScreen.SetActive(false);
        // Adding the handler in Start and removing it in OnDestroy ties the listener to this
        // object's lifetime. Without the removal, a destroyed handler would still be called for
        // every log message.
        Application.logMessageReceived += _onLogMessageReceived;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= _onLogMessageReceived;
    }

    /// <summary>
    /// On Error Message in Console Log
    /// </summary>
    private void _onLogMessageReceived(string condition, string stackTrace, LogType type)
    {
        // Plain logs, warnings and asserts are ignored, so Debug.Log calls, such as the webhook
        // failure log, never open the screen.
        if(type == LogType.Error || type == LogType.Exception)
        {
            ShowErrorScreen(new ExceptionData {
                exceptionMessage = condition,
                infoTitle = LanguageManager.SetText("Ein unbekannter Fehler ist aufgetreten", "An unknown error occured"),
                infoMessage = LanguageManager.SetText("Falls der Fehler weiterhin bestehen sollte, kontaktiere die Entwickler und melde das Problem.", "If the error persists, contact die developers and report the error."),
                exceptionStackTrace = stackTrace
            });
        }
    }

    /// <summary>
    /// Shows the ErrorScreen
    /// </summary>
    public static void ShowErrorScreen(ExceptionData e)
    {
        // A null title or message falls back to generic localized text. A null exception message
        // leaves the details empty instead of showing a bare "Details: ".
        ShowPopUp(
                    e.infoTitle == null ? LanguageManager.SetText("Ein Fehler ist aufgretreten", "An Error occured") : e.infoTitle, 
                    e.infoMessage == null ? LanguageManager.SetText("Etwas ist schiefgelaufen... Versuch es später erneut!", "Something went wrong... Try again later!") : e.infoMessage,
                    e.exceptionMessage == null ? string.Empty : ("Details: " + e.exceptionMessage));

        if (Application.isEditor) { return; }                   //Nicht wenn im Editor
        DiscordWebhook.SendErrorReport(e);                      //Sendet Webhook an Entwickler
    }

    /// <summary>
    /// Prints the error in the Console Log
    /// </summary>
    public static void ThrowLogError(ExceptionData e)
    {
        Debug.Log(e.infoTitle + " | " + e.exceptionMessage);
        // Because this goes through Debug.LogError, a live handler catches it and shows the
        // generic unknown-error screen with this message and trace, not e.infoTitle.
        Debug.LogError(e.exceptionMessage + " | " + e.exceptionStackTrace);
    }

    /// <summary>
    /// Shows the PopUp with title, message and details
    /// </summary>
    public static void ShowPopUp(string title, string message = "", string details = "")
    {
        txt_infoTitle.text = title;
        // Only the message turns literal "/n" into line breaks; the title and details are shown as
        // given. An explicitly passed null message throws here.
        txt_infoMessage.text = message.Replace("/n", "\n");
        txt_exceptionMessage.text = details;

        errorScreen.SetActive(true);
    }

}
public class ExceptionData                  //Zum Fehlerscreen
{
    public string infoTitle;
    public string infoMessage;
    public string exceptionMessage;
    public string exceptionStackTrace;
}
public class ExceptionHandledData
{
    public bool exceptionOccured;
    /// <summary>
    /// Starts as an empty array, so readers can use it without a null check.
    /// </summary>
    public object[] args = new object[] { };
}

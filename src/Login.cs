/*
 * Handles account sign-in. The create and login buttons first connect the network singleton, then
 * pass the email and password fields to CreateAccount or Login. Back returns to the Hub screen,
 * and SetErrorLabel lets other code show an error message.
 */
using UnityEngine;
using CYVERA.Network;

public class Login : ScreenBase
{
    public UIInput passwordInput;
    public UIInput emailInput;
    public UILabel errorLabel;

    #region button callbacks
    void OnCreateAccountClicked()
    {
        ActivateNetwork();
        DynastyNetwork.Instance.CreateAccount(emailInput.text, passwordInput.text);
    }

    void OnLoginClicked()
    {
        ActivateNetwork();
        DynastyNetwork.Instance.Login(emailInput.text, passwordInput.text);
    }

    void OnBackClicked()
    {
        ScreenManager.ShowScreen("Hub");
    }

    private void ActivateNetwork()
    {
        DynastyNetwork.Instance.Connect();
    }
    #endregion

    public void SetErrorLabel(string error)
    {
        errorLabel.text = error;
    }
}

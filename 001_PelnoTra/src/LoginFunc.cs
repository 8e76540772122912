using System.Collections;
using Common.GameManager;

/// <summary>
/// The sign-in steps that depend on the platform, and the ways back to the update and login
/// states. LoginLogic makes the one for the device (LoginFuncMobile).
/// </summary>
public abstract class LoginFunc
{
    /// <summary>
    /// Fits the server address to the device's network before connecting.
    /// </summary>
    public abstract void AdaptConnAddress();

    /// <summary>
    /// Starts the sign-in once the login server is connected.
    /// </summary>
    public abstract void PlatformLogin();

    /// <summary>
    /// Shows the sign-in and listens for the login server's answers.
    /// </summary>
    public abstract void PlatformLoginPanel(object arg);

    /// <summary>
    /// Coroutine: on the next frame the whole state stack is replaced by the update state (the
    /// states left see it as their next state and log out).
    /// </summary>
    public IEnumerator QuitToUpdateState(object arg)
    {
        yield return null;
        _ChangeTo(GameStateId.Default, arg);
    }

    /// <summary>
    /// Coroutine: on the next frame the whole state stack is replaced by the login state.
    /// </summary>
    public IEnumerator QuitToLoginState(object arg)
    {
        yield return null;
        _ChangeTo(GameStateId.Login, arg);
    }

    static void _ChangeTo(GameStateId id, object arg)
    {
        GameSceneManager manager = GameSceneManager.sharedInstanceUnsafe;
        IGameScene scene = manager != null ? manager.GetCurrentTickScene() : null;
        if (scene != null)
        {
            scene.ChangeToState(id, arg, ReservedAction.ReplaceStack);
        }
    }
}

/// <summary>
/// Sign-in on a device with no platform account service: the player signs in through the login
/// panel by account name, and the chosen login server's address is used as the list gives it.
/// </summary>
public class LoginFuncMobile : LoginFunc
{
    public override void AdaptConnAddress()
    {
        GameLauncher.ServerListLauncher.LSInfo ls = Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo;
        Network.Networker.Instance.m_ip = ls.ip;
        int.TryParse(ls.port, out Network.Networker.Instance.m_port);
    }

    public override void PlatformLogin()
    {
        // Listens again for the answers: the start screen's tap releases the login data, and with
        // it the listeners PlatformLoginPanel set, after opening the sign-in.
        Singleton<LoginLogic>.Instance.IntiPlatformLoginPanelInvolveFuncs();
        LoginModel.model.SendLoginLSRequest();
    }

    public override void PlatformLoginPanel(object arg)
    {
        Singleton<LoginLogic>.Instance.IntiPlatformLoginPanelInvolveFuncs();
        LoginPanel panel = Singleton<SinglePanelMgr>.Instance.loginPanel;
    }
}

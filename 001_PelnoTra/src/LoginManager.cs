namespace Network
{
    /// <summary>
    /// The login as other servers see it: LastToken is the token the last sign-in gave.
    /// </summary>
    public class LoginManager : Singleton<LoginManager>
    {
        public string LastToken
        {
            get { return Singleton<LoginLogic>.Instance.platformUserInfo.m_token; }
        }
    }
}

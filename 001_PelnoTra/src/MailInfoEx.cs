/*
 * Wraps a network MailInfo together with an integer sort time, which the constructor leaves at
 * zero.
 */
using UnityEngine;
using GameLogic;
using Common;
using Network;
using Network.Messages;

public class MailInfoEx
{
    public int                m_sortTime;
    public Network.Messages.MailInfo  m_mailInfo;
    public MailInfoEx( Network.Messages.MailInfo mailInfo )
    {
        m_mailInfo = mailInfo;
    }
}

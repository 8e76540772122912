/*
 * Interface for a trigger part keeping a message id and a message format per integer index.
 */
using System.Net.NetworkInformation;
using UnityEngine;


namespace MapElement
{
    /// <summary>
    /// 组合机关构件接口
    /// </summary>
    public interface ITriggerBehavior
    {

        string GetMessageId(int index);

        void SetMessageId(int index, string id);

        string GetMessageFormat(int index);

        void SetMessageFormat(int index, string format);
    }
}

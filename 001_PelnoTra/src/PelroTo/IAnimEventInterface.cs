/*
 * Receiver for animation events: one callback per event kind, some carrying an index, a sound name
 * or a command string, plus HandleAnimEvent.
 */
using System;
using UnityEngine;

namespace PelroTo
{
    public interface IAnimEventInterface
    {
        void OnAnimEvent_ActionBegin();
        void OnAnimEvent_ActionEnd();

        void OnAnimEvent_Missile(int index);
        void OnAnimEvent_Hit(int index);

        void OnAnimEvent_BladeBegin();
        void OnAnimEvent_BladeEnd();

        void OnAnimEvent_PlaySFX(string name);

        void OnAnimEvent_FootStep();

        void OnAnimEvent_Command(String cmd);
        
        
        void HandleAnimEvent();
    }
}

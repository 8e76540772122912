/*
 * Marks shown over players and quest monsters; MARK_DEFAULT is -1, so real marks start at 0.
 */
using UICommon;
using UnityEngine;

namespace HUD{
    public enum ModMarkType {

        MARK_DEFAULT = -1,
        MARK_PLAYER_PKPROTECTED,
        MARK_PLAYER_PKASSAULT,
        MARK_PLAYER_PKASSAULTALL,
        MARK_QUESTMONSTER_SELECTED,
        MARK_QUESTMONSTER_NOSELECTED,
        MARK_PLAYER_TITLE,
    };
}

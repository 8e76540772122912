// Part of the start program: the start option that acts for the player where the client waits for
// a choice (no input in a headless run). At character creation it taps the middle career card
// (the card ring is picked by a 3D ray, which no typed tap reaches), once; given a name on the
// command line, it then types it into the panel's name input and taps Create, once the panel shows
// them; the client does the rest. Without a name, Next/Last, the name and Create are left to typed
// commands.
using System;
using UnityEngine;

public class StartPlayer : MonoBehaviour
{
    public string playerName;

    bool m_cardPicked;

    void Update()
    {
        if (GameSceneManager.sharedInstanceUnsafe == null)
        {
            return;
        }
        Common.GameManager.IGameScene scene = GameSceneManager.sharedInstance.GetCurrentTickScene();
        CreatePlayerState state = scene != null ? scene.GetCurrentState() as CreatePlayerState : null;
        if (state == null || state.createPlayerPanel == null)
        {
            return;
        }
        // The panel is ready for the player once its Create button listens.
        Transform options = state.createPlayerPanel.transform.Find("Bottom/Options");
        UIEventListener create = options.Find("Create_Player").GetComponent<UIEventListener>();
        if (create == null || create.onClick == null)
        {
            return;
        }
        if (!m_cardPicked)
        {
            // The player taps the card in the middle of the ring (the first career, card "1").
            Transform card = GameObject.Find("CreateCardPanel").transform.Find("Player3D/Point/Sphere/1/1");
            m_cardPicked = true;
            enabled = playerName != null;
            Console.WriteLine(playerName != null ? "start: creating the player " + playerName + ", career " + (Career)int.Parse(card.name) : "start: the middle career card " + (Career)int.Parse(card.name) + " picked");
            state.createPlayerPanel.OnClick_Type(card.gameObject);
            return;
        }
        // The card turns into the career's model, and the panel shows the name and Create: the
        // player names the player and taps Create.
        if (!create.gameObject.activeInHierarchy)
        {
            return;
        }
        enabled = false;
        options.Find("Player_Name/Input").GetComponent<UIInput>().value = playerName;
        UICamera.Notify(create.gameObject, "OnClick", null);
    }
}

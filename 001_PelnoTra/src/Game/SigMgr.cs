/*
 * Defines groups of multicast signals that game code subscribes to through slot_ events and fires
 * through emit_ properties. Each signal field starts as SigDef's dummy handler and is put back to
 * it whenever removal leaves it empty, so an emit_ property never returns null and callers can
 * invoke it without a null check. Each group's Clear swaps every field for a fresh dummy, dropping
 * all subscribers at once. The static Sig class holds one shared instance of each group, and
 * Sig.Clear resets them all.
 */
namespace Game
{

    /// <summary>
    /// Signals for the pet round battle, from the battle sequence and turns through moves, skill
    /// use and hits to the end of the battle and leaving its scene.
    /// </summary>
    public class PetRoundBattle_SigGroup
    {
        /// <summary>
        /// Starts as the dummy handler. Because that handler is the first entry, it is always
        /// invoked before any subscriber, and subscribers then run in the order they were added.
        /// </summary>
        private SigDef.PetBattleSequence _onPetBattleSequence = new SigDef.PetBattleSequence(SigDef.dummy_handle_PetBattleSequence);

        private SigDef.BeAttackPets _onBeAttackPets = new SigDef.BeAttackPets(SigDef.dummy_handle_BeAttackPets);

        private SigDef.PetMove _onPetMove = new SigDef.PetMove(SigDef.dummy_handle_PetMove);

        private SigDef.PetUseSkill _onPetUseSkill = new SigDef.PetUseSkill(SigDef.dummy_handle_PetUseSkill);

        private SigDef.PetBattleTurn _onPetBattleTurn = new SigDef.PetBattleTurn(SigDef.dummy_handle_PetBattleTurn);

        private SigDef.PetBeAttack _onPetBeAttack = new SigDef.PetBeAttack(SigDef.dummy_handle_PetBeAttack);

        private SigDef.PetBattleOver _onPetBattleOver = new SigDef.PetBattleOver(SigDef.dummy_handle_PetBattleOver);

        private SigDef.PetBattleSceneQuit _onPetBattleSceneQuit = new SigDef.PetBattleSceneQuit(SigDef.dummy_handle_PetBattleSceneQuit);

        /// <summary>
        /// Adding combines the handler onto the current delegate. Adding the same handler twice
        /// puts it in the list twice, so it runs twice on each emit.
        /// </summary>
        public event SigDef.PetBattleSequence slot_PetBattleSequence
        {
            add
            {
                this._onPetBattleSequence += value;
            }
            // Removal takes off the last matching occurrence. Removing a handler that was never
            // added leaves the delegate unchanged.
            remove
            {
                this._onPetBattleSequence -= value;
                // The result is null only when the last remaining entry is removed, which means
                // the dummy itself. For example, [dummy, A] minus A gives [dummy], but [dummy]
                // minus dummy gives null, and the check then installs a fresh dummy.
                if (this._onPetBattleSequence == null)
                {
                    this._onPetBattleSequence = new SigDef.PetBattleSequence(SigDef.dummy_handle_PetBattleSequence);
                }
            }
        }

        public event SigDef.BeAttackPets slot_BeAttackPets
        {
            add
            {
                this._onBeAttackPets += value;
            }
            remove
            {
                this._onBeAttackPets -= value;
                if (this._onBeAttackPets == null)
                {
                    this._onBeAttackPets = new SigDef.BeAttackPets(SigDef.dummy_handle_BeAttackPets);
                }
            }
        }

        public event SigDef.PetMove slot_PetMove
        {
            add
            {
                this._onPetMove += value;
            }
            remove
            {
                this._onPetMove -= value;
                if (this._onPetMove == null)
                {
                    this._onPetMove = new SigDef.PetMove(SigDef.dummy_handle_PetMove);
                }
            }
        }

        public event SigDef.PetUseSkill slot_PetUseSkill
        {
            add
            {
                this._onPetUseSkill += value;
            }
            remove
            {
                this._onPetUseSkill -= value;
                if (this._onPetUseSkill == null)
                {
                    this._onPetUseSkill = new SigDef.PetUseSkill(SigDef.dummy_handle_PetUseSkill);
                }
            }
        }

        public event SigDef.PetBattleTurn slot_PetBattleTurn
        {
            add
            {
                this._onPetBattleTurn += value;
            }
            remove
            {
                this._onPetBattleTurn -= value;
                if (this._onPetBattleTurn == null)
                {
                    this._onPetBattleTurn = new SigDef.PetBattleTurn(SigDef.dummy_handle_PetBattleTurn);
                }
            }
        }

        public event SigDef.PetBeAttack slot_PetBeAttack
        {
            add
            {
                this._onPetBeAttack += value;
            }
            remove
            {
                this._onPetBeAttack -= value;
                if (this._onPetBeAttack == null)
                {
                    this._onPetBeAttack = new SigDef.PetBeAttack(SigDef.dummy_handle_PetBeAttack);
                }
            }
        }

        public event SigDef.PetBattleOver slot_PetBattleOver
        {
            add
            {
                this._onPetBattleOver += value;
            }
            remove
            {
                this._onPetBattleOver -= value;
                if (this._onPetBattleOver == null)
                {
                    this._onPetBattleOver = new SigDef.PetBattleOver(SigDef.dummy_handle_PetBattleOver);
                }
            }
        }

        public event SigDef.PetBattleSceneQuit slot_PetBattleSceneQuit
        {
            add
            {
                this._onPetBattleSceneQuit += value;
            }
            remove
            {
                this._onPetBattleSceneQuit -= value;
                if (this._onPetBattleSceneQuit == null)
                {
                    this._onPetBattleSceneQuit = new SigDef.PetBattleSceneQuit(SigDef.dummy_handle_PetBattleSceneQuit);
                }
            }
        }

        /// <summary>
        /// Returns the delegate as it stands. Delegates are immutable, so a reference fetched here
        /// does not see handlers added or removed afterwards.
        /// </summary>
        public SigDef.PetBattleSequence emit_PetBattleSequence
        {
            get
            {
                return this._onPetBattleSequence;
            }
        }

        public SigDef.BeAttackPets emit_BeAttackPets
        {
            get
            {
                return this._onBeAttackPets;
            }
        }

        public SigDef.PetMove emit_PetMove
        {
            get
            {
                return this._onPetMove;
            }
        }

        public SigDef.PetUseSkill emit_PetUseSkill
        {
            get
            {
                return this._onPetUseSkill;
            }
        }

        public SigDef.PetBattleTurn emit_PetBattleTurn
        {
            get
            {
                return this._onPetBattleTurn;
            }
        }

        public SigDef.PetBeAttack emit_PetBeAttack
        {
            get
            {
                return this._onPetBeAttack;
            }
        }

        public SigDef.PetBattleOver emit_PetBattleOver
        {
            get
            {
                return this._onPetBattleOver;
            }
        }

        public SigDef.PetBattleSceneQuit emit_PetBattleSceneQuit
        {
            get
            {
                return this._onPetBattleSceneQuit;
            }
        }

        /// <summary>
        /// Replaces every signal with a fresh dummy. This drops all subscribers in this group
        /// without them unsubscribing, so handlers added before the call never run again.
        /// </summary>
        public void Clear()
        {
            this._onPetBattleSequence = new SigDef.PetBattleSequence(SigDef.dummy_handle_PetBattleSequence);
            this._onBeAttackPets = new SigDef.BeAttackPets(SigDef.dummy_handle_BeAttackPets);
            this._onPetMove = new SigDef.PetMove(SigDef.dummy_handle_PetMove);
            this._onPetUseSkill = new SigDef.PetUseSkill(SigDef.dummy_handle_PetUseSkill);
            this._onPetBattleTurn = new SigDef.PetBattleTurn(SigDef.dummy_handle_PetBattleTurn);
            this._onPetBeAttack = new SigDef.PetBeAttack(SigDef.dummy_handle_PetBeAttack);
            this._onPetBattleOver = new SigDef.PetBattleOver(SigDef.dummy_handle_PetBattleOver);
            this._onPetBattleSceneQuit = new SigDef.PetBattleSceneQuit(SigDef.dummy_handle_PetBattleSceneQuit);
        }
    }

    /// <summary>
    /// Signals for operator activities: receiving activity data, receiving a reward-claim
    /// acknowledgement, and a change of activity state.
    /// </summary>
    public class OperatorActivity_SigGroup
    {
        /// <summary>
        /// Each field here follows the same rule as the battle group: it starts as its dummy
        /// handler and is never left null.
        /// </summary>
        private SigDef.OnRecvActivity _onOnRecvActivity = new SigDef.OnRecvActivity(SigDef.dummy_handle_OnRecvActivity);

        private SigDef.OnRecvGetRewardAck _onOnRecvGetRewardAck = new SigDef.OnRecvGetRewardAck(SigDef.dummy_handle_OnRecvGetRewardAck);

        private SigDef.OnActStateChanged _onOnActStateChanged = new SigDef.OnActStateChanged(SigDef.dummy_handle_OnActStateChanged);

        public event SigDef.OnRecvActivity slot_OnRecvActivity
        {
            add
            {
                this._onOnRecvActivity += value;
            }
            // As above, removal falls back to the dummy only when the dummy itself is taken off.
            // Removing real handlers always leaves at least the dummy in place.
            remove
            {
                this._onOnRecvActivity -= value;
                if (this._onOnRecvActivity == null)
                {
                    this._onOnRecvActivity = new SigDef.OnRecvActivity(SigDef.dummy_handle_OnRecvActivity);
                }
            }
        }

        public event SigDef.OnRecvGetRewardAck slot_OnRecvGetRewardAck
        {
            add
            {
                this._onOnRecvGetRewardAck += value;
            }
            remove
            {
                this._onOnRecvGetRewardAck -= value;
                if (this._onOnRecvGetRewardAck == null)
                {
                    this._onOnRecvGetRewardAck = new SigDef.OnRecvGetRewardAck(SigDef.dummy_handle_OnRecvGetRewardAck);
                }
            }
        }

        public event SigDef.OnActStateChanged slot_OnActStateChanged
        {
            add
            {
                this._onOnActStateChanged += value;
            }
            remove
            {
                this._onOnActStateChanged -= value;
                if (this._onOnActStateChanged == null)
                {
                    this._onOnActStateChanged = new SigDef.OnActStateChanged(SigDef.dummy_handle_OnActStateChanged);
                }
            }
        }

        /// <summary>
        /// Callers invoke the returned delegate directly. The dummy runs first, then each
        /// subscriber in the order it was added.
        /// </summary>
        public SigDef.OnRecvActivity emit_OnRecvActivity
        {
            get
            {
                return this._onOnRecvActivity;
            }
        }

        public SigDef.OnRecvGetRewardAck emit_OnRecvGetRewardAck
        {
            get
            {
                return this._onOnRecvGetRewardAck;
            }
        }

        public SigDef.OnActStateChanged emit_OnActStateChanged
        {
            get
            {
                return this._onOnActStateChanged;
            }
        }

        /// <summary>
        /// Resets all three activity signals at once. Any panel that subscribed must add its
        /// handler again after this call.
        /// </summary>
        public void Clear()
        {
            this._onOnRecvActivity = new SigDef.OnRecvActivity(SigDef.dummy_handle_OnRecvActivity);
            this._onOnRecvGetRewardAck = new SigDef.OnRecvGetRewardAck(SigDef.dummy_handle_OnRecvGetRewardAck);
            this._onOnActStateChanged = new SigDef.OnActStateChanged(SigDef.dummy_handle_OnActStateChanged);
        }
    }

    /// <summary>
    /// A group holding one signal, raised when input priority changes.
    /// </summary>
    public class InputPriority_SigGroup
    {
        private SigDef.InputPriorityChange _onInputPriorityChange = new SigDef.InputPriorityChange(SigDef.dummy_handle_InputPriorityChange);

        /// <summary>
        /// Same add and remove rules as the other groups: duplicates are kept, and the field is
        /// restored to the dummy if emptied.
        /// </summary>
        public event SigDef.InputPriorityChange slot_InputPriorityChange
        {
            add
            {
                this._onInputPriorityChange += value;
            }
            remove
            {
                this._onInputPriorityChange -= value;
                if (this._onInputPriorityChange == null)
                {
                    this._onInputPriorityChange = new SigDef.InputPriorityChange(SigDef.dummy_handle_InputPriorityChange);
                }
            }
        }

        /// <summary>
        /// Never null, because the constructor value and every fallback path install the dummy
        /// handler.
        /// </summary>
        public SigDef.InputPriorityChange emit_InputPriorityChange
        {
            get
            {
                return this._onInputPriorityChange;
            }
        }

        /// <summary>
        /// Drops every input-priority subscriber by replacing the field with a fresh dummy.
        /// </summary>
        public void Clear()
        {
            this._onInputPriorityChange = new SigDef.InputPriorityChange(SigDef.dummy_handle_InputPriorityChange);
        }
    }

    /// <summary>
    /// Network signals for heartbeats, with one raised when a heartbeat is sent and one when a
    /// heartbeat is received.
    /// </summary>
    public class Net_SigGroup
    {
        /// <summary>
        /// Sent and received use separate delegate types and fields, so each can be subscribed to
        /// and cleared on its own terms within the group.
        /// </summary>
        private SigDef.HeartBeatSent _onHeartBeatSent = new SigDef.HeartBeatSent(SigDef.dummy_handle_HeartBeatSent);

        private SigDef.HeartBeatReceived _onHeartBeatReceived = new SigDef.HeartBeatReceived(SigDef.dummy_handle_HeartBeatReceived);

        /// <summary>
        /// Combining onto the field keeps the dummy at the head of the invocation list.
        /// </summary>
        public event SigDef.HeartBeatSent slot_HeartBeatSent
        {
            add
            {
                this._onHeartBeatSent += value;
            }
            remove
            {
                this._onHeartBeatSent -= value;
                if (this._onHeartBeatSent == null)
                {
                    this._onHeartBeatSent = new SigDef.HeartBeatSent(SigDef.dummy_handle_HeartBeatSent);
                }
            }
        }

        public event SigDef.HeartBeatReceived slot_HeartBeatReceived
        {
            add
            {
                this._onHeartBeatReceived += value;
            }
            remove
            {
                this._onHeartBeatReceived -= value;
                if (this._onHeartBeatReceived == null)
                {
                    this._onHeartBeatReceived = new SigDef.HeartBeatReceived(SigDef.dummy_handle_HeartBeatReceived);
                }
            }
        }

        /// <summary>
        /// Returns the current delegate so the sender can fire it with no null check.
        /// </summary>
        public SigDef.HeartBeatSent emit_HeartBeatSent
        {
            get
            {
                return this._onHeartBeatSent;
            }
        }

        public SigDef.HeartBeatReceived emit_HeartBeatReceived
        {
            get
            {
                return this._onHeartBeatReceived;
            }
        }

        /// <summary>
        /// Resets both heartbeat signals together; there is no way to reset one alone except by
        /// removing its handlers one by one.
        /// </summary>
        public void Clear()
        {
            this._onHeartBeatSent = new SigDef.HeartBeatSent(SigDef.dummy_handle_HeartBeatSent);
            this._onHeartBeatReceived = new SigDef.HeartBeatReceived(SigDef.dummy_handle_HeartBeatReceived);
        }
    }

    /// <summary>
    /// A group holding one signal, raised when mall data is received.
    /// </summary>
    public class Shop_SigGroup
    {
        private SigDef.OnGetMallData _onOnGetMallData = new SigDef.OnGetMallData(SigDef.dummy_handle_OnGetMallData);

        /// <summary>
        /// Same behaviour as every other slot in this namespace: duplicates are allowed, and
        /// removal falls back to the dummy when emptied.
        /// </summary>
        public event SigDef.OnGetMallData slot_OnGetMallData
        {
            add
            {
                this._onOnGetMallData += value;
            }
            remove
            {
                this._onOnGetMallData -= value;
                if (this._onOnGetMallData == null)
                {
                    this._onOnGetMallData = new SigDef.OnGetMallData(SigDef.dummy_handle_OnGetMallData);
                }
            }
        }

        /// <summary>
        /// Returns the live delegate; invoking it runs the dummy first and then every mall-data
        /// subscriber.
        /// </summary>
        public SigDef.OnGetMallData emit_OnGetMallData
        {
            get
            {
                return this._onOnGetMallData;
            }
        }

        /// <summary>
        /// Drops all mall-data subscribers.
        /// </summary>
        public void Clear()
        {
            this._onOnGetMallData = new SigDef.OnGetMallData(SigDef.dummy_handle_OnGetMallData);
        }
    }

    /// <summary>
    /// Global registry holding one shared instance of each signal group. Each group is created when
    /// the static fields are initialised, so every part of the game uses the same instances.
    /// </summary>
    public static class Sig
    {
        public static scene_SigGroup scene = new scene_SigGroup();

        public static skill_SigGroup skill = new skill_SigGroup();

        public static buff_SigGroup buff = new buff_SigGroup();

        public static property_SigGroup property = new property_SigGroup();

        public static entity_SigGroup entity = new entity_SigGroup();

        public static npc_SigGroup npc = new npc_SigGroup();

        public static monster_SigGroup monster = new monster_SigGroup();

        public static pet_SigGroup pet = new pet_SigGroup();

        /// <summary>
        /// The fields player and Player are different, with different group types; identifier case
        /// matters in C#.
        /// </summary>
        public static player_SigGroup player = new player_SigGroup();

        public static CustomEvent_SigGroup CustomEvent = new CustomEvent_SigGroup();

        public static mission_SigGroup mission = new mission_SigGroup();

        public static goods_SigGroup goods = new goods_SigGroup();

        public static trade_SigGroup trade = new trade_SigGroup();

        public static diamond_SigGroup diamond = new diamond_SigGroup();

        public static Cmd_SigGroup Cmd = new Cmd_SigGroup();

        public static Copy_SigGroup Copy = new Copy_SigGroup();

        public static Friend_SigGroup Friend = new Friend_SigGroup();

        public static FingerEvent_SigGroup FingerEvent = new FingerEvent_SigGroup();

        public static Mount_SigGroup Mount = new Mount_SigGroup();

        public static NetCondition_SigGroup NetCondition = new NetCondition_SigGroup();

        public static System_SigGroup System = new System_SigGroup();

        public static UI_SigGroup UI = new UI_SigGroup();

        public static Map_SigGroup Map = new Map_SigGroup();

        public static Chat_SigGroup Chat = new Chat_SigGroup();

        public static Player_SigGroup Player = new Player_SigGroup();

        public static Setting_SigGroup Setting = new Setting_SigGroup();

        public static Download_SigGroup Download = new Download_SigGroup();

        public static guild_SigGroup guild = new guild_SigGroup();

        public static MountAndPet_SigGroup MountAndPet = new MountAndPet_SigGroup();

        public static Rank_SigGroup Rank = new Rank_SigGroup();

        public static Time_SigGroup Time = new Time_SigGroup();

        public static fashion_SigGroup fashion = new fashion_SigGroup();

        public static GameAnalysis_SigGroup GameAnalysis = new GameAnalysis_SigGroup();

        public static GameData_SigGroup GameData = new GameData_SigGroup();

        public static Team_SigGroup Team = new Team_SigGroup();

        public static QA_SigGroup QA = new QA_SigGroup();

        /// <summary>
        /// The groups defined above are registered here alongside the others, so they are reached
        /// as Sig.PetRoundBattle, Sig.OperatorActivity, Sig.InputPriority, Sig.Net and Sig.Shop.
        /// </summary>
        public static PetRoundBattle_SigGroup PetRoundBattle = new PetRoundBattle_SigGroup();

        public static OperatorActivity_SigGroup OperatorActivity = new OperatorActivity_SigGroup();

        public static InputPriority_SigGroup InputPriority = new InputPriority_SigGroup();

        public static Net_SigGroup Net = new Net_SigGroup();

        public static Shop_SigGroup Shop = new Shop_SigGroup();

        /// <summary>
        /// Calls Clear on every group field, which drops all subscriptions across the game. Any
        /// object still alive afterwards must subscribe again to receive signals.
        /// </summary>
        public static void Clear()
        {
            // The group instances themselves are kept and only their handlers are reset, so
            // references to a group held elsewhere stay valid.
            Sig.scene.Clear();
            Sig.skill.Clear();
            Sig.buff.Clear();
            Sig.property.Clear();
            Sig.entity.Clear();
            Sig.npc.Clear();
            Sig.monster.Clear();
            Sig.pet.Clear();
            Sig.player.Clear();
            Sig.CustomEvent.Clear();
            Sig.mission.Clear();
            Sig.goods.Clear();
            Sig.trade.Clear();
            Sig.diamond.Clear();
            Sig.Cmd.Clear();
            Sig.Copy.Clear();
            Sig.Friend.Clear();
            Sig.FingerEvent.Clear();
            Sig.Mount.Clear();
            Sig.NetCondition.Clear();
            Sig.System.Clear();
            Sig.UI.Clear();
            Sig.Map.Clear();
            Sig.Chat.Clear();
            Sig.Player.Clear();
            Sig.Setting.Clear();
            Sig.Download.Clear();
            Sig.guild.Clear();
            Sig.MountAndPet.Clear();
            Sig.Rank.Clear();
            Sig.Time.Clear();
            Sig.fashion.Clear();
            Sig.GameAnalysis.Clear();
            Sig.GameData.Clear();
            Sig.Team.Clear();
            Sig.QA.Clear();
            Sig.PetRoundBattle.Clear();
            Sig.OperatorActivity.Clear();
            Sig.InputPriority.Clear();
            Sig.Net.Clear();
            Sig.Shop.Clear();
        }
    }
}

/*
 * Keeps a static table of message definitions, each holding an id, a parameter format string and a
 * description. The static constructor fills the table once, keyed by the name of each MessageId
 * member. Both GetDef overloads look up that same key and return null when nothing is registered
 * under it.
 */
using System.Collections.Generic;
namespace PelroTo
{
    public class MessageDef
    {
        public MessageId id;
        public string name = string.Empty;
        public string format = string.Empty;
        public string description = string.Empty;
        /// <summary>
        /// Keys are def.name, which the three-argument constructor sets to _id.ToString(), so
        /// GetDef(MessageId) and GetDef(string) reach the same entries.
        /// </summary>
        private static Dictionary<string, MessageDef> msgDefines;

        public MessageDef() { }

        public MessageDef(MessageId _id, string _format, string _desc)
        {
            id = _id;
            name = _id.ToString();
            format = _format;
            description = _desc;
        }

        /// <summary>
        /// Runs once, before the first use of the class; a second registration of the same id would
        /// be dropped, because AddDef refuses names already present.
        /// </summary>
        static MessageDef()
        {
            msgDefines = new Dictionary<string, MessageDef>();
            AddDef(new MessageDef(MessageId.UnDefine, string.Empty, "invalid trigger message id"));
            AddDef(new MessageDef(MessageId.LaunchScript, "s,...", "Run a script from file"));
            AddDef(new MessageDef(MessageId.DeleteObject, "i", string.Empty)); //DeleteObject related object in id
            AddDef(new MessageDef(MessageId.RefleshObject, string.Empty, "Reflesh object's state"));
            AddDef(new MessageDef(MessageId.EnterScene, string.Empty, "Notify enter scene"));
            AddDef(new MessageDef(MessageId.ExitScene, string.Empty, "Notify exit scene"));
            AddDef(new MessageDef(MessageId.Teleport, "s, s", "Teleport a person to a destination position"));
            AddDef(new MessageDef(MessageId.PickNPC, "i", "NPC picked"));
            AddDef(new MessageDef(MessageId.PickPlayer, "i", "Player picked"));
            AddDef(new MessageDef(MessageId.MissionStatusChanged, string.Empty, "Notify mission status changed"));
            AddDef(new MessageDef(MessageId.PlayAnimation, "s,s", "Play animation on GameObject with path and name"));
            AddDef(new MessageDef(MessageId.RequestRevive, "s,u", "Send RequestRevive to server"));
            AddDef(new MessageDef(MessageId.ShowObject, "s", "ShowObject有s, i"));
            AddDef(new MessageDef(MessageId.HideObject, "s", "HideObject"));
        }

        /// <summary>
        /// Returns null for an unknown name; a null id makes Dictionary.TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public static MessageDef GetDef(string id)
        {
            MessageDef def = null;
            msgDefines.TryGetValue(id, out def);
            return def;
        }

        public static MessageDef GetDef(MessageId id)
        {
            MessageDef def = null;
            msgDefines.TryGetValue(id.ToString(), out def);
            return def;
        }

        static bool IsDefined(string id)
        {
            MessageDef def = null;
            return msgDefines.TryGetValue(id, out def);
        }

        /// <summary>
        /// Checks first and returns false rather than letting Dictionary.Add throw on a duplicate
        /// key, so the first definition registered under a name is kept.
        /// </summary>
        static bool AddDef(MessageDef def)
        {
            if (IsDefined(def.name)) return false;
            msgDefines.Add(def.name, def);
            return true;
        }
    }
}

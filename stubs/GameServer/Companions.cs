// Stand-in for the game's servers: companions. The partner team a player belongs to (none for a
// new player), sent when the client asks for it; creating one makes the player its leader.
using System.Collections.Generic;
using Network;
using Network.Messages;

namespace GameServerStandIn
{
    public partial class Servers
    {
        public partial class PlayerState
        {
            /// <summary>The members of the player's partner team; empty while the player has none.</summary>
            public List<CompanionMember> partners = new List<CompanionMember>();
        }

        /// <summary>How many members a partner team takes.</summary>
        const ushort PartnerTeamSize = 5;

        partial void RegisterCompanions()
        {
            Wire.Reader(MessageType.MSG_U2GS_RequestCompanion, r => new U2GS_RequestCompanion());
            Wire.Writer<GS2U_RequestCompanion>((w, m) =>
            {
                Wire.WriteList(w, m.m_members);
                MessageSerializer.Write_UInt16(w, m.m_max_member);
                MessageSerializer.Write_UInt16(w, m.m_profileLevel);
            });
            Wire.Reader(MessageType.MSG_U2GS_CreateCompanion, r => new U2GS_CreateCompanion());
            Handle<U2GS_RequestCompanion>((c, m) => SendPartners(c));
            Handle<U2GS_CreateCompanion>((c, m) =>
            {
                // A player already in a team keeps it: the reply is the team as it is.
                List<CompanionMember> partners = State(c).partners;
                if (partners.Count == 0)
                {
                    CompanionMember leader = new CompanionMember();
                    leader.m_roleid = c.player.m_roleID;
                    leader.m_name = c.player.m_name;
                    leader.m_lvl = (ushort)c.player.m_level;
                    leader.m_relation = (byte)PartnerRelation.TeamLeader;
                    leader.m_career = (byte)c.player.m_career;
                    leader.m_mapID = (ushort)c.player.m_mapID;
                    partners.Add(leader);
                    log(string.Format("companions: role {0} creates a partner team", c.player.m_roleID));
                }
                SendPartners(c);
            });
        }

        void SendPartners(Connection c)
        {
            GS2U_RequestCompanion team = new GS2U_RequestCompanion();
            team.m_members = State(c).partners;
            team.m_max_member = PartnerTeamSize;
            log(string.Format("companions: role {0} partner team of {1} member(s)", c.player.m_roleID, team.m_members.Count));
            c.Send(team);
        }
    }
}

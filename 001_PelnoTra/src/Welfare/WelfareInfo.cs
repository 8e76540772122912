/*
 * Describes one welfare entry. Its id is built from its type and parameter, and its show type
 * comes from the check delegate at construction. Its sort order, effect flag, open conditions,
 * parameter and name are copied from the welfare table row for its type, and keep their defaults
 * when no row exists.
 */
using UnityEngine;
using Welfare;
using Network;
using Common;

namespace Welfare
{
    public class WelfareInfo
    {
        public int id { get { return uid; } }

        public WelfareType              type;
        public int                      sortId                = 0;
        public int                      openconditions        = 0;
        public int                      parameter             = 0; 
        public WelfareShowType          showType              = WelfareShowType.Normal;
        public bool                     needVfx;

        public string                   name                  = string.Empty;
        public CheckIsValid             ckeckDel              = null;

        // 参数
        public int                      param                 = 0;
        protected int                   uid;

        public WelfareInfo(WelfareType type, CheckIsValid ckeckDel, int param = 0)
        {
            // Type value 3 with param 5 gives uid 305, which the id property returns.
            uid                         = (int)type * 100 + param;

            this.param                  = param;
            this.type                   = type;
            this.ckeckDel               = ckeckDel;
            // The delegate is called right away, so it must be set before the constructor runs.
            this.showType               = ckeckDel(type, param);

            int id                      = (int)type;
            var db                      = Database.Welfare.Get(id);
            if (db != null)
            {
                sortId                  = db.sort;
                needVfx                 = (db.stars != 0);
                openconditions          = db.openconditions;
                parameter               = db.parameter;
                name                    = db.name;
            }
        }
    }
}

/*
 * VisualEquip is a plain value type holding one player's visible appearance. It stores career, the
 * weapon, offhand and breastplate IDs, and mount, awaken, polymorph, enhance-level and wing IDs.
 * Player converts its skin to this type to build equipment messages.
 */
namespace PelnoTra
{
	using PelroTo;

	public struct VisualEquip
	{
		public Career career;
		public int weapon;
		public int offhand;
        public int breastplate;
		public int mountId;
		public int awaken;
		public int polymorphId;
		public int enhanceLevelId;
		public int wingId;

        public VisualEquip(Career career, int weapon, int offhand, int breastplate, int mountId, int awaken, int polymorphId, int enhanceLevelId, int wingId)
        {
            this.career = career;
            this.weapon = weapon;
            this.offhand = offhand;
            this.breastplate = breastplate;
            this.mountId = mountId;
			this.awaken = awaken;
			this.polymorphId = polymorphId;
			this.enhanceLevelId = enhanceLevelId;
			this.wingId = wingId;
            
        }
	}
}

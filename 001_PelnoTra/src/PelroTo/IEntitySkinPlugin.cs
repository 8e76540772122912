/*
 * Hooks for an entity skin: told as equipment and its visuals change, asked for each equipment's
 * resource path.
 */
using PelnoTra;

namespace PelroTo
{
	public interface IEntitySkinPlugin
	{
		void OnEquipVisualChanged(EntitySkin.EquipInfoData e);

		void OnEquipVisualChangeJustDone();

		void OnEquipChanged(EntitySkin.EquipInfoData e);

		string GetEquipResourcePath(EntitySkin.EquipInfoData e);
	}
}

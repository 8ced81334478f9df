/*
 * Serializable holder for the floor number font and special floor skins; the lookup returns the
 * first skin whose Id matches, or null.
 */
using System;

namespace EVDAFEN {
    [Serializable]
    public class TowerPieceStaticAssets {
        public tk2dFont FloorNumberFont;
        public FloorSkin[] SpecialFloorSkins;

        public FloorSkin GetSpecialFloorSkin(string pSkinId) {
            foreach (var skin in SpecialFloorSkins) {
                if (skin.Id == pSkinId) {
                    return skin;
                }
            }
            return null;
        }
    }
}

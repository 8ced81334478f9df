/*
 * Holds one brand's assets as a serialized BrandingManifest: tower skins, music, materials, power
 * prefabs, clothing, hat, reward and booster data, default avatar choices and credits. The nested
 * SpriteReference pairs a sprite collection with a sprite name and retargets a given sprite to it.
 * SpriteReplacement pairs a source sprite name with a replacement name.
 */
using UnityEngine;
using EVDAFEN;

public class IcyTowerBranding : BrandingManifest<IcyTowerBranding>
{
    public string LanguageExtraSuffix;

    public TowerSkinManifest BaseTowerSkin;
    public StaticTowerSkinCollection TowerSkins;
    public Transform TowerBottom;
	public Transform SkyBackground;
	public TowerPieceStaticAssets GenericFloors;

    public StuntDatabaseExtras ExtraStunts;

    [System.Serializable]
    public class SpriteReference
    {
        public tk2dSpriteCollectionData Data;
        public string SpriteId;

        public void SwitchTarget(tk2dBaseSprite pSprite)
        {
            if (pSprite != null)
            {
                // A null sprite is skipped. Data must be assigned, and the name is resolved to an
                // id on each call.
                pSprite.SwitchCollectionAndSprite(Data, Data.GetSpriteIdByName(SpriteId));
            }
        }
    }

    [System.Serializable]
    public class SpriteReplacement
    {
        public string From;
        public string To;
    }


    public SpriteReplacement[] StuntIconReplacements;
    public AudioClip MenuMusic;
    public AudioClip[] IngameMusic;

    public Material LogoMaterial;
    public Material LoadingScreenMaterial;

    public ParticleSystem HighJumpTrail;

    public ShortcutPower RocketBoosterPrefab;

    public SpriteReference UmbrellaPickupSprite;
    public UmbrellaPower UmbrellaPrefab;

    // harold info
    public SpriteReference TalkingHaroldSprite;

    public ClothesDataSet[] ClothingSets;
    public HatDataSet[] HatSets;
    public RewardTokenDataSet[] RewardTokenRewardSets;
    public BoosterDataSet BoosterData;
    public PowerupDataSet[] PowerupData;
    public string DefaultHatId;
    public int DefaultShirtColor = 0;
    public int DefaultPantsColor = 0;
    public int DefaultSkinColor = 0;

    public string TowerLayoutClass;
    public TextAsset CreditsText;
}

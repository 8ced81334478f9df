/*
 * Builds the three body materials for a player's chosen skin and colour choices. Skin manifests
 * and colour ramp textures are cached in dictionaries on the lazily created single instance, so
 * repeated settings reuse them. The ramp is a four-row texture put together from one row of each
 * colour palette loaded in the constructor. The ramp is set on fresh copies of the body and
 * overlay materials, and fixed render queues order the three materials when they are drawn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
	public class PlayerSkinManager
	{
		public struct MaterialSet
		{
			public BodySkinManifest Skin;
			public Material BaseMaterial;
			public Material OverlayMaterial;
			public Material StaticMaterial;
		}
		
		private static PlayerSkinManager _instance;
		
		private Dictionary<string, BodySkinManifest> _manifestCache = new Dictionary<string, BodySkinManifest>();
		private Dictionary<PlayerCustomizationSettings, Texture2D> _rampCache = new Dictionary<PlayerCustomizationSettings, Texture2D>();
		
		private Texture2D _skinColorsTexture;
		private Texture2D _noseColorsTexture;
		private Texture2D _shirtColorsTexture;
		private Texture2D _pantsColorsTexture;
		
		private PlayerSkinManager()
		{
			_skinColorsTexture = (Texture2D) Resources.Load("Customization/SkinColors");
			_noseColorsTexture = (Texture2D) Resources.Load("Customization/NoseColors");
			_shirtColorsTexture = (Texture2D) Resources.Load("Customization/ShirtColors");
			_pantsColorsTexture = (Texture2D) Resources.Load("Customization/PantsColors");
		}
		
		public static PlayerSkinManager Instance
		{
			get 
			{
				if (_instance == null)
					_instance = new PlayerSkinManager();
				return _instance;
			}
		}
		
		public MaterialSet GetMaterialsForSettings(PlayerCustomizationSettings pSettings)
		{
			BodySkinManifest skin = LoadManifest(pSettings.SkinId);
			
			Texture2D ramp = GetRampTextureForSettings(pSettings);
			
			// Copying the material gives each player its own ramp without changing the asset's
			// material.
			Material baseMaterial = (Material) GameObject.Instantiate(skin.ColorizedBodySprite.materials[0]);
			baseMaterial.SetTexture("_RampsTex", ramp);
			baseMaterial.renderQueue = 3031;
			
			Material overlayMaterial = (Material) GameObject.Instantiate(skin.ColorizedOverlaySprite.materials[0]);
			overlayMaterial.SetTexture("_RampsTex", ramp);
			overlayMaterial.renderQueue = 3034;
			
			// This material is not copied, so its render queue is set on the shared asset material
			// for every user of this skin.
			Material staticMaterial = skin.StaticBodySprite.materials[0];
			// The queues 3031, 3032 and 3034 draw the base first, then the static body, then the
			// overlay.
			staticMaterial.renderQueue = 3032;
			
			return new MaterialSet() {
				Skin = skin,
				BaseMaterial = baseMaterial,
				OverlayMaterial = overlayMaterial,
				StaticMaterial = staticMaterial
			};
		}
		
		private BodySkinManifest LoadManifest(string pId)
		{
			BodySkinManifest skin;
			if (!_manifestCache.TryGetValue(pId, out skin))
			{
				skin = Resources.Load("BodySkins/" + pId, typeof(BodySkinManifest)) as BodySkinManifest;
				// A missing manifest is not cached, so it is looked up again on every call.
				if (skin != null)
					_manifestCache.Add(pId, skin);
			}
			return skin;
		}
		
		private Texture2D GetRampTextureForSettings(PlayerCustomizationSettings pSettings)
		{
			Texture2D ramp;
			// Settings that compare equal share one ramp texture, and cached ramps are never
			// removed.
			if (!_rampCache.TryGetValue(pSettings, out ramp))
			{
				int width = _skinColorsTexture.width;
				ramp = new Texture2D(width, 4, _skinColorsTexture.format, false);
				// Point filtering and clamping keep each row's colours from blending into the next
				// row.
				ramp.filterMode = FilterMode.Point;
				ramp.wrapMode = TextureWrapMode.Clamp;
				// Nose and skin rows both use SkinColorIndex. Every row takes the width of the
				// skin palette, so the other palettes must be at least that wide.
				ramp.SetPixels(0, 3, width, 1, _noseColorsTexture.GetPixels(0, pSettings.SkinColorIndex, width, 1));
				ramp.SetPixels(0, 2, width, 1, _skinColorsTexture.GetPixels(0, pSettings.SkinColorIndex, width, 1));
				ramp.SetPixels(0, 1, width, 1, _pantsColorsTexture.GetPixels(0, pSettings.PantsColorIndex, width, 1));
				ramp.SetPixels(0, 0, width, 1, _shirtColorsTexture.GetPixels(0, pSettings.ShirtColorIndex, width, 1));
				ramp.Apply();
				_rampCache.Add(pSettings, ramp);
			}
			return ramp;
		}
	}
}

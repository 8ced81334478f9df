using UnityEngine;
using System.Text;

namespace EVDAFEN
{
	/// <summary>
	/// Toolkit-related extension methods.
	/// </summary>
	public static class tk2dExtensions
	{
		/// <summary>
		/// The interval for scaling. How many steps should
		/// there be between scale 100% and scale 0%? Defaults to 8.
		/// </summary>
		const float ScaleSteps = 8f;
		
		/// <summary>
		/// Re-calculates the position of a Text Label and its icon
		/// so that they are both centered as a united entity. This
		/// method assumes that the Icon is positioned to the RIGHT of
		/// the label, but you can also simply rotate the text by 180+Angle
		/// degrees and this will do its trick too.
		/// </summary>
		/// <param name='pText'>
		/// Text.
		/// </param>
		/// <param name='pCenter'>
		/// Point where the centre should be, local space.
		/// </param>
		public static void CenterLabelAndIcon(tk2dTextMesh pText, Vector3 pCenter)
		{
			CenterLabelAndIcon(pText, pText.GetComponentInChildren<tk2dSprite>(), pCenter);
		}
		
		/// <summary>
		/// Similar to <see cref="CenterLabelAndIcon(tk2dTextMesh,Vector3)"/>, but for when the
		/// icon is not a child of the the text object.
		/// </summary>
		public static void CenterLabelAndIcon(tk2dTextMesh pText, tk2dSprite pIcon, Vector3 pCenter)
		{		
			Bounds	buttonBounds = pIcon.GetBounds();
			float	totalWidth = GetStringLength(pText) + buttonBounds.size.x / 2f + pIcon.transform.localPosition.x;
			pText.transform.localPosition = pCenter + new Vector3(GetStringLength(pText) - totalWidth / 2f, 0f);
		}
		
		/// <summary>
		/// Scales the meshes of a label so it fits the specified Maximum Width.
		/// </summary>
		/// <param name='pTargetMesh'>
		/// Target mesh, whose scale we want to alter.
		/// </param>
		/// <param name='pMaximumWidth'>
		/// Maximum Width of the final meshes.
		/// </param>
		public static void ScaleToFit(this tk2dTextMesh pTargetMesh, float pMaximumWidth)
		{
			ScaleToFitUniform(pTargetMesh, pMaximumWidth);
		}
		
		public static void ScaleToFitUniform(tk2dTextMesh pTargetMesh, float pMaximumWidth)
		{
			if(pMaximumWidth > 0f)
			{
				// Measured at scale 1: the ratio below is set as the absolute scale.
				float	stringWidth = GetStringLength(pTargetMesh.font, pTargetMesh.Spacing, pTargetMesh.text);
				// This tk2d quirk is so absolutely ridiculous that I sort of feel
				// obliged to document it. The font you specify in Unity is cut up
				// into segments - during my tests the result were segments that were
				// roughly 1/8th in height for each of the pObject's scale.
				// In this particular case we have to calculate how much 100% (original scale) translates
				// to the glyph size, which is the multiply by (ScaleSteps / ScaleSteps).
				// I can elaborate on this more but I think the above should suffice.
				float	scale = (pMaximumWidth / stringWidth) * (ScaleSteps / ScaleSteps);
				if(stringWidth > pMaximumWidth)
				{
					pTargetMesh.scale = new Vector3(scale, scale, 1f);
				}
				else
				{
					pTargetMesh.scale = Vector3.one;
				}
			}
			else
			{
				pTargetMesh.scale = Vector3.one;
			}
		}
		
		public static void WordWrap(this tk2dTextMesh pTargetMesh, float pMaximumLineWidth)
		{
			pTargetMesh.text = GetWordWrappedString(pTargetMesh.text, pTargetMesh, pMaximumLineWidth);
			pTargetMesh.Commit();
		}

		public static string GetWordWrappedString(string pText, tk2dTextMesh pTargetMesh, float pMaximumLineWidth)
		{
			string[]		lines = pText.Split('\n');
			StringBuilder	builder = new StringBuilder(pText.Length + 10);
			for(int i = 0; i < lines.Length; i++)
			{
				WordWrapInternal(lines[i], pTargetMesh, pMaximumLineWidth, builder);			
				builder.AppendLine();
			}
			return builder.ToString().Trim();
		}
		
		static void WordWrapInternal(string pText, tk2dTextMesh pTargetMesh, float pMaximumLineWidth, StringBuilder pBuilder)
		{
			float		remainingWidth = pMaximumLineWidth;
			string[]	words = pText.Split(new char[]{' ', '\t', '\n'});
			float		spaceSize = GetStringLength(pTargetMesh, " ");
			
			foreach(string word in words)
			{
			    float wordSize = GetStringLength(pTargetMesh, word);
			
			    if(wordSize + spaceSize > remainingWidth)
				{
			        pBuilder.Append('\n');
			        remainingWidth = pMaximumLineWidth - wordSize;
			    }
				else
				{
			        remainingWidth -= (wordSize + spaceSize);
			    }
				pBuilder.Append(word).Append(" ");
			}
		}		

		public static float GetStringLength(tk2dTextMesh pTextMesh)
		{
			return GetStringLength(pTextMesh.font, pTextMesh.Spacing, pTextMesh.text) * pTextMesh.scale.x;
		}
		
		public static float GetStringLength(this tk2dTextMesh pTextMesh, string pText)
		{
			return GetStringLength(pTextMesh.font, pTextMesh.Spacing, pText) * pTextMesh.scale.x;
		}
		
		static float GetStringLength(tk2dFontData pFont, float pSpacing, string pText)
		{
			float length = 0f;
			for(int i = 0; i < pText.Length; i++)
            {
                int  currChar = pText[i];
				tk2dFontChar targetChar;
                if (pFont.useDictionary)
				{
                    if (!pFont.charDict.TryGetValue(currChar, out targetChar))
					{
                    	continue;
					}
                }
				else
				{
                	if(currChar >= pFont.chars.Length)
					{
                    	continue;
					}
					targetChar = pFont.chars[currChar];
				}
                length += targetChar.advance + pSpacing;
                if (i < pText.Length - 1)
                    length += pFont.GetKerning(currChar, pText[i + 1]);
            }
			return length;
		}
		
		public static tk2dSpriteAnimation Clone(this tk2dSpriteAnimation pAnimation, GameObject pOntoObject)
		{
			if(pAnimation == null)
				throw new System.ArgumentNullException("pAnimation");
			if(pOntoObject == null)
				throw new System.ArgumentNullException("pOntoObject");
			tk2dSpriteAnimation	newAnimation = pOntoObject.AddComponent<tk2dSpriteAnimation>();
			newAnimation.clips = new tk2dSpriteAnimationClip[pAnimation.clips.Length];
			for(int i = 0; i < newAnimation.clips.Length; i++)
			{
				newAnimation.clips[i] = pAnimation.clips[i].Clone();
			}
			return newAnimation;
		}
		
		public static tk2dSpriteAnimationClip Clone(this tk2dSpriteAnimationClip pClip)
		{
			if(pClip == null)
				throw new System.ArgumentNullException("pClip");
			tk2dSpriteAnimationClip newClip = new tk2dSpriteAnimationClip();
			newClip.name = pClip.name;
			newClip.fps = pClip.fps;
			newClip.loopStart = pClip.loopStart;
			newClip.wrapMode = pClip.wrapMode;
			newClip.frames = new tk2dSpriteAnimationFrame[pClip.frames.Length];
			for(int i = 0; i < newClip.frames.Length; i++)
			{
				newClip.frames[i] = new tk2dSpriteAnimationFrame();
				newClip.frames[i].CopyFrom(pClip.frames[i]);
			}
			return newClip;
		}
	}
}

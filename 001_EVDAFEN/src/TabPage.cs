/*
 * Base for the My Stuff tab pages that holds the menu and container references used by subclasses.
 * It plays purchase success and failure feedback and brackets each visit to a page with a timed
 * metrics event named from MetricsId.
 */
using UnityEngine;
using EVDAFEN;

/// <summary>
/// Base page type that provides the common functionality of tab pages
/// </summary>
public class TabPage : MonoBehaviour
{
    public MenuStateCollection Menu;
    public TabbedContainer TabbedContainer;

    public ParticleSystem BuyParticles;

    public AudioClip BuySoundEffect;
    public AudioClip CantAffordSoundEffect;

    public string MetricsId;

    protected void ShowBuySuccessEffects(FoldoutListPanel pPanel)
    {
        // just show particle effects and play the sound fx
        if (BuyParticles != null)
        {
            // Places the burst half the panel's open height below its position, keeping the
            // particles' own z. The sound only plays on this path, when particles exist.
            BuyParticles.transform.position = new Vector3(pPanel.transform.position.x, pPanel.transform.position.y - (0.5f * pPanel.OpenHeight), BuyParticles.transform.position.z);
            BuyParticles.Play();
            Audio.Play(BuySoundEffect);
        }
        else
        {
            Debug.LogWarning("Particle effects missing");
        }
    }

    protected void ShowBuyFailedEffects(FoldoutListPanel pPanel)
    {
        Audio.Play(CantAffordSoundEffect);
    }

    public virtual void OnSwitchedTo()
    {
        // OnSwitchedTo and OnSwitchedFrom must pair up, because both build the same event name
        // from MetricsId.
        IcyTowerMetrics.BeginTimedEvent("Screen_MyStuff_" + MetricsId, IcyTowerMetrics.StandardParams.Default);
    }

    public virtual void OnSwitchedFrom()
    {
        IcyTowerMetrics.EndTimedEvent("Screen_MyStuff_" + MetricsId);
    }
}

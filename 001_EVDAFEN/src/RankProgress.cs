/*
 * Shows a rank meter whose progress value holds the level in its integer part and the fraction
 * through that level in its decimals. SetProgressFromPoints fixes the From side and lays notches
 * along the bar, one segment per point in the level. AnimateTo sets the To side, and Update moves
 * between From and To along ProgressCurve, updating sound, text and fill. When the animation ends,
 * Update copies To into From, rebuilds the notches and plays the level-up or completion effects.
 * Every frame it also fades and scrolls an overlay material and pulls star particles toward the
 * fill edge.
 */
using System.Collections.Generic;
using EVDAFEN;
using UnityEngine;

public class RankProgress : MonoBehaviour
{
    #region Consts

    /// <summary>
    /// Indices into the two-element level and progress arrays: From is the value shown at rest and
    /// To is the animation target.
    /// </summary>
    private const int From = 0;
    private const int To = 1;

    #endregion

    #region Public Members

    public Transform Bar;
    public tk2dSprite ProgressSprite;
    public tk2dTextMesh LevelNameText;
    public tk2dTextMesh LevelNumberText;
    public ParticleSystem LevelUpParticles;
    public Transform NotchPrefab;
    public Material BarOverlayMaterial;
    public AudioClip LevelUpSoundEffect;
    public AudioClip TickupSoundEffect;
    public AudioClip CompleteSoundEffect;
    public AnimationCurve ProgressCurve;
    public ParticleSystem NotchParticles;
    public ParticleSystem StarParticles;

    #endregion

    #region Private and Protected Members

    protected int[] _playerLevel = new int[2];
    /// <summary>
    /// Progress values are a level plus a fraction, as returned by GetProgressFromPoints.
    /// </summary>
    protected float[] _progress = new float[2];
    protected float _animationStart;
    /// <summary>
    /// A negative value means no animation is running. Update tests for &gt;= 0, so a duration of
    /// zero jumps straight to the target.
    /// </summary>
    protected float _animationDuration = -1f;
    /// <summary>
    /// Starts at 1 so the first animated frame already passes the 0.05 s threshold and plays a tick
    /// at once.
    /// </summary>
    protected float _timeSinceTickupSound = 1f;
    private GameObject _meterOverlay;
    /// <summary>
    /// Target alpha for the overlay material, which AnimateOverlay eases toward.
    /// </summary>
    private float _wantedOverlayAlpha;
    private float _meterWidth;
    // By particle slot: spawn point, target, and in x the age of the particle last seen there
    private Dictionary<int, Vector3[]> _particleSpawnpoints;
    protected List<Transform> _notches;

    #endregion

    #region Monobehaviour Functions

    private void Awake()
    {
        // Treats the fill sprite's local x as the bar's left edge around a centred parent, so the
        // meter spans twice that distance; for example, x = -3 gives a width of 6.
        _meterWidth = (-ProgressSprite.transform.localPosition.x) * 2;
    }
    #endregion

    #region Public Functions

    public void SetProgressFromPoints(int StuntPoints, int pLevel)
    {
        _playerLevel[From] = pLevel;
        _progress[From] = GetProgressFromPoints(StuntPoints, pLevel);
        SetProgress(_progress[From]);
        // A value set directly starts with the overlay fully transparent.
        BarOverlayMaterial.color = new Color(1, 1, 1, 0);
        _wantedOverlayAlpha = 0;

        CreateNotches();
    }

    /// <summary>
    /// Treats GetXpToLevelUpFromLevel as cumulative totals and returns the level plus the fraction
    /// through it. With totals of 100 at level 0 and 250 at level 1, 175 points at level 1 gives
    /// (175-100)/(250-100) = 0.5, so 1.5. A negative level skips the lookup and returns the level
    /// alone.
    /// </summary>
    public float GetProgressFromPoints(int StuntPoints, int pLevel)
    {
        float percent = 0;
        if (pLevel >= 0)
        {
            int previousLevelTotalXP = 0;
            if (pLevel > 0)
            {
                previousLevelTotalXP = ScriptableDatabase<RankDatabase>.Instance.GetXpToLevelUpFromLevel(pLevel - 1);
            }
            int nextLevelTotalXP = ScriptableDatabase<RankDatabase>.Instance.GetXpToLevelUpFromLevel(pLevel);
            percent = (float)(StuntPoints - previousLevelTotalXP) / (nextLevelTotalXP - previousLevelTotalXP);
        }

        return percent + pLevel;
    }

    public void AnimateTo(int StuntPoints, int pLevel, float pDuration)
    {
        // The interpolation fraction comes from elapsed Time.time, so it follows scaled game time.
        _animationStart = Time.time;
        _animationDuration = pDuration;

        _playerLevel[To] = pLevel;
        _progress[To] = GetProgressFromPoints(StuntPoints, pLevel);

        StarParticles.Play(true);
        // A new slot map for each animation keeps spawn points from an earlier run from being
        // reused. AnimateStarParticles reads this map.
        _particleSpawnpoints = new Dictionary<int, Vector3[]>();
    }

    private void Update()
    {
        // Cleared every frame, so the overlay fades in only on frames where SetProgress ran and
        // raised it again.
        _wantedOverlayAlpha = 0;

        if (_animationDuration >= 0)
        {
            // A duration of zero skips the curve and lands on the target at once.
            float percent = 1;

            if (_animationDuration > 0)
            {
                percent = Mathf.Clamp((Time.time - _animationStart) / _animationDuration, 0, 1);
                // Completion below is detected by exact equality, so the curve has to give exactly
                // 1 at t = 1.
                percent = ProgressCurve.Evaluate(percent);
            }

            if (TickupSoundEffect != null && percent < 1)
            {
                _timeSinceTickupSound += Time.deltaTime;
                // Plays at most one tick per 0.05 s. Stopping the previous "tickup" first keeps
                // only one tick playing.
                if (_timeSinceTickupSound >= 0.05f)
                {
                    _timeSinceTickupSound = 0;
                    EVDAFEN.Audio.Stop("tickup");

                    AudioUnit unit = EVDAFEN.Audio.Play("tickup", TickupSoundEffect);
                    if (unit != null)
                    {
                        // Pitch rises with progress from 0.8 at the start toward 1.6, for example
                        // 1.2 halfway.
                        unit.Pitch = 0.8f + (percent * 0.8f);
                    }
                }
            }

            // Progress crosses level boundaries smoothly: going from 2.5 to 4.25, percent 0.5
            // gives 3.375. The level text floors the level difference on its own, so from level 2
            // to 4 it shows level 3 from percent 0.5 on.
            float progress = _progress[From] + (_progress[To] - _progress[From]) * percent;
            int level = _playerLevel[From] + Mathf.FloorToInt((_playerLevel[To] - _playerLevel[From]) * percent);
            SetProgress(progress);
            SetText(level);

            // This block runs once, because it sets _animationDuration negative at the end.
            if (percent == 1)
            {
                // If a level was gained, the text punches and the level-up sound and particles
                // play. Otherwise the completion sound plays and a burst appears at the fill edge.
                if (_playerLevel[To] > _playerLevel[From])
                {
                    if (LevelNameText != null)
                    {
                        EVDAFEN.TweenCompat.PunchScale(LevelNameText.transform, Vector3.one * 0.4f, 0.8f);
                    }
                    if (LevelNumberText != null)
                    {
                        EVDAFEN.TweenCompat.PunchScale(LevelNumberText.transform, Vector3.one * 0.4f, 0.8f);
                    }
                    EVDAFEN.Audio.Play("levelup", LevelUpSoundEffect);
                    if (LevelUpParticles != null)
                    {
                        LevelUpParticles.Play();
                    }
                }
                else
                {
                    EVDAFEN.Audio.Play(CompleteSoundEffect);
                    ParticleBurstManager.Instance.Burst(NotchParticles, GetParticleTarget() + new Vector3(0, 0, -1));
                }
                _animationDuration = -1f;
                // Commits the target as the new resting value before CreateNotches, which reads
                // _playerLevel[From] to size the notches for the new level.
                _playerLevel[From] = _playerLevel[To];
                _progress[From] = _progress[To];
                CreateNotches();
                NotchHitAnim();
                
            }
        }

        AnimateOverlay();
        AnimateStarParticles();
    }

    /// <summary>
    /// The rank name is recommitted only when its text changes. The number shows the zero-based
    /// level plus one, so level 0 reads 1.
    /// </summary>
    private void SetText(int pLevel)
    {
        LanguageManager languageManager = LanguageManager.Instance;
        if (LevelNameText != null)
        {
            string levelRank = languageManager.GetText(ScriptableDatabase<RankDatabase>.Instance.GetLevelRankStringId(pLevel)).ToUpper();
            if (LevelNameText.text != levelRank)
            {
                LevelNameText.text = levelRank;
                LevelNameText.Commit();
            }
        }

        if (LevelNumberText != null)
        {
            LevelNumberText.text = (pLevel + 1).ToString();
            LevelNumberText.Commit();
        }
    }

    public void SetProgress(float pPercent)
    {
        Vector3 scale = ProgressSprite.transform.localScale;
        // Only the fractional part scales the fill, so 3.4 draws 40 percent and a whole 3.0 draws
        // an empty bar for the new level.
        scale.x = pPercent % 1;
        ProgressSprite.transform.localScale = scale;

        // The overlay copies this scale so its glow covers only the filled part.
        UpdateOverlay(scale);
    }

    /// <summary>
    /// Sets the resting level without touching progress or notches. A later CreateNotches will size
    /// the notches for this level.
    /// </summary>
    public void SetTextFromLevel(int pLevel)
    {
        _playerLevel[From] = pLevel;
        SetText(pLevel);
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// Splits the meter into one segment per point in the current level: a level spanning 5 points
    /// gets 4 notches at 1/5 through 4/5 of _meterWidth. It destroys the old notches first so
    /// repeated calls do not stack them.
    /// </summary>
    private void CreateNotches()
    {
        int level = _playerLevel[From];
        int nextLevelTotalXP = ScriptableDatabase<RankDatabase>.Instance.GetXpToLevelUpFromLevel(level);
        if (level != 0)
        {
            nextLevelTotalXP -= ScriptableDatabase<RankDatabase>.Instance.GetXpToLevelUpFromLevel(level - 1);
        }

        if (_notches != null)
        {
            foreach (Transform t in _notches)
            {
                Destroy(t.gameObject);
            }
        }
        _notches = new List<Transform>();
        for (int i = 1; i < nextLevelTotalXP; i++)
        {
            Transform notch = (Transform)Instantiate(NotchPrefab);
            notch.parent = Bar;
            float xpos = (_meterWidth / nextLevelTotalXP) * i;
            // Positions are measured from the fill sprite's left edge. Small fixed offsets nudge
            // each notch left and toward negative z.
            notch.localPosition = ProgressSprite.transform.localPosition + (Vector3.right * xpos) + new Vector3(-0.05f, 0, -0.5f);
            _notches.Add(notch);
        }
    }

    private void NotchHitAnim()
    {
        // Punches the whole meter sideways once an animation completes.
        TweenCompat.PunchPosition(this.transform, Vector3.right * 1f, 0.8f);
    }

    /// <summary>
    /// Builds the overlay once and reuses it. It makes a mesh from the fill sprite's vertices and
    /// triangles, parented to Bar just in front of the fill, with vertex alpha 1 on one side and 0
    /// on the other. The fixed four-entry UV and colour arrays need that mesh to be a four-vertex
    /// quad.
    /// </summary>
    private void UpdateOverlay(Vector3 pScale)
    {
        if (_meterOverlay == null)
        {
            _meterOverlay = new GameObject("MeterOverlay");
            _meterOverlay.transform.parent = Bar;
            _meterOverlay.transform.position = ProgressSprite.transform.position + new Vector3(0, 0, -0.3f);
            _meterOverlay.layer = ProgressSprite.gameObject.layer;
            _meterOverlay.AddComponent<MeshRenderer>();
            _meterOverlay.renderer.sharedMaterial = BarOverlayMaterial;
            MeshFilter filter = _meterOverlay.AddComponent<MeshFilter>();
            Mesh mesh = new Mesh();
            mesh.vertices = ProgressSprite.GetComponent<MeshFilter>().sharedMesh.vertices;
            mesh.triangles = ProgressSprite.GetComponent<MeshFilter>().sharedMesh.triangles;

            Vector2[] uvs = new Vector2[4];
            uvs[0] = new Vector2(0, 0);
            uvs[1] = new Vector2(1, 0);
            uvs[2] = new Vector2(0, 1);
            uvs[3] = new Vector2(1, 1);
            mesh.uv = uvs;

            Color[] colors = new Color[4];
            colors[0] = new Color(1, 1, 1, 1);
            colors[1] = new Color(1, 1, 1, 0);
            colors[2] = new Color(1, 1, 1, 1);
            colors[3] = new Color(1, 1, 1, 0);
            mesh.colors = colors;

            filter.sharedMesh = mesh;
        }

        _meterOverlay.transform.localScale = pScale;

        float leftFadeWidth = 0.6f;
        // Texture tiling grows with the fill: at scale.x 0.5 the x tiling is 0.5 * 6 = 3 repeats,
        // so the pattern density stays the same as the bar grows.
        BarOverlayMaterial.mainTextureScale = new Vector2(pScale.x * (leftFadeWidth * 10), leftFadeWidth);
        _wantedOverlayAlpha = 1;
    }

    private void AnimateOverlay()
    {
        // Skipped while the bar is off screen, which freezes the fade and scroll until the bar is
        // visible again.
        if (ProgressSprite == null || !ProgressSprite.renderer.isVisible)
        {
            return;
        }

        // Eases exponentially toward the wanted alpha at rate 5 per second, while the texture
        // offset scrolls 2 units per second.
        BarOverlayMaterial.color = Color.Lerp(BarOverlayMaterial.color, new Color(1, 1, 1, _wantedOverlayAlpha), Time.deltaTime * 5);
        BarOverlayMaterial.mainTextureOffset = BarOverlayMaterial.mainTextureOffset - new Vector2(Time.deltaTime * 2, 0);
    }

    private void AnimateStarParticles()
    {
        if (ProgressSprite == null || !ProgressSprite.renderer.isVisible || StarParticles == null)
        {
            return;
        }

        if (!StarParticles.isPlaying)
        {
            return;
        }

        // Copies the live particles, moves each along a line from where its slot's path began to
        // the fill edge captured at that time, and writes them back.
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[StarParticles.particleCount];
        StarParticles.GetParticles(particles);

        for (int i = 0; i < particles.Length; i++)
        {
            // A particle keeps its slot while it lives; a younger one there is a new particle
            float age = particles[i].startLifetime - particles[i].lifetime;
            if (!_particleSpawnpoints.ContainsKey(i) || age < _particleSpawnpoints[i][2].x)
            {
                _particleSpawnpoints[i] = new Vector3[] { particles[i].position, GetParticleTarget(), Vector3.zero };
            }
            _particleSpawnpoints[i][2].x = age;
            float offset = 1 - (particles[i].lifetime / particles[i].startLifetime);
            // Only a tenth of the path is covered over a full lifetime, so a particle halfway
            // through its life sits 5 percent of the way to the target.
            particles[i].position = Vector3.Lerp(_particleSpawnpoints[i][0], _particleSpawnpoints[i][1], offset / 10);
        }

        StarParticles.SetParticles(particles, particles.Length);
    }

    /// <summary>
    /// Right end of the filled part: the fill sprite's position plus its x scale times the meter
    /// width. For example, scale 0.4 and width 6 gives 2.4 units to the right.
    /// </summary>
    private Vector3 GetParticleTarget()
    {
        return ProgressSprite.transform.position + (Vector3.right * _meterWidth * ProgressSprite.transform.localScale.x);
    }

    private void OnDisable()
    {
        ResetOverlay();
    }

    private void OnApplicationQuit()
    {
        ResetOverlay();
    }

    /// <summary>
    /// Restores the offset, tiling and colour that the meter changes on the material at runtime. It
    /// runs when the component is disabled or the application quits.
    /// </summary>
    private void ResetOverlay()
    {
        BarOverlayMaterial.mainTextureOffset = Vector2.zero;
        BarOverlayMaterial.mainTextureScale = Vector2.one;
        BarOverlayMaterial.color = Color.white;
    }
    #endregion
}

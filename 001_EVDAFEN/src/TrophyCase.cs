using UnityEngine;
using System.Collections.Generic;
using EVDAFEN;

public class TrophyCase : MonoBehaviour
{
    public tk2dSprite TrophyPrefab;
    public Camera TrophyCamera;

    public Vector2 TrophySpacing;
    public Vector2 TrophyBasePosition;
    public float TrophyBaseScale;

    public int MaxTrophiesPerRow;

    public AudioClip ClickSound;

    private List<tk2dSprite> _trophies = new List<tk2dSprite>();

    public event System.Action<CollectibleDatabase.CollectibleData> TrophyClicked;

    void Start()
    {
        Rebuild();
    }
    
    void Update()
    {
    
    }

    public void Refresh()
    {
        LayoutTrophies();
    }

    private void Rebuild()
    {
        // destroy previous trophies
        foreach (var trophy in _trophies)
        {
            Destroy(trophy.gameObject);
        }
        _trophies.Clear();

        // create trophies
        foreach (var data in ScriptableDatabase<CollectibleDatabase>.Instance.SortedCollectibles)
        {
            var trophy = Instantiate(TrophyPrefab) as tk2dSprite;

            trophy.spriteId = trophy.collection.GetSpriteIdByName(data.RewardTokenIconId);

            trophy.transform.parent = transform;
            trophy.transform.localPosition = Vector3.zero;

            // add a button
            var b = trophy.GetComponent<tk2dButton>();
            if (b != null)
            {
                b.name = data.Id;
                b.viewCamera = TrophyCamera;
                b.ButtonPressedEvent += OnTrophyPressed;
            }

            _trophies.Add(trophy);
        }

        LayoutTrophies();
    }

    private void OnTrophyPressed(tk2dButton pSource)
    {
        if(TrophyClicked != null)
        {
            if(PlayerProfileRegistry.Instance.ActiveProfile.CollectibleInventory.HasCollectible(pSource.name))
            {
                TrophyClicked(ScriptableDatabase<CollectibleDatabase>.Instance.GetCollectible(pSource.name));
                Audio.Play(ClickSound);
            }
        }
        
        // debug builds toggle the collectible on each press
        if(Debug.isDebugBuild)
        {
            if(PlayerProfileRegistry.Instance.ActiveProfile.CollectibleInventory.HasCollectible(pSource.name))
            {
                PlayerProfileRegistry.Instance.ActiveProfile.CollectibleInventory.Remove(pSource.name);
            }
            else
            {
                PlayerProfileRegistry.Instance.ActiveProfile.CollectibleInventory.GiveCollectible(pSource.name);
            }

            Rebuild();
        }
    }

    private void LayoutTrophies()
    {
        // figure out the number of rows
        int maxPerRow = MaxTrophiesPerRow;
        int minRows = ((_trophies.Count-1) / maxPerRow) + 1;
        while ((maxPerRow * minRows) >= _trophies.Count) // total capacity is more than needed to contain all trophies in minRows rows, go one row down
        {
            // reduce max per row
            maxPerRow--;
        }
        maxPerRow++; // compensate for overflowing the max entries per row
        
        int currentTrophy = 0;
        foreach(var data in ScriptableDatabase<CollectibleDatabase>.Instance.SortedCollectibles)
        {
            // compute which row we're in, and how many columns there are in this row
            int x = currentTrophy % maxPerRow;
            int y = currentTrophy / maxPerRow;
            int numInRow = Mathf.Min(maxPerRow, (_trophies.Count - y * maxPerRow)); // account for the last row potentially being one short
            
            // x spacing is multiplied by a factor proportional to the height of this row (we fit less trophies to a row as we get higher,
            // to give trophies in higher rows some more breathing space
            float xspacing = TrophySpacing.x * (1 + y * 0.1f);
            
            // position trophy based on row and column
            _trophies[currentTrophy].transform.localPosition = new Vector3(TrophyBasePosition.x + (x - (numInRow-1) * 0.5f) * xspacing,
                                                                           TrophyBasePosition.y + y * TrophySpacing.y,
                                                                           -y); // further back trophies are above higher up trophies
            
            
            // set color
            if(PlayerProfileRegistry.Instance.ActiveProfile.CollectibleInventory.HasCollectible(data.Id))
            {
                _trophies[currentTrophy].color = new Color(1, 1, 1, 1);
                if (Debug.isDebugBuild)
                {
                    _trophies[currentTrophy].color = new Color(1, 1, 1, 1);
                }
            }
            else
            {
                _trophies[currentTrophy].color = new Color(1, 1, 1, 0);
                if (Debug.isDebugBuild)
                {
                    _trophies[currentTrophy].color = new Color(1, 1, 1, 0.25f);
                }
            }
            currentTrophy++;
        }
    }
}

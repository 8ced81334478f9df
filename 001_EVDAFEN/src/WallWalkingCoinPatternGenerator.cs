/*
 * Places one slanted row of coins across the tower ahead of the player and tracks when the next
 * row is due. Activate takes the start and end heights from the player's current position and
 * generates at once. GenerateCoins hides existing coins in the target band through
 * PickupGenerator, places a coin at every other segment column, and pushes NextGenerationAtHeight
 * up by a random step.
 */
using UnityEngine;

public class WallWalkingCoinPatternGenerator : ICoinPatternProvider
{
    public PickupGenerator PickupGenerator
	{
		get { return this._pickupGenerator; }
		set { this._pickupGenerator = value; }
	}
	
	public GameContext GameContext
	{
		get { return this._gameContext; }
		set { this._gameContext = value; }
	}
	
	public float NextGenerationAtHeight
	{
		get { return this._definition.NextGenerationAtHeight; }
	}
	
	public float EndHeight
	{
		get { return this._definition.EndHeight; }
	}

	private const float Interval = 23.55f;

    private PickupGenerator _pickupGenerator;
    private GameContext _gameContext;
    private PatternDefinition _definition;		
    private bool StartOnRightSide = false;
    
    public void Activate(float pHeight)
    {
        if (this._definition == null)
        {
            this._definition = new PatternDefinition();
        }
        
        this._definition.NextGenerationAtHeight = this.GameContext.Player.Movement.Position.y;
        this._definition.EndHeight = this.GameContext.Player.Movement.Position.y + pHeight;
        
        this.GenerateCoins();
    }

    public void GenerateCoins()
    {
        float height = 1f;
        
        // The random side decides the slant: coins rise to the right at 0.5 per column unit, or to
        // the left when the sign flips.
        this.StartOnRightSide = Random.value < 0.5f;
        
		float widthDirection = 0.5f;
        float heightOffset = 0;
        if (this.StartOnRightSide)
        {
            heightOffset *= (this.GameContext.TowerLayout.FullWidthInSegments / 2);
            widthDirection *= -1;
        }
                
        // Rounds to an odd height ahead of the player; with a next height of 10, (40/2) is 20,
        // giving 41.
        Vector2 position = new Vector2(0, (int)((this._definition.NextGenerationAtHeight + 30) / 2) * 2 + 1);
        
        this.PickupGenerator.HideCoinsBetween(position.y - 2, position.y + 2 * height + 2 + (this.GameContext.TowerLayout.FullWidthInSegments / 2) * 0.5f);
        
        for (int i = 0; i < height; i++)
        {
            // For a tower 8 segments wide, j runs -3, -1, 1, 3, so the y offsets are -1.5, -0.5,
            // 0.5, 1.5 on the rising side.
            for (int j = -(this.GameContext.TowerLayout.FullWidthInSegments / 2) + 1; j < (this.GameContext.TowerLayout.FullWidthInSegments / 2); j += 2)
            {
                position.x = j * GameContext.TowerLayout.SegmentBaseWidth;
                this.PickupGenerator.GenerateCoin(position + new Vector2(0, heightOffset + (widthDirection * j)));                
            }
            position.y += 2;
        }
        
        // Random.value spans 0 to 1, so the next row lands 0.5 to 24.05 units higher.
        this._definition.NextGenerationAtHeight += WallWalkingCoinPatternGenerator.Interval * Random.value + 0.5f;
    }
}

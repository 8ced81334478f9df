// Stand-in for 2D Toolkit's nine-sliced sprite.
public class tk2dSlicedSprite : tk2dBaseSprite
{
}

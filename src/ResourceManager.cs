/*
 * Scene singleton that holds Inspector-assigned sprites, namely the tile sprite list, the
 * unmoveable tile sprite and the booster icons, for other code to read.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager : MonoSingleton<ResourceManager>
{
	[SerializeField]
	private Sprite unmoveableSprite;
	public Sprite crystal;
	public Sprite bomb;
	public Sprite shuffle;

	[SerializeField]
	private List<Sprite> tileSprites = new List<Sprite>();

	public List<Sprite> TileSprites { get => tileSprites; }
	public Sprite UnmoveableSprite { get => unmoveableSprite; }
}

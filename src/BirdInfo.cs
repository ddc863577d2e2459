using UnityEngine;

// What IngameController hands to the bird when it is tapped.
public struct BirdInfo
{
	public Vector2 _touchPos;
	public Reward _birdReward;
}

/*
 * Checks at a time scale of 0.5 that a DeathBehaviour object outlives 0.45 of engine loop and is
 * destroyed within 0.1 more.
 */
using UnityEngine;
using Xunit;

public class EngineTests
{
	[Fact]
	public void DeathBehaviourDestroysItsObjectHalfASecondOfGameTimeAfterStart()
	{
		Time.timeScale = 0.5f;
		try
		{
			GameObject go = new GameObject("dead");
			go.AddComponent<DeathBehaviour>();
			EngineLoop.Run(0.45f);
			Assert.True(go != null);
			EngineLoop.Run(0.1f);
			Assert.True(go == null);
		}
		finally { Time.timeScale = 1f; }
	}
}

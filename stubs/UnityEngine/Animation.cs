// Stand-in for Unity's animation: Animator and Animation keep the state they were told to play; clips have a length.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class RuntimeAnimatorController : Object { }

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	public class Animator : Behaviour
	{
		readonly AnimationClip current = new AnimationClip();
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public string stateName { get; private set; }

		public void Play(string stateName) { this.stateName = stateName; }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new[] { new AnimatorClipInfo { clip = current } }; }
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		public bool Play() { return isPlaying = true; }
	}
}

// Stand-in for Spine's SkeletonAnimation (an animation runtime and renderer): it holds the time
// scales and the animation set on track 0, and plays nothing.
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
	public float timeScale = 1;
	public Spine.AnimationState state = new Spine.AnimationState();
}

namespace Spine
{
	public class AnimationState
	{
		public float TimeScale = 1;
		public string current;

		public void SetAnimation(int trackIndex, string animationName, bool loop)
		{
			current = animationName;
		}
	}
}

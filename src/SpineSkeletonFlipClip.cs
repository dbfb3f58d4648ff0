/*
 * Defines a Timeline clip that carries flipX and flipY settings. The clip holds a serialized
 * template behaviour, which CreatePlayable passes to the graph to build its playable, and it
 * reports no clip capabilities.
 */
using System;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class SpineSkeletonFlipBehaviour : PlayableBehaviour {
	public bool flipX;
	public bool flipY;
}

[Serializable]
public class SpineSkeletonFlipClip : PlayableAsset, ITimelineClipAsset {
	public SpineSkeletonFlipBehaviour template = new SpineSkeletonFlipBehaviour();

	public ClipCaps clipCaps { get { return ClipCaps.None; } }

	public override Playable CreatePlayable(PlayableGraph graph, UnityEngine.GameObject owner) {
		return ScriptPlayable<SpineSkeletonFlipBehaviour>.Create(graph, template);
	}
}

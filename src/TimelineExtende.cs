using Spine.Unity;
using System;
using UnityEngine.Playables;
using UnityEngine.Timeline;

/// Spine.Unity.TimelineExtensions.cs의 SpineAnimationState가 Material관련으로 오류가 발생해 외부로 분리. 
/// SpineTimelineExtensions.cs에서 영향 받지 않는 코드 참조해 작성.

[Serializable]
public class SpineSkeletonFlipBehaviour : PlayableBehaviour
{
    public bool flipX, flipY;
}

[Serializable]
public class SpineSkeletonFlipClip : PlayableAsset, ITimelineClipAsset
{
    public SpineSkeletonFlipBehaviour template = new SpineSkeletonFlipBehaviour();
    /// <summary>
    /// ClipCaps.None means clips cannot blend, loop or extrapolate.
    /// </summary>
    public ClipCaps clipCaps { get { return ClipCaps.None; } }
    public override Playable CreatePlayable(PlayableGraph graph, UnityEngine.GameObject owner)
    {
        // Timeline clones the template for each clip instance, so editing the template does not
        // alter running playables.
        return ScriptPlayable<SpineSkeletonFlipBehaviour>.Create(graph, template);
    }
}

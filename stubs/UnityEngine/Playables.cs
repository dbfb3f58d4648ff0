// Stand-in for UnityEngine.Playables and UnityEngine.Timeline: only what a Timeline clip asset uses.
// ScriptPlayable<T>.Create clones the template so each playable owns its values. Not Unity.
using System;

namespace UnityEngine.Playables
{
    public struct PlayableGraph { }

    public class PlayableBehaviour
    {
        internal PlayableBehaviour CloneBehaviour() { return (PlayableBehaviour)MemberwiseClone(); }
    }

    public struct Playable
    {
        internal PlayableBehaviour behaviour;
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        private T behaviour;

        /// <summary>
        /// The graph is ignored, so the playable joins no graph, while Unity's Create adds it to
        /// the given graph.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template)
        {
            return new ScriptPlayable<T> { behaviour = template != null ? (T)template.CloneBehaviour() : new T() };
        }

        public T GetBehaviour() { return behaviour; }

        public static implicit operator Playable(ScriptPlayable<T> playable) { return new Playable { behaviour = playable.behaviour }; }

        public static explicit operator ScriptPlayable<T>(Playable playable) { return new ScriptPlayable<T> { behaviour = (T)playable.behaviour }; }
    }

    public abstract class PlayableAsset : Object
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
}

namespace UnityEngine.Timeline
{
    [Flags]
    public enum ClipCaps { None = 0 }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }
}

// Stand-in of Unity's legacy animation (Animation, AnimationState, AnimationClip): plain, no pose is sampled; a clip "plays" for its length.
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
        /// <summary>
        /// Empty here; Unity's SampleAnimation poses the GameObject at that time.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        AnimationState[] states = new AnimationState[0];
        AnimationState current;
        float elapsed;

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
        public int GetClipCount() { return states.Length; }
        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
        public void AddClip(AnimationClip clip, string newName)
        {
            states = states.Where(s => s.name != newName).Append(new AnimationState { name = newName, clip = clip }).ToArray();
        }

        public bool isPlaying { get { return current != null; } }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            current = state; elapsed = 0f;
            return true;
        }
        public void Stop() { current = null; }

        void Update()
        {
            if (current == null) return;
            elapsed += Time.deltaTime;
            // Every clip stops after its length here; Unity's Loop wrap mode keeps it playing.
            if (current.clip == null || elapsed >= current.clip.length) current = null;
        }
    }
}

// Stand-in of Crest's SampleHeightHelper: the sea is flat at height 0.
using UnityEngine;

namespace Crest
{
    public class SampleHeightHelper
    {
        public void Init(Vector3 pos, float minLength = 0f, bool allowMultipleCallsPerFrame = false, Object context = null)
        {
        }

        public bool Sample(out float height)
        {
            height = 0f;
            return true;
        }
    }
}

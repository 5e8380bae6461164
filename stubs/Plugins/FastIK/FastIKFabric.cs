// Stand-in of FastIK's FastIKFabric component: moves no bones, only tells whether the Target is within reach.
using UnityEngine;

namespace DitzelGames.FastIK
{
    public class FastIKFabric : MonoBehaviour
    {
        public Transform Target;
        public int ChainLength = 2;
        public static bool disableCalculations;
        public bool reached;

        Transform root;
        float chainLength;

        void Awake()
        {
            Init();
        }

        public void Init()
        {
            root = transform;
            chainLength = 0f;
            for (int i = 0; i < ChainLength && root.parent != null; i++)
            {
                chainLength += Vector3.Distance(root.position, root.parent.position);
                root = root.parent;
            }
        }

        /// <summary>
        /// FastIK's LateUpdate moves the chain's bones toward Target; this stub moves none and only
        /// sets reached.
        /// </summary>
        void LateUpdate()
        {
            if (disableCalculations)
                return;
            if (root == null)
                Init();
            reached = Target != null && Vector3.Distance(root.position, Target.position) <= chainLength;
        }
    }
}

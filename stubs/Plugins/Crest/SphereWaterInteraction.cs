// Stand-in of Crest's SphereWaterInteraction component: keeps the weight only, makes no ripples.
using UnityEngine;

namespace Crest
{
    public class SphereWaterInteraction : MonoBehaviour
    {
        public float _weight = 1f;
    }
}

// Stand-in of Crest's ShapeWaves component: keeps the wave weight only, the sea stays flat.
using UnityEngine;

namespace Crest
{
    public class ShapeWaves : MonoBehaviour
    {
        public float _weight = 1f;
    }
}

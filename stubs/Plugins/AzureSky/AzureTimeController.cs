// Stand-in of Azure Sky's AzureTimeController component: keeps the hour of the day, draws no sky.
namespace UnityEngine.AzureSky
{
    public class AzureTimeController : MonoBehaviour
    {
        float timeline = 6f;

        public void SetTimeline(float hour)
        {
            timeline = hour;
        }

        public float GetTimeline()
        {
            return timeline;
        }
    }
}

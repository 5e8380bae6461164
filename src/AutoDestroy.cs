/*
 * Plays one random explosion clip from explosions at the FX volume with a pitch between 0.9 and
 * 1.111. Once the particle system has stopped and the audio has ended, it destroys its own object.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    private ParticleSystem ps;
    private AudioSource myAudio;
    public AudioClip[] explosions;

    // Use this for initialization
    void Start()
    {
        ps = GetComponent<ParticleSystem>();
        myAudio = GetComponent<AudioSource>();

        myAudio.volume = UISettings.volumeFX;

        myAudio.clip = explosions[Random.Range(0, explosions.Length)];
        myAudio.pitch = Random.Range(0.9f, 1.111f);
        myAudio.Play();
    }

    // Update is called once per frame
    void Update()
    {
        if (ps && !ps.IsAlive() && !myAudio.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}

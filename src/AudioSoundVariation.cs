/*
 * An asset listing up to five alternative clips. AudioManager picks one at random from the first
 * countOfVariations, using varOne for out-of-range counts.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AudioVariatons", menuName = "Audio/Create Audio Sounds Variations", order = 2)]
public class AudioSoundVariation : ScriptableObject
{
    public int countOfVariations;
    public AudioClip varOne;
    public AudioClip varTwo;
    public AudioClip varThree;
    public AudioClip varFour;
    public AudioClip varFive;
}

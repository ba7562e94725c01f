/*
 * Shows a damage number with every particle system and animation found among its children. Start
 * clears the text and stops all effects, and each Show call writes the number and restarts all of
 * them from the beginning.
 */
using UnityEngine;

public class UIDamageEffect : MonoBehaviour
{
    public SpriteText txtDmg;

    ParticleSystem[] particles;
    Animation[] animations;

    void Awake()
    {
        particles = GetComponentsInChildren<ParticleSystem>();
        animations = GetComponentsInChildren<Animation>();
    }

    public void Start()
    {
        txtDmg.Text = string.Empty;
        foreach (ParticleSystem particle in particles)
        {
            particle.Stop();
            particle.Clear();
        }
        foreach (Animation anim in animations)
        {
            anim.Stop();
        }
    }
    public void Show(int dmg)
    {
        // N0 formats with group separators and no decimals, e.g. 12345 shows as 12,345 in an
        // English culture.
        txtDmg.Text = dmg.ToString("N0");

        foreach (ParticleSystem particle in particles)
        {
            // Stopping first makes a repeated Show restart the effect instead of continuing it.
            particle.Stop();
            particle.Play();
        }
        foreach (Animation anim in animations)
        {
            anim.Stop();
            anim.Play();
        }
    }
}

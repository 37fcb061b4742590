/*
 * Caches the object's ParticleSystem in Awake, then starts or stops it on Show and Hide.
 */
using UnityEngine;

public class MonsterEatEffect : MonoBehaviour {

    private ParticleSystem psEffect;

    void Awake()
    {
        psEffect = gameObject.GetComponent<ParticleSystem>();
    }

    public void Show()
    {
        psEffect.Play();
    }

    public void Hide()
    {
        psEffect.Stop();
    }
}

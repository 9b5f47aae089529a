/*
 * Emits a one-off burst of treasure particles and returns the object to the shared pool 1.5
 * seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class treasureParticleController : MonoBehaviour {

    public ParticleSystem part;

    public void Play(float amount) {
        // The amount is truncated to a short, so 7.9 emits exactly 7 particles at time zero.
        ParticleSystem.Burst[] bursts = new ParticleSystem.Burst[] {
            new ParticleSystem.Burst(0, (short)amount, (short)amount)
        };
        part.emission.SetBursts(bursts);
        part.Play();
        StartCoroutine(CoRemove());
    }

    IEnumerator CoRemove() {
        yield return new WaitForSeconds(1.5f);
        PoolManager.Pools["Pool"].Despawn(gameObject.transform, PoolManager.Pools["Pool"].transform);
    }
}

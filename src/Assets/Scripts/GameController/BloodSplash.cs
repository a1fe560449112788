/*
 * Spawns short-lived blood sprites at a ground point and recycles them through a pool. SpawnBlood
 * reuses a disabled sprite only when more than ten are waiting; otherwise it instantiates a random
 * prefab as a child. DOTween grows and fades each sprite, then deactivates it and returns it to
 * the pool. GetInstance returns the last component that ran Awake.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class BloodSplash : MonoBehaviour
{
    public SpriteRenderer[] bloodPrefab;

    public List<SpriteRenderer> activeParticles;
    public List<SpriteRenderer> disabledParticles;

    static BloodSplash mInstance;

    private float xRot = 11f;
    private float yRot = 40f;
    public float minZRot = -10f;
    public float maxZRot = 60f;

    private float height = 0.6f;
    void Awake()
    {
        mInstance = this;
    }
    public static BloodSplash GetInstance()
    {
        return mInstance;
    }
    void Start()
    {
        // SpawnBlood depends on these lists, so it needs Start to have run first.
        activeParticles = new List<SpriteRenderer>();
        disabledParticles = new List<SpriteRenderer>();
    }

    public void SpawnBlood(float x, float z)
    {
        SpriteRenderer obj = null;

        var randZ = Random.Range(minZRot, maxZRot);
        if (disabledParticles.Count > 10)
        {            
            obj = disabledParticles[0];
            disabledParticles.RemoveAt(0);
            obj.transform.position = new Vector3(x, height, z);
            obj.transform.rotation = Quaternion.Euler(xRot, yRot, randZ);
            // Reset, because the previous use left the sprite at scale 0.4.
            obj.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            obj.gameObject.SetActive(true);
        }

        if(obj == null)
        {
            int index = Random.Range(0, bloodPrefab.Length);
            obj = Instantiate(bloodPrefab[index], new Vector3(x, height, z), Quaternion.Euler(xRot, yRot, randZ));
            obj.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            obj.transform.SetParent(transform);
        }

        activeParticles.Add(obj);

        var delay = 0.1f;
        var time = 0.5f;
        obj.DOFade(0.1f, delay);
        obj.transform.DOScale(0.4f, time + delay);

        // After the 0.1 s dip, this fades back to full opacity over 0.5 s, then deactivates the
        // sprite and pools it.
        obj.DOFade(1f, time).SetDelay(delay).OnComplete(() =>
        {
            activeParticles.Remove(obj);
            obj.gameObject.SetActive(false);
            disabledParticles.Add(obj);
        });
    }
}
